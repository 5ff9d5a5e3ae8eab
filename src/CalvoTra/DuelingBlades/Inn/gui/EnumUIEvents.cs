/*
 * Inn menu enums: menu option codes, inn tabs, and an item-category filter.
 */
using System;

namespace CalvoTra.DuelingBlades.Inn.gui
{
	public enum MenuOption
	{
		ITEMS = 0x00, BLACKSMITH = 0x01, CRAFT = 0x02,
		SKILLS = 0x03, INVENTORY = 0x04, EXIT = 0x05
	}

	public enum InnTab
	{
		STATS, EQUIP, SKILLS
	}

    /// <summary>
    /// Each member is a power of two, so Weapon | Top is 0x03 and holds both flags.
    /// </summary>
    [Flags]
    public enum MenuOptionFilter
    {
        Weapon = 0x01,
        Top = 0x02,
        Pants = 0x04,
        Hair = 0x08,
        Face = 0x10,
        Skills = 0x20,
        Other = 0x40,
        Armor = 0x80
    }
}
