/*
 * Popup OK handler that builds the tutorial's creatures: a player named "Sid" wearing a fixed set
 * of items, and an enemy NPC from template ENEMY_NPC_ID. The player becomes the container's active
 * player, then the displayed popup is closed and a warning is logged. The constructor receives
 * every collaborator except the popup service, which comes from the injector.
 */
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.UnityCommons.Util.Loading;
using System.Collections.Generic;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Account
{

    public class StartTutorialButtonHandler : ButtonOption 
    {
        private readonly ILoadLevelUtil loadLevelUtil;
        private readonly DuelingBladesCharacterGeneratorFactory characterGeneratorFactory;
        private readonly PlayerFactory playerFactory;
        private readonly CharactersDataContainer charactersDataContainer;
        private readonly NpcData npcData;
    
        #region Skip_Tutorial_Info_Variables
        /// <summary>
        /// Set by createSidPlayer and replaced on every HandleEvent call.
        /// </summary>
        private GamePlayer sidPlayer;

        private GameNpc shadowPlayerNpc;

        /// <summary>
        /// Built from the NPC template with id ENEMY_NPC_ID in createGameCreatures.
        /// </summary>
        private GameNpc enemyNpc;
        private static readonly string LOADING_BAR_MESSAGE = "Combat Tutorial";
    
        private readonly int GHOST_PLAYER = 9;

        /// <summary>
        /// Each item id pairs with the appearance id below it; createSidPlayer turns each pair into
        /// one EquippedTemplateInfo.
        /// </summary>
        private readonly int HAIR_ITEM_ID = 101;
        private readonly int HAIR_APPEARANCE_ID = 100001;

        private readonly int FACE_ITEM_ID = 301;
        private readonly int FACE_APPEARANCE_ID = 100002;

        private readonly int TOP_ITEM_ID = 1101;
        private readonly int TOP_APPEARANCE_ID = 100003;

        private readonly int PANTS_ITEM_ID = 1201;
        private readonly int PANTS_APPEARANCE_ID = 100004;
    
        private readonly int WEAPON_ITEM_ID = 2002;
        private readonly int WEAPON_APPEARANCE_ID = 2002;

        private readonly int SHADOW_PLAYER_NPC_ID = 1000;
        private readonly int ENEMY_NPC_ID = 1001;

	    #endregion
        private readonly PopupService popupService = Injection.DuelingBladesInjector.PopupService;
        public StartTutorialButtonHandler(ILoadLevelUtil loadLevelUtil, DuelingBladesCharacterGeneratorFactory duelingBladesCharacterGeneratorFactory, PlayerFactory playerFactory, NpcData npcData,  CharactersDataContainer charactersDataContainer) : base(ButtonOptionType.OK)
        {
            this.loadLevelUtil = loadLevelUtil;
            characterGeneratorFactory = duelingBladesCharacterGeneratorFactory;
            this.playerFactory = playerFactory;
            this.npcData = npcData;
            this.charactersDataContainer = charactersDataContainer;
        }

        /// <summary>
        /// The creatures are built before the popup closes.
        /// </summary>
        public override void HandleEvent()
        {
            createGameCreatures();
            popupService.CloseDisplayedPopup();
            Debug.LogWarning("Start tutorial buttone handler disabled..... Why are we still using this?");
        }

        private void createGameCreatures()
        {
            createSidPlayer();
            // Uses the template returned by npcData for ENEMY_NPC_ID as is.
            enemyNpc = new GameNpc(npcData.GetNpcTemplate(ENEMY_NPC_ID));
        }

        private void createSidPlayer()
        {
            // Five entries: hair, face, top, pants and weapon, each as (item id, appearance id).
            List<EquippedTemplateInfo> equippedTemplateInfo = new List<EquippedTemplateInfo>()
            {
                new EquippedTemplateInfo(HAIR_ITEM_ID, HAIR_APPEARANCE_ID),
                new EquippedTemplateInfo(FACE_ITEM_ID, FACE_APPEARANCE_ID),
                new EquippedTemplateInfo(TOP_ITEM_ID, TOP_APPEARANCE_ID),
                new EquippedTemplateInfo(PANTS_ITEM_ID, PANTS_APPEARANCE_ID),
                new EquippedTemplateInfo(WEAPON_ITEM_ID, WEAPON_APPEARANCE_ID),
            };
            // Uses NULL_PLAYER_ID rather than a real player id.
            sidPlayer = playerFactory.CreateGamePlayer(PlayerId.NULL_PLAYER_ID, "Sid", 34, Gender.MALE, PlayerClass.WARRIOR, 5000, equippedTemplateInfo);
            // Stats are adjusted after creation and before the player is published as active.
            sidPlayer.PlayerCommonData.SkillEquipLevel = 2;
            sidPlayer.PlayerCommonData.Exp.SetExp(100000);
            // Setting ActivePlayer is what the admin console controller waits for before it checks
            // access level.
            charactersDataContainer.ActivePlayer = sidPlayer;
        }
    }
}
