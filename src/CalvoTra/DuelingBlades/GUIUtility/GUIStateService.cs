using System;
using CalvoTra.DuelingBlades.Inn.gui;
using CalvoTra.Duelingblades.Network;

namespace CalvoTra.DuelingBlades.GUIUtility
{
	/// <summary>
	/// Knows which screen's GUI is active and whether a tutorial runs. A change of GUI is sent to
	/// the server (CM_GUI_STATE_CHANGED) and told to listeners; opened main menu windows and the
	/// inn page are told to listeners only.
	/// </summary>
	public class GUIStateService
	{
		public IServerConnectionService serverConnection;

		private GUIType activeGUI;

		public event Action<GUIType> OnGUIUpdated;
		public event Action<InnTab, MenuOption> OnInnEntered;
		public event Action OnOpenedAlliesWindow;
		public event Action OnOpenedEnemiesWindow;
		public event Action OnOpenedRankingWindow;
		public event Action OnOpenedPvpWindow;

		public GUIType ActiveGUI
		{
			get { return activeGUI; }
		}

		/// <summary>
		/// Set by the tutorial managers while one of their states runs.
		/// </summary>
		public bool IsTutorialActive { get; internal set; }

		/// <summary>
		/// Called by GUIManager each time it enables a GUI.
		/// </summary>
		internal void SetActiveGUI(GUIType guiType)
		{
			activeGUI = guiType;
			serverConnection.GuiStateChanged(guiType);
			if (OnGUIUpdated != null)
			{
				OnGUIUpdated(guiType);
			}
		}

		public void SetInnChanged(InnTab innTab, MenuOption menuOption)
		{
			if (OnInnEntered != null)
			{
				OnInnEntered(innTab, menuOption);
			}
		}

		public void OpenedAlliesWindow()
		{
			Raise(OnOpenedAlliesWindow);
		}

		public void OpenedEnemiesWindow()
		{
			Raise(OnOpenedEnemiesWindow);
		}

		public void OpenedRankingWindow()
		{
			Raise(OnOpenedRankingWindow);
		}

		public void OpenedPvpWindow()
		{
			Raise(OnOpenedPvpWindow);
		}

		private static void Raise(Action openedWindowEvent)
		{
			if (openedWindowEvent != null)
			{
				openedWindowEvent();
			}
		}
	}
}
