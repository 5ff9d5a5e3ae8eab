// Stand-in for the WeaponTrail plug-in (a sword-trail component). Not the plug-in; only the
// members the game calls. It keeps the trail's samples (time and position of the object) and its
// length in seconds, tweened by StartTrail and FadeOut; it draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
	private struct Section
	{
		public float time;
		public Vector3 position;
	}

	private readonly List<Section> sections = new List<Section>();
	private float tweenFrom;
	private float tweenTo;
	private float tweenDuration;
	private float tweenElapsed;

	/// <summary>
	/// How many seconds of movement the trail shows; 0 when it is off.
	/// </summary>
	public float time;

	/// <summary>
	/// Tweens the trail's length to timeToTweenTo over fadeInTime seconds.
	/// </summary>
	public void StartTrail(float timeToTweenTo, float fadeInTime)
	{
		TweenTo(timeToTweenTo, fadeInTime);
	}

	/// <summary>
	/// Tweens the trail's length to 0 over fadeTime seconds.
	/// </summary>
	public void FadeOut(float fadeTime)
	{
		TweenTo(0f, fadeTime);
	}

	private void TweenTo(float target, float duration)
	{
		tweenFrom = time;
		tweenTo = target;
		tweenDuration = duration;
		tweenElapsed = 0f;
		if (duration <= 0f)
		{
			time = target;
		}
	}

	/// <summary>
	/// Adds a sample of the object's position at itterateTime.
	/// </summary>
	public void Itterate(float itterateTime)
	{
		sections.Insert(0, new Section { time = itterateTime, position = transform.position });
	}

	/// <summary>
	/// Advances the length tween by deltaTime and drops samples older than the trail's length.
	/// </summary>
	public void UpdateTrail(float currentTime, float deltaTime)
	{
		if (tweenElapsed < tweenDuration)
		{
			tweenElapsed = Mathf.Min(tweenElapsed + deltaTime, tweenDuration);
			time = Mathf.Lerp(tweenFrom, tweenTo, tweenElapsed / tweenDuration);
		}
		sections.RemoveAll(s => currentTime - s.time > time);
	}

	public void ClearTrail()
	{
		sections.Clear();
	}
}
