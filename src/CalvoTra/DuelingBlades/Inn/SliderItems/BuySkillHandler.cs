/*
 * Handles purchase of one skill for one player. ConfirmBuySkill checks gold and shows either the
 * buy-gold popup or a confirmation whose BuySkillOption carries the caller's response. BuySkill
 * replaces the popup with a blocking message and sends the request. BuySkillCallback closes the
 * message; on success it adds the skill, deducts gold and logs the purchase, otherwise it shows an
 * error. In both cases it then passes the result to the caller's response.
 */
using System;
using CalvoTra.UnityCommons.Analytics;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Skills;

using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Inn.gui.Buttons;

namespace CalvoTra.DuelingBlades.Inn.SliderItems
{
    public class BuySkillHandler
    {
        public readonly Skill Skill;

        public readonly GamePlayer gamePlayer;
        
        private readonly PopupService popupService;

        private readonly IServerConnectionService serverConnectionService;

        private readonly AnalyticsService analyticService;

        public BuySkillHandler(GamePlayer gamePlayer, Skill skill, PopupService popupService, 
            IServerConnectionService serverConnectionService, AnalyticsService analyticService)
        {
            this.gamePlayer = gamePlayer;
            this.Skill = skill;
            this.popupService = popupService;
            this.serverConnectionService = serverConnectionService;
            this.analyticService = analyticService;
        }

        private static readonly string NOT_ENOUGH_GOLD_ERROR = "You do not have enough gold to buy this.";
        internal void ConfirmBuySkill(ReceivedResponse receivedResponse)
        {

            // Gold equal to the cost passes, so the confirmation is shown.
            if (gamePlayer.PlayerCommonData.Gold < Skill.BuyCost)
            {
                popupService.DisplayBuyGold(); ;
            }
            else
            {
                string confirmMessage = "Are you sure you want to buy " + Skill.Name + "?";

                // The caller's response travels inside the option so it can reach the server
                // callback later.
                popupService.DisplayConfirmation(confirmMessage, new BuySkillOption(this, receivedResponse));


            }
            
        }

        public void BuySkill(ReceivedResponse receivedResponse)
        {

            // The confirmation is closed first so the blocking message replaces it.
            popupService.CloseDisplayedPopup();
            popupService.DisplayBlockingMessage("Processing purchase of " + Skill.Name);
            // The delegate receives only the result, so a nested object keeps this handler and the
            // caller's response alongside it.
            serverConnectionService.BuySkill(Skill.SkillId, new ReceivedResponse(new BuySkillCallback(this, receivedResponse).HandleBuySkillResponse));
        }

        private class BuySkillCallback
        {
            private readonly ReceivedResponse receivedResponse;
            private readonly BuySkillHandler buySkillHandler;
            public BuySkillCallback(BuySkillHandler buySkillHandler, ReceivedResponse receivedResponse)
            {
                this.buySkillHandler = buySkillHandler;
                this.receivedResponse = receivedResponse;
            }

            internal void HandleBuySkillResponse(ResponseResult result)
            {
                // Closes the blocking message for both outcomes.
                buySkillHandler.popupService.CloseDisplayedPopup();

                if (result.Equals(ResponseResult.SUCCESS))
                {
                    Skill skill = buySkillHandler.Skill;

                    buySkillHandler.gamePlayer.PlayerSkills.AddSkill(skill);
                    // Gold is deducted locally only after the server reports success. Example:
                    // with 500 gold and a cost of 200, the player is left with 300.
                    buySkillHandler.gamePlayer.PlayerCommonData.Gold -= skill.BuyCost;

                    buySkillHandler.analyticService.LogPurchaseSkill(skill.Name, buySkillHandler.gamePlayer.PlayerCommonData.Level, skill.BuyCost);
                }
                else
                {
                    buySkillHandler.popupService.DisplayError("Server error buying " + buySkillHandler.Skill.Name + ". Please try again.");
                }

                // Optional, and called for failures too, after local state and popups have been
                // updated.
                if (receivedResponse != null)
                {
                    receivedResponse.Invoke(result);
                }
            }
        }
    }
}
