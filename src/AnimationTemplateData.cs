using System.Collections.Generic;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;

/// <summary>
/// Animation templates: the count of parsed nodes (the getters are in AnimationData.cs).
/// </summary>
public partial interface AnimationTemplateData
{
    int Count();
}
