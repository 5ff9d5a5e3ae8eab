/// <summary>
/// isMobilePlatform always returns true; the file also declares a four-value Directions enum.
/// </summary>
public class PlatformHelper
{
	public PlatformHelper ()
	{}
	
	public static bool isMobilePlatform ()
	{
		return true;
	}
}

enum Directions
{
	LEFT,
	RIGHT,
	UP,
	DOWN
}
