/// <summary>
/// DevLoginGUI variant whose overrides are all empty except SetVersionName, which only logs the
/// version; it draws nothing and never requests a connection.
/// </summary>
public class DevLoginScaleformGUI : DevLoginGUI
{
	private const string TEXT_MESSAGE = "txtMessage";
	private const string TEXT_VERSION = "txtVersion";
	
	private const string BUTTON_START = "btnStart";
	
	void Start ()
	{
	}

	public override void SetMessage (string message)
	{

	}

	public override void SetVersionName (string versionName)
	{
		UnityEngine.Debug.Log("Set version name: " + versionName);
		
	}

	public override void ShowLoginObjects (bool show)
	{
		
	}
	
	private void OnStartPressed()
	{

	}
	
	public override void Init ()
	{
		
	}
}
