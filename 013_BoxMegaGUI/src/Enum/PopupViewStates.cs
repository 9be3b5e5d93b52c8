/*
 * Two popup views, ProductInfo and Message, numbered 0 and 1.
 */
namespace BoxMegaGUI.Enum
{
    public enum PopupViewStates { ProductInfo, Message };
}
