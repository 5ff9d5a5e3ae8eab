/*
 * Process-wide shutdown flag, set by the shutdown state packet handler.
 */
namespace CalvoTra.DuelingBlades.Shutdown {
    public class ServerShutdownState {
        public static bool IsInShutdown;
    }
}
