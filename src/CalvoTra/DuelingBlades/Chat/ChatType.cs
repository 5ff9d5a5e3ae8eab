/*
 * Tells lobby chat apart from chat on the battle field.
 */
namespace CalvoTra.Duelingblades.Chat
{
	public enum ChatType
	{
		LOBBY, 
		BATTLE_FIELD
	}
}
