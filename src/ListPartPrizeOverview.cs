/*
 * Fills a prize detail widget from the "AssetData" entry of its initialize dictionary and then
 * spawns a touchable drop-item icon under m_itemLocator. Three flags from the same dictionary
 * choose the layout. Party-set mode hides the need panel and, for skins or monsters, swaps the
 * title and body for a monster detail panel filled by SetMonsterInformation. Exchange-need mode
 * shows the required count against the owned count, and otherwise both detail panels are hidden.
 * The flags also decide whether the spawned icon shows its text, and nothing past base
 * initialization runs when "AssetData" is absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListPartPrizeOverview : UICommonWidget {
	[SerializeField]
	private Transform m_itemLocator;
	[SerializeField]
	private UILabel m_title;
	[SerializeField]
	private UILabel m_description;

	[SerializeField]
	private GameObject m_titleObj;
	[SerializeField]
	private GameObject m_bodyObj;

	[SerializeField]
	private GameObject m_skinDetail;
	[SerializeField]
	private UILabel m_monsterName;
	[SerializeField]
	private GameObject[] goRarityBG = new GameObject[7];
	[SerializeField]
	private UILabel m_skinCaution;
	[SerializeField]
	private GameObject m_skinCautionWrap;

	[SerializeField]
	private GameObject m_needDetail;
	[SerializeField]
	private UILabel m_needCnt;
	[SerializeField]
	private UILabel m_haveCnt;
	[SerializeField]
	private UILabel m_needDescription;

	[SerializeField]
	private UISprite m_monsterRare;
	[SerializeField]
	private UILabel m_monsterMaxLv;

	private bool m_isExchange = false;
	private bool m_isPartySet = false;
	private bool m_isExchangeNeed = false;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// Missing keys fall back to false, so a dictionary without flags gets the plain layout
		// with only the title, description and icon.
		m_isExchange = UIUtil.GetData<bool>(data, "IsExchange", false);
		m_isPartySet = UIUtil.GetData<bool>(data, "IsPartySet", false);
		m_isExchangeNeed = UIUtil.GetData<bool>(data, "IsExchangeNeed", false);

		if (data.ContainsKey("AssetData")) {
			var assetData = (AssetData)data["AssetData"];
			m_title.text = AssetData.GetRewardMessage(assetData.AssetCategoryId, assetData.AssetValue, assetData.AssetNum);
			// A null or empty description clears the label instead of leaving whatever text it
			// held before.
			if( !string.IsNullOrEmpty( assetData.Description ) ){
				m_description.text = assetData.Description;
			}
			else{
				m_description.text = string.Empty;
			}

			// Kept for the DropItem built after the layout branches, which runs in every mode.
			int ID = assetData.AssetValue;

			if (m_isPartySet) {
				UIUtil.SetActive(m_needDetail, false);
				// Both skin categories resolve the skin's monster category and then its max-step
				// master data; if either lookup fails, rare stays 1 and the name stays empty, so
				// the caution text still formats.
				if (assetData.AssetCategoryId == AssetData.CATEGORY.MONSTER_SKIN || assetData.AssetCategoryId == AssetData.CATEGORY.SKIN_MONSTER) {
					UIUtil.SetActive(m_titleObj, false);
					UIUtil.SetActive(m_bodyObj, false);

					string s = string.Empty;
					int rare = 1;

					var msmd = MonsterSkinData.GetSkinData(assetData.AssetValue);

					if( msmd != null ){
						var mmd = masterDataManager.Instance.getMaxStepMonsterMasterData( msmd.MonsterCategoryId, true );

						if( mmd != null ){
							SetMonsterInformation( mmd );
							s = mmd.MonsterName;
							rare = mmd.BaseRare;
						}
					}

					// The template receives the rarity as {0} and the monster name as {1}.
					UIUtil.SetText(m_skinCaution, string.Format(UIManager.LocalizeKey("PARTY_SET_HELP_TEXT_02", "※通常の★{0} {1}を所持済みの場合は絵柄をいつでも切り替えることができます"), rare, s));
					UIUtil.SetActive(m_skinDetail, true);
					UIUtil.SetActive(m_skinCautionWrap, true);
				} else if (assetData.AssetCategoryId == AssetData.CATEGORY.MONSTER) {
					UIUtil.SetActive(m_titleObj, false);
					UIUtil.SetActive(m_bodyObj, false);

					monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData( assetData.AssetValue );

					if( mmd != null ){
						SetMonsterInformation( mmd );
					}

					UIUtil.SetText(m_skinCaution, UIManager.LocalizeKey("PARTY_SET_HELP_TEXT_01", string.Empty));
					UIUtil.SetActive(m_skinDetail, true);
					UIUtil.SetActive(m_skinCautionWrap, true);
				} else {
					// Other categories in party-set mode keep the normal title and body visible.
					UIUtil.SetActive(m_skinDetail, false);
				}
			} else {
				if (m_isExchangeNeed) {
					UIUtil.SetActive(m_skinDetail, false);
					UIUtil.SetActive(m_needDetail, true);

					// The general description is hidden here, and the need description is re-shown
					// only for items whose item data is found.
					UIUtil.SetActive(m_description, false);
					// "#,0" groups thousands without decimals, so 12345 becomes "12,345" in a
					// culture that uses commas.
					UIUtil.SetText(m_needCnt, assetData.AssetNum.ToString("#,0"));
					UIUtil.SetActive(m_needDescription, false);

					// Categories outside the four cases below leave the owned count at 0.
					int haveCnt = 0;
					switch (assetData.AssetCategoryId) {
					case AssetData.CATEGORY.ITEM:
						haveCnt = masterDataManager.Instance.userDataInfo.GetItemCount(assetData.AssetValue);
						ItemTable.ItemData itemData = MasterDataAssets.GetItemData(assetData.AssetValue);
						if( itemData != null ){
							UIUtil.SetActive(m_needDescription, true);
							UIUtil.SetText(m_needDescription, itemData.Description);
						}
						break;
					case AssetData.CATEGORY.SOUL_CHUNK:
						haveCnt = masterDataManager.Instance.userMonster.GetSeedData(assetData.AssetValue).SeedCount;
						break;
					case AssetData.CATEGORY.STAR_PIECE:
						haveCnt = masterDataManager.Instance.userDataInfo.StarPiece;
						break;
					case AssetData.CATEGORY.GAME_MONEY:
						haveCnt = masterDataManager.Instance.userDataInfo.Gamemoney;
						break;
					}
					UIUtil.SetText(m_haveCnt, haveCnt.ToString("#,0"));
				} else {
					UIUtil.SetActive(m_skinDetail, false);
					UIUtil.SetActive(m_needDetail, false);
				}
			}

			DropItem item = new DropItem(assetData.AssetCategoryId, ID, string.Empty, DropItem.ITEM_STATE.NONE, 0f);
			item.Num = assetData.AssetNum;

			Dictionary<string, object> dropItemInfo = new Dictionary<string, object>();
			dropItemInfo.Add("DropItem", item);
			// The icon's text is off only when an exchange flag is set outside party-set mode;
			// party-set mode and plain mode both keep it on.
			if (m_isExchange || m_isExchangeNeed) {
				if (!m_isPartySet) {
					dropItemInfo.Add("IsUseText", false);
				} else {
					dropItemInfo.Add("IsUseText", true);
				}
			} else {
				dropItemInfo.Add("IsUseText", true);
			}


			var dropItemObject = UIManager.LoadCommonWidget("DropItemObject", dropItemInfo, m_itemLocator);

			var dropObj = dropItemObject.transform.GetComponent<DropItemObject> ();
			dropObj.setTouchenabled (true);
        }
    }

	/// <summary>
	/// Shows the monster's name, rarity backgrounds, rarity icon and max level; the backgrounds
	/// follow Rare while the icon follows BaseRare. Index i is active when i &lt;= Rare - 1, so
	/// Rare 3 turns on indexes 0 to 2 of 7, and Rare 0 turns none on.
	/// </summary>
	private void SetMonsterInformation( monsterMasterData _mmd ){
		UIUtil.SetText(m_monsterName, _mmd.MonsterName);
		for (int i = 0; i < goRarityBG.Length; i++)
		{
			if (i <= _mmd.Rare - 1)
			{ UIUtil.SetActive(goRarityBG[i], true); }
			else
			{ UIUtil.SetActive(goRarityBG[i], false); }
		}
		// D4 pads to four digits, so BaseRare 5 gives "ReaityIcon_0005".
		m_monsterRare.spriteName = string.Format("ReaityIcon_{0:D4}", _mmd.BaseRare);
		UIUtil.SetText(m_monsterMaxLv, _mmd.MaxLevel.ToString());
	}
}
