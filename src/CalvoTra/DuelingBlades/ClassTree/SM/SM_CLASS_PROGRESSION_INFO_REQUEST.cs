/*
 * Applies the server's class progression reply to the active player. It copies the current class
 * points, then rebuilds both the active upgrades and the owned classes from the upgrade list, one
 * entry per upgrade. NOVICE is added when the server did not list it. Class tree listeners are
 * told to reset only after the player data has been updated.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.ClassTree.PacketData;
using CalvoTra.UnityCommons.Network.Server;
using System.Collections.Generic;
using UnityEngine;

namespace CalvoTra.Duelingblades.ClassTree.SM {
	public class SM_CLASS_PROGRESSION_INFO_REQUEST : ServerRequestImpl<SM_CLASS_PROGRESSION_INFO> {
        
		readonly CharactersDataContainer characterDataContainer = DuelingBladesInjector.CharactersDataContainer;
        readonly ClassTreeCallbacks classTreeCallbacks = DuelingBladesInjector.ClassTreeCallbacks;
		
        protected override void run(SM_CLASS_PROGRESSION_INFO serverPacket)
        {
			
			Debug.Log ("Received information on player class progression. Class Points:" + serverPacket.CurrentCP+" size of upgrade info: "+serverPacket.Upgrades.Length);
			
			PlayerCommonData playerCommonData = characterDataContainer.ActivePlayer.PlayerCommonData;
            playerCommonData.ClassPoints = serverPacket.CurrentCP;   
            var activeUpgrades = new List<ClassProgressionInfo>();
			// Assigns a fresh list rather than appending, so classes from an earlier reply are
			// dropped. A class listed twice in the packet is added twice.
			var ownedClasses = playerCommonData.OwnedClasses = new List<PlayerClass>();
			
			foreach (ClassProgressionUpgrade upgrades in serverPacket.Upgrades) {
				activeUpgrades.Add (new ClassProgressionInfo (upgrades.PlayerClass, upgrades.ProgressionLevel));
				ownedClasses.Add (upgrades.PlayerClass);
			}
			playerCommonData.PlayerStats.SetActiveUpgrades (activeUpgrades);
			if (!ownedClasses.Contains (PlayerClass.NOVICE)) {
				ownedClasses.Add(PlayerClass.NOVICE);
			}
            classTreeCallbacks.BroadcastClassTreeReset();
        }

    }
}
