/*
 * Turns mail draw information into the list of WindowItem entries for the mail window.
 */
using System.Collections.Generic;
using CalvoTra.UnityCommons.Util.Window;

namespace CalvoTra.DuelingBlades.Mail
{
    public interface MailWindowItemFactory
    {
        List<WindowItem> CreateMailWindowItems(MailWindowDrawInfo mailWindowDrawInfo);
    }
}
