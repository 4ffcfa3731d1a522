/*
 * Shows one mission reward in a detail widget. Initialize reads Type, SubType, Num and Value from
 * the data dictionary and hides every reward panel. setItem then turns on the panel that matches
 * the category and fills its sprite, texture and ribbon text. After that, setNum shows or hides
 * the count label and SetupShowDetailButton decides whether the detail button appears. The crystal
 * panel is shared between crystal rewards and the card-style rewards, so Awake caches its second
 * sprite's atlas, sprite name and position, and setCrystalImage restores them after SetTWCardImage
 * has changed them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MasterDataTable;
using UnityEngine.SocialPlatforms;


public class WidgetMissionDetailOther : UIWindow
{
	[SerializeField]
	private UILabel numLabel;
	
	[SerializeField]
	private GameObject manaObj;
	[SerializeField]
	private GameObject crystalObj;
	[SerializeField]
	private GameObject manawellObj;
	[SerializeField]
	private GameObject evoPieceObj;
	[SerializeField]
	private UISprite evoPieceSprite;
	[SerializeField]
	private UITexture evoPieceSpeciesTexture;
	[SerializeField]
	private UILabel evoPieceRibbon;
	[SerializeField]
	private GameObject otherItemObj;
	[SerializeField]
	private UITexture otherItemtexture;
	[SerializeField]
	private UILabel otherItemRibbon;
	[SerializeField]
	private GameObject seedObj;
	[SerializeField]
	private UISprite seedSprite;
	[SerializeField]
	private UILabel seedPieceRibbon;
	[SerializeField]
	private UISprite seedElementSprite;
	[SerializeField]
	private UITexture m_seedTribeTexture;
	[SerializeField]
	private UILabel berrySoulLabel;
	[SerializeField]
	private GameObject borgCoinSP;
	[SerializeField]
	private UITexture borgCoinSPTexture;

    [SerializeField]
    private UITexture manawellSPTexture;

    [SerializeField]
    private GameObject m_honorObject;

    [SerializeField]
    private UISprite m_honorFrameSprite;

    [SerializeField]
    private UITexture m_honorFrameIcon;

    [SerializeField]
    private UITexture m_honorFrameTexture;

    [SerializeField]
    private UITexture m_honorFreeTexture;

    [SerializeField]
    private UILabel m_honorLabel;




	/// <summary>
	/// Set from the optional PopupMissionChallenge entry. While the item detail modal is open its
	/// colliders are disabled, and the modal's callback enables them again.
	/// </summary>
	private PopupMissionChallenge m_challengeWindow = null;
	/// <summary>
	/// Used for the same collider toggling as m_challengeWindow, but only when m_challengeWindow is
	/// null.
	/// </summary>
	private WidgetMissionChallengeCollect m_challengeWidget = null;

	private UILabel TW_Card_RewardLabel;					//TW用
	private UISprite TW_Card_RewardSprite1;
	private UISprite TW_Card_RewardSprite2;
	/// <summary>
	/// Initial atlas, sprite name and position of CrystalSprite2, captured in Awake.
	/// setCrystalImage needs them because SetTWCardImage moves that sprite and may swap its atlas
	/// and sprite name.
	/// </summary>
	private UIAtlas m_crystalSprite2Atlas;
	private string m_crystalSprite2Name;
	private Vector3 m_crystalSprite2Pos;
	/// <summary>
	/// Asset category taken from the Type entry. setItem, SetupShowDetailButton, OnTapShowDetail
	/// and SetTWCardImage all branch on it.
	/// </summary>
	private int m_type;
	/// <summary>
	/// Id within the category, such as the item, stone, seed, berry, event item or title value. It
	/// is reset to 0 on each Initialize so a missing Value does not reuse a previous reward's id.
	/// </summary>
	private int m_value = 0;
	
	/// <summary>
	/// The berry rank is appended with two digits, so rank 3 gives "soul_berry_03".
	/// </summary>
	private string m_SoulBerrySpriteName = "soul_berry_";
	/// <summary>
	/// The stone rank is appended without padding, so rank 3 gives "evolve_stone_3".
	/// </summary>
	private string m_MaterialStoneSpriteName = "evolve_stone_";

	/// <summary>
	/// Subtype read from SubType. SetTWCardImage uses it to pick the artifact icon and name or the
	/// card and item sprite.
	/// </summary>
	private int m_TW_SubType;

	public void Awake()
	{
		// The three children are looked up by name under crystalObj, so renaming them in the
		// hierarchy makes FindChild return null here.
		TW_Card_RewardLabel = crystalObj.gameObject.transform.FindChild("T_RewardLabel").GetComponent<UILabel>();		//TW用
		TW_Card_RewardSprite1 = crystalObj.gameObject.transform.FindChild("CrystalSprite1").GetComponent<UISprite>();	//TW用
		TW_Card_RewardSprite2 = crystalObj.gameObject.transform.FindChild("CrystalSprite2").GetComponent<UISprite>();	//TW用
		// The atlas, name and position are saved before any setter touches the sprite, which gives
		// setCrystalImage the crystal layout to return to.
		m_crystalSprite2Atlas = TW_Card_RewardSprite2.atlas;
		m_crystalSprite2Name = TW_Card_RewardSprite2.spriteName;
		m_crystalSprite2Pos = TW_Card_RewardSprite2.cachedTransform.localPosition;
	}

    public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Type is required. Without it the method logs an error and returns before any panel is
        // hidden or filled.
        if (!data.ContainsKey("Type"))
        {
            Debug.LogError("このWidgetにTypeを渡してください");
            return;
        }

        // The cast unboxes the entry, so the dictionary must hold a boxed int here. Any other type
        // throws InvalidCastException.
        m_type = (int)data["Type"];

		if (data.ContainsKey("SubType"))
		{
			 m_TW_SubType = (int)data["SubType"];									//TW用
		}

		// Num defaults to 0, which makes setNum hide the count label.
		int num = 0;
		if (data.ContainsKey("Num"))
		{
			num = (int)data["Num"];
		}

		m_value = 0;
		if (data.ContainsKey("Value"))
		{
			m_value = (int)data["Value"];
		}
		//おまけ専用
		if(data.ContainsKey("PopupMissionChallenge") && data["PopupMissionChallenge"] is PopupMissionChallenge)
		{
			m_challengeWindow = data["PopupMissionChallenge"] as PopupMissionChallenge;
		}else
		{
			m_challengeWindow = null;
		}

		//オブジェクトを何も表示されない状態にする
		manaObj.SetActive(false);
		// All panels are hidden first so that a widget reused for another reward stops showing the
		// old one. setItem then enables the panel it needs.
		crystalObj.SetActive(false);
		manawellObj.SetActive(false);
		evoPieceObj.SetActive(false);
		otherItemObj.SetActive(false);
		seedObj.SetActive(false);
		borgCoinSP.SetActive(false);
        m_honorObject.SetActive(false);

		//表示するアイテムによって処理を分ける
		setItem(m_type);

		//個数を設定
		setNum(num);

		//詳細ボタンの表示/非表示をセットアップ
		SetupShowDetailButton();
    }

	/**
	* 詳細ボタンの表示/非表示をセットアップ
	*/
	public void SetupShowDetailButton()
	{
		//ボタン
		GameObject buttonObject = transform.FindChild("Detail_btn").gameObject;		//詳細ボタン
		if (buttonObject == null)
		{
			return;
		}
		// The button starts hidden and is shown only for the ITEM category when Value equals
		// BORG_COIN.
		buttonObject.SetActive(false);

		AssetData.CATEGORY assetCategory = (AssetData.CATEGORY)m_type;
		switch (assetCategory)
		{
		case AssetData.CATEGORY.STAR_PIECE:			//星のかけら
			break;

		case AssetData.CATEGORY.GAME_MONEY:			//ゲーム内通貨: 金貨
			break;

		case AssetData.CATEGORY.MANA_LEVELUP:		//経験値: マナ
			break;

		case AssetData.CATEGORY.MATERIAL_CHUNK:		//にくきゅう進化素材(魔法石)：スキル玉
			break;

		case AssetData.CATEGORY.SOUL_CHUNK:			//Soul進化素材: 欠片
			break;

		case AssetData.CATEGORY.SOUL_BERRY:			//進化玉
			break;

		case AssetData.CATEGORY.ITEM:				//ITEM
			// Value is reinterpreted as an item id only inside the ITEM case.
			UserItemData.ITEM_ID itemType = (UserItemData.ITEM_ID)m_value;
			switch (itemType)
			{
			case UserItemData.ITEM_ID.BORG_COIN:	//誰でも石：ボルグのかけら
				//表示
				buttonObject.SetActive(true);
				break;
			}
			break;

		case AssetData.CATEGORY.TREASURE_EVENT:		//宝箱イベント
			break;

		default:
			break;
		}

	}

	public void OnTapShowDetail()
	{
		AssetData.CATEGORY assetCategory = (AssetData.CATEGORY)m_type;

		switch (assetCategory)
		{
		case AssetData.CATEGORY.STAR_PIECE:			//星のかけら
			break;

		case AssetData.CATEGORY.GAME_MONEY:			//ゲーム内通貨: 金貨
			break;

		case AssetData.CATEGORY.MANA_LEVELUP:		//経験値: マナ
			break;

		case AssetData.CATEGORY.MATERIAL_CHUNK:		//にくきゅう進化素材(魔法石)：スキル玉
			break;

		case AssetData.CATEGORY.SOUL_CHUNK:			//Soul進化素材: 欠片
			break;

		case AssetData.CATEGORY.SOUL_BERRY:			//進化玉
			break;

		case AssetData.CATEGORY.ITEM:				//ITEM
			// This acts only for ITEM and only when no PopupItemListDetail window is already open,
			// so repeated taps do not stack detail modals.
			if(UIManager.GetWindowLike("PopupItemListDetail") == null )
			{
				if(m_challengeWindow != null)
				{
					// The parent popup's colliders are switched off so taps cannot reach it under
					// the modal. The ShowModal callback switches them back on.
					m_challengeWindow.SetEnabledCollider(false);
				}else if(m_challengeWidget != null)
				{
					m_challengeWidget.SetEnabledCollider(false);
				}

				Dictionary<string, object> data = new Dictionary<string, object>();

				DropItem dropItem = new DropItem();
				dropItem.AssetCategory = AssetData.CATEGORY.ITEM;
				// The name is looked up from the Type entry kept in m_data together with m_value
				// and a count of 1. m_value is also passed as the icon id.
				dropItem.Info = AssetData.GetAssetName((int)m_data["Type"], m_value, 1);
				dropItem.IconID = m_value;
				data.Add("DropItem", dropItem);
				
				UIManager.ShowModal("PopupItemListDetail", data, delegate(Dictionary<string, object> cb) {
					if(m_challengeWindow != null)
					{
						m_challengeWindow.SetEnabledCollider(true);
					}else if(m_challengeWidget != null)
					{
						m_challengeWidget.SetEnabledCollider(true);
					}
				}, false);
			}
			break;

		case AssetData.CATEGORY.TREASURE_EVENT:		//宝箱イベント
			break;

		default:
			break;
		}
	
	}

	//表示するアイテムによって処理を分ける
	private void setItem(int type)
	{
		// Categories are tested in order. Anything not matched here, including the card-style
		// categories, ends in SetTWCardImage, which branches on m_type again.
		if (type == (int)AssetData.CATEGORY.CRYSTAL)
		{	//クリスタル
			//クリスタル画像
			setCrystalImage();
		}else if (type == (int)AssetData.CATEGORY.MANA)
		{	//マナ
			//マナ画像
			setManaImage();
		}else if (type == (int)AssetData.CATEGORY.MANA_WELL)
		{	//魔法泉
			//魔法画像
			setManawellImage();
		}else if (type == (int)AssetData.CATEGORY.MATERIAL_STONE)
		{	//進化素材のかけら(stone)
			//魔晶石かけら画像
			setStoneImage();
		}else if (type == (int)AssetData.CATEGORY.SOUL_PIECE)
		{	//Seed
			//Seed画像
			setSeedImage();
		}else if (type == (int)AssetData.CATEGORY.SOUL_BERRY)
		{	//ソウルベリー
			//ソウルベリー画像
			setBerryImage();
		}else if (type == (int)AssetData.CATEGORY.ITEM)
		{	//アイテム
            // BORG_COIN gets its own panel and texture. Every other item id uses the generic item
            // texture.
            if (m_value == (int)UserItemData.ITEM_ID.BORG_COIN)
            {
                //誰でも魔石
                setBorgSPImage();
            }
            else
            {
                //アイテム画像
                setOtherImage();
            }
        }
		else if (type == (int)AssetData.CATEGORY.TREASURE_EVENT)
		{	//宝箱イベント
            //アイテム画像
            setEventImage();
		}
        else if (type == (int)AssetData.CATEGORY.HONOR)
        {
            //　称号
            setHonorImage();
        }
		else if (type == 18 || type == 19)
		{		//TW用：Premium
			// Raw types 18 and 19 reach the card_icon branch of SetTWCardImage.
			SetTWCardImage();
		}
		else if (type == (int)AssetData.CATEGORY.TW_ARTIFACT)
		{	//TW用：ARTIFACT
			SetTWCardImage();
		}
		else if (type == (int)AssetData.CATEGORY.TW_CARD_CONSUME)
		{	//TW用：壊せば素材になるカード
			SetTWCardImage();
		}
		else if (type == (int)AssetData.CATEGORY.TW_CONSUME_ITEM)
		{	//TW用：をも入手できるアイテム
			SetTWCardImage();
		}
        else
        {   //どれにも当てはまらない時にはカードの画像を表示
            // An unmatched type reaches the default branch of SetTWCardImage, which shows the
            // Mission_Treasure_2 sprite.
            SetTWCardImage();
        }
	}

     //誰でも魔石
    private void setBorgSPImage()
    {
        // The texture is fetched by fixed name from AssetManager.Tutorial, and then the panel's
        // labels are localized.
        string textureStr = "itemAd_001";

        borgCoinSP.SetActive(true);

        borgCoinSPTexture.mainTexture = AssetManager.Tutorial.GetTexture(textureStr);

        UIUtil.LocalizeObject(borgCoinSP);
    }

	//宝箱イベント画像
	private void setEventImage()
	{
		// The ribbon uses one fixed localization key for every event item. Only the texture
		// depends on m_value.
		otherItemObj.SetActive(true);
		UIUtil.LocalizeObject(otherItemObj);		
		otherItemRibbon.text = UIManager.LocalizeKey("TREASURE_EVENT_ITEM");

		TreasureEventInfo.SetEventItemTexture(m_value, otherItemtexture);
	}

	//アイテム画像
	private void setOtherImage()
	{
		otherItemObj.SetActive(true);
		UIUtil.LocalizeObject(otherItemObj);
		// The ribbon shows the asset name for a count of 1, and the texture is chosen by the item
		// id in m_value.
		otherItemRibbon.text = AssetData.GetAssetName((int)m_data["Type"], m_value, 1);
		
		UserItemData.SetItemTexture(m_value, otherItemtexture);
	}

	//StonePiece
	private void setStoneImage()
	{
		evoPieceObj.SetActive(true);
		UIUtil.LocalizeObject(evoPieceObj);

		// The stone is looked up by m_value. If no stone is found, the panel is hidden again and a
		// warning is logged, so nothing is shown.
		MonsterEvolutionPieceTable.MonsterEvolutionPieceData stoneData = MasterDataAssets.GetMonsterStone(m_value);

		if(stoneData != null)
		{
			evoPieceSprite.spriteName = m_MaterialStoneSpriteName + stoneData.Rank.ToString();
			
			MonsterManager.SetTribeTexture(stoneData.Tribe, evoPieceSpeciesTexture);

			evoPieceRibbon.text = stoneData.Name.ToString();
		}else
		{
			evoPieceObj.SetActive(false);
			Debug.LogWarning("報酬の進化石版のかけらが見つからなかった");
		}
	}

	//Seed
	private void setSeedImage()
	{
		seedObj.SetActive(true);
		// Seeds and berries share seedObj. The berry-only soul label is hidden here, and
		// setBerryImage shows it again.
		berrySoulLabel.gameObject.SetActive(false);
		UIUtil.LocalizeObject(seedObj);

		MonsterSoulPieceTable.MonsterSoulPieceData seedData = MasterDataAssets.GetMonsterSeed(m_value);

		if(seedData != null)
		{
			seedPieceRibbon.text = seedData.Name.ToString();

			//色、リボンつける、属性、種族
			MonsterManager.SetSeedImage(seedData.Rank,seedData.Attribute,seedData.Tribe,seedSprite,seedElementSprite,m_seedTribeTexture);
		}
		else
		{
			seedObj.SetActive(false);
			Debug.LogWarning("報酬のSeedが見つからなかった");
		}
	}
	
	//ソウルベリー
	private void setBerryImage()
	{
		seedObj.SetActive(true);
		if (berrySoulLabel != null)
		{
			berrySoulLabel.gameObject.SetActive(true);
		}
		UIUtil.LocalizeObject(seedObj);

		MonsterSoulBerryTable.MonsterSoulBerryData berryData = MasterDataAssets.GetMonsterBerry(m_value);

		if(berryData != null)
		{
			// The rank is formatted with "D2" to match the two-digit sprite names, so rank 12
			// gives "soul_berry_12".
			seedSprite.spriteName = m_SoulBerrySpriteName + berryData.Rank.ToString("D2");
			seedPieceRibbon.text = berryData.Name.ToString();
			//属性アイコン
			if (seedElementSprite != null)
			{
				seedElementSprite.gameObject.SetActive(true);
				MonsterManager.SetAttributeSprite(berryData.Attribute, seedElementSprite, 0);
			}

			//ルビー魔石だったらMAXと表示する
			if (berrySoulLabel != null)
			{
				string format = "";

				// With L = getSoulLimit(0), a Soul of L-1 or more shows the MAX text. Otherwise
				// the value is shown with thousands grouping; for example, L = 10000 and Soul =
				// 2500 gives "+2,500".
				if (berryData.Soul >= masterDataManager.Instance.getSoulLimit(0) - 1)
				{
					format = UIManager.LocalizeKey("SOULBERRY_MAX_ADD_TEXT", "MAX");
					berrySoulLabel.text = format;
				}else
				{
					format = UIManager.LocalizeKey("SOULBERRY_ADD_TEXT", "+{0:n0}");
					berrySoulLabel.text = string.Format(format, Mathf.Min(berryData.Soul, masterDataManager.Instance.getSoulLimit(0) - 2));
				}
				berrySoulLabel.gameObject.SetActive(true);
			}
		}else
		{
			seedObj.SetActive(false);
			Debug.LogWarning("報酬のBerryが見つからなかった");
		}
	}

	//魔法泉
	private void setManawellImage()
	{
		// The fountain texture is fetched by fixed name from AssetManager.Tutorial.
		string textureStr = "itemAd_002";

		manawellObj.SetActive(true);
		UIUtil.LocalizeObject(manawellObj);

		manawellSPTexture.mainTexture = AssetManager.Tutorial.GetTexture(textureStr);
	}

	//クリスタル
	private void setCrystalImage()
	{
		crystalObj.SetActive(true);
		// This undoes SetTWCardImage's changes: it shows the first sprite and label again and
		// restores the second sprite's cached position, atlas and name.
		TW_Card_RewardSprite1.cachedGameObject.SetActive(true);
		TW_Card_RewardLabel.cachedGameObject.SetActive(true);
		TW_Card_RewardSprite2.cachedTransform.localPosition = m_crystalSprite2Pos;
		TW_Card_RewardSprite2.atlas = m_crystalSprite2Atlas;
		TW_Card_RewardSprite2.spriteName = m_crystalSprite2Name;
		UIUtil.LocalizeObject(crystalObj);
	}

	//マナ
	private void setManaImage()
	{
		manaObj.SetActive(true);
		UIUtil.LocalizeObject(manaObj);
	}

    //称号
    private void setHonorImage()
    {
		m_honorObject.SetActive(true);
        UIUtil.LocalizeObject(m_honorObject);

        UITexture honorIconTex = m_honorFrameTexture;

        // The label, frame sprite, frame icon and both textures are passed to UserTitle.SetupTitle
        // together with m_value. The false argument is passed unchanged.
        UserTitle.SetupTitle(m_honorLabel, m_honorFrameSprite, m_honorFrameIcon, m_value, false, honorIconTex, m_honorFreeTexture);
    }

	/// <summary>
	/// A positive count shows the label with grouping, so 1234 gives "x1,234". Zero or a negative
	/// count hides the label.
	/// </summary>
	private void setNum(int num)
	{
		// 1以上はリボン表示
		if (num > 0)
		{
			numLabel.gameObject.SetActive(true);
			numLabel.text = "x" + string.Format("{0:n0}", num);
		}else
		{
			numLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starts from the crystal layout with the first sprite and the label hidden and the second
	/// sprite moved to (0,-65) with its own atlas, then picks the sprite by category. The artifact
	/// case instead swaps to otherItemObj.
	/// </summary>
	private void SetTWCardImage()
	{
		crystalObj.SetActive(true);
		TW_Card_RewardSprite1.cachedGameObject.SetActive(false);
		TW_Card_RewardLabel.cachedGameObject.SetActive(false);
		TW_Card_RewardSprite2.cachedTransform.localPosition = new Vector3(0, -65, 0);
		// The atlas is reset to the cached one each time so that a Shop2 atlas loaded by an
		// earlier TW_CARD_CONSUME call does not carry over.
		TW_Card_RewardSprite2.atlas = m_crystalSprite2Atlas;
		switch(m_type){
		case (int)AssetData.CATEGORY.TW_ARTIFACT:
			// Artifacts leave the crystal panel and use otherItemObj instead, taking both the name
			// and the icon from the subtype.
			crystalObj.SetActive(false);
			otherItemObj.SetActive(true);
			UIUtil.LocalizeObject(otherItemObj);		
			otherItemRibbon.text = AssetData.GetAssetName(m_type, m_TW_SubType, 1);
			otherItemtexture.mainTexture = AssetManager.GetArtifactIconTexture(m_TW_SubType);
			break;
		case 18:
		case 19:
			TW_Card_RewardSprite2.spriteName = "card_icon";
			break;
		case (int)AssetData.CATEGORY.TW_CARD_CONSUME:
			// The Shop2 atlas is loaded from Resources by path each time this case runs.
			TW_Card_RewardSprite2.atlas = Resources.Load<UIAtlas>("Atlas/ATLAS_Shop2");			//direccard.pngは当たり判定用
			// Either the enum value or the literal 1 selects Premium_Card, and either the enum
			// value or 2 selects Silver_Card. Any other subtype leaves the sprite name unchanged.
			if(m_TW_SubType == (int)AssetData.TW_CARD_CONSUME_TYPE.PREMIUM_CARD || m_TW_SubType == 1)		//type=101 ,1
			{
				TW_Card_RewardSprite2.spriteName = "Premium_Card";
			}else if(m_TW_SubType == (int)AssetData.TW_CARD_CONSUME_TYPE.SILVER_CARD || m_TW_SubType == 2)	//type=102 ,2
			{
				TW_Card_RewardSprite2.spriteName = "Silver_Card";
			}
			break;
		case (int)AssetData.CATEGORY.TW_CONSUME_ITEM:
			// The continuous and single variants of each awake item map to the same sprite. An
			// unmatched subtype leaves the sprite name as it was.
			if(m_TW_SubType == (int)AssetData.TW_AWAKE_ITEM_TYPE.MANA_AWAKE_CONTINU || m_TW_SubType == (int)AssetData.TW_AWAKE_ITEM_TYPE.MANA_AWAKE_SINGLE)				//type=101 or 104
			{
				TW_Card_RewardSprite2.spriteName = "TW_mana_card";			//MANAアウェイクアイテム
			}else if(m_TW_SubType == (int)AssetData.TW_AWAKE_ITEM_TYPE.CRYSTAL_AWAKE_CONTINU || m_TW_SubType == (int)AssetData.TW_AWAKE_ITEM_TYPE.CRYSTAL_AWAKE_SINGLE)	//type=102 or 105
			{
				TW_Card_RewardSprite2.spriteName = "TW_crystal_card";		//クリスタルアウェイクアイテム
			}else if(m_TW_SubType == (int)AssetData.TW_AWAKE_ITEM_TYPE.SOUL_AWAKE_CONTINU || m_TW_SubType == (int)AssetData.TW_AWAKE_ITEM_TYPE.SOUL_AWAKE_SINGLE)		//type=103 or 106
			{
				TW_Card_RewardSprite2.spriteName = "TW_crystal_soul_card";	//スキルルーレットアイテム
			}
			break;
		default:
			//選択できなかったカードを表示
			GameObject selectCardAreaParts = Resources.Load<GameObject>("UIWidgets/ListPartMission");
			// The ListPartMission prefab is loaded only to borrow the atlas of its closed treasure
			// icon, so the path must match that prefab's hierarchy.
			Transform treasureImageNonSelect = selectCardAreaParts.transform.FindChild("Wrap/TreasureIcon/TreasureIcon_close");
			UISprite treasureImageNonSelectSprite = treasureImageNonSelect.GetComponent<UISprite>();
			TW_Card_RewardSprite2.atlas = treasureImageNonSelectSprite.atlas;
			TW_Card_RewardSprite2.spriteName = "Mission_Treasure_2";
			selectCardAreaParts = null;
			break;
		}
	}
}
