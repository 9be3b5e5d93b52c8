namespace Box.defines
{
    public enum ExportType
    {
        Request = 1,
        Approve = 2,
        Reject = 3,
        Export = 4
    }

    public enum EWBMViewStates
    {
        UserListView = 0,
        RegView = 1
    }

    public enum EWBMRegSteps
    {
        Start = 0,
        StartErr = 1,
        Register = 2,
        RegisterErr = 3,
        Complete = 4
    }

    /// <summary>
    /// 반출 규정에 "한글/MS-office/DRM"에 따른 반출 파일 실패 상태 코드
    /// - 0 : 반출 성공
    /// - .. : '정보보안 > 한글/MS-office/DRM 관리'에 규정된 반출 실패 코드
    /// - 1000 : 반출 시점에 네트워크 연결 끊겨서 반출 규정을 확인 못한 경우
    /// </summary>
    public enum Export_Status_Code:uint
    {
        /// <summary>
        /// Values 1 to 999 are failure codes defined by the document-security rules on the server
        /// side.
        /// </summary>
        Success = 0,
        //반출 정책 확인 실패 [네트워크 연결 문제]
        ERROR_SYSTEM_NETWORKk = 1000,
        //10001 : 정책으로 인한 보안 문서 차단
        BLOCK_SECURE_DOCUMENT = 10001,
        //10002 : 정책으로 인한 일반 문서 차단
        BLOCK_GENARER_DOCUMENT = 10002,
        //10003 : 폴더 반출 차단
        BLOCK_CAN_NOT_EXPORT_FOLDERS = 10003,
        //10004 : OFFLINE 로컬 드라이브 열기 차단
        BLOCK_OFFLINE_LOCAL_DRIVE = 10004
    }
    /// <summary>
    /// Tells Box whether and why it must shut down; only 0 lets it keep running.
    /// </summary>
    public enum Forced_Terminat_Box
    {
        No_Forced_Termination = 0,                      //# 강제종료 할 필요 없음
        Push_Change_MachineName = 1,          //# GPO 로 업데이트 했으므로, Box 강제 종료 후 재실행하여 PC 이름을 변경 후 TASK로 다시 실행 필요
        Push_Forced_Termination = 2,          //# 프로그램 강제 종료 명령
        ExternalExcute_Shutdown = 3           //# Box는 강제종료하길 원함
    }
}
