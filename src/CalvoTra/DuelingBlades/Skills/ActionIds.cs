/*
 * Action ids for the chooser. Button layout and the default IsEnabled test compute with and
 * compare these values, so changing them moves or disables buttons.
 */
namespace CalvoTra.DuelingBlades.Skills {
	public class ActionIds {
		// Regular actions
		public const int ATTACK_ACTION_ID = -1;
		public const int MOVE_ACTION_ID = -2;
		public const int CHARGE_ACTION_ID = -3;
		public const int CONFIRM_ACTION_ID = -4;
		public const int RESET_ACTION_ID = -5;
		public const int NO_ATTACK_ACTION_ID = -6;

		//GUI actions
		public const int EMPTY_ACTION_ID = -10;
	}
}
