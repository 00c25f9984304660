// Stand-in for iTween (the tweening plug-in): the static calls the scripts make, each adding a tween component
// to the target that runs over frames on Time.deltaTime and reports through GameObject.SendMessage.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

// Abstract so that the engine never adds a blank one (prefab fill, GetComponent<iTween>() on a prefab instance):
// tweens exist only while a static call runs them. Every running tween is an iTween.Tween.
public abstract class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInQuart, easeOutQuart,
		easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInBack, easeOutBack,
		easeOutBounce, easeOutElastic,
	}

	public enum LoopType { none, loop, pingPong }

	sealed class Tween : iTween { }

	enum Kind { Value, Move, Scale, Rotate, RotateAdd, Shake, PunchScale, PunchRotation }

	static readonly System.Random s_shake = new System.Random(1);

	// None of these is serialised: the engine neither fills nor copies them (a copied tween ends at once).
	Hashtable m_args;
	Kind m_kind;
	EaseType m_ease;
	LoopType m_loop;
	float m_time, m_delay, m_wait, m_elapsed, m_value;
	bool m_local, m_begun, m_running, m_reverse, m_paused, m_stopped;
	Vector3 m_from, m_to;
	Quaternion m_startRotation;

	// ---- the calls

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0) { Debug.LogError("iTween.Hash needs an even number of arguments (key, value, ...)."); return null; }
		var h = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// "from"/"to" are numbers; onupdate gets the current value as a float.
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	// "position" or "x"/"y"/"z"; world position unless "islocal".
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	// "scale" or "x"/"y"/"z" (local scale).
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	// "rotation" (Euler angles; world unless "islocal"), turning through the difference as given: 3600 on z is ten turns.
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	// "amount" (Euler angles) added about the object's own axes.
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateAdd); }
	// Random offsets up to the amount, fading out, back to the start position at the end.
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), Kind.Shake); }
	// A dying swing of "amount" about the start value, ending where it began.
	public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), Kind.PunchScale); }
	public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchRotation); }

	// Ends every tween on the object where it stands; no callback.
	public static void Stop(GameObject target) { foreach (iTween t in On(target)) t.Dispose(); }
	public static void Pause(GameObject target) { foreach (iTween t in On(target)) t.m_paused = true; }
	public static void Resume(GameObject target) { foreach (iTween t in On(target)) t.m_paused = false; }

	static iTween[] On(GameObject target) { return target.m_components.OfType<iTween>().ToArray(); }

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target is not null && target == null) { Debug.LogError("iTween: the target object was destroyed."); return; }
		var a = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			object v = e.Value;
			if (v is not Enum && v is IConvertible c && c.GetTypeCode() is >= TypeCode.SByte and <= TypeCode.Decimal) v = Convert.ToSingle(v);
			a[e.Key is string k ? k.ToLowerInvariant() : e.Key] = v;
		}
		// A new tween of a kind replaces a running one of that kind (values run side by side).
		if (kind != Kind.Value)
			foreach (iTween t in On(target))
				if (t.m_kind == kind) t.Dispose();
		var tw = (iTween)target.AddComponent(typeof(Tween));
		tw.m_args = a;
		tw.m_kind = kind;
		tw.m_time = a["time"] is float time ? time : 1f;
		tw.m_wait = tw.m_delay = a["delay"] is float delay ? delay : 0f;
		tw.m_ease = a["easetype"] is EaseType ease ? ease : EaseType.easeOutExpo;
		tw.m_loop = a["looptype"] is LoopType loop ? loop : LoopType.none;
		tw.m_local = a["islocal"] is bool local && local;
	}

	// ---- the frame

	void Update()
	{
		if (m_stopped || m_paused) return;
		if (m_args is null) { Dispose(); return; }
		if (m_wait > 0f && (m_wait -= Time.deltaTime) > 0f) return;
		if (!m_running)
		{
			m_running = true;
			if (!m_begun) { m_begun = true; Begin(); }
			Callback("onstart");
		}
		m_elapsed += Time.deltaTime;
		float p = m_time <= 0f ? 1f : Mathf.Clamp01(m_elapsed / m_time);
		Apply(m_reverse ? 1f - p : p);
		Callback("onupdate");
		if (p < 1f || m_stopped) return;
		if (m_loop == LoopType.none) Dispose();
		else
		{
			m_running = false;
			m_elapsed = 0f;
			m_wait = m_delay;
			if (m_loop == LoopType.pingPong) m_reverse = !m_reverse;
		}
		Callback("oncomplete");
	}

	// Start values are read when the tween starts (after its delay), as the plug-in does.
	void Begin()
	{
		Transform t = transform;
		m_startRotation = t.localRotation;
		switch (m_kind)
		{
			case Kind.Value: m_from = new Vector3(Number("from"), 0f, 0f); m_to = new Vector3(Number("to"), 0f, 0f); break;
			case Kind.Move: m_from = m_local ? t.localPosition : t.position; m_to = Target("position", m_from); break;
			case Kind.Scale: m_from = t.localScale; m_to = Target("scale", m_from); break;
			case Kind.Rotate: m_from = m_local ? t.localEulerAngles : t.eulerAngles; m_to = Target("rotation", m_from); break;
			case Kind.Shake: m_from = m_local ? t.localPosition : t.position; m_to = Target("amount", Vector3.zero); break;
			case Kind.PunchScale: m_from = t.localScale; m_to = Target("amount", Vector3.zero); break;
			default: m_from = Vector3.zero; m_to = Target("amount", Vector3.zero); break;  // rotations about the start
		}
		if (m_args["speed"] is float speed && speed > 0f) m_time = (m_to - m_from).magnitude / speed;
	}

	float Number(string key)
	{
		if (m_args[key] is float f) return f;
		Debug.LogError("iTween.ValueTo: '" + key + "' must be a number.");
		return 0f;
	}

	Vector3 Target(string key, Vector3 current)
	{
		Vector3 v = m_args[key] is Vector3 given ? given : current;
		if (m_args["x"] is float x) v.x = x;
		if (m_args["y"] is float y) v.y = y;
		if (m_args["z"] is float z) v.z = z;
		return v;
	}

	void Apply(float p)
	{
		Transform t = transform;
		Vector3 eased = m_from + (m_to - m_from) * Ease(m_ease, p);
		float punch = p >= 1f ? 0f : Mathf.Sin(p * Mathf.PI * 6f) * (1f - p);
		switch (m_kind)
		{
			case Kind.Value: m_value = eased.x; break;
			case Kind.Move: if (m_local) t.localPosition = eased; else t.position = eased; break;
			case Kind.Scale: t.localScale = eased; break;
			case Kind.Rotate: if (m_local) t.localEulerAngles = eased; else t.eulerAngles = eased; break;
			case Kind.RotateAdd: t.localRotation = m_startRotation * Quaternion.Euler(eased); break;
			case Kind.PunchScale: t.localScale = m_from + m_to * punch; break;
			case Kind.PunchRotation: t.localRotation = m_startRotation * Quaternion.Euler(m_to * punch); break;
			case Kind.Shake:
				Vector3 s = new Vector3(Jitter(m_to.x), Jitter(m_to.y), Jitter(m_to.z)) * (1f - p);
				if (m_local) t.localPosition = m_from + s; else t.position = m_from + s;
				break;
		}
	}

	static float Jitter(float amount) { return amount * (float)(s_shake.NextDouble() * 2.0 - 1.0); }

	// Progress 0..1 to eased progress (the back and elastic curves overshoot).
	static float Ease(EaseType type, float t)
	{
		const float back = 1.70158f, half = Mathf.PI / 2f;
		float u = 1f - t;
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - u * u;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - u * u * u;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: return 1f - u * u * u * u;
			case EaseType.easeInOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - 16f * u * u * u * u * u;
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * half);
			case EaseType.easeOutSine: return Mathf.Sin(t * half);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
			case EaseType.easeOutBack: return 1f - u * u * ((back + 1f) * u - back);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeOutElastic:
				return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			default: return t;
		}
	}

	static float Bounce(float t)
	{
		const float k = 7.5625f, d = 2.75f;
		if (t < 1f / d) return k * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
		t -= 2.625f / d;
		return k * t * t + 0.984375f;
	}

	// "<name>" is a method name sent to "<name>target" (default: the tweened object) with "<name>params",
	// or for a value tween's onupdate, the current value.
	void Callback(string name)
	{
		if (m_args[name] is not string method) return;
		GameObject to = m_args[name + "target"] as GameObject ?? gameObject;
		object arg = name == "onupdate" && m_kind == Kind.Value ? m_value : m_args[name + "params"];
		if (to != null) to.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		if (m_stopped) return;
		m_stopped = true;
		Destroy(this);
	}
}
