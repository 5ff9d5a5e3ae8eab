namespace CalvoTra.UnityCommons.Util.ClickHandler
{
	/// <summary>
	/// Something the click handler can register as clicked; the interfaces that extend it say
	/// what a click does.
	/// </summary>
	public interface ClickableEntity
	{
	}
}
