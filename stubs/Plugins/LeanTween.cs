// Stand-in for the LeanTween tweening plug-in: tweens run in the engine stand-in's simulated time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only thirteen easing types exist in this stub, while the real LeanTweenType has more, such as
/// easeOutBounce and easeInBack.
/// </summary>
public enum LeanTweenType
{
	linear, easeInSine, easeOutSine, easeInOutSine, easeInQuad, easeOutQuad, easeInOutQuad,
	easeInCubic, easeOutCubic, easeInOutCubic, easeInQuint, easeInExpo, easeOutExpo
}

/// <summary>
/// Only setEase, setOnComplete and setLoopPingPong can be set here, while the real LTDescr has many
/// more setters, such as setDelay and setLoopCount.
/// </summary>
public class LTDescr
{
	internal GameObject obj;
	internal bool tied, done;
	internal float time, elapsed;
	internal Action<float> apply;   // eased ratio (0 = from, 1 = to) onto the property
	internal Action call;           // a delayed call's action
	internal int loops = 1;         // ping-pong: there and back this many times, below 0 for ever
	internal bool pingPong;
	LeanTweenType ease;
	Action onComplete;

	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
	public LTDescr setLoopPingPong(int loops) { pingPong = true; this.loops = loops == 0 ? 1 : loops; return this; }

	// One frame; true when the tween has ended (finished, or its object is gone).
	internal bool Step(float dt)
	{
		if (tied && obj == null) return true;
		elapsed += dt;
		if (call != null)
		{
			if (elapsed < time) return false;
			elapsed -= time;
			bool last = !pingPong || loops == 1;
			if (!last && loops > 0) loops--;
			if (last) done = true;
			call();
			if (last) onComplete?.Invoke();
			return last;
		}
		float span = pingPong ? 2 * time : time;
		if (elapsed >= span)
		{
			if (pingPong && loops != 1)
			{
				if (loops > 0) loops--;
				elapsed = span > 0 ? elapsed - span : 0;
			}
			else
			{
				done = true;
				apply(pingPong ? 0f : 1f);
				onComplete?.Invoke();
				return true;
			}
		}
		float r = time > 0 ? elapsed / time : 1f;
		apply(Ease(r > 1f ? 2f - r : r));
		return false;
	}

	float Ease(float t)
	{
		const float pi = Mathf.PI;
		switch (ease)
		{
			case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * pi / 2f);
			case LeanTweenType.easeOutSine: return Mathf.Sin(t * pi / 2f);
			case LeanTweenType.easeInOutSine: return (1f - Mathf.Cos(pi * t)) / 2f;
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case LeanTweenType.easeInQuint: return t * t * t * t * t;
			case LeanTweenType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case LeanTweenType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			default: return t;
		}
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenRunner runner;
	static bool hadRunner;

	internal static void Update(float dt)
	{
		foreach (LTDescr d in tweens.ToArray())
			if (!d.done && d.Step(dt)) d.done = true;
		tweens.RemoveAll(d => d.done);
	}

	static LTDescr Add(GameObject obj, float time, Action<float> apply, Action call = null)
	{
		if (runner == null)
		{
			// The runner is gone only when the engine's world was reset: its tweens and calls went with it.
			if (hadRunner) tweens.Clear();
			runner = new GameObject("~LeanTween").AddComponent<LeanTweenRunner>();
			hadRunner = true;
		}
		var d = new LTDescr { obj = obj, tied = obj != null, time = time, apply = apply, call = call };
		tweens.Add(d);
		return d;
	}

	static float L(float a, float b, float t) { return t == 1f ? b : a + (b - a) * t; }
	static Vector3 L(Vector3 a, Vector3 b, float t) { return new Vector3(L(a.x, b.x, t), L(a.y, b.y, t), L(a.z, b.z, t)); }

	public static LTDescr move(GameObject obj, Vector3 to, float time)
	{
		Transform tr = obj.transform; Vector3 from = tr.position;
		return Add(obj, time, t => tr.position = L(from, to, t));
	}

	public static LTDescr moveX(GameObject obj, float to, float time)
	{
		Transform tr = obj.transform; float from = tr.position.x;
		return Add(obj, time, t => { Vector3 p = tr.position; p.x = L(from, to, t); tr.position = p; });
	}

	public static LTDescr moveY(GameObject obj, float to, float time)
	{
		Transform tr = obj.transform; float from = tr.position.y;
		return Add(obj, time, t => { Vector3 p = tr.position; p.y = L(from, to, t); tr.position = p; });
	}

	// A RectTransform moves in its canvas (anchored position), which is its local position here.
	public static LTDescr moveX(RectTransform rect, float to, float time) { return moveLocalX(rect.gameObject, to, time); }

