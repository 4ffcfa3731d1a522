// Stand-in for NGUI's scrolling: UIScrollView (content moved against its panel's clip offset), SpringPanel (a
// spring move of a scroll view on the frame loop), UIDragScrollView and UICenterOnChild. No touches come on
// this host, so nothing is dragged; the moves that callers ask for are done for real.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;
	public Vector3 currentMomentum = Vector3.zero;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	/// <summary>Called whenever the content moves.</summary>
	public OnDragNotification OnObjectChanged;
	/// <summary>The game's switch to block dragging (drags never come here).</summary>
	public bool CanDrag = true;
	/// <summary>While set, the clip offset follows the content every frame (for outside tweens that move it).</summary>
	public bool ClippingForceUpdate;

	UIPanel mPanel;
	bool mSynced;
	Vector3 mSyncedPosition;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>No touches come on this host, so the content is never being dragged.</summary>
	public bool isDragging { get { return false; } }

	public void MoveRelative(Vector3 relative)
	{
		Sync();
		transform.localPosition += relative;
		UpdatePosition();
	}

	public void MoveToPosition(Vector3 localPosition)
	{
		MoveRelative(localPosition - transform.localPosition);
	}

	/// <summary>Moves the panel's clip offset against the content's move since the last time, so the view
	/// stays where it was while the content scrolls under it.</summary>
	public void UpdatePosition()
	{
		if (panel == null) return;
		Sync();
		Vector3 p = transform.localPosition;
		Vector3 moved = p - mSyncedPosition;
		mSyncedPosition = p;
		panel.clipOffset -= new Vector2(moved.x, moved.y);
		if (OnObjectChanged != null) OnObjectChanged();
	}

	/// <summary>Takes the content's position as the one that the clip offset matches, on first use.</summary>
	void Sync()
	{
		if (mSynced) return;
		mSynced = true;
		mSyncedPosition = transform.localPosition;
	}

	/// <summary>Scrolls back so that the content's top (vertical) or left (horizontal) edge is at the view's.</summary>
	/// <summary>Scrolls back to the start, then by the given share (0 start, 1 end) of the scrollable range.</summary>
	public void ResetPosition(float dragAmount)
	{
		ResetPosition();
		if (panel == null) return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
		Vector4 cr = panel.finalClipRegion;
		if (movement == Movement.Vertical) MoveRelative(new Vector3(0f, Mathf.Max(0f, b.size.y - cr.w) * dragAmount, 0f));
		else MoveRelative(new Vector3(-Mathf.Max(0f, b.size.x - cr.z) * dragAmount, 0f, 0f));
	}

	public void ResetPosition()
	{
		if (panel == null) return;
		DisableSpring();
		currentMomentum = Vector3.zero;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
		if (b.size == Vector3.zero) return;
		// The content and the clip region are both in this object's space; moving the content by d moves
		// the view by -d in it, so the view's top (or left) edge lands on the content's.
		Vector4 cr = panel.finalClipRegion;
		Vector2 soft = panel.clipSoftness;
		Vector3 move = Vector3.zero;
		if (movement == Movement.Vertical) move.y = (cr.y + cr.w * 0.5f - soft.y) - b.max.y;
		else move.x = (cr.x - cr.z * 0.5f + soft.x) - b.min.x;
		MoveRelative(move);
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	void LateUpdate()
	{
		if (ClippingForceUpdate) UpdatePosition();
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	Vector3 target;
	float strength;
	public OnFinished onFinished;

	UIScrollView mDrag;

	void Update()
	{
		if (mDrag == null) mDrag = GetComponent<UIScrollView>();
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		if (mDrag != null) mDrag.MoveRelative(after - before);
		else transform.localPosition = after;
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	/// <summary>Springs the object's local position to 'pos' (its scroll view's clip offset follows).</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	const float springStrength = 8f;
	public OnCenterCallback onCenter;

	// As NGUI's: on its start the child nearest the panel's centre is centred on (and onCenter told).
	void Start() { Recenter(); }

	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null) return;
		Vector4 cr = sv.panel.finalClipRegion;
		Vector3 centre = sv.panel.transform.TransformPoint(new Vector3(cr.x, cr.y, 0f));
		Transform closest = null;
		float min = float.MaxValue;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (child.position - centre).sqrMagnitude;
			if (d < min) { min = d; closest = child; }
		}
		CenterOn(closest);
	}

	/// <summary>Springs the scroll view above so that the target sits at the centre of its panel.</summary>
	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null || target == null) return;
		Transform panelTrans = sv.panel.transform;
		Vector4 cr = sv.panel.finalClipRegion;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - new Vector3(cr.x, cr.y, 0f);
		if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		else offset.x = 0f;
		offset.z = 0f;
		SpringPanel.Begin(sv.panel.gameObject, panelTrans.localPosition - offset, springStrength);
		if (onCenter != null) onCenter(target.gameObject);
	}
}
