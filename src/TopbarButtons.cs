/*
 * Holds the entries and layout settings for the top bar button row; TopMenuGUI reads the gap and
 * offsets as screen fractions.
 */
using UnityEngine;

[System.Serializable]
public class TopbarButtons {
	
	//	-- The button list
	public Topbar_Btn[] topbar_btn;
	
	//	-- The button position
	public float gap = 0.0285f;
	public float startingXpositionOffset = 0.004f;
	public float YpositionOffset = 0.011f;
	
	
	public virtual int Get_Length()
	{
		return topbar_btn.Length;
	}
}
