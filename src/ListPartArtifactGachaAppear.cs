/*
 * Draws one row of the artifact gacha appear list from the "afgGetableData" entry, redrawing on
 * Initialize and on every data update because the row is reused. Missing or invalid data blanks
 * the texts and hides the icon and ribbon. Otherwise the artifact master entry supplies the name,
 * rarity, level-1 effect text and icon. The ribbon shows only when it has both a type and a
 * message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 聖具ガチャの出現一覧の 1 行: 聖具のアイコン、名前、レアリティ、効果、リボン (ピックアップ等の文言)。
/// データは "afgGetableData" (ArtifactGachaGetableData)。ラップリストで使い回すので UpdateData でも描き直す。
/// </summary>
public class ListPartArtifactGachaAppear : UICommonWidget
{
	[SerializeField] private UITexture m_iconTexture;
	[SerializeField] private UILabel m_nameLabel;
	[SerializeField] private UILabel m_rarityLabel;
	[SerializeField] private UILabel m_descriptionLabel;
	[SerializeField] private GameObject m_ribbonObject;
	[SerializeField] private UILabel m_ribbonLabel;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		Setup();
	}

	protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
	{
		Setup();
	}

	private void Setup()
	{
		ArtifactGachaGetableData getable = GetData<ArtifactGachaGetableData>("afgGetableData", null);
		// Every field is cleared because a reused row would otherwise keep the previous entry's
		// content.
		if (getable == null || !getable.IsValid)
		{
			UIUtil.SetText(m_nameLabel, string.Empty);
			UIUtil.SetText(m_rarityLabel, string.Empty);
			UIUtil.SetText(m_descriptionLabel, string.Empty);
			UIUtil.SetActive(m_ribbonObject, false);
			UIUtil.SetActive(m_iconTexture, false);
			return;
		}

		ArtifactMasterCache master = Singleton<ArtifactManager>.Instance.GetArtifactMaster(getable.ArtifactId);
		// With no master entry, the previous texts and icon stay as they were, and only the ribbon
		// is still updated below.
		if (master != null)
		{
			UIUtil.SetActive(m_iconTexture, true);
			UIUtil.SetText(m_nameLabel, master.Name);
			UIUtil.SetText(m_rarityLabel, master.Rarity.ToString());
			// 出現一覧ではレベル 1 の効果を見せる
			UIUtil.SetText(m_descriptionLabel, CalcArtifact.LevelEffectValueDescription(master.AfId, 1));
			if (m_iconTexture != null)
			{
				AssetManager.SetArtifactIconTexture(master.AfId, m_iconTexture);
			}
		}

		bool hasRibbon = getable.RibbonType != (int)ArtifactGachaGetableData.RIBBON_TYPE.NONE && !string.IsNullOrEmpty(getable.RibbonMsg);
		UIUtil.SetActive(m_ribbonObject, hasRibbon);
		if (hasRibbon)
		{
			UIUtil.SetText(m_ribbonLabel, getable.RibbonMsg);
		}
	}
}
