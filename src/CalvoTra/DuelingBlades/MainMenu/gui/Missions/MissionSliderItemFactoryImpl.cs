/*
 * Builds and caches the window items for the active player's accepted and completed missions, and
 * rebuilds each list only after it has been marked stale. Init subscribes to two events. A cache
 * event from MissionService marks both lists stale. A per-mission update from MissionCallbacks
 * marks only the accepted list stale. The Create methods rebuild a stale list from
 * charactersDataContainer.ActivePlayer, then return the cached list.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Missions;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.MainMenu.gui.Missions
{
    public class MissionSliderItemFactoryImpl : MissionSliderItemFactory
    {
        private readonly List<WindowItem> acceptedMissionSliderItems = new List<WindowItem>();
        private readonly List<WindowItem> completedMissionSliderItems = new List<WindowItem>();

        public MissionService missionService;
        public CharactersDataContainer charactersDataContainer;
        public MissionCallbacks missionCallbacks;
        private bool needAcceptedMissionCacheUpdate = true;
        private bool needCompletedMissionCacheUpdate = true;
        private bool loadingMissions = true;

	    public bool LoadingMission {
		    get { return loadingMissions; }
	    }

	    public void Init()
        {
            // Init must run after the three public fields are assigned, because it subscribes to
            // their events. Without it, each list is built once on the first call and never
            // refreshed.
            missionCallbacks.OnUpdateMission += this.updateMissionHandler;
            missionService.OnUpdateMissionCacheEvent += this.OnUpdateMissionData;
        }

       
        

        private void OnUpdateMissionData()
        {
            needAcceptedMissionCacheUpdate = true;
            needCompletedMissionCacheUpdate = true;
        }

        /// <summary>
        /// A single mission's status change affects only accepted missions, so the completed list
        /// stays cached until the next cache event.
        /// </summary>
        private void updateMissionHandler(int missionId, byte[] status)
        {
            needAcceptedMissionCacheUpdate = true;
        }

        public List<WindowItem> CreateActiveMissions()
        {
            
            if (needAcceptedMissionCacheUpdate)
            {
                cacheAcceptedMissions();
            }
            // The same list instance is returned every time. A rebuild clears and refills it in
            // place, so callers that keep a reference see the new contents.
            return acceptedMissionSliderItems;

        }

        public List<WindowItem> CreateCompletedMissions()
        {
            if (needCompletedMissionCacheUpdate)
            {
                cacheCompletedMissions();
            }
            
            return completedMissionSliderItems;

        }
        private void cacheAcceptedMissions()
        {
            acceptedMissionSliderItems.Clear();
            var player = charactersDataContainer.ActivePlayer;
            Debug.Log("Caching Accepted missions : "+player.PlayerMissions.ActiveMissionsCount);
            foreach (var mission in player.PlayerMissions.GetActiveMissions())
            {
                acceptedMissionSliderItems.Add(new ActiveMissionWindowItem(missionService, mission));
            }
            // The flag is cleared only after the rebuild succeeds. Later calls return the cached
            // list without reading player data until an event sets the flag again.
            needAcceptedMissionCacheUpdate = false;
        }

        private void cacheCompletedMissions()
        {
            completedMissionSliderItems.Clear();
            var player = charactersDataContainer.ActivePlayer;
            Debug.Log("Caching Completed missions : " + player.PlayerMissions.CompletedMissions.Count);
            foreach (var completedMission in player.PlayerMissions.CompletedMissions.Values)
            {
                completedMissionSliderItems.Add(new CompletedMissionWindowItem(missionService, completedMission));
            }
            needCompletedMissionCacheUpdate = false;
        }
    }
}
