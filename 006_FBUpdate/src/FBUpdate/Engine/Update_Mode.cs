namespace FBUpdate.Engine
{
    /// <summary>
    /// None is 0, the default when no launch source has been set.
    /// </summary>
    public enum Update_Mode
    {
        None,
        RunFromFilingBox,              // 클라이언트 FilingBox에 의해 실행되는 경우
        RunFromSchtasks,               // Schtasks에 의해 실행될 경우
    }
}
