using UnityEngine;

/// <summary>
/// Analytics switches, set in the inspector of the game container and read once by the analytics
/// service's Initialize.
/// </summary>
public class DBAnalyticsSettings : MonoBehaviour
{
	/// <summary>
	/// When false no analytics service is registered and every event is dropped.
	/// </summary>
	public bool Enabled;

	/// <summary>
	/// Lets the services report from the editor too.
	/// </summary>
	public bool LogInEditorMode;

	/// <summary>
	/// Forwards errors, asserts and exceptions of the Unity log as error events.
	/// </summary>
	public bool LogErrors;
}
