/*
 * Skill effect that, when started, shows an EP change as floating text on the affected creature's
 * PlayerControl. Any status type other than EP stops it with an exception.
 */
using System;
using CalvoTra.DuelingBlades.Skills.Effects;

namespace CalvoTra.DuelingBlades.Skills.Effects
{

    public class AddStatusEffect : Effect
    {

        private readonly StatusType statusType;
        private readonly int modifiedEp;

        public AddStatusEffect(StatusType statusType, int modifiedEp)
        {
            this.statusType = statusType;
            this.modifiedEp = modifiedEp;
        }

        protected override void StartEffect(float delay)
        {
            // The delay argument is ignored, and the text appears at once.
            if (statusType == StatusType.EP)
            {
                Effected.CreatureGameObject.GetComponent<PlayerControl>().CreateEpModifacitonText(modifiedEp);
            }
            else
            {
                throw new Exception("Unhandled status type for AddStatus");
            }
        }
    }
}
