/*
 * Test popup for a chat list whose rows vary in height. UIDynamicWrap asks CreateListPart for new
 * ListPartChatText rows and calls UpdateSeriesListPart to fill a row from m_paramList by its
 * CurrentIndex. AddText makes up a random message and puts it at the front of the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupChatScrollTest : UIWindow
{
	[SerializeField] UIPanel m_scrollPanel;
	[SerializeField] UIPanel m_scrollBarPanel;
	[SerializeField] UIDynamicWrap m_wrapContent;
	[SerializeField] UILabel m_titleText;

	private List<Dictionary<string, object>> m_paramList = new List<Dictionary<string, object>>();

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		SetPanelDepthByParent(m_scrollPanel, 1);
		SetPanelDepthByParent(m_scrollBarPanel, 2);

		m_wrapContent.onInitializeItem = UpdateSeriesListPart;
		m_wrapContent.CreateChild = CreateListPart;
		m_wrapContent.InitialSetup();
	}


	public UIDynamicListPart CreateListPart()
	{	
		GameObject newPart = UIManager.LoadCommonWidget("ListPartChatText", null, m_wrapContent.transform, true).gameObject;
		UIDynamicListPart part = newPart.GetComponent<UIDynamicListPart>();
		return part;
	}



	public void UpdateSeriesListPart(UIDynamicListPart wrap)
	{
		if(wrap == null) return;
		
		int realIndex = wrap.CurrentIndex;
		
		if (realIndex >= 0 && realIndex < m_paramList.Count)
		{
			Dictionary<string, object> param = m_paramList[realIndex];
			wrap.UpdateData(param);
		}
	}

	public void AddText()
	{
		// Integer Random.Range excludes its upper bound, so monster ids run from 1 to 499,
		// messages have 1 to 9 lines, and each line has 4 to 14 repeats.
		int monsterId = UnityEngine.Random.Range(1, 500);
		int lineCount = UnityEngine.Random.Range(1, 10);
		string text = string.Empty;
		for (int i = 0; i < lineCount; i++)
		{
			int charCount = UnityEngine.Random.Range(4, 15);
			if (i > 0)
			{
				text += "\n";
			}
			while (charCount-- > 0)
			{
				// Each repeat appends the current list size, so with 12 entries a line of five
				// repeats reads 1212121212.
				text += this.m_paramList.Count;
			}
		}
		Dictionary<string, object> param = new Dictionary<string, object>
	{
		{
			"text",
			text
		},
		{
			"monsterId",
			monsterId
		}
	};
		// The newest message goes to index 0, and the wrap is then told the new size.
		this.m_paramList.Insert(0, param);
		this.m_wrapContent.UpdateDataSize(this.m_paramList.Count, false);
	}
}
