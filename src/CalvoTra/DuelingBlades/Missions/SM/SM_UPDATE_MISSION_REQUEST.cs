/*
 * Handles a server mission-update packet by pulling the mission id and status out of its single
 * MissionData entry and broadcasting them through the injector-supplied mission callbacks.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Missions.SM {
    public class SM_UPDATE_MISSION_REQUEST : ServerRequestImpl<SM_UPDATE_MISSION> {
        private readonly MissionCallbacks missionCallbacks = DuelingBladesInjector.MissionCallbacks;

        protected override void run(SM_UPDATE_MISSION serverPacket) {
            missionCallbacks.BroadcastUpdateMission(serverPacket.MissionData.MissionId, serverPacket.MissionData.Status);
        }
    }
}
