using System;
using UnityEngine;

/// <summary>
/// The result panel of a purchase or exchange: what was got (crystals, topaz or mana) and what
/// the player holds now. The window that shows it registers what to do when it is closed.
/// </summary>
public class ShopResult : UICommonWidget
{
	public enum RESULTTYPE
	{
		CRYSTAL,
		TOPAZ,
		MANA,
	}

	/// <summary>
	/// One line of a result: the kind, how many were got and how many are held.
	/// </summary>
	public class ResultNum
	{
		public RESULTTYPE Type { get; private set; }
		public int GetNum { get; private set; }
		public int TotalNum { get; private set; }

		public ResultNum(RESULTTYPE type, int getNum, int totalNum)
		{
			Type = type;
			GetNum = getNum;
			TotalNum = totalNum;
		}
	}

	[SerializeField] private UILabel m_titleLabel;
	[SerializeField] private UILabel m_getNumLabel;
	[SerializeField] private UILabel m_totalNumLabel;
	[SerializeField] private UILabel m_subGetNumLabel;
	[SerializeField] private UILabel m_subTotalNumLabel;
	[SerializeField] private GameObject m_subResultRoot;
	[SerializeField] private UISprite m_iconSprite;
	[SerializeField] private UISprite m_subIconSprite;

	private Action m_doneAction;
	private BoxCollider m_boxCollider;

	/// <summary>
	/// The window this panel sits in.
	/// </summary>
	public UIWindow Parent
	{
		get { return NGUITools.FindInParents<UIWindow>(gameObject); }
	}

	/// <summary>
	/// Shows one result. With addGetNum the total given is the holding before the purchase.
	/// The callback runs once the result is shown.
	/// </summary>
	public void ShowResult(RESULTTYPE type, int getNum, int totalNum, Action callback, bool addGetNum = false)
	{
		ShowResult(new ResultNum(type, getNum, addGetNum ? totalNum + getNum : totalNum), null, callback);
	}

	/// <summary>
	/// Shows a result of two lines (crystals and topaz); second may be null.
	/// </summary>
	public void ShowResult(ResultNum main, ResultNum second, Action callback)
	{
		gameObject.SetActive(true);
		SetLine(main, m_iconSprite, m_getNumLabel, m_totalNumLabel);
		UIUtil.SetActive(m_subResultRoot, second != null);
		if (second != null)
		{
			SetLine(second, m_subIconSprite, m_subGetNumLabel, m_subTotalNumLabel);
		}
		if (m_boxCollider != null)
		{
			m_boxCollider.enabled = true;
		}
		if (callback != null)
		{
			callback();
		}
	}

	private static void SetLine(ResultNum result, UISprite icon, UILabel getLabel, UILabel totalLabel)
	{
		if (icon != null)
		{
			icon.spriteName = "Icon_" + result.Type.ToString();
		}
		UIUtil.SetText(getLabel, result.GetNum.ToString("n0"));
		UIUtil.SetText(totalLabel, result.TotalNum.ToString("n0"));
	}

	/// <summary>
	/// Raises every widget of the panel by offset, to draw above the window it is put in.
	/// </summary>
	public void OffsetDepth(int offset)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			widget.depth += offset;
		}
	}

	public void RegisterDoneAction(Action action)
	{
		m_doneAction = action;
	}

	// 結果表示中だけ有効にする外枠の当たり
	public void SetBoxCollider(BoxCollider collider)
	{
		m_boxCollider = collider;
		if (m_boxCollider != null)
		{
			m_boxCollider.enabled = false;
		}
	}

	public void SetTitle(string title)
	{
		UIUtil.SetText(m_titleLabel, title);
	}

	// 閉じるボタン
	public void OnTapClose()
	{
		gameObject.SetActive(false);
		if (m_doneAction != null)
		{
			m_doneAction();
		}
	}
}
