// Stand-in for the iTween add-on: each tween is an iTween component on the moved object, run by the engine's
// frame loop. Arguments come as a Hashtable (keys in any case); callbacks are delegates or method names sent to
// a target object. Supports ValueTo, MoveTo, ScaleTo, ScaleFrom and RotateTo with the easings named below.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Offers only these easings; iTween's EaseType also has others, such as spring and punch,
	/// which cannot be named here.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeOutCubic,
		easeOutBack,
		easeOutCirc,
		easeInCubic,
		easeInOutCubic,
		easeOutQuad,
		easeInBack,
		easeInOutBack,
		easeInQuad,
		easeOutElastic,
		easeOutSine,
		easeInExpo,
		easeInOutExpo,
		easeInSine,
		easeOutBounce,
		easeOutExpo,
	}

	/// <summary>
	/// Lacks pingPong, which iTween's LoopType also offers.
	/// </summary>
	public enum LoopType
	{
		none,
		loop,
	}

	enum Kind { Value, Move, Scale, Rotate }

	static readonly List<iTween> running = new List<iTween>();

	Kind kind;
	Hashtable args;
	string tweenName;
	float time = 1f;
	float delay;
	float elapsed;
	bool started;
	bool paused;
	bool isLocal;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;
	object from;
	object to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		// With an odd count the last argument is dropped; iTween's Hash instead logs an error and
		// returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>
	/// Starts the tween even without onupdate, from or to; iTween's ValueTo logs an error and
	/// starts nothing when one of them is missing.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }

	/// <summary>Stops and removes every tween on the object.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void StopByName(GameObject target, string name)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.tweenName == name) t.Dispose();
	}

	public static void Pause()
	{
		foreach (iTween t in running) t.paused = true;
	}

	public static void Resume()
	{
		foreach (iTween t in running) t.paused = false;
	}

	static void Launch(GameObject target, Hashtable raw, Kind kind, bool reverse)
	{
		if (target == null || raw == null) return;
		Hashtable args = new Hashtable();
		foreach (DictionaryEntry e in raw) args[e.Key.ToString().ToLowerInvariant()] = e.Value;

		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.tweenName = args["name"] as string;
		// Only time is read; a speed argument, which iTween uses to derive the duration from the
		// distance, is ignored.
		if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) t.delay = Convert.ToSingle(args["delay"]);
		if (args["easetype"] is EaseType ease) t.easeType = ease;
		else if (args["easetype"] is string easeName) t.easeType = (EaseType)Enum.Parse(typeof(EaseType), easeName);
		if (args["looptype"] is LoopType loop) t.loopType = loop;
		t.isLocal = args.Contains("islocal") && Convert.ToBoolean(args["islocal"]);
		if (kind == Kind.Value)
		{
			t.from = args["from"];
			t.to = args["to"];
		}
		if (reverse)
		{
			// ScaleFrom: jump to the given scale now and tween back to where the object was.
			Vector3 original = target.transform.localScale;
			target.transform.localScale = t.TargetVector(original, "scale");
			t.from = target.transform.localScale;
			t.to = original;
		}
		running.Add(t);
	}

	Vector3 Current()
	{
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move: return isLocal ? tr.localPosition : tr.position;
			case Kind.Scale: return tr.localScale;
			default: return isLocal ? tr.localEulerAngles : tr.eulerAngles;
		}
	}

	Vector3 TargetVector(Vector3 start, string whole)
	{
		if (args[whole] is Vector3 v) return v;
		if (args[whole] is Transform tr) return kind == Kind.Move ? tr.position : tr.localScale;
		Vector3 r = start;
		if (args.Contains("x")) r.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) r.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) r.z = Convert.ToSingle(args["z"]);
		return r;
	}

	void Begin()
	{
		started = true;
		// Two moves (scales, turns) of one object would fight: the one starting now replaces those already
		// running. Value tweens run side by side.
		if (kind != Kind.Value)
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.kind == kind && other.started) other.Dispose();
		if (kind != Kind.Value && from == null)
		{
			Vector3 start = Current();
			from = start;
			to = TargetVector(start, kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : "rotation");
		}
		Callback("onstart", Value(0f));
	}

	void Update()
	{
		if (paused) return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
		}
		if (!started) Begin();
		// Always game time scaled by Time.timeScale; the ignoretimescale argument that iTween
		// reads is ignored here.
		elapsed += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		object value = Value(Ease(easeType, p));
		Apply(value);
		Callback("onupdate", value);
		if (p < 1f) return;
		if (loopType == LoopType.loop)
		{
			elapsed = 0f;
			return;
		}
		Callback("oncomplete", value);
		Dispose();
	}

	object Value(float e)
	{
		if (kind != Kind.Value)
		{
			Vector3 a = (Vector3)from, b = (Vector3)to;
			return a + (b - a) * e;
		}
		if (from is Vector3 v0) return v0 + ((Vector3)to - v0) * e;
		if (from is Vector2 w0) return w0 + ((Vector2)to - w0) * e;
		if (from is Color c0)
		{
			Color c1 = (Color)to;
			return new Color(c0.r + (c1.r - c0.r) * e, c0.g + (c1.g - c0.g) * e, c0.b + (c1.b - c0.b) * e, c0.a + (c1.a - c0.a) * e);
		}
		float f0 = Convert.ToSingle(from), f1 = Convert.ToSingle(to);
		return f0 + (f1 - f0) * e;
	}

	void Apply(object value)
	{
		if (kind == Kind.Value) return;
		Vector3 v = (Vector3)value;
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				if (isLocal) tr.localPosition = v; else tr.position = v;
				break;
			case Kind.Scale:
				tr.localScale = v;
				break;
			default:
				if (isLocal) tr.localEulerAngles = v; else tr.eulerAngles = v;
				break;
		}
	}

	/// <summary>Calls a delegate with the value (a float one gets the value or, for a move, scale or turn, the
	/// progress 0..1), or sends a method name to the target object with the given params, or else the value.</summary>
	void Callback(string key, object value)
	{
		object cb = args[key];
		if (cb == null) return;
		if (cb is Delegate d)
		{
			var ps = d.Method.GetParameters();
			if (ps.Length == 0) d.DynamicInvoke();
			else if (ps[0].ParameterType == typeof(float)) d.DynamicInvoke(value is float f ? f : (time > 0f ? Mathf.Clamp01(elapsed / time) : 1f));
			else d.DynamicInvoke(value);
			return;
		}
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		if (target == null) return;
		object param = args.Contains(key + "params") ? args[key + "params"] : (key == "onupdate" ? value : null);
		if (param == null) target.SendMessage((string)cb, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage((string)cb, param, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		running.Remove(this);
		enabled = false;
		Destroy(this);
	}

	void OnDestroy()
	{
		running.Remove(this);
	}

	static float Ease(EaseType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
			case EaseType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			case EaseType.easeOutCirc: t -= 1f; return Mathf.Sqrt(1f - t * t);
			case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
			case EaseType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case EaseType.easeInOutBack:
			{
				const float s2 = s * 1.525f;
				if (t < 0.5f) return (2f * t) * (2f * t) * ((s2 + 1f) * 2f * t - s2) / 2f;
				float u = 2f * t - 2f;
				return (u * u * ((s2 + 1f) * u + s2) + 2f) / 2f;
			}
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			default: return t;
		}
	}
}
