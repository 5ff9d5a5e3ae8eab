/*
 * Handles a server mission-completed packet by passing its mission id and completion count to the
 * mission callbacks, which are taken from the injector when the handler is constructed.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Missions.SM {
    public class SM_COMPLETE_MISSION_REQUEST : ServerRequestImpl<SM_COMPLETE_MISSION> {
        private readonly MissionCallbacks missionCallbacks = DuelingBladesInjector.MissionCallbacks;

        protected override void run(SM_COMPLETE_MISSION serverPacket) {
            missionCallbacks.BroadcastCompletedMission(serverPacket.MissionId, serverPacket.Completions);
        }
    }
}
