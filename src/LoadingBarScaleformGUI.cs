/*
 * LoadingBarGUI whose three methods all throw NotSupportedException. LoadingBar cannot drive it.
 */
using System;
using UnityEngine;

public class LoadingBarScaleformGUI : LoadingBarGUI
{

	public override void enableLoadingBar(string loadBarName)
	{
		throw new NotSupportedException();
	}

	public override void setProgress(int progress)
	{
		throw new NotSupportedException();
	}

	public override void HideLoadingBar()
	{
		throw new NotSupportedException();
	}
}
