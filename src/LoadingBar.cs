/*
 * Polls a LoadingStatus on each fixed update and forwards whole-percent progress to a
 * LoadingBarGUI, then hides the bar once loading is done. Initialize must run before loadingBarOn,
 * and gameContainer must be set first.
 */
using CalvoTra.UnityCommons.Util;
using UnityEngine;

public class LoadingBar
{
	private LoadingStatus loadingStatus;
	private LoadingBarGUI loadingBarGUI;
	private int lastProgress;

	public GameContainer gameContainer;

	public void Initialize()
	{
		gameContainer.CallFixedUpdate +=onFixedUpdate;
		GameObject go = GameObject.Find("_GameContainerGUI");
		loadingBarGUI = go.GetComponent<LoadingBarGUI>();
	}

	private void onFixedUpdate()
	{
		if(loadingStatus != null)
		{
			// A Progress of 0.456 gives 45.
			int progress = (int)(100f * loadingStatus.Progress);

			// The GUI is updated and IsDone is checked only when the whole percent changes.
			if (progress != lastProgress)
			{
				lastProgress = progress;
				bool done = loadingStatus.IsDone;

				loadingBarGUI.setProgress(progress);

				if (done)
				{
					loadingBarGUI.HideLoadingBar();
					loadingStatus = null;
				}
			}
		}
	}

	public void loadingBarOn(string loadBarName, LoadingStatus loadingStatus)
	{
		// Resets the last value so the new status starts from zero.
		lastProgress = 0;
		this.loadingStatus = loadingStatus;
		loadingBarGUI.enableLoadingBar(loadBarName);
	}
}
