/// <summary>
/// Parameterless callback invoked when a timer event fires.
/// </summary>
public delegate void TimerEventCall();
