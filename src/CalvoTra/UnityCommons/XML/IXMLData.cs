/*
 * Something whose data is loaded from XML when LoadXMLData is called.
 */
namespace CalvoTra.UnityCommons.XML
{
	public interface IXMLData
	{
		void LoadXMLData ();
	}
}
