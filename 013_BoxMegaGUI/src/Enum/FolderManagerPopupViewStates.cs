/*
 * Popup view states: None, or explorer operation, status or notice.
 */
namespace BoxMegaGUI.Enum
{
    public enum FolderManagerPopupViewStates
    {
        None,
        Explorer_Operation,
        Explorer_Status,
        Explorer_Notice
    }
}
