/// <summary>
/// Kinds of tooltip content: skill, item, EXP, generic or AP info.
/// </summary>
public enum TooltipType
{
    SKILL_INFO,
    ITEM_INFO,
    EXP_INFO,
    GENERIC_INFO,
    AP_INFO
}
