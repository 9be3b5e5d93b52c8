namespace BoxMegaGUI.Model {
    /// <summary>
    /// 메뉴 타입
    /// </summary>
    public enum MenuViewType { AllowdedApps, Folders}
}
