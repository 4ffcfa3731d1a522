/*
 * Stacks list parts of different heights in a column inside the nearest ancestor UIScrollView.
 * InitialSetup resets the state and finds the scroll view. After that, each UpdateDataSize call
 * creates parts through CreateChild until there is one per data item, hides any surplus, refills
 * the visible parts through onInitializeItem and restacks them by their measured heights. Parts
 * are reused and never destroyed here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 高さがまちまちな部品 (UIDynamicListPart) を縦に積むリスト。
/// 部品は CreateChild で作り、onInitializeItem で CurrentIndex のデータを入れてもらう。
/// 0 番が一番下で、番号が増えるほど上に積む (チャットの新しい発言が下に来る)。
/// </summary>
public class UIDynamicWrap : MonoBehaviour
{
	/// <summary>部品に CurrentIndex のデータを入れる</summary>
	public Action<UIDynamicListPart> onInitializeItem;

	/// <summary>部品を 1 つ作る</summary>
	public Func<UIDynamicListPart> CreateChild;

	/// <summary>部品と部品の間</summary>
	[SerializeField] private int m_spacing = 0;

	/// <summary>
	/// Position i always holds the part for data index i; the list only grows here, so parts left
	/// over from a larger earlier size stay in it, hidden.
	/// </summary>
	private readonly List<UIDynamicListPart> m_children = new List<UIDynamicListPart>();
	private UIScrollView m_scrollView;
	private int m_dataSize = 0;

	/// <summary>CreateChild と onInitializeItem を決めたあとに呼ぶ</summary>
	public void InitialSetup()
	{
		m_children.Clear();
		m_dataSize = 0;
		m_scrollView = null;
		// The search starts at the parent and stops at the first ancestor with a UIScrollView;
		// with none, m_scrollView stays null and the position reset is skipped.
		for (Transform t = transform.parent; t != null && m_scrollView == null; t = t.parent)
		{
			m_scrollView = t.GetComponent<UIScrollView>();
		}
	}

	/// <summary>部品を忘れる (部品のオブジェクトは呼んだ側で消す)</summary>
	public void ClearChildren()
	{
		m_children.Clear();
		m_dataSize = 0;
	}

	/// <summary>
	/// データの数が変わったら呼ぶ。足りない部品を作り、全部のデータを入れ直して積み直す。
	/// resetPosition ならスクロールを初めの位置に戻す。
	/// </summary>
	public void UpdateDataSize(int size, bool resetPosition)
	{
		m_dataSize = Math.Max(0, size);
		// Creation stops early if CreateChild is unset or returns null, leaving fewer parts than
		// data items; the layout loop then shows only the parts that exist.
		while (m_children.Count < m_dataSize && CreateChild != null)
		{
			UIDynamicListPart part = CreateChild();
			if (part == null)
			{
				break;
			}
			m_children.Add(part);
		}

		float y = 0f;
		for (int i = 0; i < m_children.Count; i++)
		{
			UIDynamicListPart part = m_children[i];
			if (part == null)
			{
				continue;
			}
			bool active = i < m_dataSize;
			UIUtil.SetActive(part.gameObject, active);
			if (!active)
			{
				continue;
			}
			// onInitializeItem runs before GetHeight, so the height used for layout is the one
			// after the data is filled in.
			part.CurrentIndex = i;
			part.TransformIndex = i;
			if (onInitializeItem != null)
			{
				onInitializeItem(part);
			}
			float height = part.GetHeight();
			// localPosition is the part's centre: a part 40 high at y=0 sits at 20, and with
			// spacing 4 the next part starts at 44.
			part.transform.localPosition = new Vector3(0f, y + height * 0.5f, 0f);
			y += height + m_spacing;
		}

		if (resetPosition && m_scrollView != null)
		{
			m_scrollView.ResetPosition();
		}
	}
}
