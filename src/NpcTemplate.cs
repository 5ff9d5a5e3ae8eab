/*
 * Read-only description of an NPC, holding its identity, class, appearance parts, level, attack
 * stats, skill ids and an alias. GameNpc and NpcCharacterGenerator read their data from it.
 */
using System;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Player;

public class NpcTemplate  {
    
    public readonly int Id;
    public readonly string Name;
    public readonly Gender Gender;
    
    public readonly PlayerClass PlayerClass;
    
    public readonly string Hair;
    public readonly string Face;
    public readonly string Top;
    public readonly string Pants;
    public readonly string Weapon;
    public readonly int Level;
    /// <summary>
    /// Unlike the other fields this one isn't readonly, so it can be reassigned after construction.
    /// </summary>
    public AttackStatsTemplate AttackStatsTemplate;

    /// <summary>
    /// The caller's array is kept as it is, so later changes to it show through this template.
    /// </summary>
    public readonly int[] SkillIds;

    public readonly string OpenGraphAlias;

    public NpcTemplate(int id, string name, Gender gender,
            string hair, string face, string top, string pants, string weapon, int level, PlayerClass playerClass,
            AttackStatsTemplate attackStatsTemplate, int[] skillIds, string openGraphAlias) {
        this.Id = id;
        this.Name = name;
        this.Gender = gender;
        this.Hair = hair;
        this.Face = face;
        this.Top = top;
        this.Pants = pants;
        this.Weapon = weapon;
        this.Level = level;
        this.PlayerClass = playerClass;
        this.AttackStatsTemplate = attackStatsTemplate;
        this.SkillIds = skillIds;
        this.OpenGraphAlias = openGraphAlias;
    }

    public bool HasWeapon() {
        // An empty Weapon string means no weapon, and NpcCharacterGenerator then leaves out the
        // weapon segment.
        return this.Weapon != String.Empty;
    }

}
