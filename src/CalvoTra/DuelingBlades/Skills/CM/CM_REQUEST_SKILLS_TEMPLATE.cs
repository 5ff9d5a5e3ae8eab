/*
 * Empty template, since the skills request carries no data.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Skills.CM {

    public class CM_REQUEST_SKILLS_TEMPLATE : IClientPacketTemplate {

        public CM_REQUEST_SKILLS_TEMPLATE() {

        }
    }
}
