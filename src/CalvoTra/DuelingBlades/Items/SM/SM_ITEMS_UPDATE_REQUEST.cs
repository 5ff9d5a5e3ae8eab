/*
 * Handles an items-update packet from the server by passing each ItemUpdate it carries, in packet
 * order, to the item service that the injector supplies when this request object is created.
 */
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.Duelingblades.Items.PacketData;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Items.SM {
    public class SM_ITEMS_UPDATE_REQUEST : ServerRequestImpl<SM_ITEMS_UPDATE> {

        readonly ItemService itemService = DuelingBladesInjector.ItemService;

        public SM_ITEMS_UPDATE_REQUEST() {
        }

        override protected void run(SM_ITEMS_UPDATE serverPacket) {
            foreach (ItemUpdate itemUpdate in serverPacket.ItemsUpdates) {
                itemService.HandleItemUpdate(itemUpdate);
            }
        }
    }
}
