/*
 * Decoy effect. After a fixed timer wait it moves the real creature to its new spot and clones the
 * creature's GameObject once per decoy position. It then plays the decoy-in animation on the
 * creature and on every clone, and registers each clone with the battlefield as a static object.
 * The delay passed to Start is not used; the wait is always the constant 2000, and the global
 * timer must be set beforehand.
 */
using CalvoTra.DuelingBlades.BattleRoom.StaticObjects;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Skills.Effects
{

    public class SpawnDecoysEffect : Effect
    {
        public Vector2 PlayerPosition;
        public Vector2[] DecoysPositions;

        public SpawnDecoysEffect(Vector2 playerPos, Vector2[] decoysPos)
        {
            this.PlayerPosition = playerPos;
            this.DecoysPositions = decoysPos;
        }

        protected override void StartEffect(float delay)
        {
            timer.registerTimerEvent(new TimerEventCall(() => execute()), 2000);
        }


        private void execute()
        {
            GameObject[] decoys = new GameObject[DecoysPositions.Length];

            SpawnOnPosition(Effected.CreatureGameObject, PlayerPosition);

            for (int i = 0; i < DecoysPositions.Length; i++)
            {
                decoys[i] = CreateDecoy(DecoysPositions[i]);
            }

            ShowDecoyInAnimation(Effected.CreatureGameObject);

            foreach (GameObject decoyGo in decoys)
            {
                ShowDecoyInAnimation(decoyGo);
                Effected.BattleInfo.BattleField.AddStaticObject(new StaticObject(2, decoyGo));
            }

        }

        private void ShowDecoyInAnimation(GameObject go)
        {
            go.GetComponent<PlayerControl>().ExecuteAction("DoDecoyIn");
        }

        private GameObject CreateDecoy(Vector2 pos)
        {
            // Instantiate copies the creature together with its components, so the clone has the
            // PlayerControl that ShowDecoyInAnimation needs.
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(Effected.CreatureGameObject);
            SpawnOnPosition(go, pos);
            return go;
        }

        private void SpawnOnPosition(GameObject gameObject, Vector2 pos)
        {
            Transform transfrom = gameObject.transform;
            // The Vector2 y value maps to world z, with the height set to 0.
            Vector3 vector = new Vector3(pos.x, 0, pos.y);
            transfrom.position = vector;
        }
    }

}
