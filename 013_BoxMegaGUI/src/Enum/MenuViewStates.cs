/*
 * Two menu views, AllowAppManager and FolderManager, numbered 0 and 1.
 */
namespace BoxMegaGUI.Enum
{
    public enum MenuViewStates { AllowAppManager, FolderManager };
}
