/*
 * Immutable descriptions of selectable appearance elements, grouped by player class. A variant
 * also carries a gender, held in a public field that can be changed after construction.
 */
namespace CalvoTra.DuelingBlades.Player.Appearance
{
    public class AppearanceTemplate
    {
        public readonly int Id;
        public readonly string ElementName;
        public readonly string DisplayName;
        public readonly PlayerClass PlayerClassGroup;

        public AppearanceTemplate(int id, string elementName, string displayName, PlayerClass playerClassGroup)
        {
            Id = id;
            ElementName = elementName;
            DisplayName = displayName;
            PlayerClassGroup = playerClassGroup;
        }
    }

    public class GenderAppearanceTemplate : AppearanceTemplate
    {
        public Gender Gender;

        public GenderAppearanceTemplate(int id, string elementName, string displayName, PlayerClass playerClass, Gender gender) 
            : base(id, elementName, displayName, playerClass)
        {
            this.Gender = gender;
        }
    }
}
