/*
 * A tutorial state that waits for one chosen combat action. Start enables actions, then disables
 * the ones the template names, subscribes to action requests and shows the chooser. Cleanup
 * restores the same actions, unsubscribes and hides the chooser. Only a request whose id equals
 * the template's actionId finishes the state.
 */
using CalvoTra.DuelingBlades;

namespace CalvoTra.DuelingBlades.Tutorial.Click
{
	public class ClickActionGuiEntity : TutorialStateImpl<ClickActionGuiTemplate>
	{
		private readonly ActionChooserController acg;
		private readonly TutorialManager tutorialManager;
		
		public ClickActionGuiEntity(ClickActionGuiTemplate template, ActionChooserController acg, TutorialManager tutorialManager) : base(template) 
		{
			this.acg = acg;
			this.tutorialManager = tutorialManager;
		}
		
		public override void Start () 
		{
			acg.EnableActions();
			changeMenuState(false);
			acg.OnActionRequest += onActionChoosed;
			acg.Show(true);
		}
		
		private void onActionChoosed(int actionId) 
		{
			// Other ids are ignored, so the state stays active until the expected action is
			// chosen.
			if(actionId == template.actionId) 
			{
				tutorialManager.OnFinishedState(template.DelayNextState);
			}
		}
		
		public override void Cleanup () 
		{
			changeMenuState(true);
			// Unsubscribing stops this handler from finishing the state again on later actions.
			acg.OnActionRequest -= onActionChoosed;
			acg.Show(false);
		}
		
		private void changeMenuState(bool state) 
		{
			if(template.DisableAttack) 
			{
				acg.ForceEnableActionState((int) CombatActionType.ATTACK, state);	
			}
			
			if(template.DisableCharge) 
			{
				acg.ForceEnableActionState((int) CombatActionType.CHARGE, state);	
			}
			
			if(template.DisableConfirm) 
			{
				acg.ForceEnableActionState((int) CombatActionType.CONFIRM, state);	
			}
			
			if(template.DisableReset) 
			{
				acg.ForceEnableActionState((int) CombatActionType.RESET, state);	
			}
			
			if(template.DisableSkill) 
			{
				// Skill actions are toggled as a group here, not through ForceEnableActionState,
				// and restoring uses EnableActions.
				if(state) {
					acg.EnableActions();
				}
				else {
					acg.DisableAllSkillActions();
				}
			}
			
			if(template.DisableMove) 
			{
				acg.ForceEnableActionState((int) CombatActionType.WALK, state);	
			}
			
			// Toggles individual skill ids regardless of the DisableSkill flag.
			foreach (int skillId in template.DisabledSkillIds)
			{
				acg.ForceEnableActionState(skillId, state);
			}
			
		}
		
	}
}
