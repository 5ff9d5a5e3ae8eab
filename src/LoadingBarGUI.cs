/*
 * Contract that LoadingBar drives: show the bar under a name, set whole-percent progress, hide it.
 */
using UnityEngine;

public abstract class LoadingBarGUI : MonoBehaviour
{
	public abstract void enableLoadingBar(string loadBarName);
	public abstract void setProgress(int progress);
	public abstract void HideLoadingBar();
}
