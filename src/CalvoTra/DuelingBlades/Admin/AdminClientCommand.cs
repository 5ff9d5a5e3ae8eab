/*
 * Base for admin commands handled on the client instead of being sent to the server.
 */
namespace CalvoTra.DuelingBlades.Admin
{
    public abstract class AdminClientCommand
    {
        public AdminConsoleGUI adminConsoleGUI;

        public abstract bool Handle(string msg);

        public virtual void Init() { }
    }
}
