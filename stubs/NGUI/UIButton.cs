// Stand-in for NGUI's input controls: UIWidgetContainer, UIButtonColor, UIButton, UIEventTrigger, UIProgressBar,
// UISlider, UIInput and UIPopupList. They keep their state and run their EventDelegate lists for real when the
// engine sends them OnClick / OnPress (no touches come on this host; a caller may send them).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public Color defaultColor = Color.white;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		switch (state)
		{
			case State.Hover: w.color = hover; break;
			case State.Pressed: w.color = pressed; break;
			case State.Disabled: w.color = disabledColor; break;
			default: w.color = defaultColor; break;
		}
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	/// <summary>The game's value for the button; a click hands it to a handler that takes one argument.</summary>
	public int ButtonValue;

	[SerializeField] string mNormalSprite;
	[SerializeField] bool mEnabled = true;

	/// <summary>Whether the button takes clicks: its collider's state, or its own flag when it has none.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sp = GetComponent<UISprite>();
			if (sp != null && mState == State.Normal) sp.spriteName = value;
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		UISprite sp = GetComponent<UISprite>();
		if (sp != null && state == State.Normal && mNormalSprite != null) sp.spriteName = mNormalSprite;
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick, ButtonValue);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	/// <summary>The game's value for the trigger; an event hands it to a handler that takes one argument.</summary>
	public int TriggerValue;

	/// <summary>Events come only while the object's collider (if it has one) is on.</summary>
	bool takesInput
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
	}

	void OnClick() { if (takesInput) EventDelegate.Execute(onClick, TriggerValue); }

	void OnPress(bool pressed) { if (takesInput) EventDelegate.Execute(pressed ? onPress : onRelease, TriggerValue); }
}

public class UIProgressBar : UIWidgetContainer
{
	public UIWidget foregroundWidget;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;
	Coroutine mInterpolation;
	bool mStarted;

	/// <summary>The value, clamped to 0..1 and snapped to the steps when there are more than one; a change runs
	/// onChange once the bar has started (a value set while its window opens doesn't, as in NGUI).</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == mValue) return;
			mValue = v;
			ForceUpdate();
			if (mStarted) EventDelegate.Execute(onChange);
		}
	}

	void Start()
	{
		mStarted = true;
	}

	public float alpha
	{
		get { return foregroundWidget != null ? foregroundWidget.alpha : 1f; }
		set { if (foregroundWidget != null) foregroundWidget.alpha = value; }
	}

	/// <summary>Shows the value on the foreground: a sprite or texture is filled that far.</summary>
	public void ForceUpdate()
	{
		UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
		if (sprite != null) sprite.fillAmount = mValue;
	}

	/// <summary>Moves the value from 'from' to 'to' over 'time' seconds, then calls onFinish.</summary>
	public void InterpolateValue(float from, float to, float time, Action onFinish)
	{
		InterpolateValueCancel();
		mInterpolation = StartCoroutine(Interpolate(from, to, time, onFinish));
	}

	public void InterpolateValueCancel()
	{
		if (mInterpolation != null) StopCoroutine(mInterpolation);
		mInterpolation = null;
	}

	IEnumerator Interpolate(float from, float to, float time, Action onFinish)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			value = Mathf.Lerp(from, to, t / time);
			yield return null;
		}
		value = to;
		mInterpolation = null;
		if (onFinish != null) onFinish();
	}
}

public class UISlider : UIProgressBar
{
	/// <summary>The user's drag of the thumb to a point of the bar, 0 to 1 (no touches come on this host: a tap line
	/// sends it, "PATH OnDragTo 0.4"); the value changes as the drag's would.</summary>
	protected void OnDragTo(string to)
	{
		value = float.Parse(to, System.Globalization.CultureInfo.InvariantCulture);
	}
}

public class UIInput : MonoBehaviour
{
	public string defaultText = "";
	public int characterLimit;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>The on-screen keyboard of the input; none opens on this host.</summary>
	public TouchScreenKeyboard Keyboard { get { return null; } }

	[SerializeField] string mValue = "";

	/// <summary>The text typed in (cut to the character limit); a change runs onChange and updates the label.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (v == mValue) return;
			mValue = v;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Shows the value on the label below, or the default text when it is empty.</summary>
	public void UpdateLabel()
	{
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? defaultText : mValue;
	}

	public void RemoveFocus()
	{
		if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
	}

	/// <summary>Text typed on the keyboard, added at the end of the value (a tap line sends it: "PATH Insert TEXT").</summary>
	protected virtual void Insert(string input)
	{
		value = mValue + input;
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	readonly List<string> items = new List<string>();
	readonly List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelected;

	public void AddItem(string text, object data)
	{
		items.Add(text);
		itemData.Add(data);
	}

	public void Clear()
	{
		items.Clear();
		itemData.Clear();
	}

	/// <summary>The selected item's text; a change runs onChange with this list as current.</summary>
	public string value
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			mSelected = value;
			UIPopupList before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	/// <summary>The data given with the selected item.</summary>
	public object data
	{
		get
		{
			int i = items.IndexOf(mSelected);
			return i >= 0 && i < itemData.Count ? itemData[i] : null;
		}
	}
}
