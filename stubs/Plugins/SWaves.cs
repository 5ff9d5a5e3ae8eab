// Stand-in for the SWaves ad plug-in (SWavesUnity: cross-sell view and overlay, offer wall).
// Not SWaves; only the members the game calls. No ad network is reached here: a view that is
// asked for cannot be shown, so it counts as dismissed at once and its dismissal callback runs.
using System;

public class SWavesUnity
{
	private static SWavesUnity instance;

	private Action xSellViewDismissedCallback;
	private Action offerWallDismissedCallback;

	public static SWavesUnity Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SWavesUnity();
			}
			return instance;
		}
	}

	/// <summary>
	/// The id of the player on the game's side, passed on with offer rewards.
	/// </summary>
	public string SNUID { get; private set; }

	public void SetSNUID(string snuid)
	{
		SNUID = snuid;
	}

	public void SetXSellViewDismissedCallback(Action callback)
	{
		xSellViewDismissedCallback = callback;
	}

	public void SetOfferWallDismissedCallback(Action callback)
	{
		offerWallDismissedCallback = callback;
	}

	public void ShowCrossSellView()
	{
		Dismissed(xSellViewDismissedCallback);
	}

	public void ShowCrossSellOverlay()
	{
		Dismissed(xSellViewDismissedCallback);
	}

	public void ShowOfferWall()
	{
		Dismissed(offerWallDismissedCallback);
	}

	private static void Dismissed(Action callback)
	{
		if (callback != null)
		{
			callback();
		}
	}
}
