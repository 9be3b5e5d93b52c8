namespace BoxMegaGUI.Model {
    
    /// <summary>
    /// 폴더관리 팝업 타입
    /// </summary>
    public enum POPUP_TYPE : uint { 
        /// <summary>
        /// 폴더생성
        /// </summary>
        CreateFolder = 0,
        /// <summary>
        /// 이름변경
        /// </summary>
        Rename = 1,
        /// <summary>
        /// 폴더및파일 삭제
        /// </summary>
        Delete = 2,
        /// <summary>
        /// 폴더및파일 이동
        /// </summary>
        Move = 3, 
        /// <summary>
        /// 폴더및파일 복사
        /// </summary>
        Copy = 4,
        /// <summary>
        /// 폴더 업로드
        /// </summary>
        Upload = 5,
        /// <summary>
        /// 파일 업로드(폴더탐색기용)
        /// </summary>
        Upload_File = 6,
        /// <summary>
        /// 다운로드
        /// </summary>
        Download = 7,
        /// <summary>
        /// 분리모드해제작업 시 암호 입력창
        /// </summary>
        Confirm = 8,
        /// <summary>
        /// 작업 없음
        /// </summary>
        None = 9
    }
}
