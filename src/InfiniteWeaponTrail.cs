using UnityEngine;

public class InfiniteWeaponTrail : MonoBehaviour
{
	// A script used to test the WeaponTrail script
	// Put this on any object and add a weapontrail component to said object
	// Add the weapontrail component to the 'trails' array then modify as needed.
	private float t = 0.033f;
	private float tempT = 0;
	public WeaponTrail[] trails;
	private bool stop = false;
	
	public float animationIncrement = 0.001f;
	
	public float FadeTime = 0.5f;
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		
		if(!stop)
		{
			t = Mathf.Clamp(Time.deltaTime, 0f, 1.0f/15.0f);
			// The clamped frame time is overwritten, so the trail always advances in fixed 1/30 s
			// steps whatever the real frame rate.
			t = 1.0f/30.0f;
			// A zero or negative increment would never move tempT forward, so the sub-step loop is
			// skipped.
			if(animationIncrement > 0 && t > 0)
			{
				// Advances each trail in small increments across the step; any overshoot is
				// carried into the next frame by the subtraction below.
				while(tempT < t)
				{
					tempT += animationIncrement;
					for(int i = 0; i < trails.Length; i++)
					{
						if(trails[i].time > 0)
							trails[i].Itterate(Time.time - t + tempT);
						else
							trails[i].ClearTrail();
					}
				}
				tempT -= t;
			}
			
		}
		for(int i = 0; i < trails.Length; i++)
		{
			if(trails[i].time > 0)
				trails[i].UpdateTrail(Time.time, t);
		}
	}
	
	void StopTrails()
	{
		// Trails keep updating after stop so they can finish fading out.
		stop = true;
		for(int i = 0; i < trails.Length; i++)
		{
			trails[i].FadeOut(FadeTime);
		}
	}
	
	void StartTrails()
	{
		stop = false;
		for(int  i = 0; i < trails.Length; i++)
		{
			WeaponTrail mytrail = trails[i];
			mytrail.StartTrail(0.6f, FadeTime);
		}	
	}
}
