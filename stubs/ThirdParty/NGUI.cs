// Stand-in for the NGUI library: plain widgets; ActiveAnimation finishes on the next frame; tweens move over unscaled time.
// The AnimationOrTween enums live in the game (src), so they arrive here as System.Enum and are read by value
// (Direction: -1 reverse, 1 forward; EnableCondition: 1 enable then play; DisableCondition: -1/1 after reverse/forward).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;
	Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public void Execute() { if (callback != null) callback(); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		var del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	// Runs a copy, so callbacks may change the list.
	public static void Execute(List<EventDelegate> list)
	{
		foreach (var del in list.ToArray())
		{
			if (del.oneShot) list.Remove(del);
			del.Execute();
		}
	}
}

public class ActiveAnimation : MonoBehaviour
{
	static ActiveAnimation runner;

	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool playing;
	int plays;

	public bool isPlaying { get { return playing; } }

	public static ActiveAnimation Play(Animation anim, Enum playDirection)
	{
		return Begin(anim, Convert.ToInt32(playDirection), 0, 0);
	}

	public static ActiveAnimation Play(Animator anim, string clipName, Enum playDirection, Enum enableBeforePlay, Enum disableCondition)
	{
		return Begin(anim, Convert.ToInt32(playDirection), Convert.ToInt32(enableBeforePlay), Convert.ToInt32(disableCondition));
	}

	static ActiveAnimation Begin(Component target, int dir, int enable, int disable)
	{
		if (enable == 1) target.gameObject.SetActive(true);
		var aa = target.GetComponent<ActiveAnimation>();
		if (aa == null) aa = target.gameObject.AddComponent<ActiveAnimation>();
		// As NGUI's Play: a new play drops the callbacks of the one before.
		aa.onFinished.Clear();
		aa.playing = true;
		if (runner == null)
		{
			var go = new GameObject("ActiveAnimation");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<ActiveAnimation>();
		}
		runner.StartCoroutine(aa.Finish(++aa.plays, dir, disable));
		return aa;
	}

	IEnumerator Finish(int play, int dir, int disable)
	{
		yield return null;
		if (this == null || play != plays) yield break;
		playing = false;
		EventDelegate.Execute(onFinished);
		if (disable != 0 && disable == dir) gameObject.SetActive(false);
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseInOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	float factor;

	/// <summary>
	/// Play always restarts from the from value, with factor 0, and runs forward. NGUI's
	/// Play(forward) goes on from the tween's current factor and can also run in reverse.
	/// </summary>
	public void Play()
	{
		factor = 0f;
		enabled = true;
	}

	void Update()
	{
		factor = duration > 0f ? Mathf.Clamp01(factor + Time.unscaledDeltaTime / duration) : 1f;
		OnUpdate(method == Method.EaseInOut ? factor * factor * (3f - 2f * factor) : factor);
		if (factor >= 1f) enabled = false;
	}

	protected abstract void OnUpdate(float value);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float value)
	{
		transform.localScale = Vector3.Lerp(from, to, value);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		var tween = go.GetComponent<TweenScale>();
		if (tween == null) tween = go.AddComponent<TweenScale>();
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.duration = duration;
		// With a zero duration the scale is only set at the next Update. NGUI's Begin samples the
		// end value at once and disables the tween.
		tween.Play();
		return tween;
	}
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
