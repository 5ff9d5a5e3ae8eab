/*
 * Pre-loading step that finds the "GUIManager" object and calls EnableGUI for
 * PlayerCreationGUIConnector with false.
 */
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Creation {
	public class EnableCharCreationGuiTask : ILoadingTask, IPreLoadingTask {
		
		public void StartPreLoadingTask() {
			GameObject guiManager = GameObject.Find("GUIManager");
			guiManager.GetComponent<GUIManager>().EnableGUI<PlayerCreationGUIConnector>(false);
		}
	}
}
