/// <summary>
/// Analytics groups; only a lobby group is defined.
/// </summary>
public enum AnalyticGroup
{
    LOBBY
}
