// Stand-in for NGUI's layout components: UIGrid (children in cells of a fixed size), UITable (children in rows
// and columns sized by their widgets) and UIWrapContent (a few children recycled over a long list as its scroll
// view moves, with the game's scroll bar hook-up).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;
	public System.Comparison<Transform> onCustomSort;

	public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }

	/// <summary>The active children, which take part in the layout, in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = ActiveChildren(transform);
		if (onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform) return false;
		t.SetParent(null);
		return true;
	}

	/// <summary>Places the children in cells left to right, maxPerLine to a line (0: all on one line).</summary>
	public void Reposition()
	{
		repositionNow = false;
		int x = 0, y = 0;
		foreach (Transform t in GetChildList())
		{
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}

	internal static List<Transform> ActiveChildren(Transform parent)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}
}

public class UITable : MonoBehaviour
{
	public enum Sorting
	{
		None,
		Alphabetic,
	}

	public int columns;
	public Vector2 padding = Vector2.zero;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

	/// <summary>The active children, which take part in the layout, in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = UIGrid.ActiveChildren(transform);
		if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
		return list;
	}

	/// <summary>Lays the children out downwards in 'columns' columns (0: one column per child in a single row),
	/// each cell as large as the biggest widget bounds of its row and column, plus padding on every side.</summary>
	public void Reposition()
	{
		List<Transform> children = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < children.Count; i++)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float totalWidth = 0f, totalHeight = 0f;
		foreach (float w in colWidth) totalWidth += w + padding.x * 2f;
		foreach (float h in rowHeight) totalHeight += h + padding.y * 2f;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float shiftX = -po.x * totalWidth, shiftY = (1f - po.y) * totalHeight;

		float yOffset = 0f;
		for (int r = 0; r < rows; r++)
		{
			float xOffset = 0f;
			for (int c = 0; c < cols && r * cols + c < children.Count; c++)
			{
				int i = r * cols + c;
				Transform t = children[i];
				Vector3 pos = t.localPosition;
				pos.x = xOffset + padding.x - bounds[i].min.x + shiftX;
				pos.y = yOffset - padding.y - bounds[i].max.y + shiftY;
				t.localPosition = pos;
				xOffset += colWidth[c] + padding.x * 2f;
			}
			yOffset -= rowHeight[r] + padding.y * 2f;
		}
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex;
	public int maxIndex;
	public OnInitializeItem onInitializeItem;
	public UIProgressBar m_scrollBar;
	public GameObject m_scrollThumb;
	/// <summary>Shows the scroll bar even when the list fits.</summary>
	public bool forceShowScrollBar;
	/// <summary>Extra distance added where the scroll bar's value is turned into a scroll position.</summary>
	public int scrolloffset;

	readonly List<Transform> mChildren = new List<Transform>();
	UIPanel mPanel;
	UIScrollView mScroll;
	bool mHorizontal;
	bool mFirstTime = true;
	bool mProcessOnScroll = true;

	/// <summary>Makes the next wrap fill every child again, as on the first one.</summary>
	public void ResetFirstTime() { mFirstTime = true; }

	public void SetProcessOnScroll(bool value) { mProcessOnScroll = value; }

	/// <summary>Hooks the wrap to its scroll view's panel, lays the children out and fills them.</summary>
	public void InitialSetup()
	{
		if (!CacheScrollView()) return;
		mPanel.onClipMove = OnMove;
		SortBasedOnScrollMovement();
	}

	bool CacheScrollView()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (mPanel == null) return false;
		mScroll = mPanel.GetComponent<UIScrollView>();
		if (mScroll == null) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return true;
	}

	/// <summary>Puts the children in order along the scroll direction, one item apart, and wraps them.</summary>
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; i++) mChildren.Add(transform.GetChild(i));
		// Along the scroll direction; children at the same place keep their sibling order.
		mChildren.Sort((a, b) =>
		{
			int c = mHorizontal ? a.localPosition.x.CompareTo(b.localPosition.x) : b.localPosition.y.CompareTo(a.localPosition.y);
			return c != 0 ? c : a.GetSiblingIndex().CompareTo(b.GetSiblingIndex());
		});
		for (int i = 0; i < mChildren.Count; i++)
			mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		ShowScrollBar(forceShowScrollBar || Mathf.Abs(maxIndex - minIndex) + 1 > mChildren.Count);
		WrapContent();
	}

	void ShowScrollBar(bool show)
	{
		if (m_scrollBar != null) m_scrollBar.gameObject.SetActive(show);
		if (m_scrollThumb != null) m_scrollThumb.SetActive(show);
	}

	/// <summary>Moves each child that left the view by one span of all children to the other end (within the
	/// index range), and gives it its new index. With wrapTillComplete it repeats until nothing moves.</summary>
	public void WrapContent(bool updateScrollbars = true, bool wrapTillComplete = false)
	{
		if (mPanel == null || mChildren.Count == 0) return;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; i++) corners[i] = transform.InverseTransformPoint(corners[i]);
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		float extents = itemSize * mChildren.Count * 0.5f;
		bool moved;
		do
		{
			moved = false;
			for (int i = 0; i < mChildren.Count; i++)
			{
				Transform t = mChildren[i];
				if (t == null) continue;
				Vector3 pos = t.localPosition;
				float dist = mHorizontal ? pos.x - center.x : pos.y - center.y;
				float jump = 0f;
				if (dist < -extents) jump = extents * 2f;
				else if (dist > extents) jump = -extents * 2f;
				if (jump != 0f)
				{
					if (mHorizontal) pos.x += jump; else pos.y += jump;
					int realIndex = mHorizontal ? Mathf.RoundToInt(pos.x / itemSize) : Mathf.RoundToInt(pos.y / itemSize);
					if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
					{
						t.localPosition = pos;
						UpdateItem(t, i);
						moved = true;
						continue;
					}
				}
				if (mFirstTime) UpdateItem(t, i);
			}
		}
		while (moved && wrapTillComplete);
		mFirstTime = false;
		if (updateScrollbars) UpdateScrollBar();
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = mHorizontal ? Mathf.RoundToInt(item.localPosition.x / itemSize) : Mathf.RoundToInt(item.localPosition.y / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}

	/// <summary>How far the list can scroll: all items less the view.</summary>
	float ScrollRange()
	{
		float total = (Mathf.Abs(maxIndex - minIndex) + 1) * itemSize;
		float view = mHorizontal ? mPanel.width : mPanel.height;
		return Mathf.Max(0f, total - view);
	}

	/// <summary>How far the view has scrolled from the start of the list (read from the panel's clip offset).</summary>
	float Scrolled()
	{
		Vector2 offset = mPanel.clipOffset;
		return mHorizontal ? offset.x : -offset.y;
	}

	void UpdateScrollBar()
	{
		if (m_scrollBar == null || mScroll == null) return;
		float range = ScrollRange();
		float scrolled = Scrolled();
		bool before = mProcessOnScroll;
		mProcessOnScroll = false;
		m_scrollBar.value = range > 0f ? Mathf.Clamp01((scrolled - scrolloffset) / range) : 0f;
		mProcessOnScroll = before;
	}

	void OnMove(UIPanel panel) { WrapContent(); }

	/// <summary>The scroll bar moved: scrolls the view to the matching place in the list.</summary>
	public void OnScroll()
	{
		if (!mProcessOnScroll || m_scrollBar == null || mScroll == null) return;
		float delta = m_scrollBar.value * ScrollRange() + scrolloffset - Scrolled();
		Vector3 move = mHorizontal ? new Vector3(-delta, 0f, 0f) : new Vector3(0f, delta, 0f);
		mProcessOnScroll = false;
		mScroll.MoveRelative(move);
		mProcessOnScroll = true;
	}

	/// <summary>Destroys every child item.</summary>
	public void ClearChildren()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Transform t = transform.GetChild(i);
			t.SetParent(null);
			Object.Destroy(t.gameObject);
		}
		mChildren.Clear();
	}
}
