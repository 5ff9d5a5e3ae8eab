/// <summary>
/// Tween kinds that can be selected, from all to move, rotate, scale, shake and look.
/// </summary>
public enum iTweenFSMType{
    all,
    move,
    rotate,
    scale,
    shake,
    position,
    value,
    look,
}
