/*
 * Shows one artifact gacha's name, description and price from "afGachaData", handling the first
 * display and later updates the same way, and forwards button presses to callbacks passed in the
 * same data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ詳細の聖具ガシャ部品。ScreenGachaTop.AddArtifactListPartData が渡す afGachaData の名前・説明・価格を出し、
/// 引くボタンで gachaPlayCallBack (確認を開く)、排出一覧ボタンで appearListCallBack (テーマID) を呼ぶ。
/// </summary>
public class ListPartGachaDetailArtifact : ListPartGachaDetailBase
{
	[SerializeField] private UILabel GachaTitle;

	[SerializeField] private UILabel GachaDescription;

	[SerializeField] private UILabel GachaPrice;

	private ArtifactGachaData m_afGachaData;

	protected override void InitData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		UpdateData(data, cb);
	}

	protected override void UpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		m_afGachaData = GetData<ArtifactGachaData>("afGachaData", null);
		UIUtil.SetText(GachaTitle, m_afGachaData.Name);
		UIUtil.SetText(GachaDescription, m_afGachaData.Description);
		// The price is formatted with group separators and no decimals, for example 12000 becomes
		// "12,000" in a culture that groups with commas.
		UIUtil.SetText(GachaPrice, m_afGachaData.Price.ToString("n0"));
	}

	// 引くボタン
	public void OnPushRun()
	{
		// Passes the gacha stored by the last UpdateData, so the buttons act on whatever the row
		// last showed.
		GetData<Action<ArtifactGachaData>>("gachaPlayCallBack", null)(m_afGachaData);
	}

	// 排出一覧ボタン
	public void OnPushAppearList()
	{
		GetData<Action<int>>("appearListCallBack", null)(m_afGachaData.ThemeId);
	}
}
