using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons;
using System.Collections.Generic;


namespace CalvoTra.DuelingBlades.Player.Creation
{
    /*
     *here is saved the basic set of data, which does not depend
     *much on the graphical representation, but the choices, that the
     *user compiles. 
     */
    public class PlayerDataHolder
    {
        public Gender PlayerGender;
        public Dictionary<EquipSlot, RenderItem> EquippableItemTemplates = new Dictionary<EquipSlot, RenderItem>();

        /// <summary>
        /// Starts true, blocking GUI changes until it is cleared.
        /// </summary>
        public bool blockGUI = true;
    }
}
