// Stand-in for NGUI's helpers: NGUITools (children, depth, destroy), the maths that the widgets share
// (NGUIMath), RealTime, UIRoot and UICamera's static state.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent with a reset local transform and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go == null) return null;
		if (parent != null) go.layer = parent.layer;
		return AddChildWithoutInstantiate(parent, go);
	}

	/// <summary>Moves an existing object under the parent with a reset local transform (its layer stays).</summary>
	public static GameObject AddChildWithoutInstantiate(GameObject parent, GameObject child)
	{
		if (child == null) return null;
		Transform t = child.transform;
		if (parent != null) t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return child;
	}

	/// <summary>One more than the highest widget depth under the object.</summary>
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static void Destroy(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go != null) go.transform.SetParent(null);
		if (obj != null) Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>Bounds of the active widgets under 'content', in the local space of 'relativeTo'.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.localCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(c));
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}

	/// <summary>Frame-rate independent spring step from 'from' towards 'to'.</summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		float f = 1f - Mathf.Exp(-strength * deltaTime);
		return from + (to - from) * f;
	}
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}

/// <summary>The UI's design size: the game lays its screens out 640 wide, in portrait like the engine's screen.</summary>
public class UIRoot : MonoBehaviour
{
	public int manualWidth = 640;
	public int manualHeight = 1136;
}

public class UICamera : MonoBehaviour
{
	/// <summary>The object that has the input focus (a UIInput takes it, the game clears it).</summary>
	public static GameObject selectedObject;

	/// <summary>Whether the touch is over a widget; no touches come on this host.</summary>
	public static bool isOverUI { get { return false; } }
}
