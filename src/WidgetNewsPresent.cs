/*
 * Fills one reward or present row from whichever of three data shapes it receives: a plain
 * AssetData, a MissionPrize, or an informationDetailItem result. Initialize hides every icon group
 * and then lets each present key set the layout, the labels and the icon. All three shapes reduce
 * to a category and a value passed to the central SetGameObject switch, which turns on the one
 * icon group that fits the category. Reward text comes from AssetData.GetRewardMessage. A guild
 * mission prize uses a separate button layout and records its MissionId. OnTapDetail uses that id
 * to open a web page with the mission's details.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetNewsPresent : UICommonWidget
{
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// Every icon group starts hidden and the long reason starts empty, so the later branches
		// only need to turn on what applies.
		this.iconObject.SetActive(false);
		this.iconCrystalIcon.SetActive(false);
		this.iconManalcon.SetActive(false);
		this.iconMonster.SetActive(false);
		this.iconItem.SetActive(false);
		this.iconStone.SetActive(false);
		this.iconSeed.SetActive(false);
		this.iconManawell.SetActive(false);
		this.longReason.text = string.Empty;
		// The three keys are checked independently in the order AssetData, PrizeData, result; if
		// several are present, a later block overwrites the layout and labels set by an earlier
		// one.
		if (data.ContainsKey("AssetData"))
		{
			UIUtil.SetActive(this.NormalParent, true);
			UIUtil.SetActive(this.ButtonParent, false);
			AssetData assetData = (AssetData)data["AssetData"];
			this.SetGameObject(assetData.AssetCategoryId, assetData.AssetValue);
			this.content.text = AssetData.GetRewardMessage(assetData.AssetCategoryId, assetData.AssetValue, assetData.AssetNum);
			this.date.text = string.Empty;
			// An empty or null Description clears the reason label instead of leaving old text.
			if (!string.IsNullOrEmpty(assetData.Description))
			{
				this.reason.text = assetData.Description;
			}
			else
			{
				this.reason.text = string.Empty;
			}
		}
		if (data.ContainsKey("PrizeData"))
		{
			MissionPrize missionPrize = (MissionPrize)data["PrizeData"];
			// Guild mission prizes use the button layout and store MissionId, which enables
			// OnTapDetail. Other prizes use the normal layout and do not touch MissionId.
			if (missionPrize.IsGuildMission)
			{
				UIUtil.SetActive(this.NormalParent, false);
				UIUtil.SetActive(this.ButtonParent, true);
				this.ButtonDate.text = string.Empty;
				this.SetGameObject(missionPrize);
				this.ButtonContent.text = this.GetRewardMessage(missionPrize);
				this.ButtonReason.text = string.Empty;
				this.ButtonLongReason.text = missionPrize.ResultMessage;
				this.MissionId = missionPrize.MissionId;
			}
			else
			{
				UIUtil.SetActive(this.NormalParent, true);
				UIUtil.SetActive(this.ButtonParent, false);
				this.date.text = string.Empty;
				this.SetGameObject(missionPrize);
				this.content.text = this.GetRewardMessage(missionPrize);
				this.reason.text = string.Empty;
				this.longReason.text = missionPrize.ResultMessage;
			}
		}
		if (data.ContainsKey("result"))
		{
			UIUtil.SetActive(this.NormalParent, true);
			UIUtil.SetActive(this.ButtonParent, false);
			informationDetailItem informationDetailItem = (informationDetailItem)data["result"];
			// updateTime is a Unix timestamp string shown in local time with the MM/dd HH:mm
			// pattern, and the reason label gets the detail's message.
			this.date.text = GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(informationDetailItem.updateTime)).ToString("MM/dd HH:mm");
			this.SetGameObject(informationDetailItem);
			this.content.text = this.GetRewardMessage(informationDetailItem);
			this.reason.text = informationDetailItem.message;
		}
	}

	/// <summary>
	/// Shows the icon group that fits one reward category and fills it from assetValue. USER_EXP,
	/// MAX_STAMINA and any category without a case show no icon.
	/// </summary>
	private void SetGameObject(AssetData.CATEGORY assetCategory, int assetValue)
	{
		switch (assetCategory)
		{
		case AssetData.CATEGORY.MONSTER:
			this.iconObject.SetActive(true);
			this.iconMonster.SetActive(true);
			MonsterManager.SetMonsterIconTexture(assetValue, this.newsIcon, 0);
			return;
		// These categories only switch on a fixed icon object and do not use assetValue.
		case AssetData.CATEGORY.STAR_PIECE:
			this.iconCrystalIcon.SetActive(true);
			return;
		case AssetData.CATEGORY.GAME_MONEY:
			this.iconManalcon.SetActive(true);
			return;
		case AssetData.CATEGORY.USER_EXP:
			return;
		// For ABILITY, assetValue is used as a monster id. The icon and attribute border are set
		// only when its master data and the UISprite both exist; otherwise nothing is shown.
		case AssetData.CATEGORY.ABILITY:
		{
			monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(assetValue);
			UISprite component = this.iconMonster.GetComponent<UISprite>();
			if (monsterMasterData != null && component != null)
			{
				this.iconObject.SetActive(true);
				this.iconMonster.SetActive(true);
				MonsterManager.SetMonsterIconTexture(assetValue, this.newsIcon, 0);
				MonsterManager.SetMonsterBorderTexture(monsterMasterData.Attribute, component, null, false);
				return;
			}
			return;
		}
		case AssetData.CATEGORY.MONSTER_CHUNK:
		{
			// assetValue is a chunk record id, and the record supplies the monster id and sort id
			// used to pick the part texture.
			MonsterChunkTable.MonsterChunkData monsterChunkRecord = MasterDataAssets.GetMonsterChunkRecord(assetValue);
			this.iconObject.SetActive(true);
			MonsterManager.SetMonsterChunkPartTexture(monsterChunkRecord.MonsterId, monsterChunkRecord.SortId, this.newsIcon);
			return;
		}
		case AssetData.CATEGORY.MANA_LEVELUP:
			this.iconManawell.SetActive(true);
			return;
		// TREASURE_EVENT and GRADE_FRAME also hide the crystal, mana and monster objects
		// explicitly before showing their own icon.
		case AssetData.CATEGORY.TREASURE_EVENT:
			this.iconObject.SetActive(true);
			this.iconCrystalIcon.SetActive(false);
			this.iconManalcon.SetActive(false);
			this.iconMonster.SetActive(false);
			TreasureEventInfo.SetEventItemTexture(assetValue, this.newsIcon);
			return;
		case AssetData.CATEGORY.GRADE_FRAME:
		{
			UITexture component2 = this.iconItem.GetComponent<UITexture>();
			AssetManager.SetGeneralIcon(UserFrame.GetFrameIconImage(assetValue), component2);
			this.iconItem.SetActive(true);
			this.iconCrystalIcon.SetActive(false);
			this.iconManalcon.SetActive(false);
			this.iconMonster.SetActive(false);
			return;
		}
		case AssetData.CATEGORY.MAX_STAMINA:
			return;
		case AssetData.CATEGORY.ITEM:
			this.iconItem.SetActive(true);
			UserItemData.SetItemTexture(assetValue, this.iconItem.GetComponent<UITexture>());
			return;
		case AssetData.CATEGORY.TREASURE_CHEST:
			this.iconItem.SetActive(true);
			// Chest icons are looked up by name, so assetValue 3 loads the texture "chest_3".
			AssetManager.ItemResources.SetTexture(this.iconItem.GetComponent<UITexture>(), "chest_" + assetValue, null);
			return;
		case AssetData.CATEGORY.MATERIAL:
			this.iconObject.SetActive(true);
			MonsterManager.SetEvolutionMaterialIconTexture(assetValue, this.newsIcon);
			return;
		case AssetData.CATEGORY.MATERIAL_CHUNK:
		{
			this.iconStone.SetActive(true);
			// assetValue is a stone record id, and the stone image is built from that record's
			// Rank and Tribe.
			MonsterEvolutionPieceTable.MonsterEvolutionPieceData monsterStone = MasterDataAssets.GetMonsterStone(assetValue);
			MonsterManager.SetStoneImage(monsterStone.Rank, monsterStone.Tribe, this.stoneSprite, this.speciesTexture);
			return;
		}
		case AssetData.CATEGORY.SOUL_CHUNK:
		{
			this.iconSeed.SetActive(true);
			MonsterSoulPieceTable.MonsterSoulPieceData monsterSeed = MasterDataAssets.GetMonsterSeed(assetValue);
			MonsterManager.SetSeedImage(monsterSeed.Rank, monsterSeed.Attribute, monsterSeed.Tribe, this.seedSprite, this.elementSprite, this.seedTribeTexture);
			return;
		}
		case AssetData.CATEGORY.SOUL_BERRY:
		{
			this.iconSeed.SetActive(true);
			MonsterSoulBerryTable.MonsterSoulBerryData monsterBerry = MasterDataAssets.GetMonsterBerry(assetValue);
			this.labelBerryText.gameObject.SetActive(true);
			MonsterManager.SetBerryImage(monsterBerry.Rank, monsterBerry.Attribute, monsterBerry.Tribe, this.seedSprite, this.elementSprite, this.seedTribeTexture);
			string formatString = string.Empty;
			this.labelBerryText.gameObject.SetActive(true);
			// The berry label reads MAX when the berry's Soul is at least one below
			// getSoulLimit(0); otherwise it shows the amount. With a limit of 100, Soul 99 shows
			// MAX and Soul 40 shows +40.
			if (monsterBerry.Soul >= masterDataManager.Instance.getSoulLimit(0) - 1)
			{
				this.labelBerryText.text = (formatString = UIManager.LocalizeKey("SOULBERRY_MAX_ADD_TEXT", "MAX"));
				return;
			}
			formatString = UIManager.LocalizeKey("SOULBERRY_ADD_TEXT", "+{0:n0}");
			this.labelBerryText.text = string.Format(formatString, Mathf.Min(monsterBerry.Soul, masterDataManager.Instance.getSoulLimit(0) - 2));
			return;
		}
		case AssetData.CATEGORY.TITLE:
			// Titles are shown only when m_CrownObject is assigned. Its children are found by
			// name, so the prefab must keep the names Honor_frame_sprite, Honor_frame_tex,
			// Honor_Icon, Honor_Icon_free and Label.
			if (this.m_CrownObject != null)
			{
				UIUtil.LocalizeObject(this.m_CrownObject, false);
				UIUtil.SetActive(this.m_CrownObject, true);
				UISprite component3 = this.m_CrownObject.transform.FindChild("Honor_frame_sprite").GetComponent<UISprite>();
				UITexture component4 = this.m_CrownObject.transform.FindChild("Honor_frame_tex").GetComponent<UITexture>();
				UITexture component5 = this.m_CrownObject.transform.FindChild("Honor_Icon").GetComponent<UITexture>();
				UITexture component6 = this.m_CrownObject.transform.FindChild("Honor_Icon_free").GetComponent<UITexture>();
				UILabel component7 = this.m_CrownObject.transform.FindChild("Label").GetComponent<UILabel>();
				UserTitle.SetupTitle(component7, component3, component5, assetValue, true, component4, component6);
				return;
			}
			return;
		case AssetData.CATEGORY.ARTIFACT:
			this.iconItem.SetActive(true);
			AssetManager.SetArtifactIconTexture(assetValue, this.iconItem.GetComponent<UITexture>());
			return;
		case AssetData.CATEGORY.ELEMENTAL_CARD_PURCHASE:
		case AssetData.CATEGORY.ELEMENTAL_CARD_PURCHASE_2:
			this.iconCrystalIcon.SetActive(true);
			this.iconCrystalIcon.GetComponent<UISprite>().spriteName = "card_icon";
			return;
		case AssetData.CATEGORY.EXTRA_CARD:
		{
			this.iconCrystalIcon.SetActive(true);
			UISprite component8 = this.iconCrystalIcon.GetComponent<UISprite>();
			// EXTRA_CARD swaps the crystal sprite's atlas. Value 101 or 1 picks Premium_Card and
			// 102 or 2 picks Silver_Card; any other value keeps the new atlas with the sprite name
			// unchanged.
			component8.atlas = Resources.Load<UIAtlas>("Atlas/ATLAS_Shop2");
			if (assetValue == 101 || assetValue == 1)
			{
				component8.spriteName = "Premium_Card";
				return;
			}
			if (assetValue == 102 || assetValue == 2)
			{
				component8.spriteName = "Silver_Card";
				return;
			}
			return;
		}
		case AssetData.CATEGORY.TW_VIPCARD:
			// Values come in pairs: 101 or 104 shows TW_mana_card, 102 or 105 shows
			// TW_crystal_card, and 103 or 106 shows TW_crystal_soul_card. Any other value leaves
			// the icon hidden.
			if (assetValue == 101 || assetValue == 104)
			{
				this.iconCrystalIcon.SetActive(true);
				this.iconCrystalIcon.GetComponent<UISprite>().spriteName = "TW_mana_card";
				return;
			}
			if (assetValue == 102 || assetValue == 105)
			{
				this.iconCrystalIcon.SetActive(true);
				this.iconCrystalIcon.GetComponent<UISprite>().spriteName = "TW_crystal_card";
				return;
			}
			if (assetValue == 103 || assetValue == 106)
			{
				this.iconCrystalIcon.SetActive(true);
				this.iconCrystalIcon.GetComponent<UISprite>().spriteName = "TW_crystal_soul_card";
				return;
			}
			return;
		case AssetData.CATEGORY.WEAPON:
			this.iconItem.SetActive(true);
			AssetManager.SetWeaponIconTexture(assetValue, this.iconItem.GetComponent<UITexture>(), 1);
			return;
		case AssetData.CATEGORY.MONSTER_SKIN:
		case AssetData.CATEGORY.SKIN_MONSTER:
		{
			// Both skin categories resolve the skin first; the icon shows the monster id for the
			// skin's minimum evolution step with that skin applied. An unknown skin id shows
			// nothing.
			MonsterSkinData skinData = MonsterSkinData.GetSkinData(assetValue);
			if (skinData != null)
			{
				this.iconObject.SetActive(true);
				this.iconMonster.SetActive(true);
				MonsterManager.SetMonsterIconTexture(skinData.GetMonsterIdForMinEvoStep(), this.newsIcon, skinData.MonsterSkinId);
				return;
			}
			return;
		}
		default:
			return;
		}
	}

	private string GetRewardMessage(MissionPrize result)
	{
		return AssetData.GetRewardMessage((AssetData.CATEGORY)result.PrizeCategory, result.PrizeValue, result.PrizeNum);
	}

	private void SetGameObject(MissionPrize result)
	{
		// For PrizeCategory 6 the icon is drawn from PrizeExtraValue rather than PrizeValue, while
		// the reward message still uses PrizeValue.
		if (result.PrizeCategory == 6)
		{
			this.SetGameObject((AssetData.CATEGORY)result.PrizeCategory, result.PrizeExtraValue);
		}
		else
		{
			this.SetGameObject((AssetData.CATEGORY)result.PrizeCategory, result.PrizeValue);
		}
	}

	private string GetRewardMessage(informationDetailItem result)
	{
		return AssetData.GetRewardMessage((AssetData.CATEGORY)result.assetCategoryId, result.assetValue, result.assetNum);
	}

	private void SetGameObject(informationDetailItem result)
	{
		this.SetGameObject((AssetData.CATEGORY)result.assetCategoryId, result.assetValue);
	}

	public void OnTapDetail()
	{
		// MissionId stays 0 unless a guild mission prize was shown, so taps on other rows do
		// nothing.
		if (this.MissionId == 0)
		{
			return;
		}
		// The detail URL is the guild mission detail base URL with the mission id appended as
		// text.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{
				"url",
				APIAgent.Instance.GetUrl(APIAgent.URL.URL_GUILD_MISSION_DETAIL) + this.MissionId
			},
			{
				"title",
				UIManager.LocalizeKey("MISSION_OPEN_WEBVIEW_TITLE", null)
			}
		};
		UIManager.ShowModal("ModalWebWindow", data, null, false);
	}

	[SerializeField]
	private UITexture newsIcon;

	[SerializeField]
	private GameObject iconObject;

	[SerializeField]
	private GameObject iconCrystalIcon;

	[SerializeField]
	private GameObject iconManalcon;

	[SerializeField]
	private GameObject iconMonster;

	[SerializeField]
	private GameObject iconItem;

	[SerializeField]
	private GameObject iconStone;

	[SerializeField]
	private GameObject iconSeed;

	[SerializeField]
	private GameObject iconManawell;

	[SerializeField]
	private UITexture speciesTexture;

	[SerializeField]
	private UISprite stoneSprite;

	[SerializeField]
	private UISprite seedSprite;

	[SerializeField]
	private UISprite elementSprite;

	[SerializeField]
	private UITexture seedTribeTexture;

	[SerializeField]
	private GameObject NormalParent;

	[SerializeField]
	private UILabel date;

	[SerializeField]
	private UILabel content;

	[SerializeField]
	private UILabel reason;

	[SerializeField]
	private UILabel longReason;

	[SerializeField]
	private UILabel labelBerryText;

	[SerializeField]
	private GameObject ButtonParent;

	[SerializeField]
	private UILabel ButtonDate;

	[SerializeField]
	private UILabel ButtonContent;

	[SerializeField]
	private UILabel ButtonReason;

	[SerializeField]
	private UILabel ButtonLongReason;

	[SerializeField]
	private GameObject m_CrownObject;

	/// <summary>
	/// Set only by the guild mission branch of Initialize and read by OnTapDetail.
	/// </summary>
	private int MissionId;
}
