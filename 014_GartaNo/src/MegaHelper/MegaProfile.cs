namespace MegaHelper
{
    /// <summary>
    /// Setup steps in order. The steps run from 0 to 4 as declared, so a later step always compares
    /// greater; the start-and-mount states after them run from 5 to 8.
    /// </summary>
    public enum MegaState
    {
        None_Step1,
        Install_App_Step2,
        Install_Service_Step3,
        Start_Server_And_Mountindg_Step4,
        CompletedMounted_Step5,

        // What the controller's start-and-mount reports. The success names all mean Completed.
        Unknown,
        Disconnected,
        Connecting,
        Completed,
        Success_Mount = Completed,
        MOUNT_SUCCESS = Completed,
        STATE_MOUNT = Completed,
        STATE_CONNECTED = Completed
    }

    /// <summary>
    /// 메가 계정 설정 상태 정의
    /// </summary>
    public enum Acount_Setup_State
    {
        None,
        Register,   // 등록 중이다.
        Verify,     // 검증 등록 중이다.
        Finish      // 등록 확정이 마무리 되었다.
    }
}
