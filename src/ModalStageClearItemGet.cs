/*
 * Shows a single reward in a modal after a stage clear, a gacha or a trade. Initialize reads
 * display options from the data dictionary and records the opening time. A caller then runs one of
 * the Init methods. Each one restarts the animator, picks the treasure-box or gacha-ball art,
 * switches on the one icon that fits the asset category and writes the name-and-count text.
 * InitDropItem can also prepare a go-to button: SetUpButton stores the destination in m_WhereToGo,
 * and OnTapGoToAnywhere later acts on it. OnPress and Hide ignore calls for MINIMUM_WAIT seconds
 * after Initialize, so Initialize has to run before them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModalStageClearItemGet : UIWindow
{
	/// <summary>
	/// Destination of the go-to button. InitDropItem and GetWhereToForItem choose it, SetUpButton
	/// stores it and OnTapGoToAnywhere acts on it. NONE falls to the default branch in SetUpButton,
	/// which hides the button.
	/// </summary>
	enum WhereToGo
	{
		NONE,
		GOTO_GACHA,//ガチャ画面に飛ばす
		GOTO_SOUL_GATE,//ソウルゲートに飛ばす
		GOTO_TRADE,//交換所画面に飛ばす
		GOTO_EVOLVE,//モンスター育成
	}
	/// <summary>
	/// Written only by SetUpButton. If the button was never set up, it keeps its default of NONE,
	/// and OnTapGoToAnywhere then only closes the window.
	/// </summary>
	WhereToGo m_WhereToGo;

	[SerializeField]
	UILabel m_GoToLabel;
	[SerializeField]
	GameObject m_GoToButton;

    [SerializeField]
    UILabel getText;

	[SerializeField]
	UILabel m_titleText;
	//紫色の小ロゴ
	[SerializeField]
	UILabel m_subTitleText;

	[SerializeField]
	UILabel m_smallTitleText;

	[SerializeField]
	GameObject m_confettiObject;

	/// <summary>
	/// Child paths relative to this window's transform, looked up with FindChild on each use. Most
	/// lookups do not check for null, so renaming a child in the prefab means updating the matching
	/// constant here.
	/// </summary>
	private const string m_crystalPath = "wrap/ItemIcon/CrystalIcon";
	private const string m_manaPath = "wrap/ItemIcon/ManaIcon";
	private const string m_materialPath = "wrap/ItemIcon/MaterialTexture";
	private const string m_monsterPath = "wrap/ItemIcon/MonsterTexture";
	private const string m_itemPath = "wrap/ItemIcon/ItemTexture";
	private const string m_chunkPath = "wrap/ItemIcon/ChunkTexture";
	private const string m_seedSpritePath = "wrap/ItemIcon/WidgetSeedIcon/SeedTexture";
	private const string m_seedAttributePath = "wrap/ItemIcon/WidgetSeedIcon/ElementTexture";
	private const string m_seedTribePath = "wrap/ItemIcon/WidgetSeedIcon/TribeTexture";
	private const string m_berrySoulPath = "wrap/ItemIcon/WidgetSeedIcon/SoulAddNum";
	private const string m_stoneSpritePath = "wrap/ItemIcon/WidgetStoneIcon/StoneTexture";
	private const string m_stoneSpeciesPath = "wrap/ItemIcon/WidgetStoneIcon/SpeciesTexture";
	/// <summary>
	/// Used only by InitTreasureBoxTexture, which writes one of the sprite names below into the
	/// UISprite found at each path.
	/// </summary>
	private const string m_TreasureBoxClosedSpritePath = "wrap/TreasureBox";
	private const string m_TreasureBoxOpenSpritePath = "wrap/TreasureBoxOpen";
	private const string m_CrownPath = "wrap/ItemIcon/Crown";
	private const string m_Artifact = "wrap/ItemIcon/ArtifactIcon";
	private const string m_ArtifactGetText = "wrap/getTextArtifact";
	private const string m_weaponPath = "wrap/ItemIcon/WeaponTexture";
	/// <summary>
	/// The names ending in Ex are chosen for the SPECIAL, REQUIREMENT_REWARD and ARENA_WITH_PLAYER
	/// prize categories; every other category gets the plain names.
	/// </summary>
	private const string m_TreasureBoxOpenSpriteName = "Foooter_gnavi_mission_empty";
	private const string m_TreasureBoxOpenSpriteNameEx = "Foooter_gnavi_mission_empty_special";
	private const string m_TreasureBoxClosedSpriteName = "Foooter_gnavi_mission_close";
	private const string m_TreasureBoxClosedSpriteNameEx = "Foooter_gnavi_mission_close_special";

	/// <summary>
	/// Seconds after Initialize during which OnPress and Hide return early. For example, with
	/// Initialize at time 10.0, a press at 10.3 is ignored, while a press at 10.5 goes through
	/// because 0.5 is not below 0.5.
	/// </summary>
	private const float MINIMUM_WAIT = 0.5f;
	private float m_startTime;

	[SerializeField]
	UnityEngine.Animator anim;

	[SerializeField]
	UISprite m_TreasureBoxClose;
	[SerializeField]
	UISprite m_TreasureBoxOpen;

	[SerializeField]
	private GameObject m_EtcGachaBallWrap;

	[SerializeField]
	private GameObject m_Belt_ODD;
	[SerializeField]
	private GameObject m_Belt_EVEN;

	[SerializeField]
	private UILabel lbBottomMsg;

	/// <summary>
	/// Defaults to true and can be overridden by the IsTreasure entry. It drives the animator's
	/// IsTreasure flag. InitDropItem and InitDropItemPartySet play the get sound at once only when
	/// it is false.
	/// </summary>
	private bool isTreasure = true;
	/// <summary>
	/// Sound played by SE_ItemGet. Initialize replaces it when the data holds a SoundEffect entry.
	/// </summary>
	private GameSoundManager._SOUND_SE m_soundEffect = GameSoundManager._SOUND_SE._SOUND_SE_RESULT_TREASURE_LIST;

	/// <summary>
	/// Read from m_data with false as the fallback. When true, exchange types are looked up in the
	/// gacha exchange table instead of the regular one, both here and in GetWhereToForItem.
	/// </summary>
	private bool IsGachaResult
	{
		get
		{
			return UIUtil.GetData<bool>(m_data, "IsGachaResult", false);
		}
	}

	/// <summary>
	/// When true, InitTreasureBoxTexture shows the gacha ball wrapper instead of the two
	/// treasure-box sprites.
	/// </summary>
	private bool IsGachaEtcBall
	{
		get
		{
			return UIUtil.GetData<bool>(m_data, "IsGachaEtcBall", false);
		}
	}

	/// <summary>
	/// Sets the window up from the data dictionary. Title, SmallTitle, IsTreasure, SoundEffect,
	/// UseConfetti and BottomMsg are all optional. It also records m_startTime, which the later
	/// input guards measure against.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		//初期状態
		transform.FindChild(m_crystalPath).gameObject.SetActive(false);
		transform.FindChild(m_manaPath).gameObject.SetActive(false);
		transform.FindChild(m_materialPath).gameObject.SetActive(false);
		transform.FindChild(m_monsterPath).gameObject.SetActive(false);
		transform.FindChild(m_itemPath).gameObject.SetActive(false);
		transform.FindChild(m_Artifact).gameObject.SetActive(false);
		transform.FindChild(m_weaponPath).gameObject.SetActive(false);

		// Starting point for the MINIMUM_WAIT guard in OnPress and Hide.
		m_startTime = Time.time;

		if (data.ContainsKey("Title") == true)
		{
			m_titleText.text = (string)data["Title"];
		}

		// SmallTitle takes priority: it clears the main title even when a Title entry was also
		// given.
		if (data.ContainsKey("SmallTitle") == true)
		{
			m_smallTitleText.text = (string)data["SmallTitle"];
			m_titleText.text = string.Empty;
			m_smallTitleText.gameObject.SetActive(true);
		}
		if (data.ContainsKey("IsTreasure") == true)
		{
			isTreasure = (bool)data["IsTreasure"];
		}
		if (data.ContainsKey("SoundEffect") == true)
		{
			// The boxed value is unboxed as int before the enum cast, so the entry must hold an
			// int. Any other boxed type throws InvalidCastException.
			m_soundEffect = (GameSoundManager._SOUND_SE)((int)data["SoundEffect"]);
		}
		// Only the presence of the key matters; its value is never read.
		if (data.ContainsKey("UseConfetti") == true)
		{
			m_confettiObject.SetActive(true);
		}
		else
		{
			m_confettiObject.SetActive(false);
		}
		// Set after IsTreasure has been read, so the animator sees the overridden value rather
		// than the default.
		anim.SetBool("IsTreasure", isTreasure);

		// The bottom label is only switched on here. When the key is absent, its state is left as
		// it was.
		if (data.ContainsKey("BottomMsg") == true)
		{
			UIUtil.SetActive(this.lbBottomMsg, true);
			UIUtil.SetText(this.lbBottomMsg, (string)data["BottomMsg"]);
		}
	}

	/// <summary>
	/// Switches off every item icon child plus both title belts, so a window that is filled a
	/// second time shows only the new reward. Children that cannot be found are skipped instead of
	/// throwing.
	/// </summary>
	private void HideAllItemIcons()
	{
		string[] paths = { m_crystalPath, m_manaPath, m_materialPath, m_monsterPath, m_itemPath, m_chunkPath,
			m_seedSpritePath, m_seedAttributePath, m_berrySoulPath, m_stoneSpritePath, m_stoneSpeciesPath,
			m_CrownPath, m_Artifact, m_weaponPath };
		foreach (string path in paths)
		{
			Transform child = transform.FindChild(path);
			if (child != null)
			{
				child.gameObject.SetActive(false);
			}
		}
		UIUtil.SetActive(m_Belt_ODD, false);
		UIUtil.SetActive(m_Belt_EVEN, false);
	}

	/// <summary>
	/// Picks the backdrop for the reward. In gacha-ball mode it shows the ball wrapper and disables
	/// both box sprites. Otherwise it enables the boxes and gives them the plain or Ex sprite names
	/// by prize category. InitDropItem and InitDropItemPartySet always pass QUEST, so they always
	/// get the plain names.
	/// </summary>
	void InitTreasureBoxTexture(ResultItem.PRIZE_CATEGORY category)
	{
		if (this.IsGachaEtcBall)
		{
			UIUtil.SetActive(this.m_EtcGachaBallWrap, true);
            if (this.m_TreasureBoxOpen != null)
            {
                this.m_TreasureBoxOpen.enabled = false;
            }
            if (this.m_TreasureBoxClose != null)
            {
                this.m_TreasureBoxClose.enabled = false;
            }
		}
		else
		{
			UIUtil.SetActive(this.m_EtcGachaBallWrap, false);
            if (this.m_TreasureBoxOpen != null)
            {
                this.m_TreasureBoxOpen.enabled = true;
            }
            if (this.m_TreasureBoxClose != null)
            {
                this.m_TreasureBoxClose.enabled = true;
            }
			//ストーリー本文に遭遇したと認識しているのに精霊の宝箱が出ない問題対応
			if (category == ResultItem.PRIZE_CATEGORY.SPECIAL ||
			    category == ResultItem.PRIZE_CATEGORY.REQUIREMENT_REWARD ||
			    category == ResultItem.PRIZE_CATEGORY.ARENA_WITH_PLAYER)
			{
				transform.FindChild(m_TreasureBoxClosedSpritePath).GetComponent<UISprite>().spriteName = m_TreasureBoxClosedSpriteNameEx;
				transform.FindChild(m_TreasureBoxOpenSpritePath).GetComponent<UISprite>().spriteName = m_TreasureBoxOpenSpriteNameEx;
			}
			else
			{
				transform.FindChild(m_TreasureBoxClosedSpritePath).GetComponent<UISprite>().spriteName = m_TreasureBoxClosedSpriteName;
				transform.FindChild(m_TreasureBoxOpenSpritePath).GetComponent<UISprite>().spriteName = m_TreasureBoxOpenSpriteName;
			}
		}
	}

	/// <summary>
	/// Forwards to the full overload with no subtitle, default size and position, and count text
	/// enabled.
	/// </summary>
	public void InitDropItem(DropItem item)
	{
		InitDropItem((int)item.AssetCategory, item.IconID, item.Num);
	}

	/// <summary>
	/// Fills the window for one asset given by category, id and count. _widgetSize and _locate are
	/// applied only by the ITEM, TREASURE_CHEST and SUMMON_POINT branches. _useNumTxt matters only
	/// when the count format is used. The branch also chooses the go-to destination, and the end of
	/// the method decides whether the button shows.
	/// </summary>
	public void InitDropItem(int AssetCategory, int IconID, int Num, string subTitle = "", Vector2? _widgetSize = null, Vector3? _locate = null, bool _useNumTxt = true)
	{
		// Restarts the animation before the contents change, so a window that is reused plays
		// again from the start.
		anim.SetTrigger("Restart");
		InitTreasureBoxTexture(ResultItem.PRIZE_CATEGORY.QUEST);
		HideAllItemIcons();

		UISprite crystalSprite = transform.FindChild(m_crystalPath).gameObject.GetComponent<UISprite>();

		// The format takes the name as {0} and the count as {1}. The ARTIFACT branch empties it,
		// and the SUMMON_POINT branch replaces it.
		string sGetFormat = UIManager.LocalizeKey("RESULT_GET_BODY", "{0}x{1}個");
		bool HideNum = false;
		string name_txt = "";

		// Line markers are converted first and any newlines are then removed, so the subtitle
		// always renders as a single line.
		if (!string.IsNullOrEmpty(subTitle))
		{
			if (m_subTitleText != null)
			{
				subTitle = UIUtil.ReplaceLine(subTitle);
				subTitle = subTitle.Replace("\n", "");
				m_subTitleText.text = subTitle;
				UIUtil.SetActive(m_subTitleText.gameObject, true);
			}
		}
		// With the non-treasure animation the get sound plays immediately.
		if (!isTreasure)SE_ItemGet();

		// Only the MATERIAL, ITEM, SOUL_BERRY and MONSTER_SEED branches set a destination, and
		// only ITEM sets gotoValue, which is the exchange type later stored on the button.
		WhereToGo goToKey = WhereToGo.NONE;
		int gotoValue = 0;
		// A category without a case leaves every icon hidden and the name empty.
		switch ((AssetData.CATEGORY)AssetCategory)
		{
			case AssetData.CATEGORY.STAR_PIECE:
				transform.FindChild(m_crystalPath).gameObject.SetActive(true);
				name_txt = UIManager.LocalizeKey("RESULT_ITEM_CRYSTAL");
				break;

			case AssetData.CATEGORY.MANA:
				transform.FindChild(m_manaPath).gameObject.SetActive(true);
				name_txt = UIManager.LocalizeKey("SHOP_MANA");
				break;

			case AssetData.CATEGORY.MATERIAL:
				MaterialTable.MaterialData material = MasterDataAssets.GetEvolutionMaterialRecord(IconID);
				transform.FindChild(m_materialPath).gameObject.SetActive(true);
				MonsterManager.SetEvolutionMaterialIconTexture(material.MaterialId, transform.FindChild(m_materialPath).GetComponent<UITexture>());

				name_txt = material.Name;
				// The evolve button is offered only when some monster can actually use this
				// material.
				if (MonsterManager.HasCanEvolveMonsterByMaterialId(IconID))
				{
					goToKey = WhereToGo.GOTO_EVOLVE;
				}
				break;

			// For MONSTER, IconID is a monster id and skinId stays 0. For the two skin categories,
			// IconID is a skin id: the monster is taken at its minimum evolution step, and the
			// skin id is passed on so the skin image is drawn.
			case AssetData.CATEGORY.MONSTER:
			case AssetData.CATEGORY.MONSTER_SKIN:
			case AssetData.CATEGORY.SKIN_MONSTER:
				
				if((AssetData.CATEGORY)AssetCategory == AssetData.CATEGORY.SKIN_MONSTER)
				{
					m_titleText.text = UIManager.LocalizeKey("GET_SKIN_TITLE");
				}
				
				int skinId = 0;
				monsterMasterData mmd = null;
				string modMonsterName = string.Empty;
				if ((AssetData.CATEGORY)AssetCategory == AssetData.CATEGORY.MONSTER)
				{
					mmd = masterDataManager.Instance.getMonsterMasterData(IconID);
					modMonsterName = mmd.MonsterName;
				}
				else 
				{
					skinId = IconID;
					MonsterSkinData skinData = MonsterSkinData.GetSkinData(IconID);
					// When no skin data is found, mmd stays null and the name stays empty.
					if (skinData != null)
					{
						mmd = masterDataManager.Instance.getMonsterMasterData(skinData.GetMonsterIdForMinEvoStep());
						modMonsterName = skinData.SkinName;
					}
				}
				transform.FindChild(m_monsterPath).gameObject.SetActive(true);
				LoadMonsterImage(mmd, transform.FindChild(m_monsterPath).GetComponent<UITexture>(), skinId);
				name_txt = modMonsterName;
				break;

			case AssetData.CATEGORY.MONSTER_CHUNK:
				MonsterChunkTable.MonsterChunkData chunk = MasterDataAssets.GetMonsterChunkRecord(IconID);
				transform.FindChild(m_chunkPath).gameObject.SetActive(true);
				MonsterManager.SetMonsterChunkPartTexture(chunk.MonsterId, chunk.SortId, transform.FindChild(m_chunkPath).GetComponent<UITexture>());

				name_txt = chunk.Name;
				// Appends a localized suffix keyed by SortId. For example, SortId 2 uses
				// MONSTER_PIECE_NUMBER_NAME_2, and a missing key adds nothing.
				name_txt += UIManager.LocalizeKey("MONSTER_PIECE_NUMBER_NAME_" + chunk.SortId, string.Empty);

				break;

			case AssetData.CATEGORY.TREASURE_EVENT:
				transform.FindChild(m_itemPath).gameObject.SetActive(true);

				TreasureEventInfo.SetEventItemTexture(IconID, transform.FindChild(m_itemPath).GetComponent<UITexture>());
				name_txt = UIManager.LocalizeKey("RESULT_ITEM_EVENT_ITEM");
				break;

			case AssetData.CATEGORY.ITEM:
				{
					GameObject icon = transform.FindChild(m_itemPath).gameObject;
					UIUtil.SetActive(icon, true);
					// Optional overrides of the icon's pixel size and local position, from the
					// caller's nullable arguments.
					if (_widgetSize != null)
					{
						UITexture itemTexture = icon.GetComponent<UITexture>();
						Vector2 size = (Vector2)_widgetSize;
						itemTexture.width = (int)size.x;
						itemTexture.height = (int)size.y;
					}
					if (_locate != null)
					{
						Vector3 locate = (Vector3)_locate;
						icon.transform.localPosition = locate;
					}

					UserItemData.SetItemTexture(IconID, transform.FindChild(m_itemPath).GetComponent<UITexture>());

					ItemTable.ItemData itemData = MasterDataAssets.GetItemData(IconID);

					//転生アイテムなら倍率を変更
					if (itemData.Type == (int)Consts.ITEM_TYPE.REBIRTH_ITEM)
					{
						transform.FindChild(m_itemPath).GetComponent<UITexture>().transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
					}


					name_txt = itemData.Name;
					// GetWhereToForItem makes the same exchange lookup to decide on GOTO_TRADE.
					// The value is fetched again below so it can be handed to the button.
					goToKey = GetWhereToForItem(IconID);

					if (IsGachaResult)
					{
						gotoValue = masterDataManager.Instance.gachaData.ExchangeData.GetExchangeTypeByItemID(IconID);
					}
					else
					{
						gotoValue = masterDataManager.Instance.exchangeData.GetExchangeTypeByItemID(IconID);
					}

					break;
				}
			case AssetData.CATEGORY.TREASURE_CHEST:
				{
					GameObject icon = transform.FindChild(m_itemPath).gameObject;
					UIUtil.SetActive(icon, true);
					if (_widgetSize != null)
					{
						UITexture itemTexture = icon.GetComponent<UITexture>();
						Vector2 size = (Vector2)_widgetSize;
						itemTexture.width = (int)size.x;
						itemTexture.height = (int)size.y;
					}
					if (_locate != null)
					{
						Vector3 locate = (Vector3)_locate;
						icon.transform.localPosition = locate;
					}
					// Texture and name keys are both built from the id. For example, IconID 3
					// loads "chest_3" and localizes TREASURE_CHEST_NAME_3.
					AssetManager.ItemResources.SetTexture(icon.GetComponent<UITexture>(), "chest_" + IconID);
					name_txt = UIManager.LocalizeKey("TREASURE_CHEST_NAME_" + IconID);
					break;
				}
			case AssetData.CATEGORY.MONSTER_STONE:
				{
					transform.FindChild(m_stoneSpeciesPath).gameObject.SetActive(true);
					transform.FindChild(m_stoneSpritePath).gameObject.SetActive(true);
					UISprite spChipRarlity = transform.FindChild(m_stoneSpritePath).GetComponent<UISprite>();
					UITexture tribe = transform.FindChild(m_stoneSpeciesPath).GetComponent<UITexture>();
					// If either component is missing, no lookup is made and the name stays empty.
					if (spChipRarlity != null && tribe != null)
					{
						MonsterEvolutionPieceTable.MonsterEvolutionPieceData breedData = MasterDataAssets.GetMonsterStone(IconID);

						// Rank selects the frame sprite. For example, rank 4 gives
						// "evolve_stone_4".
						spChipRarlity.spriteName = "evolve_stone_" + breedData.Rank;
						MonsterManager.SetTribeTexture(breedData.Tribe, tribe);
						name_txt = breedData.Name;
					}

                    break;
				}
			case AssetData.CATEGORY.SOUL_BERRY:
				{
					transform.FindChild(m_seedSpritePath).gameObject.SetActive(true);
					transform.FindChild(m_seedAttributePath).gameObject.SetActive(true);
					UISprite spSeedRarlity = transform.FindChild(m_seedSpritePath).GetComponent<UISprite>();
					UISprite spSeedElement = transform.FindChild(m_seedAttributePath).GetComponent<UISprite>();
					Transform tfTribe = transform.FindChild(m_seedTribePath);
					UILabel lbAddValue = transform.FindChild(m_berrySoulPath).GetComponent<UILabel>();
					UITexture textureSeedTribe = null;
					if (tfTribe != null)
					{
						textureSeedTribe = tfTribe.GetComponent<UITexture>();
					}

					if (spSeedRarlity != null && spSeedElement != null)
					{
						MonsterSoulBerryTable.MonsterSoulBerryData breedData = MasterDataAssets.GetMonsterBerry(IconID);
                        if (lbAddValue)
                        {
							string format = string.Empty;
							//上限のは最大と表示する
							if (breedData.Soul >= masterDataManager.Instance.getSoulLimit() - 1)
							{
								format = UIManager.LocalizeKey("SOULBERRY_MAX_ADD_TEXT", "MAX");
								lbAddValue.text = format;
							}
							else
							{
								format = UIManager.LocalizeKey("SOULBERRY_ADD_TEXT", "+{0:n0}");
								//合計値を超える場合は関数内で調製可 余裕を持たせて-1で下に
								lbAddValue.text = string.Format(format, Mathf.Min(breedData.Soul, masterDataManager.Instance.getSoulLimit() - 2));
							}
                            lbAddValue.gameObject.SetActive(true);
                        }

						MonsterManager.SetBerryImage(breedData.Rank, breedData.Attribute, breedData.Tribe, spSeedRarlity, spSeedElement, textureSeedTribe);

						name_txt = breedData.Name;
					}
					// Set even when the sprites were missing and no data was read.
					goToKey = WhereToGo.GOTO_EVOLVE;
					break;
				}
			case AssetData.CATEGORY.MONSTER_SEED:
				{
					transform.FindChild(m_seedSpritePath).gameObject.SetActive(true);
					transform.FindChild(m_seedAttributePath).gameObject.SetActive(true);
					UISprite spSeedRarlity = transform.FindChild(m_seedSpritePath).GetComponent<UISprite>();
					UISprite spSeedElement = transform.FindChild(m_seedAttributePath).GetComponent<UISprite>();
					Transform tfTribe = transform.FindChild(m_seedTribePath);
					UITexture textureSeedTribe = null;
					if (tfTribe != null)
					{
						textureSeedTribe = tfTribe.GetComponent<UITexture>();
					}

					if (spSeedRarlity != null && spSeedElement != null)
					{
						MonsterSoulPieceTable.MonsterSoulPieceData breedData = MasterDataAssets.GetMonsterSeed(IconID);

						MonsterManager.SetSeedImage(breedData.Rank, breedData.Attribute, breedData.Tribe, spSeedRarlity, spSeedElement, textureSeedTribe);

						name_txt = breedData.Name;
					}
					goToKey = WhereToGo.GOTO_EVOLVE;
					break;
				}
			
			case AssetData.CATEGORY.TITLE:
				{
					// Replaces the window title with the title category's name followed by the
					// localized get suffix.
					m_titleText.text = DropItem.getDropTypeName(AssetData.CATEGORY.TITLE) + UIManager.LocalizeKey("RESULT_GET_TITLE");

					UIUtil.SetActive(transform.FindChild(m_CrownPath).gameObject, true);

					TitleTable.TitleData tdata = MasterDataAssets.GetTitleById(IconID);

					UISprite CrownFrameSprite = null;
					UISprite AttrSprite = null;
					UITexture HoronFrameTexture = null;
					UITexture IconTexture = null;

					name_txt = tdata.Name;

					// A positive BandId shows a belt, chosen by parity. BandId 4 uses the EVEN
					// belt with sprite "PVP_Crown_Belt_004", and BandId 7 uses the ODD belt with
					// "PVP_Crown_Belt_007". Both belts show SimpleName.
					if (tdata.BandId > 0)
					{
						if ((tdata.BandId % 2) == 0)
						{
							UIUtil.SetActive(m_Belt_EVEN, true);
							m_Belt_EVEN.GetComponent<UISprite>().spriteName = "PVP_Crown_Belt_" + tdata.BandId.ToString("D3");
							m_Belt_EVEN.transform.FindChild("Label").GetComponent<UILabel>().text = tdata.SimpleName;
						}
						else
						{
							UIUtil.SetActive(m_Belt_ODD, true);
							m_Belt_ODD.GetComponent<UISprite>().spriteName = "PVP_Crown_Belt_" + tdata.BandId.ToString("D3");
							m_Belt_ODD.transform.FindChild("Label").GetComponent<UILabel>().text = tdata.SimpleName;
						}
					}	

					string CrownName = string.Empty;
					int CrownNum = 1;
					int iNum2 = 0;
					// The stored FrameType is shifted down by one before the cast, so a stored 1
					// becomes enum value 0.
					UserTitle.FrameType t = (UserTitle.FrameType)tdata.FrameType - 1;

					//とりあえずマジックナンバーで対応
					switch (tdata.Type)
					{
						case 0://モンスター顔アイコン
							{
								//枠違いが存在しても同じ勲章として扱っているので2(銀)枠を参照
								if (t == UserTitle.FrameType.NONE)
								{
									CrownName = "PVP_Top_Crown_001";
								}
								else if (t == UserTitle.FrameType.STANDARD)
								{
									CrownName = "PVP_Top_Crown_002";
								}
								else
								{
									// Frames other than the first two use their enum value as the
									// crown number. For example, a value of 3 gives
									// "PVP_Top_Crown_003".
									CrownNum = (int)t;
									CrownName = "PVP_Top_Crown_" + CrownNum.ToString("D3");
								}

								CrownFrameSprite = transform.FindChild("wrap/ItemIcon/Crown/MonsterTitle").GetComponent<UISprite>();
								UIUtil.SetActive(CrownFrameSprite.gameObject, true);
								CrownFrameSprite.spriteName = CrownName;

								IconTexture = transform.FindChild("wrap/ItemIcon/Crown/MonsterTitle/MonsterIcon").GetComponent<UITexture>();
								MonsterManager.SetMonsterIconTexture(tdata.Value, IconTexture, 0);

								//枠がNONEは銅になる
								if (t == UserTitle.FrameType.NONE)
								{
									IconTexture.color = UserTitle.CopperColor;
								}
								else
								{
									IconTexture.color = UserTitle.GetTitleIconColor((UserTitle.FrameColor)tdata.FrameColor);
								}
							}
							break;
						case 1://属性テキスト枠

							//これは対応が悪い。サーバー、管理画面側でFrameTypeが0で登録されたものがあるはず
							//枠違いが存在しても同じ勲章として扱っているので2(銀)枠を参照
							if (t == UserTitle.FrameType.NONE)
							{
								CrownNum = 1;
								CrownNum += tdata.Value;

								if (CrownNum > 3)
								{
									CrownNum = 2;
								}
								CrownName = "PVP_Top_Crown_" + CrownNum.ToString("D3");
							}
							else
							{
								// Uses the frame's enum value, capped the same way: any value
								// above 3 becomes 2.
								CrownNum = (int)t;
								if (CrownNum > 3)
								{
									CrownNum = 2;
								}
								CrownName = "PVP_Top_Crown_" + CrownNum.ToString("D3");
							}

							//属性枠の勲章
							CrownFrameSprite = transform.FindChild("wrap/ItemIcon/Crown/AttributeTitle").GetComponent<UISprite>();
							UIUtil.SetActive(CrownFrameSprite.gameObject, true);
							CrownFrameSprite.spriteName = CrownName;

							AttrSprite = transform.FindChild("wrap/ItemIcon/Crown/AttributeTitle/Attribute_icon").GetComponent<UISprite>();
							// Value also picks the attribute sprite. For example, Value 2 gives
							// "PVP_Top_Attribute_002".
							AttrSprite.spriteName = "PVP_Top_Attribute_" + tdata.Value.ToString("D3");
							UIUtil.SetActive(AttrSprite.gameObject, true);
							break;
						case 2://ホロアイコン枠（このアイコンを使うのは白か虹枠しかいない想定）
							{
								// WINGHORSE uses the fixed WorldTitle sprite. Every other frame
								// loads "Crown_frame_" plus the zero-padded Value and hides the
								// inner icon.
								if (t == UserTitle.FrameType.WINGHORSE)
								{
									//ペガちゃんのデザイン上Honor_frame_texが存在しない
									CrownFrameSprite = transform.FindChild("wrap/ItemIcon/Crown/WorldTitle").GetComponent<UISprite>();
									UIUtil.SetActive(CrownFrameSprite.gameObject, true);
									CrownFrameSprite.spriteName = "PVP_Top_Crown_003";
								}
								else
								{
									HoronFrameTexture = transform.FindChild("wrap/ItemIcon/Crown/Honor_frame_tex").GetComponent<UITexture>();

									UIUtil.SetActive(HoronFrameTexture.gameObject, true);
									AssetManager.HoronImages.SetTexture(HoronFrameTexture, "Crown_frame_" + tdata.Value.ToString("D3"));

									IconTexture = transform.FindChild("wrap/ItemIcon/Crown/Honor_frame_tex/Honor_Icon").GetComponent<UITexture>();
									UIUtil.SetActive(IconTexture.gameObject, false);
								}
								break;
							}
						case 3://オリジナルアイコン枠
							{
								HoronFrameTexture = transform.FindChild("wrap/ItemIcon/Crown/Honor_frame_tex").GetComponent<UITexture>();

								UIUtil.SetActive(HoronFrameTexture.gameObject, true);
								// The frame index is FrameType minus one, clamped at 0. FrameType
								// 0 and 1 both give "Crown_frame_000", and FrameType 3 gives
								// "Crown_frame_002".
								iNum2 = tdata.FrameType - 1;
								if (iNum2 < 0)
								{
									iNum2 = 0;
								}

								AssetManager.HoronImages.SetTexture(HoronFrameTexture, "Crown_frame_" + iNum2.ToString("D3"));

								IconTexture = transform.FindChild("wrap/ItemIcon/Crown/Honor_frame_tex/Honor_Icon").GetComponent<UITexture>();
								UIUtil.SetActive(IconTexture.gameObject, true);

								// Value picks the icon texture, which is then tinted by the
								// title's frame colour.
								AssetManager.HoronImages.SetTexture(IconTexture, "Crown_icon_" + tdata.Value.ToString("D3"));
								IconTexture.color = UserTitle.GetTitleIconColor((UserTitle.FrameColor)tdata.FrameColor);

								break;
							}
						case 4://任意モンスター顔アイコン
							{
								HoronFrameTexture = transform.FindChild("wrap/ItemIcon/Crown/Honor_frame_tex").GetComponent<UITexture>();

								UIUtil.SetActive(HoronFrameTexture.gameObject, true);
								iNum2 = tdata.FrameType - 1;
								if (iNum2 < 0)
								{
									iNum2 = 0;
								}

								AssetManager.HoronImages.SetTexture(HoronFrameTexture, "Crown_frame_" + iNum2.ToString("D3"));

								// Same frame rule as type 3, but a monster face chosen by Value is
								// drawn into the Honor_Icon_Free child.
								IconTexture = transform.FindChild("wrap/ItemIcon/Crown/Honor_frame_tex/Honor_Icon_Free").GetComponent<UITexture>();
								UIUtil.SetActive(IconTexture.gameObject, true);
								MonsterManager.SetMonsterIconTexture(tdata.Value, IconTexture, 0);

								break;
							}
					}

					break;
				}
			case AssetData.CATEGORY.ARTIFACT:
				{
					ArtifactMasterCache artifact = Singleton<ArtifactManager>.Instance.GetArtifactMaster(IconID);
					transform.FindChild(m_Artifact).gameObject.SetActive(true);
					AssetManager.SetArtifactIconTexture(artifact.AfId, transform.FindChild(m_Artifact).GetComponent<UITexture>());

					UILabel obj = transform.FindChild("wrap/ItemIcon/ArtifactIcon/Rarity/rareNum").GetComponent<UILabel>();
					obj.text = artifact.Rarity.ToString();

					// The artifact name goes to its own label. With an empty format and an empty
					// name, the shared text ends up empty whether the count path or the plain-name
					// path runs.
					sGetFormat = string.Empty;
					name_txt = string.Empty;
					UILabel obj1 = transform.FindChild(m_ArtifactGetText).GetComponent<UILabel>();
					obj1.text = artifact.Name;

					break;
				}
			case AssetData.CATEGORY.CARD:
			case AssetData.CATEGORY.PROFILE_CARD:
				// Reuses the crystal sprite for the card image, resetting its scale and rotation
				// first.
				crystalSprite.cachedGameObject.SetActive(true);
				crystalSprite.transform.localScale = Vector3.one;
				crystalSprite.transform.localRotation = Quaternion.identity;
				crystalSprite.spriteName = "card_icon";
				name_txt = UIManager.LocalizeKey("PROFILE_CARD_TITLE");
				break;

			case AssetData.CATEGORY.GACHA_TICKET:
				crystalSprite.cachedGameObject.SetActive(true);
				crystalSprite.transform.localScale = Vector3.one;
				crystalSprite.transform.localRotation = Quaternion.identity;
				// Swaps the crystal sprite to a shop atlas loaded through Resources.Load. Only ids
				// 101 or 1 and 102 or 2 get a sprite and a name; any other id keeps the sprite's
				// current name and leaves the name empty.
				crystalSprite.atlas = Resources.Load<UIAtlas>("Atlas/ATLAS_Shop2");

				if (IconID == 101 || IconID == 1)
				{
					crystalSprite.spriteName = "Premium_Card";
					name_txt = "「★5以上保証」召喚卡";
				}
				else if (IconID == 102 || IconID == 2)
				{
					crystalSprite.spriteName = "Silver_Card";
					name_txt = "「每日1次免費」召喚卡";
				}
				break;

			case AssetData.CATEGORY.PFUND:
				crystalSprite.cachedGameObject.SetActive(true);
				crystalSprite.transform.localScale = Vector3.one;
				crystalSprite.transform.localRotation = Quaternion.identity;
				// Ids come in pairs that share a sprite and a name: 101 or 104, 102 or 105, and
				// 103 or 106. Any other id leaves the name empty.
				if (IconID == 101 || IconID == 104)
				{
					crystalSprite.spriteName = "TW_mana_card";
					name_txt = "元素魔力卡";
				}
				else if (IconID == 102 || IconID == 105)
				{
					crystalSprite.spriteName = "TW_crystal_card";
					name_txt = "水晶行動卡";
				}
				else if (IconID == 103 || IconID == 106)
				{
					crystalSprite.spriteName = "TW_crystal_soul_card";
					name_txt = "水晶靈魂卡";
				}
				break;

			case AssetData.CATEGORY.WEAPON:
				{
					WeaponMasterCache weapon = Singleton<WeaponManager>.Instance.GetWeaponMaster(IconID);
					transform.FindChild(m_weaponPath).gameObject.SetActive(true);
					AssetManager.SetWeaponTexture(weapon.WpnId, transform.FindChild(m_weaponPath).GetComponent<UITexture>(), true, 1);

					name_txt = weapon.FirstWpnName;
					break;
				}

			case AssetData.CATEGORY.SUMMON_POINT:
				{
					// Gets the name with a count of 1. HideNum forces the SUMMON_POINT_GET format
					// below, even when Num is 1.
					name_txt = AssetData.GetAssetName(AssetCategory, IconID, 1);

					GameObject icon = transform.FindChild(m_itemPath).gameObject;
					UIUtil.SetActive(icon, true);
					if (_widgetSize != null)
					{
						UITexture itemTexture = icon.GetComponent<UITexture>();
						Vector2 size = (Vector2)_widgetSize;
						itemTexture.width = (int)size.x;
						itemTexture.height = (int)size.y;
					}
					if (_locate != null)
					{
						Vector3 locate = (Vector3)_locate;
						icon.transform.localPosition = locate;
					}
					AssetData.SetAssetTexture(transform.FindChild(m_itemPath).GetComponent<UITexture>(), (AssetData.CATEGORY)AssetCategory, IconID, 0);
					sGetFormat = UIManager.LocalizeKey("SUMMON_POINT_GET");
					HideNum = true;
					break;
				}
		}

		// The format is used for counts above 1, or when HideNum is set, unless _useNumTxt is
		// false. For example, Num 3 with the default format prints the name followed by x3. Num 0
		// or 1 prints only the name.
		if (Num > 1 || HideNum)
		{
			if (_useNumTxt)
			{
				if (getText != null)
				{
					getText.text = string.Format(sGetFormat, name_txt, Num);
				}
			}
			else if (getText != null)
			{
				getText.text = name_txt;
			}
		}
		else if (getText != null)
		{
			getText.text = name_txt;
		}

		// The button is offered only outside ScreenBattle. Rewards flagged fromTrade pass on any
		// destination. Rewards flagged fromGachaResult pass only GOTO_TRADE. SetUpButton can still
		// hide the button.
		bool visible = false;
		//現行で流し込まれるものは「交換所」画面に遷移可能のため、交換所から来た報酬のみ、これを出す
		if (UIUtil.GetData<bool>(m_data, "fromTrade", false) == true)
		{
			UIBase ui = UIManager.CurrentScreen();
			if (ui != null && ui.Name != "ScreenBattle")
			{
				SetUpButton(goToKey, gotoValue, IconID);
				visible = true;
			}
		}
		//ガチャ結果の交換所の場合のみ遷移ボタン有効化
		if (UIUtil.GetData<bool>(m_data, "fromGachaResult", false) == true)
		{
			UIBase ui = UIManager.CurrentScreen();
			if (ui != null && ui.Name != "ScreenBattle" && goToKey == WhereToGo.GOTO_TRADE)
			{
				SetUpButton(goToKey, gotoValue, IconID);
				visible = true;
			}
		}
		// Neither flag led to a setup, so the button from any earlier reward is hidden.
		if (!visible)
		{
			UIUtil.SetActive(m_GoToButton, false);
		}
	}


	/// <summary>
	/// Shows a party-set product. Unlike InitDropItem it does not call HideAllItemIcons, and it
	/// always hides the go-to button.
	/// </summary>
	public void InitDropItemPartySet(string _productKey, string _setName, bool _isTrial = false)
	{
		anim.SetTrigger("Restart");
		InitTreasureBoxTexture(ResultItem.PRIZE_CATEGORY.QUEST);

		int valueAttribute = 0;
		// Maps the product key to an attribute number. An unknown key keeps 0, the same as "free".
		switch (_productKey) 
		{
		case "attribute1":
			valueAttribute = 1;	
			break;
		case "attribute2":
			valueAttribute = 2;	
			break;
		case "attribute3":
			valueAttribute = 3;	
			break;
		case "attribute4":
			valueAttribute = 4;	
			break;
		case "attribute5":
			valueAttribute = 5;	
			break;
		case "free":
			valueAttribute = 0;	
			break;
		}

		string sGetFormat = UIManager.LocalizeKey("RESULT_GET_BODY", "{0}x{1}個");
		string name_txt = string.Empty;

		if (!isTreasure) SE_ItemGet();

		GameObject icon = transform.FindChild(m_itemPath).gameObject;
		UIUtil.SetActive(icon, true);

		Texture adjustedTexture = null;
		// For example, "attribute3" with _isTrial false loads "Set_item_3_dx", and with _isTrial
		// true loads "Set_item_3".
		string textureName = "Set_item_" + valueAttribute;
		if (!_isTrial)
		{
			textureName += "_dx";
		}
		adjustedTexture = AssetManager.GachaBg.GetTexture(textureName);
		UIUtil.UITexture_SetTexture(transform.FindChild(m_itemPath).gameObject,adjustedTexture);

		name_txt = _setName;

		if (getText != null)
		{
			getText.text = name_txt;
		}

		UIUtil.SetActive(m_GoToButton, false);
	}

	/// <summary>
	/// Fills the window from a ResultItem. It never plays the get sound and never touches the go-to
	/// button.
	/// </summary>
	public void InitGetItem(ResultItem item)
	{
		//場外対応
		if (item.AssetCategory == AssetData.CATEGORY.MONSTER_SKIN || item.AssetCategory == AssetData.CATEGORY.SKIN_MONSTER || item.AssetCategory == AssetData.CATEGORY.TITLE)
		{
			// These categories are drawn by InitDropItem instead. That path always uses the QUEST
			// box sprites, so item.PrizeCategory is not applied to them.
			InitDropItem((int)item.AssetCategory, item.AssetId, item.Num);
			return;
		}

		anim.SetTrigger("Restart");
		// Here the prize category does pick the plain or Ex box sprites.
		InitTreasureBoxTexture(item.PrizeCategory);
		HideAllItemIcons();

		string sGetFormat = UIManager.LocalizeKey("RESULT_GET_BODY", "{0}x{1}個");
		bool HideNum = false;
		string name_txt = string.Empty;

		switch (item.AssetCategory)
		{
			case AssetData.CATEGORY.STAR_PIECE:
				transform.FindChild(m_crystalPath).gameObject.SetActive(true);
				name_txt = UIManager.LocalizeKey("RESULT_ITEM_CRYSTAL");
				break;

			case AssetData.CATEGORY.MATERIAL:
				MaterialTable.MaterialData material = MasterDataAssets.GetEvolutionMaterialRecord(item.AssetId);
				transform.FindChild(m_materialPath).gameObject.SetActive(true);
				MonsterManager.SetEvolutionMaterialIconTexture(material.MaterialId, transform.FindChild(m_materialPath).GetComponent<UITexture>());

				name_txt = material.Name;
				break;

			case AssetData.CATEGORY.MONSTER:
				monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(item.AssetId);
				transform.FindChild(m_monsterPath).gameObject.SetActive(true);
				LoadMonsterImage(mmd, transform.FindChild(m_monsterPath).GetComponent<UITexture>());
				name_txt = mmd.MonsterName;
				break;


			// MONSTER_CHUNK, MATERIAL_CHUNK and SOUL_CHUNK show no icon and leave the name empty.
			case AssetData.CATEGORY.MONSTER_CHUNK:
				break;
				

			case AssetData.CATEGORY.TREASURE_EVENT:
				transform.FindChild(m_itemPath).gameObject.SetActive(true);
				TreasureEventInfo.SetEventItemTexture(item.AssetId, transform.FindChild(m_itemPath).GetComponent<UITexture>());
				// Fishing rewards carry their own name instead of the generic event-item label.
				if (item.IsFishing)
				{
					name_txt = item.ItemName;
				}
				else
				{
					name_txt = UIManager.LocalizeKey("RESULT_ITEM_EVENT_ITEM");
				}
				break;

			case AssetData.CATEGORY.ITEM:
				transform.FindChild(m_itemPath).gameObject.SetActive(true);
				UserItemData.SetItemTexture(item.AssetId, transform.FindChild(m_itemPath).GetComponent<UITexture>());
				ItemTable.ItemData itemData = MasterDataAssets.GetItemData(item.AssetId);
				name_txt = itemData.Name;
				break;

			case AssetData.CATEGORY.SOUL_BERRY:
				
				Debug.Log("the category is SOUL_BERRY!");
				transform.FindChild(m_seedSpritePath).gameObject.SetActive(true);
				transform.FindChild(m_seedAttributePath).gameObject.SetActive(true);
				UISprite spSeedRarlity2 = transform.FindChild(m_seedSpritePath).GetComponent<UISprite>();
				UISprite spSeedElement2 = transform.FindChild(m_seedAttributePath).GetComponent<UISprite>();
				Transform tfTribe2 = transform.FindChild(m_seedTribePath);
				UILabel lbAddValue2 = transform.FindChild(m_berrySoulPath).GetComponent<UILabel>();
				UITexture textureSeedTribe2 = null;
				if (tfTribe2 != null)
				{
					textureSeedTribe2 = tfTribe2.GetComponent<UITexture>();
				}

				if (spSeedRarlity2 != null && spSeedElement2 != null)
				{
					MonsterSoulBerryTable.MonsterSoulBerryData breedData = MasterDataAssets.GetMonsterBerry(item.AssetId);
					if (lbAddValue2)
					{
						string format = string.Empty;
						//上限のは最大と表示する
						if (breedData.Soul >= masterDataManager.Instance.getSoulLimit() - 1)
						{
							format = UIManager.LocalizeKey("SOULBERRY_MAX_ADD_TEXT", "MAX");
							lbAddValue2.text = format;
						}
						else
						{
							format = UIManager.LocalizeKey("SOULBERRY_ADD_TEXT", "+{0:n0}");
							//合計値を超える場合は関数内で調製可 余裕を持たせて-1で下に
							lbAddValue2.text = string.Format(format, Mathf.Min(breedData.Soul, masterDataManager.Instance.getSoulLimit() - 2));
						}
						lbAddValue2.gameObject.SetActive(true);
					}
					
					MonsterManager.SetBerryImage(breedData.Rank, breedData.Attribute, breedData.Tribe, spSeedRarlity2, spSeedElement2, textureSeedTribe2);

					name_txt = breedData.Name;
				}
				break;

			case AssetData.CATEGORY.MATERIAL_CHUNK:
				break;

			case AssetData.CATEGORY.SOUL_CHUNK:
				break;

			// No icon is shown. The SUMMON_POINT_GET format is filled with an empty name and
			// item.Num, even when the count is 1.
			case AssetData.CATEGORY.SUMMON_POINT:
				sGetFormat = UIManager.LocalizeKey("SUMMON_POINT_GET");
				HideNum = true;
				break;

			case AssetData.CATEGORY.ARTIFACT:
				{
					ArtifactMasterCache artifact = Singleton<ArtifactManager>.Instance.GetArtifactMaster(item.AssetId);
					transform.FindChild(m_Artifact).gameObject.SetActive(true);
					AssetManager.SetArtifactIconTexture(artifact.AfId, transform.FindChild(m_Artifact).GetComponent<UITexture>());

					UILabel obj = transform.FindChild(m_Artifact + "/Rarity/rareNum").GetComponent<UILabel>();
					obj.text = artifact.Rarity.ToString();

					sGetFormat = string.Empty;
					name_txt = string.Empty;
					UILabel obj1 = transform.FindChild(m_ArtifactGetText).GetComponent<UILabel>();
					obj1.text = artifact.Name;

					break;
				}
            case AssetData.CATEGORY.WEAPON:
                {
					WeaponMasterCache weapon = Singleton<WeaponManager>.Instance.GetWeaponMaster(item.AssetId);
                    transform.FindChild(m_weaponPath).gameObject.SetActive(true);
                    AssetManager.SetWeaponTexture(weapon.WpnId, transform.FindChild(m_weaponPath).GetComponent<UITexture>(), true, 1);
                    name_txt = weapon.FirstWpnName;
                    break;
                }
		}

		// Same count rule as InitDropItem, but without the _useNumTxt option.
		if (item.Num > 1 || HideNum)
		{
			if (getText != null)
			{
				getText.text = string.Format(sGetFormat, name_txt, item.Num);
			}
		}
		else if (getText != null)
		{
			getText.text = name_txt;
		}
	}

	/// <summary>
	/// Shows one material icon and clears the text. Other icons are not hidden, so callers must
	/// hide them first if needed.
	/// </summary>
	public void SetMaterialTexture(int materialId)
	{
		MonsterManager.SetEvolutionMaterialIconTexture(materialId, transform.FindChild(m_materialPath).GetComponent<UITexture>());
		transform.FindChild(m_materialPath).gameObject.SetActive(true);
		getText.text = string.Empty;
	}

	/// <summary>
	/// Passes skinId through so skin rewards are drawn with the skin; 0 is used for plain monsters.
	/// </summary>
	private void LoadMonsterImage(monsterMasterData mmd, UITexture texture, int skinId = 0)
	{
		MonsterManager.SetMonsterTextureWithDL(mmd, texture, skinId:skinId);
	}

	/// <summary>
	/// Taps within MINIMUM_WAIT of Initialize are dropped, so an early tap cannot advance the
	/// animation.
	/// </summary>
	public void OnPress()
	{
		if (Time.time - m_startTime < MINIMUM_WAIT)
		{
			return;
		}
		anim.SetTrigger("Press");
	}
	

	/// <summary>
	/// Calls that come too soon after opening are ignored and leave the window open.
	/// OnTapGoToAnywhere calls base.Hide directly and skips this check.
	/// </summary>
	public override void Hide()
	{
		if (Time.time - m_startTime < MINIMUM_WAIT)
		{
			return;
		}

		base.Hide();
	}


	/// <summary>
	/// Decides the destination for an ITEM. An unknown item gives NONE. A positive exchange type
	/// gives GOTO_TRADE, which takes precedence over the item type. Otherwise SEED maps to
	/// GOTO_GACHA, TICKET maps to GOTO_SOUL_GATE, and anything else maps to NONE.
	/// </summary>
	WhereToGo GetWhereToForItem(int _itemId)
	{
		ItemTable.ItemData data = MasterDataAssets.GetItemData(_itemId);
		if (data == null)
		{
			return WhereToGo.NONE;
		}

		int gotoValue = -1;
		if (IsGachaResult)
		{
			gotoValue = masterDataManager.Instance.gachaData.ExchangeData.GetExchangeTypeByItemID(_itemId);
		}
		else
		{
			gotoValue = masterDataManager.Instance.exchangeData.GetExchangeTypeByItemID(_itemId);
		}

		if (gotoValue > 0)
		{
			return WhereToGo.GOTO_TRADE;
		}

		WhereToGo returnKey = WhereToGo.NONE;
		switch ((Consts.ITEM_TYPE)data.Type)
		{
			case Consts.ITEM_TYPE.SEED:
				returnKey = WhereToGo.GOTO_GACHA;
				break;
			case Consts.ITEM_TYPE.TICKET:
				returnKey = WhereToGo.GOTO_SOUL_GATE;
				break;
			default:
				break;
		}

		return returnKey;
	}

	/// <summary>
	/// Stores the destination, picks the localized label and shows or hides the button. ButtonValue
	/// receives _value, which carries the exchange type for GOTO_TRADE.
	/// </summary>
	void SetUpButton(WhereToGo _where, int _value, int _iconId )
	{
		m_WhereToGo = _where;
		string goToString = string.Empty;
		bool visible = true;
		switch(_where)
		{
		case WhereToGo.GOTO_GACHA:
				goToString = UIManager.LocalizeKey("INFO_TO_GACHA_BUTTON_TEXT");
				break;
		case WhereToGo.GOTO_EVOLVE:
			goToString = UIManager.LocalizeKey("TRAINING_MONSTER");
			break;
		case WhereToGo.GOTO_TRADE:
				goToString = UIManager.LocalizeKey("GO_TO_TRADE");
			//交換所内でギフトで引いた物は交換できない
			PopupTrade popupTrade = UIManager.GetWindow("PopupTrade") as PopupTrade;
			// Hidden when the trade popup was itself opened from an item-get.
			if (popupTrade != null && popupTrade.GetFromWhere == PopupTrade.FromWhere.FROM_ITEM_GET)
			{
				visible = false;
			}
			break;
		case WhereToGo.GOTO_SOUL_GATE:
				goToString = UIManager.LocalizeKey("GO_TO_SOUL_GATE");

				UIBase worldUI = UIManager.CurrentScreen();
			bool isWorldMap = false;
			if (worldUI != null && worldUI.Name == "ScreenWorldMap")
			{
				isWorldMap = true;
			}

			// The soul gate button needs the world map screen to be current and a gate object to
			// be found on it.
			if (GetSoulGateObjects() == null || !isWorldMap)
			{
				visible = false;
			}
			break;
		default:
			visible = false;
			break;
		}

		UIUtil.SetActive(m_GoToButton, visible);
		m_GoToButton.GetComponent<UIButton>().ButtonValue = _value;
		m_GoToLabel.text = goToString;
	}

	/// <summary>
	/// Acts on the stored destination and then always closes the window. GOTO_TRADE only adds
	/// "exchangeType" to the return data for the close callback. GOTO_SOUL_GATE finds the gate
	/// again, hides all modals and moves the camera to it, and the gate is touched only once the
	/// camera move has finished.
	/// </summary>
	public void OnTapGoToAnywhere(int _value)
	{
		switch (m_WhereToGo)
		{
			case WhereToGo.GOTO_GACHA:
				UIManager.ChangeScreen("ScreenGachaTop",null,null,false);
				break;
			case WhereToGo.GOTO_EVOLVE:
				UIManager.ChangeScreen("ScreenMonsterManage", null, null, false);
				break;
		case WhereToGo.GOTO_TRADE:
			AddToReturnData("exchangeType", _value);
			break;
		case WhereToGo.GOTO_SOUL_GATE:
			MapObject _obj = GetSoulGateObjects();
			WorldMap _map = WorldMapManager.GetNowWorldMap();
			if (_map != null && _obj != null)
			{
				UIManager.HideAllModals();
				_map.MoveCameraToObject(_obj, _map.DefaultZoomToPercent(), delegate()
				{
					_obj.ForceTouch();
				});
			}	
			break;
		default:
				break;
		}

		base.Hide();
	}

	/// <summary>
	/// Returns the map object for whichever entry the dictionary enumeration yields first, or null
	/// when there is no current map or the dictionary is null or empty.
	/// </summary>
	MapObject GetPosition(Dictionary<int, WorldSeedEventInfo> seedInfo)
	{
		WorldMap _map = WorldMapManager.GetNowWorldMap();
		MapObject _obj = null;
		if (_map != null && seedInfo != null && seedInfo.Count > 0)
		{
			foreach (KeyValuePair<int, WorldSeedEventInfo> _i in seedInfo)
			{
				_obj = _map.GetAdventMapObject(_i.Value.WorldPositionId);
				break;
			}
		}
		return _obj;
	}

	MapObject GetSoulGateObjects()
	{
		MapObject _ret = null;

		// Scheduled seed events are tried first, and the regular seed events are used only when
		// that finds nothing.
		_ret = GetPosition(masterDataManager.Instance.worldQuestData.worldSeedScheduleEventInfo);

		if(_ret == null)_ret = GetPosition(masterDataManager.Instance.worldQuestData.worldSeedEventInfo);

		return _ret;
	}

	/// <summary>
	/// Plays the configured get sound, which is the default treasure-list sound unless Initialize
	/// replaced it.
	/// </summary>
	void SE_ItemGet(){
		GameSoundManager.Instance.playSE(m_soundEffect, false,false,(uint)3);
	}
}
