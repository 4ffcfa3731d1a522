// Stand-in for NGUI's UILabel (with the game's additions: localisation key, number count-up) and NGUIText's
// alignment. The label keeps its text and settings and measures its text with a plain glyph metric
// (full-width characters one font size wide, others half); nothing is drawn.
using System;
using System.Collections;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}
}

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] string mText = "";
	bool mChanged = true;
	Coroutine mInterpolation;

	/// <summary>The localisation key that the game's screens read back to fill the label.</summary>
	public string textKey;
	public bool IsLocalized = true;
	public bool applyGradient;
	public int fontSize = 16;
	public int spacingX;
	public int spacingY;
	public int maxLineCount;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public Effect effectStyle = Effect.None;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
	public UIFont bitmapFont;
	public Font trueTypeFont;

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (v == mText) return;
			mText = v;
			mChanged = true;
		}
	}

	/// <summary>Measures the text now and resizes the label as its overflow method asks.</summary>
	public void ProcessText()
	{
		mChanged = false;
		if (overflowMethod != Overflow.ResizeFreely && overflowMethod != Overflow.ResizeHeight) return;
		int lineHeight = fontSize + spacingY;
		int lines = 0;
		int widest = 0;
		foreach (string line in mText.Split('\n'))
		{
			int w = 0;
			int count = 1;
			foreach (char c in line)
			{
				int cw = (c >= 0x2E80 ? fontSize : fontSize / 2) + spacingX;
				if (overflowMethod == Overflow.ResizeHeight && w > 0 && w + cw > mWidth) { count++; w = 0; }
				w += cw;
			}
			widest = Mathf.Max(widest, w);
			lines += count;
		}
		if (maxLineCount > 0) lines = Mathf.Min(lines, maxLineCount);
		if (overflowMethod == Overflow.ResizeFreely) width = widest;
		height = lines * lineHeight - spacingY;
	}

	public void Update()
	{
		if (mChanged) ProcessText();
	}

	/// <summary>Counts the shown number from 'from' to 'to' over 'time' seconds, then calls onFinish.
	/// The stand-in plays no count sound (channel and se are kept for the callers' signature).</summary>
	public void InterpolateNumbers(long from, long to, float time, Action onFinish = null, int seChannel = 0, string format = "{0:n0}", Enum se = null)
	{
		InterpolateNumbersCancel();
		mInterpolation = StartCoroutine(Interpolate(from, to, time, onFinish, format, v => (object)(long)Math.Round(v)));
	}

	public void InterpolateNumbersDouble(double from, double to, float time, Action onFinish = null, int seChannel = 0, string format = "{0:n0}", Enum se = null)
	{
		InterpolateNumbersCancel();
		mInterpolation = StartCoroutine(Interpolate(from, to, time, onFinish, format, v => (object)v));
	}

	/// <summary>Stops a running count; the text stays where it was.</summary>
	public void InterpolateNumbersCancel()
	{
		if (mInterpolation != null) StopCoroutine(mInterpolation);
		mInterpolation = null;
	}

	IEnumerator Interpolate(double from, double to, float time, Action onFinish, string format, Func<double, object> box)
	{
		float t = 0f;
		while (t < time)
		{
			text = string.Format(format, box(from + (to - from) * (t / time)));
			yield return null;
			t += Time.deltaTime;
		}
		text = string.Format(format, box(to));
		mInterpolation = null;
		if (onFinish != null) onFinish();
	}
}
