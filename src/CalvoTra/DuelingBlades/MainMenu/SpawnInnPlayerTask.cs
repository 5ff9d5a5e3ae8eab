/*
 * Spawns the player's character at the world origin with no rotation, then hides its whole object
 * tree once the base post-load step has run.
 */
using System;
using UnityEngine;
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Player;
namespace CalvoTra.DuelingBlades.MainMenu{
	public class SpawnInnPlayerTask : SpawnPlayerTask {
		private static readonly String INN_OBJECT_NAME = "InnMenu";
		
		public SpawnInnPlayerTask(DuelingBladesCharacterGeneratorFactory characterGeneratorFactory, GamePlayer player) : 
			base(characterGeneratorFactory, player, Vector3.zero, Quaternion.identity){
		}
		
		public override void StartPostLoadingTask ()
		{
			base.StartPostLoadingTask ();
			// Runs after the base post-load step, so the hiding applies to the creature that step
			// left in place.
			gameCreature.CreatureGameObject.SetActiveRecursively(false);
		}
	}
}
