/*
 * Handles a drop that lands on no target; the call carries no item argument.
 */
namespace CalvoTra.DuelingBlades.GUIUtility.Drag
{
    public interface DropToVoidHandler
    {
        void HandleDroppedToVoid();
    }
}
