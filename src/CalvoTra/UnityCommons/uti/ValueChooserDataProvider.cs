/*
 * Steps back and forth through values and returns the current one.
 */
namespace CalvoTra.UnityCommons.uti
{
	public interface ValueChooserDataProvider
	{
		string GetValue ();
		void Next ();
		void Previous ();
	}
}
