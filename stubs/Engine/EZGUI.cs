// Stand-in for the EZ GUI toolkit as the game's scripts call it: sprites, sprite texts, controls with input and
// value-changed delegates, panels running their transitions over frames, scroll lists and UIManager.
// Also EZHost, the host-facing side (not EZ API): press, tap, type, and a control's state for `show`.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public interface IUIObject
{
	GameObject gameObject { get; }
	bool controlIsEnabled { get; set; }
}

public interface IUIListObject : IUIObject { }

// One pointer event as the input delegates see it.
public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}

// What sprites and sprite-based controls share: size, colour, hiding.
public class SpriteRoot : MonoBehaviour
{
	public float width = 64f, height = 64f;
	public Color color = Color.white;
	[SerializeField] bool m_hidden;

	public Color Color { get { return color; } set { color = value; } }
	public void SetColor(Color c) { color = c; }
	public void SetSize(float w, float h) { width = w; height = h; }
	public void Hide(bool hide) { m_hidden = hide; }
	public bool IsHidden() { return m_hidden; }
}

public class SimpleSprite : SpriteRoot
{
	public Vector2 lowerLeftPixel;                          // the texture rect, in pixels
	public Vector2 pixelDimensions = new Vector2(64f, 64f);

	public void SetLowerLeftPixel(Vector2 p) { lowerLeftPixel = p; }
	public void SetPixelDimensions(Vector2 d) { pixelDimensions = d; }
	public void SetPixelDimensions(int w, int h) { pixelDimensions = new Vector2(w, h); }

	// The art goes to the object's renderer: the texture in slot 0 of its material.
	public void SetTexture(Texture2D tex) { renderer.material.SetTexture(0, tex); }
	public void SetMaterial(Material mat) { renderer.sharedMaterial = mat; }
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public float characterSize = 16f;

	public string Text { get { return text; } set { text = value ?? ""; } }
	public Color Color { get { return color; } set { color = value; } }
	public void SetColor(Color c) { color = c; }

	// No font here: every character counts half the character size.
	public float GetWidth(string s) { return (s ?? "").Length * characterSize * 0.5f; }
}

// What the controls share: the enabled flag, input delegates and value-changed delegates.
public class AutoSpriteControlBase : SpriteRoot, IUIObject
{
	[SerializeField] bool m_controlIsEnabled = true;
	EZInputDelegate m_input;
	EZValueChangedDelegate m_changed;

	public bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }

	public void AddInputDelegate(EZInputDelegate d) { m_input += d; }
	public void AddValueChangedDelegate(EZValueChangedDelegate d) { m_changed += d; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate d) { m_changed -= d; }

	internal void OnInput(POINTER_INFO.INPUT_EVENT evt)
	{
		var ptr = new POINTER_INFO { evt = evt, targetObj = this };
		m_input?.Invoke(ref ptr);
	}

	internal void ValueChanged() { m_changed?.Invoke(this); }

	// What a completed tap does after the TAP event.
	internal virtual void Tapped() { }
}

public class UIButton : AutoSpriteControlBase
{
	internal override void Tapped() { ValueChanged(); }
}

// Turning one on turns off the others of its radioGroup among its siblings; each change calls the delegates.
public class UIRadioBtn : AutoSpriteControlBase
{
	public int radioGroup;
	[SerializeField] bool m_value;

	public bool Value
	{
		get { return m_value; }
		set
		{
			if (m_value == value) return;
			m_value = value;
			Transform parent = transform.parent;
			if (value && parent != null)
				for (int i = 0; i < parent.childCount; i++)
					if (parent.GetChild(i).gameObject.Find(typeof(UIRadioBtn)) is UIRadioBtn other && other != this && other.radioGroup == radioGroup)
						other.Value = false;
			ValueChanged();
		}
	}

	internal override void Tapped() { Value = true; }
}

public class UIProgressBar : AutoSpriteControlBase
{
	[SerializeField] float m_value;

	public float Value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
}

