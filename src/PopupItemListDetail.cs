/*
 * Shows a detail popup for one item and sets its title from whichever kind of data the caller
 * passed in the argument dictionary. Initialize embeds a shared detail widget once. It then either
 * resolves a name from seed, berry, stone, artifact, weapon or rebirth-item entries, or hands a
 * DropItem to InitDropItem, which picks the title by asset category. For some drop prize
 * categories InitDropItem asks the server for prize information. The answer arrives through
 * CBSuccess, which is called by name and fills monster icons or a text description using the
 * DungeonID chosen in Initialize. The exchange button either jumps to the artifact gacha or opens
 * a trade popup, depending on IsShowArtifactBtn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



/// <summary>
/// 詳細情報
/// </summary>
public class PopupItemListDetail : UIWindow
{

    // ▼ 引数用キー
    public static string KEY_REBIRTH_ITEM = "rebirthItemKvp";
    /// <summary>
    /// When no DropItem is passed, the presence of this key selects the artifact branch. Its value
    /// also gates the artifact button: IsShowArtifactBtn treats a missing value or 0 as "no
    /// artifact".
    /// </summary>
    public static string KEY_ARTIFACT_ID = "artifactId";
    public static string KEY_WEAPON_ID = "weaponId";
    /// <summary>
    /// Read as a bool in Initialize with a default of false. Without it the artifact button never
    /// appears.
    /// </summary>
    public static string KEY_CONFIRM = "confirm";
    #region フィールド

    /// <summary>
    /// Set from the "DropItem" argument inside the condition in Initialize. It is null when the
    /// caller passed seed, berry, stone, artifact, weapon or rebirth data instead. InitDropItem,
    /// RequestPrizeData and CBSuccess all read it.
    /// </summary>
    private DropItem DataSource;

    #endregion

    #region シリアライズフィールド

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private GameObject m_widgetItemListDetail;

    [SerializeField]
    private GameObject m_specialDescription;

    [SerializeField]
    private GameObject m_monsterIconHolder;

    /// <summary>
    /// One parent transform per icon slot. CBSuccess places the monster at list index i only when i
    /// is below this length, so a list longer than the locators shows just the first slots.
    /// </summary>
    [SerializeField]
    private Transform[] m_monsterIconLocators;

    [SerializeField]
    private UILabel m_monsterMessage;

    /// <summary>
    /// Made visible in three cases: for an artifact when IsShowArtifactBtn is true, for a monster
    /// skin that some monster can equip, and whenever "ToExchangeId" is in the arguments. The last
    /// check runs at the end of Initialize and can switch the button on after the artifact branch
    /// hid it.
    /// </summary>
    [SerializeField]
    private UIWidget m_widgetExchangeButton;

    /// <summary>
    /// Activated only in the weapon branch of Initialize.
    /// </summary>
    [SerializeField]
    private GameObject m_oneCloseButton;

    //---トレードボタン系列--
    [SerializeField]
    private UILabel m_labelConfirmBtn;

    /// <summary>
    /// For monster skins its onClick is replaced with a handler that opens the target monster's
    /// information.
    /// </summary>
    [SerializeField]
    private UIButton m_confirmBtn;
    #endregion

    #region プライベートフィールド

    /// <summary>
    /// Monster IDs for the prize list, filled by CBSuccess. Entries of 0 or below are skipped when
    /// drawing. Icon slot i and ShowMonsterInformation(i) both refer to the same index in this
    /// array.
    /// </summary>
    private int[] m_monsterList;

    // ワイルドダンジョン
    GameObject WILD;

    // ダンジョンID情報
    private int DungeonID;

    /// <summary>
    /// Copied from the KEY_CONFIRM argument and reset on every Initialize.
    /// </summary>
    private bool m_isShowConfirm = false;

    // ▼ 神器ボタン表示フラグ
    private bool IsShowArtifactBtn
    {
        // Returns true only when all three checks pass in this order: the artifact ID is nonzero,
        // the confirm flag is set, and ArtifactManager reports ALLOW. The gacha check runs only
        // after the first two pass. The value is computed fresh on every read, so OnTap_Exchange
        // sees the current gacha state rather than the state at open time.
        get
        {
            // ▼ 引数がない
            if (UIUtil.GetData<int>(m_data, KEY_ARTIFACT_ID, 0) == 0)
            {
                return false;
            }
            // ▼ 確認表示させないように指定されている
            if (!m_isShowConfirm)
            {
                return false;
            }
            // ▼ 神器ガチャ表示
            ArtifactManager.GACHABLE gachabel =  Singleton<ArtifactManager>.Instance.CheckGachable();
            if(gachabel != ArtifactManager.GACHABLE.ALLOW){
                return false;
            }
            return true;
        }
    }
    #endregion

    #region メソッド

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name='data'>
    /// Data.
    /// </param>
    /// <param name='cb'>
    /// 戻り値用コールバック.
    /// </param>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // Both prize display areas start hidden. CBSuccess later reveals whichever one fits the
        // returned list.
        UIUtil.SetActive(m_specialDescription, false);
        UIUtil.SetActive(m_monsterIconHolder, false);

        //確認ボタン表示
        m_isShowConfirm = UIUtil.GetData<bool>(data, KEY_CONFIRM, false);
        // An explicit "DungeonID" argument overrides the current quest dungeon. It is cast with
        // (int), so the value must be a boxed int.
        if (data.ContainsKey("DungeonID"))
            DungeonID = (int)data["DungeonID"];
        else
            DungeonID = QuestManager.Instance.DungeonID;
        // The shared widget is loaded and parented only once per instance. A second Initialize on
        // the same window reuses it instead of adding another child.
        if (WILD == null)
        {
            WILD = UIManager.LoadCommonWidget("WidgetItemListDetail", data).gameObject;
            NGUITools.AddChildWithoutInstantiate(m_widgetItemListDetail, WILD.gameObject);
        }

        // DataSource is assigned inside this condition. The typed branches below run only when
        // there is no DropItem, and the first matching key wins. For example, data holding both
        // "userSeedData" and KEY_ARTIFACT_ID is titled as a seed.
        if ((DataSource = UIUtil.GetData<DropItem>(data, "DropItem", null)) == null)
        {

            if ((data.ContainsKey("userSeedData") == true) || (data.ContainsKey("SeedMaster") == true)) 
            {
                MonsterSoulPieceTable.MonsterSoulPieceData MonsterSeed;

                // The user record is preferred when its key exists with a non-null value. A
                // "userSeedData" key holding null falls back to the "SeedMaster" entry.
                if ((data.ContainsKey("userSeedData") == true) && (data["userSeedData"] != null))
                {
                    userSeedData userSeed = (userSeedData)data["userSeedData"];
                    MonsterSeed = MasterDataAssets.GetMonsterSeed(userSeed.SeedID);               
                } else {
                    MonsterSeed = data["SeedMaster"] as MonsterSoulPieceTable.MonsterSoulPieceData;
                }
                m_titleLabel.text = MonsterSeed.Name;
            } 
            else if ((data.ContainsKey("userBerryData") == true) || (data.ContainsKey("BerryMaster") == true))
            {
                MonsterSoulBerryTable.MonsterSoulBerryData MonsterBerry;

                // Same preference as for seeds: a non-null user berry is looked up by BerryID,
                // otherwise the "BerryMaster" entry is used.
                if ((data.ContainsKey("userBerryData") == true) && (data["userBerryData"] != null))
                {
                    userBerryData userBerry = (userBerryData)data["userBerryData"];
                    MonsterBerry = MasterDataAssets.GetMonsterBerry(userBerry.BerryID);               
                } else {
                    MonsterBerry = data["BerryMaster"] as MonsterSoulBerryTable.MonsterSoulBerryData;
                }
                m_titleLabel.text = MonsterBerry.Name;
            }
            else if ((data.ContainsKey("userStoneData") == true) || (data.ContainsKey("StoneMaster") == true))
            {
                MonsterEvolutionPieceTable.MonsterEvolutionPieceData StoneData;

                // Same preference again: a non-null user stone is looked up by StoneID, otherwise
                // the "StoneMaster" entry is used.
                if ((data.ContainsKey("userStoneData") == true) && (data["userStoneData"] != null))
                {
                    userStoneData userStone = (userStoneData)data["userStoneData"];
                    StoneData = MasterDataAssets.GetMonsterStone(userStone.StoneID);
                }
                else
                {
                    StoneData = data["StoneMaster"] as MonsterEvolutionPieceTable.MonsterEvolutionPieceData;
                }
                m_titleLabel.text = StoneData.Name;
            }
            // ▼ 神器
            else if (data.ContainsKey(KEY_ARTIFACT_ID))
            {
                // A missing value reads as 0, and that same 0 makes IsShowArtifactBtn false.
                int artifactId = UIUtil.GetData<int>(data, KEY_ARTIFACT_ID, 0);
                ArtifactMasterCache artifactMaster =  Singleton<ArtifactManager>.Instance.GetArtifactMaster(artifactId);
                m_titleLabel.text = artifactMaster.Name;

                // Button visibility follows IsShowArtifactBtn. When shown, the label switches to
                // the gacha text so the button matches what OnTap_Exchange will do.
                if(m_widgetExchangeButton != null){
                    m_widgetExchangeButton.gameObject.SetActive(IsShowArtifactBtn);
                    if (IsShowArtifactBtn){
                        UIUtil.SetText(m_labelConfirmBtn, UIManager.LocalizeKey("INFO_TO_GACHA_BUTTON_TEXT", string.Empty));
                    }
                }
            }
            else if (data.ContainsKey(KEY_WEAPON_ID))
            {
                // For weapons the single close button is shown. The "weaponSoul" value, defaulting
                // to 0, selects which growth master entry supplies the name.
                m_oneCloseButton.SetActive(true);
                int weaponId = UIUtil.GetData<int>(data, KEY_WEAPON_ID, 0);
                int soulLevel = UIUtil.GetData<int>(data,"weaponSoul",0);
                WeaponGrowthMasterCache weaponMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster(weaponId, soulLevel);
                m_titleLabel.text = weaponMaster.WpnName;
            }
            else if (data.ContainsKey(KEY_REBIRTH_ITEM))
            {
                // Only the pair's Key is read here, as the item ID for the name lookup.
                KeyValuePair<int, int> kvp = UIUtil.GetData<KeyValuePair<int, int>>(data, KEY_REBIRTH_ITEM);
                ItemTable.ItemData itemData = MasterDataAssets.GetItemData(kvp.Key);
                m_titleLabel.text = itemData.Name;
            }

        } else {
            //ドロップアイテム.
            InitDropItem();
        }

        // ▼ 交換ショップへ誘導するボタン
        if(data.ContainsKey("ToExchangeId"))
            m_widgetExchangeButton.gameObject.SetActive(true);
    }

    // ドロップアイテム初期化.
    private void InitDropItem()
    {
        // Guard for calls made when the popup was opened without a DropItem.
        if (DataSource == null)
        {
            return;
        }

        // Each category reads its title from a different source. Categories not listed, and the
        // default case, leave the label text unchanged.
        switch (DataSource.AssetCategory)
        {
            case AssetData.CATEGORY.TREASURE_EVENT:
                {
                    m_titleLabel.text = DataSource.Info;
                }
                break;
            case AssetData.CATEGORY.MATERIAL:
                {
                    // レアリティ表示取得用.
                    string materialName = DataAgent.Instance.GetMaterialName(DataSource.IconID);
                    // The name comes from DataAgent using IconID as the material ID.
                    m_titleLabel.text = materialName;
                }
                break;
            case AssetData.CATEGORY.MONSTER_CHUNK:
                {
                    // Monster chunks get one fixed localized title instead of a per-item name.
                    m_titleLabel.text = UIManager.LocalizeKey("MONSTER_PIECE_INFO_TITLE");
                }
                break;
            case AssetData.CATEGORY.MATERIAL_CHUNK:
                {
                    m_titleLabel.text = DataSource.MaterialStone.Name;
                }
                break;
            case AssetData.CATEGORY.SOUL_CHUNK:
                {
                    m_titleLabel.text = DataSource.SoulSeed.Name;
                }
                break;
            case AssetData.CATEGORY.SOUL_BERRY:
                {
                    m_titleLabel.text = DataSource.SoulBerry.Name;
                }
                break;
            case AssetData.CATEGORY.MONSTER:
                {
                    // IconID doubles as the monster master ID here.
                    monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(DataSource.IconID);
                    m_titleLabel.text = monsterData.MonsterName;
                }
                break;
			// 星の欠片
			case AssetData.CATEGORY.STAR_PIECE:
                {
                    m_titleLabel.text = UIManager.LocalizeKey("RESULT_ITEM_CRYSTAL");
                }
				break;
			// マナ
			case AssetData.CATEGORY.GAME_MONEY:
                {
                    m_titleLabel.text = UIManager.LocalizeKey("GACHA_MANA");
                }
				break;
            case AssetData.CATEGORY.ITEM:
                {
                    // The ITEM category is passed as its int value together with IconID.
                    m_titleLabel.text = AssetData.GetAssetName((int)AssetData.CATEGORY.ITEM, DataSource.IconID);
                }
                break;
            case AssetData.CATEGORY.TITLE:
                {
                    TitleTable.TitleData titleData = MasterDataAssets.GetTitleById(DataSource.IconID);
                    m_titleLabel.text = titleData.Name;
                }
                break;
            case AssetData.CATEGORY.ARTIFACT: // 神器
                {
                    ArtifactMasterCache artifactData = Singleton<ArtifactManager>.Instance.GetArtifactMaster(DataSource.IconID);
                    m_titleLabel.text = artifactData.Name;
                }
                break;
            case AssetData.CATEGORY.WEAPON:// 武器
                {
                    WeaponMasterCache weaponMaster = Singleton<WeaponManager>.Instance.GetWeaponMaster(DataSource.IconID);
                    m_titleLabel.text = weaponMaster.FirstWpnName;
                }
                break;

            case AssetData.CATEGORY.TREASURE_CHEST://宝箱
                {
                    // The localization key is built by appending IconID. For example, IconID 3
                    // looks up "TREASURE_CHEST_NAME_3".
                    m_titleLabel.text = UIManager.LocalizeKey("TREASURE_CHEST_NAME_"+DataSource.IconID);
                }
                break;
            case AssetData.CATEGORY.MONSTER_SKIN:// モンスタースキン
                {
                    MonsterSkinData skinData = MonsterSkinData.GetSkinData(DataSource.IconID);                    
                    m_titleLabel.text = skinData.SkinName;

                    // The exchange button is reused as a jump to the monster only when some
                    // monster can equip this skin.
                    if(skinData.HasMonsterCanEquip)
                    {
                        UIUtil.SetActive(m_widgetExchangeButton, true);
                        UIUtil.SetText(m_labelConfirmBtn, UIManager.LocalizeKey("TO_SKIN_MONSTER","対象モンスターへ"));
                        if(m_confirmBtn)
                        {
                            // The target monster is looked up once now and captured by the
                            // handler. onClick is cleared first so repeated initialization does
                            // not stack handlers.
                            userMonsterData targetMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(skinData.MonsterCategoryId);
                            m_confirmBtn.onClick.Clear();
                            m_confirmBtn.onClick.Add(new EventDelegate(() =>
                            { 
                                Dictionary<string, object> json = new Dictionary<string, object>();
                                json.Add("monster:userMonsterData", targetMonster);
                                // Opens the monster information modal with an empty close
                                // callback.
                                json.Add("MonsterPartySelect", true);  /*外部から*/
                                UIManager.ShowModal("ModalMonsterInformation", json, dict => { }, false);
                            }));
                        }
                    }
                }
                break;
            // 召喚ポイント
            case AssetData.CATEGORY.SUMMON_POINT:
                {
                    m_titleLabel.text = UIManager.LocalizeKey("SUMMON_POINT_NAME");
                }
                break;
            default:
                break;
        }

        // 　▼排出図鑑（モンスター）
        if (DataSource.prizeCategory == QuestDropItemTable.DropItemTable.CATEGORY.MONSTER || DataSource.prizeCategory == QuestDropItemTable.DropItemTable.CATEGORY.MONSTER_ALL)
        {
            // This runs after the switch, so the request depends on the prize category, not the
            // asset category. MONSTER and MONSTER_ALL prizes fetch their monster list.
            RequestPrizeData();
        }

        // ▼ ゲージ
        if (DataSource.prizeCategory == QuestDropItemTable.DropItemTable.CATEGORY.ITEM && DataSource.prizeId == 12)
        {
            // Also requested for an ITEM prize whose prizeId is 12. The categories differ from the
            // previous check, so at most one request is sent.
            RequestPrizeData();
        }
    }

    /// <summary>
    /// モンスター詳細画面を開く
    /// </summary>
    public void OpenMonsterInformation()
    {
        if (WILD != null)
        {
            WILD.transform.GetComponent<WidgetItemListDetail>().OpenBaseMonsterInformation();
        }
    }

    /// <summary>
    /// 抽出一覧の取得
    /// </summary>
    public void RequestPrizeData()
    {
        // Nothing is sent when DungeonID is 0 or below or when there is no DropItem. In that case
        // neither prize area is ever shown.
        if (DungeonID > 0 && DataSource != null)
        {
            APIAccessParameter param = new APIAccessParameter();
            param.m_prizeId       = DataSource.prizeId;
            param.m_prizeCategory = DataSource.prizeCategory;
            param.m_stageId       = DungeonID;
            // The callbacks are passed by name, so CBSuccess and CBFailed must stay public with
            // these exact names.
            APIAgent.Instance.Access(APIAccessId.ID.WORLD_DROP_ITEM_PRIZE_INFO, this, "CBSuccess", "CBFailed", param, false);

        }
    }

    /// <summary>
    /// 成功
    /// </summary>
    public void CBSuccess()
    {
        // The list is read back from QuestManager rather than from callback arguments. It relies
        // on DataSource and DungeonID holding the same values as when the request was sent.
        m_monsterList = QuestManager.Instance.getPrizeMonsterList(DataSource.prizeId, DataSource.prizeCategory, DungeonID);
        // A non-empty list shows monster icons. A null or empty list shows the text description
        // instead.
        if ( m_monsterList != null && m_monsterList.Length > 0 ) {
            // モンスター表示
            if ( m_monsterIconHolder != null ) 
            {
                m_monsterIconHolder.SetActive(true);

                for ( int i = 0; i < m_monsterList.Length; i++ ) 
                {
                    int monsterId = m_monsterList[i];
                    // IDs of 0 or below are skipped, but the index still advances, so each slot
                    // stays aligned with its list index. For example, the list {0, 57} leaves slot
                    // 0 empty and puts 57 in slot 1.
                    if ( monsterId > 0 && i < m_monsterIconLocators.Length ) 
                    {
                        // Each icon is created as a child of its locator.
                        MonsterIconLight icon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_monsterIconLocators[i]);
                        icon.SetMonster(monsterId);
                    }
                }

                // メッセージ表示
                if ( m_monsterMessage != null ) 
                {
                    m_monsterMessage.text = QuestManager.Instance.getPrizeGetString(DataSource.prizeId, DataSource.prizeCategory, DungeonID);
                }
            }
        } else {
            // その他表示
            string desc = QuestManager.Instance.getPrizeGetString(DataSource.prizeId, DataSource.prizeCategory, DungeonID);
            
            if ( m_specialDescription != null ) 
            {
                // The description label is found by the child name "ItemDescription" under the
                // special description object.
                m_specialDescription.transform.FindChild("ItemDescription").transform.GetComponent<UILabel>().text = desc;
                m_specialDescription.SetActive(true);

                // "subItemTitle" is optional. When it exists, it is shown only for monster prize
                // categories.
                Transform itemTitle = m_specialDescription.transform.FindChild("subItemTitle");
                if (itemTitle != null)
                {
                    if (DataSource.prizeCategory == QuestDropItemTable.DropItemTable.CATEGORY.MONSTER || DataSource.prizeCategory == QuestDropItemTable.DropItemTable.CATEGORY.MONSTER_ALL)
                    {
                        itemTitle.gameObject.SetActive(true);
                    } else {
                        itemTitle.gameObject.SetActive(false);
                    }
                }

            }
        }
    }

    /// <summary>
    /// 失敗
    /// </summary>
    public void CBFailed()
    {
    }

    /// <summary>
    /// モンスター情報表示
    /// </summary>
    public void ShowMonsterInformation(int index)
    {
        // Opens a monster only when the list has loaded, the index is below its length, and the
        // stored ID is positive. The index matches the icon slot numbering used in CBSuccess.
        if (m_monsterList != null && index < m_monsterList.Length && m_monsterList[index] > 0)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json.Add("MonsterId", m_monsterList[index]);
            json.Add("GachaTop", true);
            UIManager.ShowModal("ModalMonsterInformation", json, null, false);
        }
    }

    /// <summary>
    /// 交換ボタン押下
    /// </summary>
    public void OnTap_Exchange()
    {
        // IsShowArtifactBtn is checked again at tap time. The else path needs "ToExchangeId" in
        // m_data as a boxed int and passes it to the trade popup as "Type".
        if (IsShowArtifactBtn)
        {
            // 神器ガチャに飛ばす
            UIManager.ChangeScreenScreenGachaTop(GachaHeader.HEADER_TYPE.ARTIFACT);
        }
        else
        {
            Dictionary<string, object> jsonData = new Dictionary<string, object>();
            int toExchangeId = (int)m_data["ToExchangeId"];
            jsonData.Add("Type", toExchangeId);

            UIManager.ShowModal("PopupTrade", jsonData, (Dictionary<string, object> x) =>
            {
                // Closing the trade popup also hides this detail popup.
                this.Hide();
            });
        }
    }
    #endregion

    #region シリアライズメソッド

    public void OnTap_Close()
    {
        // Bound to the close button. It only hides the window.
        Hide();
    }

    #endregion

}
