namespace BoxMegaGUI.Model
{
    /// <summary> 
    /// 이벤트 코드 정의
    /// </summary>
    static class Constants
    {
        /********************************************************************************
         * 이벤트 코드 50x 시큐어드라이브 파트 정의.
         * 505 : Audit 완료 > 그 외 오류
         * 
         * 504 : Audit 완료 > 성공
         * 503 : 프로세스 종료 > 연결 실패 
         * 502 : Health  완료 > 실패
         * 
         * 501 : Health  완료 > 성공 
        */
        // Application Access 관련로그 코드
        public const string CLIENT_ADD_APP = "050";     // 허용 앱 추가 이벤트 로그
        /// <summary>
        /// Codes are three-digit strings, and the leading zero is part of the value sent.
        /// </summary>
        public const string CLIENT_DEL_APP = "051";     // 허용 앱 삭제 이벤트 로그

        // MEGA Explorer 관련 로그 코드 (폴더 연결&해제 시)
        public const string CLIENT_MOUNT_DRIVE = "052";
        /// <summary>
        /// Sent when a folder is connected or disconnected.
        /// </summary>
        public const string CLIENT_UNMOUNT_DRIVE = "053";

        // Explorer Login 관련 로그 코드
        public const string CLIENT_LOGIN_PASS= "054";    // 탐색기 접근 허용 이벤트 로그
        /// <summary>
        /// The 05x codes record client actions, while the 50x codes record agent health and audit
        /// results.
        /// </summary>
        public const string CLIENT_LOGOUT_PASS= "055"; // 탐색기 접근 불허 이벤트 로그
        public const string CLIENT_LOGIN_FAIL= "056";    // 탐색기 접근 거부 이벤트 로그

        /// <summary>
        /// Regular health checks report 501 or 502. Audit mode reports 504 or 505.
        /// </summary>
        public const string CLIENT_INTEGRITY_PASS_REGULAR = "501"; // Health 체크 시 이상 없음 
        public const string CLIENT_INTEGRITY_FAIL_REGULAR = "502"; // Health 체크 시 메가에이전트 오류  
        /// <summary>
        /// Reported when the agent process cannot be run.
        /// </summary>
        public const string CLIENT_PROCESS_RUN_ERROR = "503";      // 메가에이전트 실행오류
        public const string CLIENT_INTEGRITY_PASS_ONCE = "504";    // 메가에이전트 감사 모드 성공
        public const string CLIENT_INTEGRITY_FAIL_ONCE = "505";    // 메가에이전트 감사 모드 오류
    }
}
