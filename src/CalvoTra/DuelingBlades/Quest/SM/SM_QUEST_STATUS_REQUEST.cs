/*
 * Passes the QuestState carried by the server packet to the injected QuestService, whose SetState
 * updates the quest state and raises its events.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Quest;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Quest.SM
{
    public class SM_QUEST_STATUS_REQUEST : ServerRequestImpl<SM_QUEST_STATUS>
    {
        private QuestService questService = DuelingBladesInjector.QuestService;

        public SM_QUEST_STATUS_REQUEST() { }

        protected override void run(SM_QUEST_STATUS serverPacket)
        {
            questService.SetState(serverPacket.questStatus);
        }
    }
}
