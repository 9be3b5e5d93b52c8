namespace FBUpdate.Engine
{
    /// <summary>
    /// These values are the commands sent by the server, so existing numbers must stay fixed.
    /// CMD_SHELLEXTENSION and CMD_CHANGEURL follow implicitly as 9 and 10.
    /// </summary>
    public enum UpdateCMD
    {
        CMD_NONE,

        CMD_SERVICE = 1, // 서비스 기동
        CMD_REBOOT_SERVICE = 2, // 서비스 기동하고, 윈도우 부팅시 시작설정
        CMD_DELETE_SERVICE = 3, // 서비스 제거

        CMD_INSTALL = 4, // 설치후 지운다
        CMD_DELETE = 5, // profixnew 폴더 자체를 지움.

        CMD_KILL_PROCESS = 6, // 프로세스 종료만
        CMD_REBOOT_KILL = 7, // 프로세스 종료하고 윈도우 부팅시 시작설정
        CMD_KILL_START = 8, // 프로세스 종료하고 시작

        CMD_SHELLEXTENSION,     // Shell Extension 일경우
        CMD_CHANGEURL,          // URL 변경
    }
}
