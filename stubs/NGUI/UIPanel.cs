// Stand-in for NGUI's UIPanel: the depth, alpha and clipping region of a group of widgets. The panel keeps its
// clip region and offset and does the arithmetic that callers read back; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	static readonly List<UIPanel> list = new List<UIPanel>();

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector4 mClipRange;
	[SerializeField] bool mClipped;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public Vector2 clipSoftness = new Vector2(4f, 4f);
	public int startingRenderQueue = 3000;
	public bool widgetsAreStatic;
	public int sortingOrder;
	public string sortingLayer = "Default";
	public OnClippingMoved onClipMove;
	/// <summary>The draw calls of this panel: none, as nothing is drawn.</summary>
	public readonly List<UIDrawCall> drawCalls = new List<UIDrawCall>();

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	/// <summary>One more than the highest depth of the enabled panels.</summary>
	public static int nextUnusedDepth
	{
		get
		{
			int highest = int.MinValue;
			foreach (UIPanel p in list)
				if (p != null) highest = Mathf.Max(highest, p.mDepth);
			return highest == int.MinValue ? 0 : highest + 1;
		}
	}

	/// <summary>Reads the next unused depth for a comparison (the same value as nextUnusedDepth).</summary>
	public static int checkNextUnusedDepth { get { return nextUnusedDepth; } }

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>Centre (x, y) and size (z, w) of the clip region before the offset; a panel that clips nothing
	/// shows the whole screen.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipped ? mClipRange : new Vector4(0f, 0f, Screen.width, Screen.height); }
		set
		{
			mClipRange = value;
			mClipped = true;
			if (onClipMove != null) onClipMove(this);
		}
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	public Vector4 finalClipRegion
	{
		get
		{
			Vector4 cr = baseClipRegion;
			return new Vector4(cr.x + mClipOffset.x, cr.y + mClipOffset.y, cr.z, cr.w);
		}
	}

	public float width { get { return baseClipRegion.z; } }
	public float height { get { return baseClipRegion.w; } }

	public Vector2 GetViewSize() { return new Vector2(width, height); }

	/// <summary>Sets the clip region from its centre and size.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		baseClipRegion = new Vector4(x, y, width, height);
	}

	/// <summary>Corners of the final clip region in world space: BL, TL, TR, BR.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f;
			float x1 = x0 + cr.z, y1 = y0 + cr.w;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(x0, y0, 0f),
				t.TransformPoint(x0, y1, 0f),
				t.TransformPoint(x1, y1, 0f),
				t.TransformPoint(x1, y0, 0f),
			};
		}
	}

	/// <summary>How far the bounds must move to lie within the clip region (less its softness).</summary>
	Vector3 CalculateConstrainOffset(Bounds b)
	{
		Vector4 cr = finalClipRegion;
		float hx = Mathf.Max(0f, cr.z * 0.5f - clipSoftness.x);
		float hy = Mathf.Max(0f, cr.w * 0.5f - clipSoftness.y);
		Vector2 min = new Vector2(cr.x - hx, cr.y - hy), max = new Vector2(cr.x + hx, cr.y + hy);
		return new Vector3(ConstrainAxis(b.min.x, b.max.x, min.x, max.x), ConstrainAxis(b.min.y, b.max.y, min.y, max.y), 0f);
	}

	static float ConstrainAxis(float bMin, float bMax, float vMin, float vMax)
	{
		// Content larger than the view keeps its top/left edge in view; smaller content stays inside.
		if (bMax - bMin > vMax - vMin)
		{
			if (bMin > vMin) return vMin - bMin;
			if (bMax < vMax) return vMax - bMax;
			return 0f;
		}
		if (bMin < vMin) return vMin - bMin;
		if (bMax > vMax) return vMax - bMax;
		return 0f;
	}

	/// <summary>Moves the target so that its widgets lie within the clip region.</summary>
	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, target);
		Vector3 offset = CalculateConstrainOffset(b);
		if (offset.sqrMagnitude <= 0f) return false;
		Vector3 local = target.parent != null
			? target.parent.InverseTransformVector(transform.TransformVector(offset))
			: transform.TransformVector(offset);
		// Nothing animates the constraint here: the target moves at once either way.
		target.localPosition += local;
		return true;
	}
}
