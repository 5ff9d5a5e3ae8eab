/*
 * A static object that, when spawned, places an instance of the ground caltrop prefab at its
 * stored position and lasts its given duration.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom.StaticObjects
{
	public class Caltrop : StaticObject {
		private Vector3 pos;

		public Caltrop(Vector3 pos, int Duration) : base(Duration) {
			this.pos = pos;
		}

		private static readonly string CALTROP_PREFAB_PATH = "Prefabs/BattleField/fx_Caltrops_ground";
		private static readonly GameObject CALTROP_PREFAB = (GameObject)Resources.Load(CALTROP_PREFAB_PATH, typeof(GameObject));

		/// <summary>
		/// Calling Spawn again while spawned creates nothing.
		/// </summary>
		public void Spawn() {
			if (IsSpawned()) {
				return;
			}

			staticObject = (GameObject)GameObject.Instantiate(CALTROP_PREFAB);
			staticObject.transform.position = this.pos;
		}
	}
}