// Typing (EZHost.Type) sets the text, cut to maxLength when it is above 0, and calls the value-changed delegates.
public class UITextField : AutoSpriteControlBase
{
	public string text = "";
	public int maxLength;

	public string Text { get { return text; } set { text = value ?? ""; } }

	internal void Type(string s)
	{
		s = s ?? "";
		text = maxLength > 0 && s.Length > maxLength ? s.Substring(0, maxLength) : s;
		ValueChanged();
	}

	internal override void Tapped() { UIManager.instance.FocusObject = this; }
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public bool controlIsEnabled { get; set; } = true;
}

// Items become children of the list; there is no camera to clip them to.
public class UIScrollList : MonoBehaviour, IUIObject
{
	readonly List<IUIListObject> m_items = new List<IUIListObject>();
	float m_scroll;

	public bool controlIsEnabled { get; set; } = true;
	public int Count { get { return m_items.Count; } }
	public float ScrollPosition { get { return m_scroll; } set { m_scroll = Mathf.Clamp01(value); } }

	public void AddItem(IUIListObject item)
	{
		item.gameObject.transform.SetParent(transform, false);
		m_items.Add(item);
	}

	public void RemoveItem(IUIListObject item, bool doDestroy) { RemoveItem(m_items.IndexOf(item), doDestroy); }

	// A removed item is destroyed, or else deactivated.
	public void RemoveItem(int index, bool doDestroy)
	{
		if (index < 0 || index >= m_items.Count) return;
		GameObject go = m_items[index].gameObject;
		m_items.RemoveAt(index);
		if (doDestroy) Destroy(go);
		else go.SetActive(false);
	}

	public void UpdateCamera() { }
}

public class EZTransition
{
	public delegate void OnTransitionStartDelegate(EZTransition transition);
	public delegate void OnTransitionEndDelegate(EZTransition transition);

	public string name;
	OnTransitionStartDelegate m_start;
	OnTransitionEndDelegate m_end;

	public EZTransition(string name) { this.name = name; }

	public void AddTransitionStartDelegate(OnTransitionStartDelegate d) { m_start += d; }
	public void RemoveTransitionStartDelegate(OnTransitionStartDelegate d) { m_start -= d; }
	public void AddTransitionEndDelegate(OnTransitionEndDelegate d) { m_end += d; }
	public void RemoveTransitionEndDelegate(OnTransitionEndDelegate d) { m_end -= d; }

	internal void Started() { m_start?.Invoke(this); }
	internal void Ended() { m_end?.Invoke(this); }
}

public class EZTransitionList
{
	public EZTransition[] list;

	public EZTransitionList(params string[] names) { list = Array.ConvertAll(names, n => new EZTransition(n)); }
}

// BringIn activates the panel and runs "Bring In Forward"; Dismiss runs "Dismiss Forward" and deactivates the
// panel at its end. A transition calls its start delegates at once and its end delegates TransitionFrames frames
// later (at once when the panel is not active in the hierarchy); a new one first ends the running one.
public class UIPanel : MonoBehaviour, IUIObject
{
	public const int TransitionFrames = 6;

	public EZTransitionList transitions = new EZTransitionList("Bring In Forward", "Bring In Back", "Dismiss Forward", "Dismiss Back");
	[SerializeField] bool m_controlIsEnabled = true;
	EZTransition m_running;
	int m_framesLeft;

	public bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }

	public void BringIn() { Run(transitions.list[0], true); }
	public void Dismiss() { Run(transitions.list[2], false); }

	void Run(EZTransition t, bool bringIn)
	{
		EndTransition();
		if (bringIn) gameObject.SetActive(true);
		m_running = t;
		m_framesLeft = TransitionFrames;
		t.Started();
		if (!gameObject.activeInHierarchy) EndTransition();
	}

	void Update()
	{
		if (m_running != null && --m_framesLeft <= 0) EndTransition();
	}

	// A bring-in ends at full scale if the panel sat at zero scale (as BasePanel keeps it until then).
	void EndTransition()
	{
		EZTransition t = m_running;
		if (t == null) return;
		m_running = null;
		Vector3 s = transform.localScale;
		if (t == transitions.list[0] && (s.x == 0f || s.y == 0f)) transform.localScale = Vector3.one;
		if (t == transitions.list[2]) gameObject.SetActive(false);
		t.Ended();
	}
}

