namespace CalvoTra.DuelingBlades.Admin
{
    /// <summary>
    /// 'q' hides the console, as its welcome text tells.
    /// </summary>
    public class CloseConsoleCommand : AdminClientCommand
    {
        private const string COMMAND = "q";

        public override bool Handle(string msg)
        {
            if (msg != COMMAND)
            {
                return false;
            }

            adminConsoleGUI.HideConsole();
            return true;
        }
    }
}
