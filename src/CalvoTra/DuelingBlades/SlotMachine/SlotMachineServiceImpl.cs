/*
 * Connects the server and the slot machine GUI. A settings request goes out through the server
 * service. When the settings arrive, they are stored, a GUI prefab is instantiated from Resources
 * and the settings are handed to it. SpinForReward decides how a spin is paid and asks the server
 * to spin. ReceivedSpinResult passes the answer to the GUI and, on success, to analytics and
 * listeners. ReceivedSlotMachineSettings has to run before SpinForReward and ReceivedSpinResult,
 * because both use the stored settings and GUI. lastSpinType carries the kind of the latest spin
 * to the analytics call made when its result arrives.
 */
using System;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.Duelingblades.Network;
using CalvoTra.UnityCommons.Analytics;
using UnityEngine;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.Duelingblades.Rewards;

namespace CalvoTra.DuelingBlades.SlotMachine
{
	
	public class SlotMachineServiceImpl : SlotMachineService
	{

        #region Private Fields
		
		private const string SLOT_MACHINE_GUI_PATH = "GUI/NGUI/SlotMachine_GUI";
		
		/// <summary>
		/// Component on the instantiated prefab. It receives both the settings and the spin
		/// results.
		/// </summary>
		private SlotMachineGUI slotMachineGUI;
		private SlotMachineSettings currentSlotMachineSettings;
		/// <summary>
		/// Kept so RequestExitSlotMachine can destroy the whole GUI hierarchy.
		/// </summary>
		private GameObject slotMachineGUIInstance;
		#endregion

        /// <summary>
        /// These public collaborators are used without null checks, so each must be assigned before
        /// the matching method runs.
        /// </summary>
        public IServerConnectionService serverService;
        public CharactersDataContainer CharactersDataContainer;
        public PopupService PopupService;
        public AnalyticsService AnalyticsService;
        public event Action<SlotMachineSettings> OnReceivedSlotMachineSettings;

        public event Action<SlotMachineSpinResultType, PlayerReward> OnSpinResult;

        public event Action OnRequestExitSlotMachine;

        public void RequestSlotMachineSettings()
        {
            serverService.RequestSlotMachineSettings();
        }

        public void RequestExitSlotMachine()
        {
            // Destroying the instance first lets UnloadUnusedAssets release assets that no longer
            // have a reference, which can include ones only the GUI used.
            UnityEngine.Object.Destroy(slotMachineGUIInstance);
            slotMachineGUIInstance = null;
            Resources.UnloadUnusedAssets();
            if (OnRequestExitSlotMachine != null)
            {
                OnRequestExitSlotMachine();
            }
        }

        /// <summary>
        /// Written by SpinForReward and read when the result arrives, so the analytics entry names
        /// the kind of spin that was paid for.
        /// </summary>
        private SpinType lastSpinType;
        /// <summary>
        /// Returns false only when the player cannot pay and the buy-diamond popup was shown. An
        /// uber spin needs Diamonds &gt;= UberSpinCost. A normal spin is paid from the settings'
        /// FreeSpins first, then the player's SlotMachineSpins, then diamonds. For example, with
        /// FreeSpins 0 and SlotMachineSpins 2, the player's counter drops to 1 and diamonds are not
        /// checked. The diamond balance is only compared here, never changed.
        /// </summary>
        public bool SpinForReward(bool uberSpin)
        {
            bool areEnoughDiamonds = true;
            GamePlayer gamePlayer = CharactersDataContainer.ActivePlayer;
            if (uberSpin)
            {
                if (currentSlotMachineSettings.UberSpinCost <= gamePlayer.PlayerCommonData.Diamonds)
                {
                    lastSpinType = SpinType.UBER;
                    serverService.SlotMachineSpin(true);
                    AnalyticsService.LogItemPurchase("DIAMOND_PURCHASE", "SLOT_MACHINE", "UBER_SPIN", CharactersDataContainer.ActivePlayer.PlayerCommonData.Level, Inn.PurchaseType.DIAMONDS.ToString(), currentSlotMachineSettings.UberSpinCost);
                    
                }
                else
                {
                    areEnoughDiamonds = false;
                    PopupService.DisplayBuyDiamond("UBER_SPIN");
                }
            }
            else if (currentSlotMachineSettings.FreeSpins > 0)
            {
                lastSpinType = SpinType.NORMAL;
                // The free spin count is decremented locally, so the GUI's price labels can switch
                // to showing a cost without new settings arriving.
                currentSlotMachineSettings.FreeSpins--;
                serverService.SlotMachineSpin(false);
            }
            else if (gamePlayer.PlayerCommonData.SlotMachineSpins > 0)
            {
                lastSpinType = SpinType.NORMAL;
                gamePlayer.PlayerCommonData.SlotMachineSpins--;
                serverService.SlotMachineSpin(false);
            }
            else if (currentSlotMachineSettings.SpinCost <= gamePlayer.PlayerCommonData.Diamonds)
            {
                lastSpinType = SpinType.NORMAL;
                serverService.SlotMachineSpin(false);
                AnalyticsService.LogItemPurchase("DIAMOND_PURCHASE", "SLOT_MACHINE", "NORMAL_SPIN", CharactersDataContainer.ActivePlayer.PlayerCommonData.Level, Inn.PurchaseType.DIAMONDS.ToString(), currentSlotMachineSettings.SpinCost);
            }
            else
            {
                areEnoughDiamonds = false;
                PopupService.DisplayBuyDiamond("NORMAL_SPIN");
            }

            return areEnoughDiamonds;
        }

        public void ReceivedSlotMachineSettings(SlotMachineSettings slotMachineSettings)
        {

            currentSlotMachineSettings = slotMachineSettings;
			
			// Every settings arrival creates a new GUI instance and replaces the stored reference.
			slotMachineGUIInstance = (GameObject) GameObject.Instantiate(Resources.Load(SLOT_MACHINE_GUI_PATH, typeof (GameObject)));
			slotMachineGUI = slotMachineGUIInstance.GetComponent<SlotMachineGUI>();
			
			slotMachineGUI.OnReceivedSpinSettings(slotMachineSettings);

            if (OnReceivedSlotMachineSettings != null)
            {
                OnReceivedSlotMachineSettings(slotMachineSettings);
            }
        }

        public void ReceivedSpinResult(SlotMachineSpinResultType result, PlayerReward reward)
        {

            // The GUI gets every result, including failures. Analytics and OnSpinResult listeners
            // are reached only on SUCCESS.
            slotMachineGUI.OnReceivedSpinResult(result, reward);
            if (result == SlotMachineSpinResultType.SUCCESS)
            {
                AnalyticsService.LogSpinResult(lastSpinType.ToString(), reward.ToString(), CharactersDataContainer.ActivePlayer.PlayerCommonData.Level);
                if (OnSpinResult != null)
                {
                    OnSpinResult(result, reward);   
                }
            }
        }
        #region PRIVATE CLASSES
	
        private enum SpinType
        {
            NORMAL,
            UBER
        }

        #endregion
    }
}