	public static LTDescr moveLocal(GameObject obj, Vector3 to, float time)
	{
		Transform tr = obj.transform; Vector3 from = tr.localPosition;
		return Add(obj, time, t => tr.localPosition = L(from, to, t));
	}

	public static LTDescr moveLocalX(GameObject obj, float to, float time)
	{
		Transform tr = obj.transform; float from = tr.localPosition.x;
		return Add(obj, time, t => { Vector3 p = tr.localPosition; p.x = L(from, to, t); tr.localPosition = p; });
	}

	public static LTDescr moveLocalY(GameObject obj, float to, float time)
	{
		Transform tr = obj.transform; float from = tr.localPosition.y;
		return Add(obj, time, t => { Vector3 p = tr.localPosition; p.y = L(from, to, t); tr.localPosition = p; });
	}

	public static LTDescr rotate(GameObject obj, Vector3 to, float time)
	{
		Transform tr = obj.transform; Vector3 from = tr.eulerAngles;
		return Add(obj, time, t => tr.eulerAngles = L(from, to, t));
	}

	public static LTDescr rotateLocal(GameObject obj, Vector3 to, float time)
	{
		Transform tr = obj.transform; Vector3 from = tr.localEulerAngles;
		return Add(obj, time, t => tr.localEulerAngles = L(from, to, t));
	}

	public static LTDescr rotateZ(GameObject obj, float to, float time)
	{
		Transform tr = obj.transform; float from = tr.localEulerAngles.z;
		return Add(obj, time, t => { Vector3 e = tr.localEulerAngles; e.z = L(from, to, t); tr.localEulerAngles = e; });
	}

	public static LTDescr scale(GameObject obj, Vector3 to, float time)
	{
		Transform tr = obj.transform; Vector3 from = tr.localScale;
		return Add(obj, time, t => tr.localScale = L(from, to, t));
	}

	public static LTDescr scaleY(GameObject obj, float to, float time)
	{
		Transform tr = obj.transform; float from = tr.localScale.y;
		return Add(obj, time, t => { Vector3 s = tr.localScale; s.y = L(from, to, t); tr.localScale = s; });
	}

	// Fades every Graphic and SpriteRenderer of the object and its children.
	public static LTDescr alpha(GameObject obj, float to, float time)
	{
		var graphics = new List<Graphic>(); var sprites = new List<SpriteRenderer>();
		Collect(obj.transform, graphics, sprites, false);
		float from = graphics.Count > 0 && (sprites.Count == 0 || graphics[0].gameObject == obj) ? graphics[0].color.a
			: sprites.Count > 0 ? sprites[0].color.a : 1f;
		return Add(obj, time, t =>
		{
			float a = L(from, to, t);
			foreach (Graphic g in graphics) { Color c = g.color; c.a = a; g.color = c; }
			foreach (SpriteRenderer s in sprites) { Color c = s.color; c.a = a; s.color = c; }
		});
	}

	public static LTDescr alpha(RectTransform rect, float to, float time) { return alpha(rect.gameObject, to, time); }

	// Fades every Text of the object and its children.
	public static LTDescr textAlpha(RectTransform rect, float to, float time)
	{
		var texts = new List<Graphic>();
		Collect(rect, texts, null, true);
		float from = texts.Count > 0 ? texts[0].color.a : 1f;
		return Add(rect.gameObject, time, t =>
		{
			float a = L(from, to, t);
			foreach (Graphic g in texts) { Color c = g.color; c.a = a; g.color = c; }
		});
	}

	static void Collect(Transform tr, List<Graphic> graphics, List<SpriteRenderer> sprites, bool textOnly)
	{
		Graphic g = textOnly ? tr.gameObject.GetComponent<Text>() : tr.gameObject.GetComponent<Graphic>();
		if (g != null) graphics.Add(g);
		SpriteRenderer s = sprites != null ? tr.gameObject.GetComponent<SpriteRenderer>() : null;
		if (s != null) sprites.Add(s);
		for (int i = 0; i < tr.childCount; i++) Collect(tr.GetChild(i), graphics, sprites, textOnly);
	}

	public static LTDescr value(GameObject obj, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(obj, time, t => callOnUpdate(L(from, to, t)));
	}

	public static LTDescr delayedCall(float delay, Action callback) { return Add(null, delay, null, callback); }

	public static LTDescr delayedCall(GameObject obj, float delay, Action callback) { return Add(obj, delay, null, callback); }

	// Stops the object's tweens and delayed calls; their onComplete does not run.
	public static void cancel(GameObject obj)
	{
		foreach (LTDescr d in tweens)
			if (d.tied && (object)d.obj == obj) d.done = true;
	}
}

// The hidden behaviour whose Update drives every tween.
internal sealed class LeanTweenRunner : MonoBehaviour
{
	void Update() { LeanTween.Update(Time.deltaTime); }
}
