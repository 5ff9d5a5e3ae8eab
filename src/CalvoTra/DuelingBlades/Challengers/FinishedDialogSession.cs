/*
 * Parameterless callback for when a dialog session finishes.
 */
namespace CalvoTra.DuelingBlades.Challengers
{
    public delegate void OnFinishedDialogSession();
}
