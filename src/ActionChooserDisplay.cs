/*
 * Shows attack and skill fans at each creature's position, turned to the given direction, and
 * later removes them together. Each Display call makes a fan through the injected factory, places
 * it, keeps it in fanContainers and merges its hit flag into hasHit. DestroyFansWithDelay starts a
 * coroutine that waits longer if any shown fan hit, then destroys every stored fan and resets the
 * state for the next round.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Skills;
using System.Collections.Generic;
using System.Collections;
using CalvoTra.DuelingBlades.BattleRoom.AttackFan;
using CalvoTra.DuelingBlades.Injection;
public class ActionChooserDisplay : MonoBehaviour {
    
    public static readonly string ACTION_CHOOSER_GUI_NAME = "BattleFieldManager";

    /// <summary>
    /// ORed with each displayed fan's hit flag, so one hit keeps it true until DestroyFans resets
    /// it.
    /// </summary>
    private bool hasHit = false;
    private IAttackFanFactory attackFanFactory = DuelingBladesInjector.IAttackFanFactory;

    private List<GameObject> fanContainers = new List<GameObject>();

    private static readonly float DISPLAY_FAN_TIME = 2.2f;
    private static readonly float NO_HIT_DISPLAY_FAN_TIME = 1.7f;

    public void DisplaySkillFan(GameCreature gameCreature, PhysicalSkill skill, short direction, bool hasHit) {
        GameObject fanContainerObject = attackFanFactory.GenerateSkillFan(skill, gameCreature);
        setupFanLocation(fanContainerObject, gameCreature, direction);
        fanContainers.Add(fanContainerObject);

        this.hasHit |= hasHit;
    }

    public void DisplayAttackFan(GameCreature gameCreature, short direction, bool hasHit) {
        GameObject fanContainerObject = attackFanFactory.GenerateAttackFan(gameCreature);
        setupFanLocation(fanContainerObject, gameCreature, direction);
        fanContainers.Add(fanContainerObject);

        this.hasHit |= hasHit;
    }

    private void setupFanLocation(GameObject fanContainerObject, GameCreature gameCreature, short direction) {
        fanContainerObject.transform.position = gameCreature.CreatureGameObject.transform.position;
        // Quaternion.Euler takes degrees, so direction is a yaw angle around the vertical axis.
        fanContainerObject.transform.rotation = Quaternion.Euler(0, direction, 0);
    }

    public void DestroyFansWithDelay() {
        StartCoroutine(DestroyFans());
    }

    private IEnumerator DestroyFans() {
        // With a hit the fans stay for 2.2 seconds, without one for 1.7 seconds.
        float hitTime = hasHit ? DISPLAY_FAN_TIME : NO_HIT_DISPLAY_FAN_TIME;
        Debug.Log("Hit time clear?!: " + hitTime + " has hit " + hasHit);
        yield return new WaitForSeconds(hitTime);
        // Fans added during the wait are destroyed too, since the list is read only after the
        // delay.
        foreach (GameObject fanContainerObject in fanContainers) {
            DestroyImmediate(fanContainerObject);
        }
        hasHit = false;
        fanContainers.Clear();  
    }
}
