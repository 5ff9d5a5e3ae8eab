/*
 * Level-up popup button kinds: share experience or class tree.
 */
namespace CalvoTra.DuelingBlades.Popup_Window
{
    public enum PopupButtonType
    {
        LEVEL_UP_SHARE_EXP, LEVEL_UP_CLASS_TREE
    }
}
