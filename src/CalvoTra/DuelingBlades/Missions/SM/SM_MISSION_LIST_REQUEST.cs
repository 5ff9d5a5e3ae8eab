/*
 * Handles a server mission-list packet by handing its active and completed mission data, in that
 * order, to the mission callbacks fetched from the injector when the handler is constructed.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Missions.SM {
    public class SM_MISSION_LIST_REQUEST : ServerRequestImpl<SM_MISSION_LIST>{
        private readonly MissionCallbacks missionCallbacks = DuelingBladesInjector.MissionCallbacks;

        protected override void run(SM_MISSION_LIST serverPacket) {
            missionCallbacks.ReceivedMissionData(serverPacket.ActiveMissionData, serverPacket.CompletedMissionData);
        }
    }
}
