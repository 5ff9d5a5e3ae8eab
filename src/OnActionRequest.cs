/// <summary>
/// Callback that requests the action with the given id.
/// </summary>
public delegate void OnActionRequest( int actionId );
