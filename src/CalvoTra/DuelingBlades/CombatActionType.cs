namespace CalvoTra.DuelingBlades
{
	/// <summary>
	/// Ids of the action chooser's own actions, the same values as ActionChooserController's
	/// constants; skills use their skill ids.
	/// </summary>
	public enum CombatActionType
	{
		ATTACK = -1,
		WALK = -2,
		CHARGE = -3,
		CONFIRM = -4,
		RESET = -5
	}
}
