/*
 * Holds a scene object with a countdown; each CheckDespawn call lowers the count and destroys the
 * object once it reaches zero.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom.StaticObjects
{
	public class StaticObject {
		protected int Duration;
		protected GameObject staticObject;

		protected StaticObject(int duration) {
			this.Duration = duration;
		}
		public StaticObject(int duration, GameObject staticObject) {
			this.Duration = duration;
			this.staticObject = staticObject;
		}

		internal bool IsSpawned() {
			return this.staticObject != null;
		}

		/// <summary>
		/// Example: Duration 2 returns false on the first call and true, after destroying, on the
		/// second.
		/// </summary>
		internal bool CheckDespawn() {
			if (--Duration <= 0) {
				Despawn();
				return true;
			}

			return false;
		}

		internal void Despawn() {
			if (staticObject != null) {
				UnityEngine.Object.DestroyImmediate(staticObject);
				staticObject = null;
			}
		}
	}
}
