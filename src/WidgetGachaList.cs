/*
 * Shows one gacha result entry, switching between monster, weapon and other layouts by asset
 * category. Data arrives through OnUpdateData, which calls SetUpData. SetUpData reads
 * "GachaMonster" and "isSetBase", activates the wrapper for the category index, and fills that
 * category's name, skill, icon, rarity, campaign, set and ownership widgets. The per-category
 * serialized lists are indexed by the UICategoryIndex value, so they must be ordered monster,
 * weapon, other. OnInfo opens a detail modal matching the category, and OnGachaSetList opens the
 * set-contents popup.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ガチャ結果リストパーツ
/// </summary>
public class WidgetGachaList : UICommonWidget
{

	#region 変数

	/// <summary>
	/// ガチャで排出されるアイテム
	/// </summary>
	GachaMonster m_gachaMonster;

	/// <summary>
	/// ガチャボールをエフェクトに挿入するか判定用
	/// </summary>
	public bool isShowGachaBall{get;private set;}

	/// <summary>カテゴリ毎のWrapオブジェ</summary>
	[SerializeField] List<GameObject> m_wrapList;
	/// <summary>カテゴリ毎のアイコン表示に使うUI</summary>
	[SerializeField] List<GameObject> m_assetIconList;
	/// <summary>カテゴリ毎のレアリティアイコン表示に使うUI</summary>
	[SerializeField] List<GameObject> m_rarityIconList;
	/// <summary>カテゴリ毎のスキルアイコン表示に使うUI</summary>
	[SerializeField] List<UISprite>   m_skillIconList;
	/// <summary>カテゴリ毎のスキルアイコンテキスト表示に使うUI</summary>
	[SerializeField] List<UILabel>    m_skillIconTextList;
	/// <summary>カテゴリ毎の名前表示に使うUI</summary>
	[SerializeField] List<UILabel>    m_nameTextList;
	/// <summary>カテゴリ毎のスキルテキスト表示に使うUI</summary>
	[SerializeField] List<UILabel>    m_skillTextList;
	/// <summary>カテゴリ毎のスキル詳細テキスト表示に使うUI</summary>
	[SerializeField] List<UILabel>    m_skillDescTextList;

	/// <summary>モンスターのナンバー表示にが使うUI</summary>
	[SerializeField] UILabel          m_monsterNumber;
	/// <summary>モンスターのレアリティアイコン表示に使うUI</summary>
	[SerializeField] List<GameObject> m_monsterRarityStars;
	/// <summary>武器のレアリティアイコン表示に使うUI</summary>
	[SerializeField] List<GameObject> m_weaponRarityStars;

	/// <summary>キャンペーンマスタチェック用アイコン</summary>
	[SerializeField] List<GameObject> m_campaignIconList;

	/// <summary>セットかどうか</summary>
	[SerializeField] List<GameObject> m_setMonsterList;

	/// <summary>持っているアイテム</summary>
	[SerializeField] GameObject m_haveIcon;

	/// <summary>持っていないアイテム</summary>
	[SerializeField] GameObject m_notHaveIcon;

	/// <summary>
	/// When true, the set marker stays hidden even if the result carries a set asset list.
	/// </summary>
	bool isSetbase;
	
	/// <summary>
	/// Item widget created for the ETC layout. It is destroyed before a new one is loaded, so
	/// repeated updates do not stack icons.
	/// </summary>
	DropItemObject m_etcIcon;
	#endregion
	
	/// <summary>カテゴリインデックス</summary>
	enum UICategoryIndex
	{
		/// <summary>モンスター</summary>
		MONSTER,
		/// <summary>武器</summary>
		WEAPON,
		/// <summary>その他</summary>
		ETC,
	}
	/// <summary>カテゴリインデックス取得用プロパティ</summary>
	UICategoryIndex CategoryIndex
	{
		// Recomputed on every access. MONSTER and SKIN_MONSTER map to MONSTER, WEAPON maps to
		// WEAPON, and any other category or a null result maps to ETC.
		get
		{
			if (null != m_gachaMonster)
			{
				switch (m_gachaMonster.assetCategory)
				{
					case AssetData.CATEGORY.MONSTER:
					case AssetData.CATEGORY.SKIN_MONSTER:
						return UICategoryIndex.MONSTER;
					case AssetData.CATEGORY.WEAPON:
						return UICategoryIndex.WEAPON;
				}
			}
			return UICategoryIndex.ETC;
		}
	}

	#region ボタンイベント

	/// <summary>
	/// 詳細確認タップ
	/// </summary>
	public void OnInfo()
	{
		switch (CategoryIndex)
		{
			case UICategoryIndex.MONSTER:
				int monsterId = 0;
				int overrideSkinId = 0;
				// For a skin, the monster shown is the skin's max-evolution monster with the skin
				// forced. If no skin data is found, both ids stay 0.
				if (m_gachaMonster.assetCategory == AssetData.CATEGORY.MONSTER)
				{
					monsterId = m_gachaMonster.monsterId;
				}
				else
				{
					MonsterSkinData skinData = MonsterSkinData.GetSkinData(m_gachaMonster.monsterId);
					if (skinData != null)
					{
						monsterId = skinData.GetMonsterIdForMaxEvoStep();
						overrideSkinId = skinData.MonsterSkinId;
					}
				}
				Dictionary<string, object> argData = new Dictionary<string, object>();
				argData.Add("MonsterId", monsterId);
				argData.Add("OverrideSkinId", overrideSkinId);
				UIManager.ShowModal("ModalMonsterInformation", argData);
				break;
			case UICategoryIndex.WEAPON:
				Dictionary<string, object> weponData = new Dictionary<string, object>();
				weponData.Add("WeaponId", m_gachaMonster.monsterId);
				weponData.Add("GachaTop", true);
				UIManager.ShowModal("ModalWeaponInformation", weponData);
				break;
			case UICategoryIndex.ETC:
				// The detail popup always shows a quantity of 1, unlike the list entry, which
				// shows addSouls.
				DropItem item = new DropItem(m_gachaMonster.assetCategory, m_gachaMonster.monsterId, string.Empty, DropItem.ITEM_STATE.NONE, 0);
				item.Num = 1;
				Dictionary<string, object> etcData = new Dictionary<string, object>();
				etcData.Add("DropItem", item);
				UIManager.ShowModal("PopupItemListDetail", etcData);
				break;
		}
	}
	#endregion
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// Set to true here and not changed anywhere in this class.
		isShowGachaBall = true;
	}

	/// <summary>
	/// データ更新
	/// </summary>
	protected override void OnUpdateData (Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> cb = null)
	{
		base.OnUpdateData (data, cb);
		SetUpData();
	}
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	void SetUpData()
	{
		// Read again on every update. A null result returns early and leaves the widgets as they
		// were.
		m_gachaMonster = UIUtil.GetData<GachaMonster>(m_data, "GachaMonster");

		isSetbase = UIUtil.GetData<bool>(m_data, "isSetBase");

		if (null == m_gachaMonster)
		{
			//モンスターが取得出来ない時は処理を抜ける
			return;
		}

		// Only the wrapper whose index equals the category index stays active.
		for (int idx = 0; idx < m_wrapList.Count; idx++)
		{
			UIUtil.SetActive(m_wrapList[idx], idx == (int)CategoryIndex);
		}
		// Guards against a campaign list that is shorter than the category index or has a null
		// entry.
		if (m_campaignIconList.Count > (int)CategoryIndex && null != m_campaignIconList[(int)CategoryIndex])
		{
			UIUtil.SetActive(m_campaignIconList[(int)CategoryIndex], m_gachaMonster.ribbonFlg);
		}
		List<GameObject> raritylist = null;
		switch (CategoryIndex)
		{
			case UICategoryIndex.MONSTER:
				int mstMonsterId = m_gachaMonster.monsterId;
				// Skins are looked up in the master data through their max-evolution monster id.
				if (m_gachaMonster.assetCategory == AssetData.CATEGORY.SKIN_MONSTER)
				{
					MonsterSkinData skinData = MonsterSkinData.GetSkinData(m_gachaMonster.monsterId);
					if (skinData != null)
					{
						mstMonsterId = skinData.GetMonsterIdForMaxEvoStep();
					}
				}
				monsterMasterData mst = masterDataManager.Instance.getMonsterMasterData(mstMonsterId);
				actionSkillMasterData SkillMst = masterDataManager.Instance.getActionSkillMasterData(mst.ActionSkillId);
				//名前,スキル名を設定する
				MonsterManager.SetRarityIcon(m_rarityIconList[(int)CategoryIndex], mst.BaseRare);
				UIUtil.SetText(m_nameTextList[(int)CategoryIndex], mst.MonsterName);
				UIUtil.SetText(m_skillTextList[(int)CategoryIndex], SkillMst.SkillName);
				UIUtil.SetText(m_skillDescTextList[(int)CategoryIndex], UIUtil.ReplaceLine(SkillMst.SkillDescription));
				m_monsterNumber.text = "No." + mst.MonsterCollectionId;
				//アイコン 設定
				MonsterManager.SetMonsterIconTexture(mst.MonsterId, m_assetIconList[(int)CategoryIndex].GetComponent<UITexture>());
				//スキルアイコン 設定
				MonsterManager.SetSkillIconTexture(mst.ActionSkillId, m_skillIconList[(int)CategoryIndex], m_skillIconTextList[(int)CategoryIndex]);
				raritylist = m_monsterRarityStars;
				//所持フラグ
				userMonsterData umd = masterDataManager.Instance.userMonster.getMonsterByCategory(mst.MonsterCategoryId);
				UIUtil.SetActive(m_haveIcon, null!=umd);
				UIUtil.SetActive(m_notHaveIcon, null==umd);
				break;
			case UICategoryIndex.WEAPON:
				// The weapon skill title is always cleared. Name, description and skill icon are
				// set only when both the weapon master and its last growth stage are found.
				UIUtil.SetText(m_skillTextList[(int)CategoryIndex], string.Empty);
				WeaponMasterCache wpnMaster = WeaponManager.Instance.GetWeaponMaster(m_gachaMonster.monsterId);
				if (null != wpnMaster)
				{
					// Name and skill come from the weapon's final growth stage.
					WeaponGrowthMasterCache wpnGrowthMaster = WeaponManager.Instance.GetWeaponGrowthMasterLast(wpnMaster.WpnId);
					if (null != wpnGrowthMaster)
					{
						//名前,スキル名を設定する
						UIUtil.SetText(m_nameTextList[(int)CategoryIndex], wpnGrowthMaster.WpnName);
						
						WeaponActionSkillMasterCache actionSkillMst = wpnGrowthMaster.SkillMaster;
						UIUtil.SetText(m_skillDescTextList[(int)CategoryIndex], UIUtil.ReplaceLine(actionSkillMst.Description));
						//スキルアイコン 設定
						WeaponManager.SetSkillIconTexture(actionSkillMst, m_skillIconList[(int)CategoryIndex], m_skillIconTextList[(int)CategoryIndex]);
					}
				}
				WeaponManager.SetRarityIcon(m_rarityIconList[(int)CategoryIndex], m_gachaMonster.GetRarity());
				AssetManager.SetWeaponIconTexture(m_gachaMonster.monsterId, m_assetIconList[(int)CategoryIndex].GetComponent<UITexture>());
				raritylist = m_weaponRarityStars;
				//所持フラグ
				UIUtil.SetActive(m_haveIcon, false);
				UIUtil.SetActive(m_notHaveIcon, false);
				break;
			case UICategoryIndex.ETC:
				UIUtil.SetText(m_nameTextList[(int)CategoryIndex], AssetData.GetAssetName((int)m_gachaMonster.assetCategory, m_gachaMonster.monsterId, m_gachaMonster.addSouls));
				UIUtil.SetText(m_skillTextList[(int)CategoryIndex], string.Empty);
				UIUtil.SetText(m_skillDescTextList[(int)CategoryIndex], UIUtil.ReplaceLine(AssetData.GetAssetDescription((int)m_gachaMonster.assetCategory, m_gachaMonster.monsterId)));
				UIUtil.SetText(m_monsterNumber, string.Empty);
				//DropItemObjectの取得
				DropItem item = new DropItem(m_gachaMonster.assetCategory, m_gachaMonster.monsterId, string.Empty, DropItem.ITEM_STATE.NONE, 0);
				// The quantity is addSouls, forced visible through IsForceDispNum.
				item.Num = m_gachaMonster.addSouls;
				Dictionary<string, object> itemData = new Dictionary<string, object>();
				itemData.Add("DropItem", item);
				itemData.Add("IsUseText", true);
				itemData.Add("IsForceDispNum", true);
				if (null != m_etcIcon)
				{
					GameObject.Destroy(m_etcIcon.gameObject);
					m_etcIcon = null;
				}
				UIBase dropItem = UIManager.LoadCommonWidget("DropItemObject", itemData, m_assetIconList[(int)CategoryIndex].transform);
				//UIの設定
				if (null != dropItem)
				{
					// The campaign icon is placed one above the next free depth after the loaded
					// item, so it draws on top of it.
					int nextDepth = NGUITools.CalculateNextDepth(dropItem.gameObject);
					m_campaignIconList[(int)CategoryIndex].GetComponent<UISprite>().depth = (nextDepth + 1);
					m_etcIcon = (DropItemObject)dropItem;

					m_etcIcon.setTouchenabled(true);
				}
				//所持フラグ
				UIUtil.SetActive(m_haveIcon, false);
				UIUtil.SetActive(m_notHaveIcon, false);
				break;
		}
		// The set marker is shown only for a non-empty set list on an entry that is not itself the
		// set base.
		if (null != m_gachaMonster.setAssetList && 0 < m_gachaMonster.setAssetList.Count && !isSetbase)
		{
			UIUtil.SetActive(m_setMonsterList[(int)CategoryIndex], true);
		}
		else
		{
			UIUtil.SetActive(m_setMonsterList[(int)CategoryIndex], false);
		}

		// ETC leaves raritylist null, so no stars change for it.
		if(null != raritylist)
		{
			//表示したレアリティ以外のアイコンを未選択にする
			for(int idx = 0; idx < raritylist.Count; idx++)
			{
				// The first GetRarity stars are turned on. For example, rarity 3 with 5 stars
				// shows stars 0–2 and hides 3–4.
				raritylist[idx].SetActive(idx < m_gachaMonster.GetRarity());
			}
		}
	}

	/// <summary>
	/// ガチャセット内容表示タップ
	/// </summary>
	public void OnGachaSetList()
	{
		// Does nothing during the tutorial.
		if(masterDataManager.Instance.tutorialData.IsTutorial){
			return;
		}
		Dictionary<string, object> popupData = new Dictionary<string, object>();
		popupData.Add("gachaMonster", m_gachaMonster);
		// Requires the update data to contain "gachaIndex", because the indexer throws if the key
		// is missing.
		popupData.Add("gachaIndex", m_data["gachaIndex"]);
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		UIManager.ShowModal("PopupGachaSetList", popupData);
	}
}
