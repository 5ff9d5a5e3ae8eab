/*
 * Receives the final integer score when a mini game completes.
 */
namespace CalvoTra.DuelingBlades.MiniGames
{
    public interface MiniGameFinishedListener
    {
        void MiniGameCompleted(int score);
    }
}
