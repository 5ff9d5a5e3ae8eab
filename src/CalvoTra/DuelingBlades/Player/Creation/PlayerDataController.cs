/*
 * Holds the gender and per-slot item choices made while creating a character, a blockGUI flag that
 * starts true, and the connector that the GUI's data providers notify after a change.
 */
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons;
using System.Collections.Generic;


namespace CalvoTra.DuelingBlades.Player.Creation
{
    public class PlayerDataController
    {
        public Gender PlayerGender;
        public Dictionary<EquipSlot, RenderItem> EquippableItemTemplates = new Dictionary<EquipSlot, RenderItem>();

        public readonly PlayerCreationGUIConnector contrl;
        public bool blockGUI = true;

        public PlayerDataController(PlayerCreationGUIConnector contrl)
        {
            this.contrl = contrl;
        }
    }
}
