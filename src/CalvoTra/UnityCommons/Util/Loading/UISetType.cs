/*
 * Shared static UI type; UITypeSetter writes it, and LoadLevelUtil appends it to scene names.
 */
namespace CalvoTra.UnityCommons.Util.Loading
{
    public class UISetType
    {
        public static UIType SetType = default(UIType);
    }
}
