/*
 * Declares the enumerations the program shares for login method and result, server connection
 * state, user role, user info state, file-operation progress, protected-area warnings and sharing
 * permission; they hold values only.
 */
namespace Box.defines
{
    /// <summary>
    /// 사용자 인증 방식
    /// </summary>
    public enum LoginType
    {
        TYPE_NONE = 0,
        TYPE_IDPW = 1,
        TYPE_IDOTP = 2,
        TYPE_OFFLINEDRIVE = 3,
        TYPE_IDOTP_PW = 4,
        TYPE_FINGERPRINT = 5,
    }

    /// <summary>
    /// 로그인 에러코드
    /// </summary>
    public enum LoginErrorCode : uint
    {
        /// <summary>
        /// The values are explicit hex numbers from 0x00 to 0x0b on a uint base, so success is zero
        /// and CODE_NONE is the highest value, not the default.
        /// </summary>
        CODE_SUCCESS_LOGIN = 0x00,
        CODE_STOP_ACCOUNT = 0x01,
        CODE_EXPIRE_ACCOUNT = 0x02,
        CODE_NON_ACCOUNT = 0x03,
        CODE_ERROR_PASSWORD = 0x04,
        CODE_REJECTED_IP = 0x05,
        CODE_FAIL_SSOLOGIN = 0x06,
        CODE_ERROR_SSOLOGIN = 0x07,
        CODE_USE_OTP = 0x08,        
        CODE_PASSWORD_EXPIRED = 0x09,
        CODE_TEMP_PASSWORD = 0X0a,
        CODE_NONE = 0x0b
    }

    /// <summary>
    /// 서버 연결 상태
    /// </summary>
    public enum NetworkStatus
    {
        /// <summary>
        /// The members take implicit values from 0, so Online is 0 and is the default.
        /// </summary>
        Online, // 온라인
        OffLine_Grpserver, 
        OffLine_Web,
        OffLine_All,
    }

    /// <summary>
    /// 로그인 타입
    /// </summary>
    public enum User_Auth
    {
        general_user,
        department_manager,
        administrator,
    }

    /// <summary>
    /// 사용자 정보 상태
    /// </summary>
    public enum USERINFO_STATUS
    {
        None,
        Change_Password,
    }

    public enum ProgressType
    {
        None,
        Copy,
        Move,
        Delete,
        Compress,
    }

    public enum WarningAction
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 matches no member.
        /// </summary>
        createFile = 1,
        createDirectory = 2,
        Delete = 3,
        RenameOrMove = 4,
        createFileorFolder = 5,
    }

    public enum WarningAction_ErrCode
    {
        LimitedSystemArea = 1,
    }

    /// <summary>
    /// 공유 수행 권한 타입
    /// </summary>
    public enum ShareType
    {
        /// <summary>
        /// Each sharing kind after None is followed by its _Auth variant, numbered 0 to 6 in order.
        /// </summary>
        None,
        Share,
        Share_Auth,
        Project,
        project_Auth,
        Secret,
        Secret_Auth,
    }
}
