/*
 * Static event hub for game-wide changes. Each method raises its matching event only when it has
 * subscribers, so callers need no null checks. Because the events are static, handlers stay
 * attached across scenes until they unsubscribe. CpChanged passes the old value first and the new
 * value second.
 */
using System;

	public class GlobalEventManager
	{
		public static event Action<int,int> OnCpChanged;
		public static event Action OnActiveMissionsChanged;
		public static event Action OnPlayerClassChanged;
		public static event Action OnPlayerLeveledUp;
		public static event Action OnSkillListChanged;
	    public static event Action OnCleanAfterBattle;
	    public static event Action OnEpChanged;

		public static void CpChanged(int oldValue, int newValue)
		{
			if (OnCpChanged != null)
				OnCpChanged(oldValue, newValue);
		}

		public static void ActiveMissionsChanged()
		{
			if (OnActiveMissionsChanged != null)
				OnActiveMissionsChanged();
		}

		public static void SkillListChanged()
		{
			if (OnSkillListChanged != null)
				OnSkillListChanged();
		}

		public static void PlayerLeveledUp()
		{
			if (OnPlayerLeveledUp != null)
				OnPlayerLeveledUp();
		}

		public static void PlayerClassChanged()
		{
			if (OnPlayerClassChanged != null)
				OnPlayerClassChanged();
		}

	    public static void CleanAfterBattle()
	    {
	        if (OnCleanAfterBattle != null)
	            OnCleanAfterBattle();
	    }

	    public static void EpChanged()
	    {
			if (OnEpChanged != null)
				OnEpChanged();
	    }

	}