public class UIManager
{
	static UIManager s_instance;

	public static UIManager instance { get { return s_instance ??= new UIManager(); } }

	public IUIObject FocusObject { get; set; }
}

namespace UnityEngine
{
	public static class EZHost
	{
		// PRESS to the input delegates of the control on the object; the finger stays down.
		public static void Press(GameObject go)
		{
			AutoSpriteControlBase c = Control(go);
			Guard(() => c.OnInput(POINTER_INFO.INPUT_EVENT.PRESS));
		}

		// PRESS, then TAP (released over the control), then the tap's effect: a button calls its value-changed
		// delegates, a radio button turns on, a text field takes the focus. An exception in a delegate is logged.
		public static void Tap(GameObject go)
		{
			AutoSpriteControlBase c = Control(go);
			Guard(() => c.OnInput(POINTER_INFO.INPUT_EVENT.PRESS));
			Guard(() => c.OnInput(POINTER_INFO.INPUT_EVENT.TAP));
			Guard(c.Tapped);
		}

		// Types the text into the text field on the object (replacing its text) and calls its value-changed delegates.
		public static void Type(GameObject go, string text)
		{
			if (Control(go) is not UITextField f) throw new InvalidOperationException(go.name + " is not a text field");
			Guard(() => f.Type(text));
		}

		// The EZ state of the object for `show`: a text's content, a control's kind, value and enabled state; a sound
		// source's clip.
		public static string Describe(GameObject go)
		{
			var parts = new List<string>();
			foreach (Component c in go.m_components)
				switch (c)
				{
					case SpriteText t: parts.Add("\"" + t.Text + "\""); break;
					case GUIText g: parts.Add("\"" + g.text + "\""); break;
					case UIRadioBtn r: parts.Add(State("radio " + (r.Value ? "on" : "off"), r)); break;
					case UIButton b: parts.Add(State("button", b)); break;
					case UITextField f: parts.Add(State("field \"" + f.Text + "\"", f)); break;
					case UIProgressBar p: parts.Add(State("progress " + p.Value.ToString("0.###", CultureInfo.InvariantCulture), p)); break;
					case AudioSource a when a.clip is not null: parts.Add("[sound " + a.clip.name + (a.mute ? ", muted" : "") + "]"); break;
					case Renderer m when m.SetMaterial != null && !m.SetMaterial.name.StartsWith("Default-Material"): parts.Add("(" + m.SetMaterial.name + ")"); break;
				}
			return parts.Count == 0 ? "" : "  " + string.Join(" ", parts);
		}

		static string State(string what, AutoSpriteControlBase c)
		{
			return "[" + what + (c.controlIsEnabled ? "" : ", disabled") + (c.IsHidden() ? ", hidden" : "") + (Trigger(c.gameObject) ? ", trigger" : "") + "]";
		}

		// The game turns a button's collider into a trigger to let touches through it.
		static bool Trigger(GameObject go) { return go.Find(typeof(Collider)) is Collider col && col.isTrigger; }

		// The control that takes touches on the object: active, enabled, shown, its collider not a trigger.
		static AutoSpriteControlBase Control(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) throw new InvalidOperationException("no active object");
			if (go.Find(typeof(AutoSpriteControlBase)) is not AutoSpriteControlBase c || c is UIProgressBar)
				throw new InvalidOperationException(go.name + " has no EZ control");
			if (!c.controlIsEnabled) throw new InvalidOperationException(go.name + " is disabled");
			if (c.IsHidden()) throw new InvalidOperationException(go.name + " is hidden");
			if (Trigger(go)) throw new InvalidOperationException(go.name + " takes no touches (its collider is a trigger)");
			return c;
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Engine.LogException(e); }
		}
	}
}
