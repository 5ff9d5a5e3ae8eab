/*
 * Holds the default key bindings as a dictionary from shortcut id to entry, where each entry pairs
 * a display label with a Unity KeyCode. The number keys 1 to 8 go to the eight skill slots, Q, W
 * and E go to actions, and C, R and N go to buttons.
 */
using UnityEngine;

using System.Collections.Generic;

namespace CalvoTra.DuelingBlades.Config {

	public class ActionShortcutsConfig {
		/// <summary>
		/// The dictionary is public and mutable. Assigning through the indexer replaces an existing
		/// entry rather than throwing, so setting an id again rebinds it.
		/// </summary>
		public Dictionary<ShortcutEntryId, ShortcutEntry> Shortcuts = new Dictionary<ShortcutEntryId, ShortcutEntry>();
		
		public ActionShortcutsConfig() {
			Shortcuts[ShortcutEntryId.SKILL_SLOT_1] = new ShortcutEntry("1", KeyCode.Alpha1);
			Shortcuts[ShortcutEntryId.SKILL_SLOT_2] = new ShortcutEntry("2", KeyCode.Alpha2);
			Shortcuts[ShortcutEntryId.SKILL_SLOT_3] = new ShortcutEntry("3", KeyCode.Alpha3);
			Shortcuts[ShortcutEntryId.SKILL_SLOT_4] = new ShortcutEntry("4", KeyCode.Alpha4);
			Shortcuts[ShortcutEntryId.SKILL_SLOT_5] = new ShortcutEntry("5", KeyCode.Alpha5);
			Shortcuts[ShortcutEntryId.SKILL_SLOT_6] = new ShortcutEntry("6", KeyCode.Alpha6);
			Shortcuts[ShortcutEntryId.SKILL_SLOT_7] = new ShortcutEntry("7", KeyCode.Alpha7);
			Shortcuts[ShortcutEntryId.SKILL_SLOT_8] = new ShortcutEntry("8", KeyCode.Alpha8);
			
			Shortcuts[ShortcutEntryId.ACTION_MOVE] = new ShortcutEntry("Q", KeyCode.Q);
			Shortcuts[ShortcutEntryId.ACTION_ATTACK] = new ShortcutEntry("W", KeyCode.W);
			Shortcuts[ShortcutEntryId.ACTION_CHARGE] = new ShortcutEntry("E", KeyCode.E);

			Shortcuts[ShortcutEntryId.BUTTON_CONFIRM] = new ShortcutEntry("C", KeyCode.C);
			Shortcuts[ShortcutEntryId.BUTTON_RESET] = new ShortcutEntry("R", KeyCode.R);
			Shortcuts[ShortcutEntryId.BUTTON_NO_ATTACK] = new ShortcutEntry("N", KeyCode.N);			
		}
	}
}
