namespace BoxMegaGUI.ViewModel
{
    /// <summary>
    /// Screens of the allowed-access view: sign-in, app settings and folder settings.
    /// </summary>
    public enum AllowViewMode
    {
        AllowViewMain,                      // 로그인 화면
        SettingAlowedApp,                   // 허용 앱 설정
        SettingAccessFolder,                // MEGA 폴더 설정
    }
}
