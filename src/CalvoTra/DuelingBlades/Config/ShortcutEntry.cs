/*
 * Pairs a display text with a Unity KeyCode; both are public, settable fields.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Config
{
    public class ShortcutEntry
    {
        public string DisplayText;
        public KeyCode ShortcutKeyCode;

        public ShortcutEntry(string displayText, KeyCode shortcutKeyCode)
        {
            this.DisplayText = displayText;
            this.ShortcutKeyCode = shortcutKeyCode;
        }
    }

}
