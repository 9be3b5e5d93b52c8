namespace MegaService
{
    /// <summary>
    /// The event codes are strings, so their leading zeros are kept and they compare as text.
    /// </summary>
    internal static class Constants
    {
        // APP 이벤트로그 (처리 중 예외 발생시 상태 처리 (시작프로세스 자가 점검))
        // 미점유 상태
        public const string CLIENT_ADDS_APP = "050";
        public const string CLIENT_DEL_APP = "051";

        // 드라이브 문자 등록, 삭제
        public const string CLIENT_MOUNT_DRIVE = "052";
        public const string CLIENT_UNMOUNT_DRIVE = "053";

        // 로그인, 로그아웃, 로그인 실패
        public const string CLIENT_LOGIN_PASS = "054";
        public const string CLIENT_LOGOUT_PASS = "055";
        public const string CLIENT_LOGIN_FAIL = "056";

        // 무결성
        public const string CLIENT_INTEGRITY_PASS_REGULAR = "501";
        public const string CLIENT_INTEGRITY_FAIL_REGULAR = "502";
        public const string CLIENT_PROCESS_RUN_ERROR = "503";
        public const string CLIENT_INTEGRITY_PASS_ONCE = "504";
        public const string CLIENT_INTEGRITY_FAIL_ONCE = "505";
        public const string CLIENT_SELF_INTEGRITY_PASS = "506";
    }
}
