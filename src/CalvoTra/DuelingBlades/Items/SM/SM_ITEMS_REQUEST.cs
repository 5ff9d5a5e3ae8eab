/*
 * Handles the server's full item list: it replaces the active player's inventory, then starts the
 * timed item effects sent with it.
 */
using UnityEngine;
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Items;

namespace CalvoTra.Duelingblades.Items.SM
{
	public class SM_ITEMS_REQUEST : ServerRequestImpl<SM_ITEMS>
	{
		/// <summary>
		/// Both services are taken from DuelingBladesInjector when the request object is created.
		/// </summary>
		private readonly ItemService itemService = DuelingBladesInjector.ItemService;
		private readonly CalvoTra.DuelingBlades.Player.Items.ItemEffectsService itemEffectsService = DuelingBladesInjector.ItemEffectsService;
		
		#region ServerRequestImpl implementation
		
		protected override void run (SM_ITEMS serverPacket)
		{
			Debug.Log ("Received items list with " + serverPacket.ItemInfos.Length);
			// The inventory is set before the effects are started.
			itemService.SetInventoryItems (serverPacket.ItemInfos);
			itemEffectsService.StartItemEffects (serverPacket.ItemEffects);
		}
		
		#endregion
	}
}
