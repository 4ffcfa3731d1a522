/*
 * Popup describing a dropped monster's pieces. Initialize reads the monster ID and pointer
 * settings from the data, places a pointer triangle and shifts the window toward one side of the
 * given position. It then orders three panels and starts fetching a missing monster image. BuildUI
 * runs one frame later, and again when a download succeeds; it fills the monster panel (rarity
 * stars, attributes, tribe, skill, souls) and a piece widget listing the pieces the user owns. A
 * static flag shared by every instance allows only one image download at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class WindowDropItem : UIWindow
{
    /// <summary>
    /// Values accepted in the "Triangle" entry: 1 puts the pointer on top and moves the window
    /// down, 2 does the reverse. Any other value places no pointer.
    /// </summary>
    public const int TopTriangle = 1;
    public const int DownTriangle = 2;
    /// <summary>
    /// World-unit bounds to which the pointer's x position is clamped.
    /// </summary>
    public const float MaxXWorldPosition = 0.43f;
    public const float MinXWorldPosition = -0.43f;

    [SerializeField]
    private GameObject PiecePanel;
    [SerializeField]
    private GameObject MonsterPanel;

    [SerializeField]
    private UITexture MonsterIcon;

    [SerializeField]
    private UILabel Description;

    [SerializeField]
    private UILabel MonsterName;
    [SerializeField]
    private UISprite Attribute;
    [SerializeField]
    private UISprite SubAttribute;
    [SerializeField]
    private UITexture m_Tribe;
    [SerializeField]
    private List<GameObject> Stars;

    [SerializeField]
    private UILabel SkillName;
    [SerializeField]
    private UILabel SkillDescription;

    [SerializeField]
    private GameObject SoulWrap;
    [SerializeField]
    private GameObject SoulMasterWrap;
    [SerializeField]
    private UILabel SoulLabel;

    [SerializeField]
    private GameObject OtherPanel;
    [SerializeField]
    private UITexture PlateIcon;
    [SerializeField]
    private UITexture PlateMonsterIcon;
    [SerializeField]
    private UILabel PlateDescription;

    [SerializeField]
    private GameObject TreasureLabelObject;

    [SerializeField]
    private GameObject UTriangle;
    [SerializeField]
    private GameObject DTriangle;

    [SerializeField]
    private GameObject UTSpawnPoint;
    [SerializeField]
    private GameObject DTSpawnPoint;
    [SerializeField]
    private UISprite BoundSprite;

    /// <summary>
    /// True once the monster image is known to exist or has downloaded. The icon setters do nothing
    /// until then.
    /// </summary>
    private bool IsLoadable = false;

    private WidgetMonsterPiece WMP;
    private int monsterId;
    private WidgetMonsterPieceR WMPR;
    private int Triangle;
    private float TrianglePos;
    private float WindowPos;

    public void OnMonsterInfo()
    {
        // An ID of zero or below means no monster was given, so no modal opens.
        if (monsterId <= 0) return;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("MonsterId", monsterId);
		// Tells the information modal it was opened from this window.
		data.Add("WindowDropItem",true);
        UIManager.ShowModal("ModalMonsterInformation",data);
    }
    
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        OtherPanel.SetActive(true);
        MonsterPanel.SetActive(true);

        if (data != null)
        {
            if (data.ContainsKey("monsterId"))
            {
                // A missing key sets the ID to 0, which keeps OnMonsterInfo inert; BuildUI checks
                // the key itself.
                monsterId = (int)data["monsterId"];
                LoadIconIfNecessary(monsterId);
            }
            else
            {
                monsterId = 0;
            }

            // Both keys gate this block, but WindowPos is read without its own check, so it must
            // be present too.
            if (data.ContainsKey("Triangle") && data.ContainsKey("TrianglePos") )
            {
                Triangle = (int)data["Triangle"];
                TrianglePos = (float)data["TrianglePos"];
                // For example, 0.6 becomes 0.43 and -1 becomes -0.43.
                TrianglePos = Mathf.Clamp(TrianglePos, MinXWorldPosition, MaxXWorldPosition);
                WindowPos = (float)data["WindowPos"];
            }
        }

        if (Triangle == TopTriangle)
        {
            GameObject U = NGUITools.AddChild(this.gameObject, UTriangle);
            Vector3 Position = new Vector3(TrianglePos, UTSpawnPoint.transform.position.y, 0);
            U.transform.position = Position;

            // Moves the window down by a third of BoundSprite's height, converted to world units
            // by the lossy y scale. Height 300 with scale 0.0025 moves it 0.25. The height is an
            // int, so the division is integer: 301 also gives 100.
            base.transform.position = new Vector3(0, WindowPos - BoundSprite.height / 3 * base.transform.lossyScale.y, 0);
        }
        else if (Triangle == DownTriangle)
        {
            GameObject U = NGUITools.AddChild(this.gameObject, DTriangle);
            Vector3 Position = new Vector3(TrianglePos, DTSpawnPoint.transform.position.y, 0);
            U.transform.position = Position;

            // Same offset, applied upward, for a pointer placed below.
            base.transform.position = new Vector3(0, WindowPos + BoundSprite.height / 3 * base.transform.lossyScale.y, 0);
        }

        // The relative depths put the piece panel above the other panel, and the other panel above
        // the monster panel.
        SetPanelDepthByParent(MonsterPanel.GetComponent<UIPanel>(), 1);
        SetPanelDepthByParent(OtherPanel.GetComponent<UIPanel>(), 2);
        SetPanelDepthByParent(PiecePanel.GetComponent<UIPanel>(), 3);

        StartCoroutine(_BuildUI());
    }

    private IEnumerator _BuildUI()
    {
        // One frame's delay before the first build.
        yield return new WaitForEndOfFrame();
        BuildUI();
    }


    /// <summary>
    /// Static, so it is shared by every instance. While one window's download is pending, another
    /// window with a missing image skips the request and marks itself loadable.
    /// </summary>
    private static bool IsInLoading = false;
    
    private static Action dor;
    private void LoadIconIfNecessary(params int[] MonsterIDs)
    {
        List<int> UnDownloaded = new List<int>();
        foreach (int i in MonsterIDs)
        {
            // IDs are zero-padded to four digits; for example, 12 gives monster_0012.
            string resource_path = "Images/QuestMonster/monster_" + i.ToString("D4");
            if (AssetManager.IsImageExists(resource_path) == false )
            {
                UnDownloaded.Add(i);
            }
        }
        
        if (UnDownloaded.Count > 0 && IsInLoading == false)
        {
            IsInLoading = true;

            // The callbacks are assigned on a shared agent, replacing whatever was set there
            // before. On success this window's UI is rebuilt.
            DataAgent.Instance.CBAgent.SuccessCB = delegate ()
            {
                IsInLoading = false;
                IsLoadable = true;
                BuildUI();
            };

            DataAgent.Instance.CBAgent.FailCB = delegate ()
            {

                // Failure only clears the flag, so IsLoadable stays false and the monster icons
                // are never set.
                IsInLoading = false;
            };

            APIAccessParameter CParam = new APIAccessParameter();
            CParam.m_naMonsterIdsForConsume = UnDownloaded.ToArray();
            APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, DataAgent.Instance.CBAgent, "Success", "Fail", CParam);
        }
        else
        {
            // When nothing needs downloading, or another download is already running, the window
            // counts as loadable right away.
            IsLoadable = true;
        }
    }
    
    private void BuildUI()
    {
        // Unity's overloaded equality makes a destroyed window compare to null, so a late download
        // callback exits here.
        if (this == null) return;
        // Without a monster ID nothing is built, and the other panel stays visible.
        if ( m_data.ContainsKey("monsterId") == true )
        {
            OtherPanel.SetActive(false);
            BuildMonsterPanelByID(monsterId);
            ChangeMonsterPanelMonsterIcon(monsterId);
           
            string Desc = UIManager.LocalizeKey("DROPITEM_SUBDESCRIPTION_PIECE" , "欠片獲得報酬");
            Description.text = Desc;
            int ChunkCount = MasterDataAssets.getMonsterChunkCount(monsterId);

            Dictionary<string, object> _userMonsterdata = new Dictionary<string, object>();
            _userMonsterdata.Add("monsterId", monsterId);

            List<int> SortIDList = new List<int>();
            // Collects sort IDs of the pieces the user holds at least one of; a monster absent
            // from the chunk list yields an empty list.
            if (masterDataManager.Instance.userMonster.monsterChunkDataList.ContainsKey(monsterId))
            {
                List<UserMonsterChunkData> UMCList = masterDataManager.Instance.userMonster.monsterChunkDataList[monsterId];
                foreach (UserMonsterChunkData UMC in UMCList)
                {
                    if (UMC.num > 0)
                    {
                        SortIDList.Add(UMC.sortId);
                    }
                }
            }
            _userMonsterdata.Add("sortIdList", SortIDList);
            // On the second build, after a download, the existing widget is updated instead of a
            // new one being added.
            if (this.WMPR != null)
            {
                this.WMPR.UpdateData(_userMonsterdata);
            }
            else
            {
                if (ChunkCount > 0)
                {
                    // The prefab name carries the piece count: four pieces load
                    // WidgetMonsterPieceR4. A count of zero adds no widget.
                    GameObject MonsterStatusWindow = UIManager.LoadCommonWidget("WidgetMonsterPieceR" + ChunkCount.ToString(), _userMonsterdata).gameObject;
                    NGUITools.AddChildWithoutInstantiate(PiecePanel, MonsterStatusWindow);

                    // Moves the widget and all its children onto the no-blur layer.
                    UIUtil.RecursiveLayerChange(MonsterStatusWindow.transform, UIManager.LayerNoBlur);

                    WMPR = MonsterStatusWindow.GetComponent<WidgetMonsterPieceR>();
                }
            }

            return;
        }
    }

    //モンスターパネルのモンスター情報の入力
    private void BuildMonsterPanelByID(int MonsterID)
    {
        monsterMasterData mstData = masterDataManager.Instance.getMonsterMasterData(MonsterID);

        int Rare = mstData.Rare;

        int Attribute = mstData.Attribute;
        int AttSub = mstData.AttributeSub;

        int Trible = mstData.Tribe;

        string MonsterName = mstData.MonsterName;

        MonsterManager.SetAttributeSprite(Attribute, this.Attribute, AttSub, SubAttribute);

        for (int i = 0; i < Stars.Count; i++)
        {
            // Shows the first Rare stars: Rare 3 lights indices 0 to 2 and hides the rest.
            Stars[i].SetActive((i < Rare));
        }

        MonsterManager.SetTribeTexture(Trible, m_Tribe);

        this.MonsterName.text = MonsterName;
        actionSkillMasterData actionSKillMasterData = masterDataManager.Instance.getActionSkillMasterData(mstData.ActionSkillId);

        SkillName.text = actionSKillMasterData.SkillName;
        SkillDescription.text = actionSKillMasterData.SkillDescription;
 
        int MonsterSouls = 0;
        // Souls come from the user's monster of the same category, or 0 when none is held.
        userMonsterData mstRcvData = masterDataManager.Instance.userMonster.getMonsterByCategory(mstData.MonsterCategoryId);
        if (mstRcvData != null)
        {
            MonsterSouls = mstRcvData.Souls;
        }

        // Above the overlap limit the master marker replaces the count. Otherwise the label shows
        // souls over a fixed 99, formatted from 40 and 99 when 40 are held.
        if (MonsterSouls > masterDataManager.Instance.LIMIT_OVERLAPS)
        {
            UIUtil.SetActive(SoulWrap, false);
            UIUtil.SetActive(SoulMasterWrap, true);
        }
        else
        {
            UIUtil.SetActive(SoulWrap, true);
            UIUtil.SetActive(SoulMasterWrap, false);

            string text = UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), MonsterSouls, 99);
            UIUtil.SetText(SoulLabel, text);	// ソウル
        }
    }


    //モンスターパネルのモンスター画像の切り替え
    private void ChangeMonsterPanelMonsterIcon(int MonsterID)
    {
        // Skipped until the image is available; BuildUI runs again after a download to fill it in.
        if (IsLoadable == true)
        {
            MonsterManager.SetMonsterTexture(MonsterID, MonsterIcon);

        }
    }

    //プレートのモンスター画像の切り替え
    private void ChangePlateIconByMonster(int MonsterID)
    {
        if (IsLoadable == true)
        {
            MonsterManager.SetMonsterTexture(MonsterID, PlateMonsterIcon);
        }
    }
    //プレートのマテリアル画像の切り替え
    private void ChangePlateIconByMaterial(int MaterialID)
    {
        MonsterManager.SetEvolutionMaterialIconTexture(MaterialID, PlateIcon);
    }

    //進化後のモンスターのIDを取る
    private int GetEvolutionMonsterID(int MonsterID)
    {
        int ReturnInt = 0;
        monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(MonsterID);

        // Follows the evolution chain to its end, so A to B to C returns C. A monster with no
        // evolution returns its own ID.
        while (mmd.EvolutionAfterID != 0)
        {
            ReturnInt = mmd.EvolutionAfterID;
            mmd = masterDataManager.Instance.getMonsterMasterData(ReturnInt);
        }
        if (ReturnInt == 0)
        {
            ReturnInt = MonsterID;
        }

        return ReturnInt;
    }

    // マテリアルで迎えたモンスターを拾ってくるための関数
    public int GetEvolutionMonsterIDByMaterialID(int MaterialID)
    {
        int ReturnInt = 0;

        // Returns the evolved form linked to the material's master data, or 0 when none is found.
        monsterMasterData mmd = masterDataManager.Instance.getMaterialMonsterMasterData(MaterialID);
        if (mmd != null)
        {
            ReturnInt = mmd.EvolutionAfterID;
        }

        return ReturnInt;
    }
}
