/*
 * Lets the player choose a short or long crystal option for force-opening a stage; costs and
 * durations depend on the lowest rarity in the boss monster's category. Initialize reads the stage
 * master data, stores that rarity in m_rarity, then InitUI fills the labels from forceStageInfo.
 * The two tap handlers map the same rarity to an event subtype and open a confirmation modal with
 * the stage data. Rarities 4 to 7 have their own entries; any other value, including -1 from an
 * empty category, uses the rarity 5 entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ForceOpenEventSubType = ForceStageInfo.ForceOpenEventSubType;

public class PopupForceOpenSelect : UIWindow
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_cancelButtonLabel;

	//クリスタル短消費金額表示ラベル
	[SerializeField]
	private UILabel m_crystalShortConsumeLabel;

	//クリスタル短消費コスト表示ラベル
	[SerializeField]
	private UILabel m_crystalShortConsumeNumLabel;

	//クリスタル短出現時間表示ラベル
	[SerializeField]
	private UILabel m_crystalShortTimeLabel;

	//クリスタル長消費金額表示ラベル
	[SerializeField]
	private UILabel m_crystalLongConsumeLabel;

	//クリスタル長消費コスト表示ラベル
	[SerializeField]
	private UILabel m_crystalLongConsumeNumLabel;

	//クリスタル長出現時間表示ラベル
	[SerializeField]
	private UILabel m_crystalLongTimeLabel;

	/// <summary>
	/// Stage passed in by the caller; it is forwarded to the confirmation popup.
	/// </summary>
	private WorldStageMasterData m_stageMasterData = null;

	/// <summary>
	/// Lowest rarity in the boss's category; -1 until Initialize computes it, and still -1 if the
	/// category list is empty.
	/// </summary>
	private int m_rarity = -1;

	//初期化
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		m_stageMasterData = UIUtil.GetData<WorldStageMasterData> (data, "StageMasterData", null);
		// Without stage data the method logs and returns before InitUI, so the labels keep their
		// prefab text and m_rarity stays -1.
		if (m_stageMasterData == null)
		{
			Debug.LogError ("StageMasterData is not found.");
			return;
		}

		//出現モンスターIDを(モンスターグループID / 進化順)に
		int monsterId = m_stageMasterData.bossMonsterID;
		monsterMasterData monsterMasterdata = masterDataManager.Instance.getMonsterMasterData (monsterId);
		int monsterCategoryId = monsterMasterdata.MonsterCategoryId;

		//全モンスターの中で最低レアの値を取得
		List<monsterMasterData> all = masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId (monsterCategoryId);
		// Keeps the minimum Rare, with -1 meaning none seen yet: rares 5, 4 and 6 give 4.
		m_rarity = -1;
		for(int i=0; i<all.Count; i++)
		{
			if(m_rarity < 0 || m_rarity > all[i].Rare)
			{
				m_rarity = all[i].Rare;
			}
		}

		InitUI ();
	}

	private void InitUI()
	{
		m_crystalShortConsumeLabel.text = UIManager.LocalizeKey ("CONSUME_WORD");
		m_crystalLongConsumeLabel.text = UIManager.LocalizeKey ("CONSUME_WORD");

		//消費クリスタル数と効果時間を. switchでマスターから選択
		ForceStageInfoItem item;
		// The second GetItem argument is the rarity times ten plus 1 for the short option or plus
		// 2 for the long one, and the first argument is the same in every case.
		switch(m_rarity)
		{
			case 4:
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 41);
				m_crystalShortConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalShortTimeLabel.text = TimeMinutesToString(item.effectMin);
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 42);
				m_crystalLongConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalLongTimeLabel.text = TimeMinutesToString(item.effectMin);
				break;

			case 5:
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 51);
				m_crystalShortConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalShortTimeLabel.text = TimeMinutesToString(item.effectMin);
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 52);
				m_crystalLongConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalLongTimeLabel.text = TimeMinutesToString(item.effectMin);
				break;

			case 6:
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 61);
				m_crystalShortConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalShortTimeLabel.text = TimeMinutesToString(item.effectMin);
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 62);
				m_crystalLongConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalLongTimeLabel.text = TimeMinutesToString(item.effectMin);
				break;

			case 7:
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 71);
				m_crystalShortConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalShortTimeLabel.text = TimeMinutesToString(item.effectMin);
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 72);
				m_crystalLongConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalLongTimeLabel.text = TimeMinutesToString(item.effectMin);
				break;

			default:
				// Unmatched rarities fall back to the rarity 5 entries, matching the default
				// subtypes chosen in the tap handlers.
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 51);
				m_crystalShortConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalShortTimeLabel.text = TimeMinutesToString(item.effectMin);
				item = masterDataManager.Instance.forceStageInfo.GetItem(7, 52);
				m_crystalLongConsumeNumLabel.text = item.assetNum.ToString ();
				m_crystalLongTimeLabel.text = TimeMinutesToString(item.effectMin);
				break;
		}
	}

	private string TimeMinutesToString(int minutes)
	{
		string ret = string.Empty;
		// Whole hours are shown in hours and anything else in minutes: 120 gives 2 hours, 90 gives
		// 90 minutes, and 0 counts as a whole number of hours.
		if(minutes % 60 == 0)
		{
			ret = UIManager.LocalizeKey("TIME_LENGTH_HOURS", "{0}時間");
			ret = UIUtil.Format (ret, minutes / 60);

		}
		else
		{
			ret = UIManager.LocalizeKey("TIME_LENGTH_MINUTES", "{0}分間");
			ret = UIUtil.Format (ret, minutes);
		}
		return ret;
	}

	public override void Hide()
	{
		base.Hide ();
	}

	public void OnTapCrystalShort()
	{
		// The rarity-to-subtype mapping mirrors InitUI's short entries, so the option being
		// confirmed matches the cost that was shown.
		ForceOpenEventSubType subType = ForceOpenEventSubType.NONE;
		switch(m_rarity)
		{
			case 4:
				subType = ForceOpenEventSubType.CRYSTAL_SHORT_RARE_4;
				break;
			case 5:
				subType = ForceOpenEventSubType.CRYSTAL_SHORT_RARE_5;
				break;
			case 6:
				subType = ForceOpenEventSubType.CRYSTAL_SHORT_RARE_6;
				break;
			case 7:
				subType = ForceOpenEventSubType.CRYSTAL_SHORT_RARE_7;
				break;
			default:
				subType = ForceOpenEventSubType.CRYSTAL_SHORT_RARE_5;
				break;
		}
		SendToConfirm (subType);
	}

	public void OnTapCrystalLong()
	{
		// Same mapping for the long entries, with rarity 5 as the default.
		ForceOpenEventSubType subType = ForceOpenEventSubType.NONE;
		switch(m_rarity)
		{
			case 4:
				subType = ForceOpenEventSubType.CRYSTAL_LONG_RARE_4;
				break;
			case 5:
				subType = ForceOpenEventSubType.CRYSTAL_LONG_RARE_5;
				break;
			case 6:
				subType = ForceOpenEventSubType.CRYSTAL_LONG_RARE_6;
				break;
			case 7:
				subType = ForceOpenEventSubType.CRYSTAL_LONG_RARE_7;
				break;
			default:
				subType = ForceOpenEventSubType.CRYSTAL_LONG_RARE_5;
				break;
		}
		SendToConfirm (subType);
	}

	private void SendToConfirm(ForceOpenEventSubType type)
	{
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("StageMasterData", m_stageMasterData);
		data.Add ("subId", type);

		// No result callback is given, so this popup doesn't react to the confirmation's outcome.
		UIManager.ShowModal ("PopupForceOpenSelectConfirm", data, null, false);
	}
}
