/*
 * Renders one mission reward as an icon widget. Initialize and OnUpdateData both read the reward
 * stored under the "PrizeData" key and, when it is present, call SetIconData. SetIconData first
 * restores prizeIcon to the settings captured in Awake and hides every category-specific object.
 * It then picks the background and caption from the "IconBg" and "PrizeText" entries, and enables
 * and fills only the objects for the reward's category. The card and fallback categories change
 * prizeIcon's atlas and size, so the restore step has to come first on each refresh.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ミッション報酬アイコン
/// </summary>
public class WidgetMissionRewardObject : UICommonWidget
{
	/// <summary>
	/// Shown by default on every refresh; each category with its own icon object (monster, item,
	/// seed, material, honor and so on) hides it again.
	/// </summary>
	[SerializeField] private GameObject prizeButtonObject;
	[SerializeField] private UISprite prizeButton;
	[SerializeField] private UISprite prizeIcon;
	[SerializeField] private UILabel prizeNum;
	// カード報酬　
	[SerializeField] private UITexture prizeTexIcon;
	[SerializeField] private UILabel prizeTexNum;
	[SerializeField] private GameObject manaObject;
	// モンスター報酬
	[SerializeField] private GameObject monsterIconObject;
	[SerializeField] private UITexture monsterIcon;
	[SerializeField] private UILabel monsterName;
	[SerializeField] private UISprite monsterFrame;
	// イベント報酬
	[SerializeField] private GameObject eventRewardIconObject;
	[SerializeField] private UITexture eventRewardIcon;
	[SerializeField] private UILabel eventRewardNum;
	// 素材報酬
	[SerializeField] private GameObject materialRewardIconObject;
	[SerializeField] private UITexture materialRewardIcon;
	[SerializeField] private UILabel materialRewardName;
	[SerializeField] private GameObject iconStone;
	[SerializeField] private GameObject iconSeed;
	/// <summary>
	/// Tribe image drawn on the evolution-stone icon.
	/// </summary>
	[SerializeField] private UITexture m_speciesTexture;
	[SerializeField] private UISprite stoneSprite;
	[SerializeField] private UILabel stoneNum;
	/// <summary>
	/// Seed sprites and labels are shared by the MonsterSeed and SoulBerry categories; m_soulAddNum
	/// is shown only for SoulBerry.
	/// </summary>
	[SerializeField] private UISprite seedSprite;
	[SerializeField] private UISprite elementSprite;
	[SerializeField] private UILabel seedeNum;
	[SerializeField] private UITexture m_seedTribeTexture;
	[SerializeField] private UILabel m_soulAddNum;

	[SerializeField] private GameObject m_honorObject;
	[SerializeField] private UISprite m_honorFrameSprite;
	[SerializeField] private UITexture m_honorFrameIcon;
	[SerializeField] private UITexture m_honorFrameTexture;
	[SerializeField] private UITexture m_honorFreeIcon;

	/// <summary>
	/// These fields hold prizeIcon's atlas, aspect settings and size as they were in Awake, so that
	/// a refresh can undo changes made by the card and fallback branches.
	/// </summary>
	private UIAtlas JPOriginalAtlas;
	private float JPOriginalSpriteRatio;
	private UIWidget.AspectRatioSource JPOriginalSpriteRatioSetting;
	private int JPOriginalSpriteWidth;
	private int JPOriginalSpriteHeghit;

	[SerializeField] private GameObject NormalBg;
	/// <summary>
	/// Indexed by MissionPrizeTextType, so element 0 is the Normal caption, 1 is Multiple and 2 is
	/// Selectable; only the element matching PrizeText is shown.
	/// </summary>
	[SerializeField] private List<GameObject> NormalRewardTextList; 
	[SerializeField] private GameObject SpecialBg;
	[SerializeField] private List<GameObject> SpecialRewardTextList;

	
	/// <summary>
	/// The stone rank is appended to this prefix, so Rank 3 gives the sprite name "evolve_stone_3".
	/// </summary>
	private const string m_MaterialStoneSpriteName = "evolve_stone_";

	/// <summary>
	/// 報酬アイコン表示の背景の種類
	/// </summary>
	public enum MissionPrizeIconBg
	{
		None,
		Normal,
		Special,
	}

	/// <summary>
	/// 報酬アイコン表示の報酬名の種類
	/// </summary>
	public enum MissionPrizeTextType
	{
		Normal,
		Multiple,
		Selectable
	}

	/// <summary>
	/// 報酬データ
	/// </summary>
	private MissionPrize PrizeData { get { return this.GetData<MissionPrize>("PrizeData"); } }
	/// <summary>
	/// 背景
	/// </summary>
	private MissionPrizeIconBg IconBg { get { return this.GetData<MissionPrizeIconBg>("IconBg", MissionPrizeIconBg.None); } }
	/// <summary>
	/// 報酬名の種類
	/// </summary>
	private MissionPrizeTextType PrizeText { get { return this.GetData<MissionPrizeTextType>("PrizeText", MissionPrizeTextType.Normal); } }


	/// <summary>
	/// Captures prizeIcon's starting state. Set_JP_OriginalSetting writes these values back, so it
	/// relies on Awake having run before the first SetIconData call.
	/// </summary>
	public void Awake()
	{
		JPOriginalAtlas = prizeIcon.atlas;
		JPOriginalSpriteRatio = prizeIcon.aspectRatio;
		JPOriginalSpriteRatioSetting = prizeIcon.keepAspectRatio;
		JPOriginalSpriteWidth = prizeIcon.width;
		JPOriginalSpriteHeghit = prizeIcon.height;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// With no reward data the widget is left exactly as it was, including anything shown by an
		// earlier call.
		if (PrizeData == null)
		{
			return;
		}
		SetIconData();
	}

	/// <summary>
	/// The parameters are not used; the reward is read again from the widget's own stored data, and
	/// the same null check applies as in Initialize.
	/// </summary>
	protected override void OnUpdateData(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> callback = null)
	{

		if (PrizeData == null)
		{
			return;
		}
		SetIconData();
	}

	/// <summary>
	/// アイコンセット
	/// </summary>
	private void SetIconData()
	{
		// Restoring first matters because the card and fallback branches replace the atlas and
		// size, and without this a reused widget would keep them for other categories.
		Set_JP_OriginalSetting();

		// The default count text, e.g. 12345 becomes "12,345" under a culture that groups by
		// commas; several branches clear it again.
		prizeNum.text = string.Format("{0:n0}", PrizeData.PrizeNum);
		// Every category root is reset here, so a widget reused for a different reward does not
		// keep the previous category's objects visible.
		manaObject.SetActive(false);
		monsterIconObject.SetActive(false);
		prizeButtonObject.SetActive(true);
		eventRewardIconObject.SetActive(false);
		materialRewardIconObject.SetActive(false);
		iconStone.SetActive(false);
		iconSeed.SetActive(false);
		prizeTexIcon.gameObject.SetActive(false);
		m_honorObject.SetActive(false);
		prizeIcon.gameObject.SetActive(true);

		// None and any unrecognised value hide both backgrounds and leave the caption objects
		// untouched.
		switch (IconBg)
		{
		case MissionPrizeIconBg.Normal:
			UIUtil.SetActive(NormalBg, true);
			UIUtil.SetActive(SpecialBg, false);
			// If PrizeText's index is beyond the list's length, no caption in the list is
			// activated.
			for (int i = 0; i < NormalRewardTextList.Count; ++i)
			{
				UIUtil.SetActive(NormalRewardTextList[i], (i == (int)PrizeText));
			}
			break;
		case MissionPrizeIconBg.Special:
			UIUtil.SetActive(NormalBg, false);
			UIUtil.SetActive(SpecialBg, true);
			for (int i = 0; i < SpecialRewardTextList.Count; ++i)
			{
				UIUtil.SetActive(SpecialRewardTextList[i], (i == (int)PrizeText));
			}
			break;
		case MissionPrizeIconBg.None:
		default:
			UIUtil.SetActive(NormalBg, false);
			UIUtil.SetActive(SpecialBg, false);
			break;
		}

		
		// カテゴリごとに画像をセットする
		// クリスタル報酬
		if (PrizeData.PrizeCategory == (int)RewardType.GachaCoin)
		{
			prizeIcon.spriteName = "Quest_QuestClear_Crystal";
		}
		// マナ報酬
		else if (PrizeData.PrizeCategory == (int)RewardType.BeforeMana)
		{
			prizeIcon.spriteName = "Quest_QuestClear_Mana";
		}
		// マナ報酬
		else if (PrizeData.PrizeCategory == (int)RewardType.Mana)
		{
			// The mana category hides the numeric count and shows manaObject instead of a number.
			prizeIcon.spriteName = "Mission_Mana_Reward";
			prizeNum.text = string.Empty;
			manaObject.SetActive(true);

			// アラビック対応
			UIUtil.LocalizeObject(manaObject, false);
		}
		else if (PrizeData.PrizeCategory == (int)RewardType.Frame)
		{
			// イメージセット
			AssetManager.SetGeneralIcon(UserFrame.GetFrameIconImage(PrizeData.PrizeValue), prizeTexIcon);
			// This hides prizeIcon itself; the start of SetIconData turns it back on for later
			// updates of the same widget.
			prizeIcon.gameObject.SetActive(false);
			prizeTexIcon.gameObject.SetActive(true);
			prizeTexNum.text = string.Empty;
		}
		// モンスター報酬
		else if (PrizeData.PrizeCategory == (int)RewardType.Monster)
		{
			// The icon texture is set even when the master record is missing; only the name
			// depends on the lookup succeeding, and in that case monsterName keeps its previous
			// text.
			monsterIconObject.SetActive(true);
			prizeButtonObject.SetActive(false);
			MonsterManager.SetMonsterIconTexture(PrizeData.PrizeValue, monsterIcon);
			monsterMasterData monster = masterDataManager.Instance.getMonsterMasterData(PrizeData.PrizeValue);
			if (monster != null)
			{
				monsterName.text = monster.MonsterName;
			}
		}
		// イベント報酬
		else if (PrizeData.PrizeCategory == (int)RewardType.Event_Item)
		{
			eventRewardIconObject.SetActive(true);
			prizeButtonObject.SetActive(false);
			TreasureEventInfo.SetEventItemTexture(PrizeData.PrizeValue, eventRewardIcon);
			// Item rewards reuse the event icon object, and the label shows the count with this
			// font.
			UIUtil.SetLabelFont(eventRewardNum, "optima-extra-black");
			eventRewardNum.text = string.Format("{0:n0}", PrizeData.PrizeNum);
		}
		else if (PrizeData.PrizeCategory == (int)RewardType.Real_Item)
		{
			eventRewardIconObject.SetActive(true);
			prizeButtonObject.SetActive(false);
			UserItemData.SetItemTexture(PrizeData.PrizeValue, eventRewardIcon);
			UIUtil.SetLabelFont(eventRewardNum, "optima-extra-black");
			eventRewardNum.text = string.Format("{0:n0}", PrizeData.PrizeNum);
		}
		// WeaponSeed
		else if (PrizeData.PrizeCategory == (int)RewardType.WeaponSeed)
		{
            eventRewardIconObject.SetActive(true);
			prizeButtonObject.SetActive(false);
            // For weapons, eventRewardNum shows the weapon's name in a different font rather than
            // a count. If the master lookup fails, the label keeps whatever text it had before.
            AssetManager.SetWeaponIconTexture(PrizeData.PrizeValue, eventRewardIcon, 1);

            WeaponMasterCache weaponMaster = Singleton<WeaponManager>.Instance.GetWeaponMaster(PrizeData.PrizeValue);
			if (weaponMaster != null)
			{
				UIUtil.SetLabelFont(eventRewardNum, "RoGSanSrfStd-Bd");
				eventRewardNum.text = weaponMaster.FirstWpnName;
			}
		}
		// モンスター進化石
		else if (PrizeData.PrizeCategory == (int)RewardType.MonsterStone)
		{
			iconStone.SetActive(true);
			prizeButtonObject.SetActive(false);

			var stone = MasterDataAssets.GetMonsterStone(PrizeData.PrizeValue);
			if (stone != null)
			{
				// The rank picks the stone sprite through the prefix constant, and the tribe picks
				// the texture.
				stoneSprite.spriteName = m_MaterialStoneSpriteName + stone.Rank;
				MonsterManager.SetTribeTexture(stone.Tribe, m_speciesTexture);
				stoneNum.text = string.Format("{0:n0}", PrizeData.PrizeNum);
			}
			else
			{
				// A missing stone record hides the whole stone icon and logs a warning rather than
				// showing an empty frame.
				iconStone.SetActive(false);
				Debug.LogWarning("報酬の進化石版のかけらが見つからなかった");
			}
		}
		// モンスターSeed
		else if (PrizeData.PrizeCategory == (int)RewardType.MonsterSeed)
		{
			iconSeed.SetActive(true);
			// The soul label belongs only to SoulBerry, so seeds hide it explicitly.
			m_soulAddNum.gameObject.SetActive(false);
			prizeButtonObject.SetActive(false);

			var seed = MasterDataAssets.GetMonsterSeed(PrizeData.PrizeValue);
			if (seed != null)
			{
				MonsterManager.SetSeedImage(seed.Rank, seed.Attribute, seed.Tribe, seedSprite, elementSprite, m_seedTribeTexture);
				seedeNum.text = string.Format("{0:n0}", PrizeData.PrizeNum);
			}
			else
			{
				iconSeed.SetActive(false);
				Debug.LogWarning("報酬のSeedが見つからなかった");
			}
		}
		// ソウルベリー
		else if (PrizeData.PrizeCategory == (int)RewardType.SoulBerry)
		{
			iconSeed.SetActive(true);
			m_soulAddNum.gameObject.SetActive(true);
			prizeButtonObject.SetActive(false);

			MonsterSoulBerryTable.MonsterSoulBerryData berry = MasterDataAssets.GetMonsterBerry(PrizeData.PrizeValue);
			if (berry != null)
			{
				MonsterManager.SetBerryImage(berry.Rank, berry.Attribute, berry.Tribe, seedSprite, elementSprite, m_seedTribeTexture);
				seedeNum.text = string.Format("{0:n0}", PrizeData.PrizeNum);

				// Worked example, if getSoulLimit(0) returns 100: soul 99 or more shows the MAX
				// text, soul 50 shows "+50", and any soul below 99 is capped at 98 by Mathf.Min.
				var soul = berry.Soul;
				string str = string.Empty;
				// 最大値の1歩前で[MAX]と表記する
				if (soul >= masterDataManager.Instance.getSoulLimit(0) - 1)
				{
					// soulを[MAX]で表記
					str = UIManager.LocalizeKey("SOULBERRY_MAX_ADD_TEXT", "MAX");
					m_soulAddNum.text = str;
				}
				else
				{
					// soulを上限値から1引いた値までで表記する
					str = UIManager.LocalizeKey("SOULBERRY_ADD_TEXT", "+{0:n0}");
					// The localized format string receives a single argument, the soul value,
					// capped at the limit minus two.
					m_soulAddNum.text = string.Format(str, Mathf.Min(soul, masterDataManager.Instance.getSoulLimit(0) - 2));
				}
			}
			else
			{
				iconSeed.SetActive(false);
				Debug.LogWarning("報酬のBerryが見つからなかった");
			}
		}
		// 素材報酬_MonsterChunk
		else if (PrizeData.PrizeCategory == (int)RewardType.MonsterChunk)
		{
			materialRewardIconObject.SetActive(true);
			prizeButtonObject.SetActive(false);

			// A missing chunk record hides the material icon without logging.
			var materialData = MasterDataAssets.GetMonsterChunkRecord(PrizeData.PrizeValue);
			if (materialData != null)
			{
				MonsterManager.SetMonsterChunkPartTexture(materialData.MonsterId, materialData.SortId, materialRewardIcon);
				materialRewardName.text = materialData.Name;
			}
			else
			{
				materialRewardIconObject.SetActive(false);
			}
		}
		// 素材報酬_EvolutionMaterial
		else if (PrizeData.PrizeCategory == (int)RewardType.EvolutionMaterial)
		{
			materialRewardIconObject.SetActive(true);
			// For evolution materials, PrizeValue is both the record lookup key and the texture
			// id.
			int id = PrizeData.PrizeValue;
			var materialData = MasterDataAssets.GetEvolutionMaterialRecord(id);
			prizeButtonObject.SetActive(false);

			if (materialData != null)
			{
				materialRewardName.text = materialData.Name;
				MonsterManager.SetEvolutionMaterialIconTexture(id, materialRewardIcon);
			}
			else
			{
				materialRewardIconObject.SetActive(false);
			}
		}
		else if (PrizeData.PrizeCategory == (int)RewardType.MonsterGet)
		{
			monsterIconObject.SetActive(true);
			prizeButtonObject.SetActive(false);

			// モンスターを表示する
			monsterMasterData monster = masterDataManager.Instance.getMonsterMasterData(PrizeData.PrizeExtraValue);
			if (monster != null)
			{
				MonsterManager.SetMonsterIconTexture(PrizeData.PrizeExtraValue, monsterIcon);
				MonsterManager.SetMonsterBorderTexture(monster.Attribute, monsterFrame);
				monsterName.text = monster.MonsterName;
			}
			else
			{
				monsterIconObject.SetActive(false);
			}
		}
		// 称号報酬_Honor
		else if (PrizeData.PrizeCategory == (int) RewardType.Honor)
		{
			m_honorObject.SetActive(true);
			prizeButtonObject.SetActive(false);

			var titleId = PrizeData.PrizeValue;

			var titleFrame = m_honorFrameTexture;
			// The title setup receives the title id from PrizeValue together with the honor frame
			// sprite and textures; the first argument is null.
			UserTitle.SetupTitle(null, m_honorFrameSprite, m_honorFrameIcon, titleId, false, titleFrame, m_honorFreeIcon);
		}
		// 幻創石
		else if (PrizeData.PrizeCategory == (int)RewardType.Artifact)
		{
			eventRewardIconObject.SetActive(true);
			prizeButtonObject.SetActive(false);
			// The artifact texture is assigned directly to the shared event icon, and the icon is
			// enabled explicitly.
			eventRewardIcon.mainTexture = AssetManager.GetArtifactIconTexture(PrizeData.PrizeValue);
			eventRewardIcon.enabled = true;
			eventRewardNum.text = string.Format("{0:n0}", PrizeData.PrizeNum);
		}
		// プレミアム/シルバースクラッチ
		else if ((PrizeData.PrizeCategory == (int)RewardType.PremiumPiece) ||
				(PrizeData.PrizeCategory == (int)RewardType.SilverPiece))
		{
			// Card rewards switch prizeIcon to a shop atlas with fixed size and free aspect and
			// hide the count. Set_JP_OriginalSetting undoes this on the next refresh.
			prizeIcon.atlas = Resources.Load<UIAtlas>("Atlas/ATLAS_Shop");
			prizeIcon.aspectRatio = 0.75294f;
			prizeIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			prizeIcon.width = 125;
			prizeIcon.height = 165;
			prizeNum.text = string.Empty;
			prizeIcon.spriteName = "card_icon";
		}
		else if (PrizeData.PrizeCategory == (int)RewardType.NextPremiumPiece)
		{
			prizeIcon.atlas = Resources.Load<UIAtlas>("Atlas/ATLAS_Shop2");
			prizeIcon.aspectRatio = 0.75294f;
			prizeIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			prizeIcon.width = 125;
			prizeIcon.height = 165;
			prizeNum.text = string.Empty;

			// Only PrizeValue 1, 2, 101 and 102 choose a sprite. Any other value leaves spriteName
			// as it was, because the restore step does not reset the sprite name.
			if((PrizeData.PrizeValue == 101) || (PrizeData.PrizeValue == 1))
			{
				prizeIcon.spriteName = "Premium_Card";
			}
			else if ((PrizeData.PrizeValue == 102) || (PrizeData.PrizeValue == 2))
			{
				prizeIcon.spriteName = "Silver_Card";
			}
		}
		// TWマナカード
		else if (PrizeData.PrizeCategory == (int)RewardType.TWManaPiece )
		{
			prizeIcon.atlas = Resources.Load<UIAtlas>("Atlas/ATLAS_Shop");
			prizeIcon.aspectRatio = 0.75294f;
			prizeIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			prizeIcon.width = 125;
			prizeIcon.height = 165;
			prizeNum.text = string.Empty;

			// Values 101 to 106 map in pairs to three sprites; any other value leaves spriteName
			// unchanged.
			if( PrizeData.PrizeValue == 101 || PrizeData.PrizeValue == 104)
			{
				prizeIcon.spriteName = "TW_mana_card";
			}
			else if( PrizeData.PrizeValue == 102 || PrizeData.PrizeValue == 105)
			{
				prizeIcon.spriteName = "TW_crystal_card";
			}
			else if( PrizeData.PrizeValue == 103 || PrizeData.PrizeValue == 106)
			{
				prizeIcon.spriteName = "TW_crystal_soul_card";
			}
		}
		else
		{
			// Any category not matched above borrows the atlas from a sprite inside the
			// ListPartMission prefab resource and shows a fixed treasure sprite with no count.
			GameObject trassureIcon = (GameObject)Resources.Load("UIWidgets/ListPartMission");
			Transform icon = trassureIcon.transform.FindChild("Wrap/TreasureIcon/TreasureIcon_close");
			UISprite sp = icon.GetComponent<UISprite>();
			prizeIcon.atlas = sp.atlas;
			prizeIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			prizeNum.text = string.Empty;
			prizeIcon.spriteName = "Mission_Treasure_2";
			trassureIcon = null;
		}
	}

	/// <summary>
	/// Writes back the prizeIcon state captured in Awake; the sprite name is not part of what is
	/// restored.
	/// </summary>
	public void Set_JP_OriginalSetting()
	{
		prizeIcon.atlas = JPOriginalAtlas;
		prizeIcon.aspectRatio = JPOriginalSpriteRatio;
		prizeIcon.keepAspectRatio = JPOriginalSpriteRatioSetting;
		prizeIcon.width = JPOriginalSpriteWidth;
		prizeIcon.height = JPOriginalSpriteHeghit;
	}

}
