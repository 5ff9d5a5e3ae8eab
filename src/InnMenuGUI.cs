/*
 * Declares the contract for an inn menu view as an abstract Unity component. Callers push player
 * stats, ranks, tab and menu selection, enable flags and an inventory action handler into it
 * through the abstract members. The view reports user input back only through its four events.
 * Subclasses supply all drawing and raise those events through the protected helpers, since C#
 * lets only the declaring class invoke an event.
 */
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

/// <summary>
/// Base class for inn menus. The controller drives it through the abstract setters, and subclasses
/// raise button events through the protected helpers.
/// </summary>
public abstract class InnMenuGUI : MonoBehaviour
{
    /// <summary>
    /// Each of the four delegate types takes no arguments, so a listener learns only that a button
    /// or selection fired, not which option or filter was chosen.
    /// </summary>
    public delegate void ExitButtonClickedEvent ();

	public delegate void BuySkillSlotButtonClickedEvent ();

	public delegate void SkillFilterSelectedEvent ();

	public delegate void InventoryOptionSelectedEvent ();

	internal InnMenuController controller;

	public event ExitButtonClickedEvent OnExitButtonClicked;
	
	public event BuySkillSlotButtonClickedEvent OnBuySkillSlotButtonClicked;
	
	public event InventoryOptionSelectedEvent OnInventoryOptionSelected;
	
	public event SkillFilterSelectedEvent OnSkillFilterSelected;

	public abstract void OnClassChanged (PlayerClass playerClass);

	/// <summary>
	/// The slot unlock value is a byte, so at most 255 unlocks can be shown.
	/// </summary>
	public abstract void OnUpdatedSkillSlotUnlock(byte skillSlotUnlock);

    public abstract void EnableExitButton(bool enable);

	public abstract void EnableMenuButtons (bool enabled);

	public abstract void EnablePageWindow (bool enabled);

	public abstract void EnableTabMenu (bool enabled);

	public abstract void EnableFilterMenu (bool enabled);

	public abstract void EnableGUI (bool enable);

	public abstract void Init (GamePlayer player);

	public abstract void SetSelectedTab (InnTab innTab);

	public abstract void SetSelectedMenuOption (MenuOption menuOption);

	public abstract void SetStrength (int strength);

	public abstract void SetDefense (int defense);

	public abstract void SetAgility (int agility);

	public abstract void SetHp (int hp);

	public abstract void SetWins (int wins);

	public abstract void SetLosses (int losses);

	public abstract void SetWinsPercent (int percent);

	public abstract void SetLongestStreak (int streak);

	/// <summary>
	/// The global rank is a long while the friends rank is an int, so only the global rank accepts
	/// values above int.MaxValue.
	/// </summary>
	public abstract void SetPlayerRank (long rankGlobal, int rankFriends);

	public abstract void SetInventoryActionHandler (InventoryActionHandler inventoryActionHandler);

	/// <summary>
	/// The property is read-only, so callers can read the slot count but cannot set it through this
	/// type.
	/// </summary>
	public abstract int TotalSkillSlotCount { get; }

	/// <summary>
	/// Each raise helper does nothing when no listener is attached.
	/// </summary>
	protected void ExitButtonClicked ()
	{
		// The field is compared to null before the call because invoking an event with no
		// subscribers would throw a NullReferenceException.
		if (this.OnExitButtonClicked != null) {
			this.OnExitButtonClicked ();
		}
	}

	protected void BuySkillSlotClicked ()
	{
		if (this.OnBuySkillSlotButtonClicked != null) {
			this.OnBuySkillSlotButtonClicked ();
		}
	}

	protected void InventoryOptionSelected ()
	{
		if (this.OnInventoryOptionSelected != null) {
			this.OnInventoryOptionSelected ();
		}
	}

	protected void SkillFilterSelected ()
	{
		if (this.OnSkillFilterSelected != null) {
			this.OnSkillFilterSelected ();
		}
	}
}
