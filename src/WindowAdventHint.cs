/*
 * Drives a stage hint window that shows boss, party, board and gimmick advice for one stage.
 * Initialize resets the visuals, reads the stage id, monster id and flags from the data
 * dictionary, resolves which boss monster to show, and requests the stage hint through APIAgent
 * with InfoSuccess and InfoError named as callbacks. The WaitForAPI coroutine polls apisuccess at
 * each frame end and then runs setAdviceData once, which fills every section from
 * masterDataManager.Instance.adventhintdata. The action buttons stay disabled until that data
 * arrives. currentTab and m_partyData tie setPartyTab, SwitchPartyTab and onClickMonsterIcon
 * together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using System.Linq;

public class WindowAdventHint : UIAdventHint
{
    /// <summary>
    /// Local Y of the game board: setAdviceData uses -245 when no gimmick row is shown and -215
    /// when the gimmick row is visible.
    /// </summary>
    private const int GAMEBOARD_POSY_DEFAULT = -245;
	private const int GAMEBOARD_POSY_GIMMICK = -215;

    [SerializeField]
    private UITexture monsterImage;

    [SerializeField]
    private UILabel descri;

    [SerializeField]
    private UISprite[] AttributeIcons;

    [SerializeField]
    private UISprite[] SubAttributeIcons;

    [SerializeField]
    private GameObject[] partyIconList;

    [SerializeField]
    private UITexture[] partyMonsterIconList;

    [SerializeField]
    private UISprite[] partyMonsterFrameList;

    [SerializeField]
    private UISprite[] partyMonsterAwakenList;

    [SerializeField]
    private UILabel[] partyMonsterLevelList;

    [SerializeField]
    private UILabel[] SoulsLabel;

    [SerializeField]
    private UISprite[] SoulsSprite;

    [SerializeField]
    private GameObject[] SoulContainers;

    [SerializeField]
    private GameObject m_tabSoloMulti;

    [SerializeField]
    private GameObject[] m_soloButtons;

    [SerializeField]
    private GameObject[] m_multiButtons;

    [SerializeField]
    private UILabel[] soloButtonText;

    [SerializeField]
    private UILabel[] multiTabText;

    [SerializeField]
    private GameObject partyBlankText;

    [SerializeField]
    private GameObject wikiButton;

    [SerializeField]
    private GameObject[] partyMonsterRibbon;

    [SerializeField]
    private GameObject m_rockTemplate;

    [SerializeField]
    private GameObject[] m_bossAbilityBtnObject;

    [SerializeField]
    private UITexture[] m_bossAbilityIcons;

    [SerializeField]
    private UILabel[] m_bossAbilityNames;

    [SerializeField]
    private GameObject m_bossNoAbilityObject;

    [SerializeField]
    private GameObject m_monsterManageBtn;

    [SerializeField]
    private GameObject m_gachaBtn;
    
    [SerializeField]
    private GameObject m_LobiMoveBtn;

    [SerializeField]
    private GameObject m_GameBoard;

    [SerializeField]
    private GameObject m_GimmickObj;
    
    [SerializeField]
	private UILabel m_GimmickName;

	[SerializeField]
	private UITexture m_GimmickIcon;

    [SerializeField]
	private UILabel m_titleLabel;

    [SerializeField]
    [Header("For Box Hint")]
	private GameObject m_boxHint2;

    [SerializeField]
    private GameObject m_boxHint3;

    [SerializeField]
    [Header("For Avility Card")]
	private GameObject[] m_avilityCard;

	[SerializeField]
	private UITexture[] m_avilityCardTexture;

    [SerializeField]
	private UILabel[] m_avilityCardLabel;

	[SerializeField]
	private GameObject m_avilityCardInfo;

    [SerializeField]
    [Header("For Break Battle")]
	private GameObject m_breakObj;

    [SerializeField]
	private UITexture m_breakSkillPattern;    

    private enum HINTICONLIST
    {
        NONE = 0,
        POISON = 2,
        PALATYZE,
        CONF,
        ATTACK = 10,
        GUARD,
        HEAL,
        SILENT = 17
    }

    private enum STAGE_MULTI_TYPE
    {
        NONE = 0,
        SINGLE_ONLY = 1,
        MULTI_ONLY,
    }

    private enum TabId
    {
        SINGLE = 0,
        MULTI = 1,
    }

    private int m_stageid = 0;
    private int m_monsterId = 0;
    /// <summary>
    /// Starts at NONE (0) and is overwritten from the stage master's MultiplayType in Initialize
    /// before the hint request is sent.
    /// </summary>
    private int m_stageMultiType = (int)STAGE_MULTI_TYPE.NONE;
    private int m_Attribute = -1;
    /// <summary>
    /// Set only by InfoSuccess; WaitForAPI waits on it and SwitchPartyTab refuses to switch tabs
    /// while it is false.
    /// </summary>
    private bool apisuccess = false;
	/// <summary>
	/// True from the moment the hint request is sent until InfoSuccess or InfoError clears it;
	/// IsLocked exposes it.
	/// </summary>
	private bool m_isLock = false;
	private WorldEventDifficultyInfo m_difficultyStageInfo;
    private WindowAbilityHint m_abilityHintWindow;
    
    /// <summary>
    /// Which party list is on screen; setPartyTab sets it once data arrives and SwitchPartyTab
    /// compares against it to skip a redundant switch.
    /// </summary>
    private TabId currentTab = TabId.MULTI;

    /// <summary>
    /// The party list currently drawn; onClickMonsterIcon indexes it by slot, so it must match what
    /// SetPartyList last displayed.
    /// </summary>
    private List<AdventHintPartyData> m_partyData;

    private bool m_isMulti = false;
    private bool m_isGuest = false;
    
    #region Artifact
    private bool IsArtifactActive
    {
        // Queried fresh on each read, so Initialize and SetAdviceAvilityCard can get different
        // answers if the gacha state changes while waiting for the API.
        get
        {
            var gachable = ArtifactManager.Instance.CheckGachable();
            if(gachable == ArtifactManager.GACHABLE.ALLOW)
                return true;
            return false;
        }
    }
    #endregion
    
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        // initclear runs before any data is read so stale icons, labels and party slots from a
        // previous use of the window are hidden first.
        base.Initialize(data, cb);
        initclear();
		m_isLock = false ;
        apisuccess = false ;
        currentTab = TabId.SINGLE;
        if (data.ContainsKey("stageId"))
        {
            // The value must be a boxed int; an unboxing cast from any other boxed type, such as
            // long, throws InvalidCastException.
            m_stageid = (int)data["stageId"] ;
        }
        else
        {
            m_stageid = 0 ;
        }

        m_monsterId = data.ContainsKey("MonsterID") ? (int)data["MonsterID"] : 0 ;

		if (data.ContainsKey("WorldEventDifficultyInfo"))
		{
			m_difficultyStageInfo = (WorldEventDifficultyInfo)data["WorldEventDifficultyInfo"];
		}
        else
        {
            m_difficultyStageInfo = null;
        }

        // Both flags default to false when absent and are only consumed by OnTapDropInfo.
        m_isMulti = UIUtil.GetData<bool>(data, "IsMulti", false);
        m_isGuest = UIUtil.GetData<bool>(data, "IsGuest", false);

        bool needTitle = UIUtil.GetData<bool>(data, "NeedTitle", false);
        if(needTitle)
        {
            m_titleLabel.text = UIManager.LocalizeKey("ADVENT_HINT_INFO");
            m_titleLabel.gameObject.SetActive(true);
        }
        else
        {
            m_titleLabel.gameObject.SetActive(false);
        }

        // Controls visibility only; whether the button is enabled is decided separately by
        // SetupActiveButtons from viewFlags bit 8.
        m_LobiMoveBtn.SetActive(masterDataManager.Instance.lobiUseFlg);

        // Monster id resolution: an explicit MonsterID wins; otherwise the difficulty info's
        // MonsterId is used, or, without difficulty info, the stage's bossMonsterID. Example: no
        // MonsterID, no difficulty info, stage boss 512 gives m_monsterId 512.
        if (m_difficultyStageInfo != null)
        {
            if (m_monsterId == 0)
            {
                m_monsterId = m_difficultyStageInfo.MonsterId;
            }
        }
        else
        {
            WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData(m_stageid);
            
            if (m_monsterId == 0 && stageData != null)
            {
                m_monsterId = stageData.bossMonsterID;
            }
        }

        // m_Attribute is only set when a monster was resolved; otherwise it keeps its earlier
        // value, -1 on a fresh instance, and that value is what ShowBossAbility passes as
        // AttributeId.
        if (m_monsterId > 0)
        {
            m_Attribute = MasterDataAssets.GetMonsterRecord(m_monsterId).Attribute;
        }
        
        selectWikiButton() ;
        // Boss ability buttons stay hidden until setBossAbilities decides which slots have data.
        for (int i = 0 ; i < m_bossAbilityBtnObject.Length ; i++)
        {
            m_bossAbilityBtnObject[i].SetActive(false) ;
        }

        // Board and gimmick row stay hidden until setAdviceData positions and shows them.
        UIUtil.SetActive( m_GameBoard, false );
		UIUtil.SetActive( m_GimmickObj, false );

		// With no stage there is nothing to request: the window hides before m_isLock is set and
		// before WaitForAPI is started.
		if ( m_stageid == 0 )
		{
			Hide() ;
			return ;
		}

		WorldStageMasterData wsmd = masterDataManager.Instance.getWorldStageMasterData(m_stageid) ;
		if (wsmd == null)
		{
			Hide();
			return;
		}

		// Locked before the request goes out; the lock is released in InfoSuccess or InfoError.
		m_isLock = true ;
        m_stageMultiType = wsmd.MultiplayType ;

		APIAccessParameter accessParameter = new APIAccessParameter() ;
		accessParameter.m_nWorldDeckNoForHint = m_stageid ;
		// The callbacks are passed as method name strings, so they must stay in step with the
		// InfoSuccess and InfoError method names.
		APIAgent.Instance.Access( APIAccessId.ID.WORLD_GET_STAGE_HINT, this, "InfoSuccess", "InfoError", accessParameter , false ) ;

        // Without artifacts, box hint 3 is moved into box hint 2's slot and box hint 2 is hidden;
        // with artifacts, every card and the info object are hidden until SetAdviceAvilityCard
        // fills them.
        if(!IsArtifactActive)
        {
            SetBoxHintPosition();
        }
        else
        {
            for(int i = 0; i < m_avilityCard.Length; i++)
            {
                UIUtil.SetActive(m_avilityCard[i], false);
            }
            UIUtil.SetActive(m_avilityCardInfo, false);
        }

        UIUtil.SetActive(m_breakObj, false);

        // Disables all four action buttons while waiting; setAdviceData calls this again with
        // false to enable them per viewFlags.
        SetupActiveButtons(true);

        StartCoroutine(WaitForAPI());
    }

    /// <summary>
    /// Does nothing unless both boxes exist; it copies box hint 2's local Y onto box hint 3 and
    /// then hides box hint 2.
    /// </summary>
    private void SetBoxHintPosition()
    {
        if( m_boxHint2 != null && m_boxHint3 != null ) {
			Util.SetLocalY( m_boxHint3.transform, m_boxHint2.transform.localPosition.y );
			UIUtil.SetActive(m_boxHint2, false);
		}
    }

    /// <summary>
    /// viewFlags bits: 1 enables monster manage, 2 gacha, 4 wiki, 8 m_LobiMoveBtn, and bit 16 is
    /// read by SetPartyList. Example: viewFlags 5 enables monster manage and wiki and disables the
    /// other two; forceAllOff disables all four regardless.
    /// </summary>
    private void SetupActiveButtons(bool forceAllOff)
    {
        UIUtil.SetDisableButtonWithLabel(m_monsterManageBtn, forceAllOff || (masterDataManager.Instance.adventhintdata.viewFlags & 1) == 0);
		UIUtil.SetDisableButtonWithLabel(m_gachaBtn, forceAllOff || (masterDataManager.Instance.adventhintdata.viewFlags & 2) == 0);
		UIUtil.SetDisableButtonWithLabel(wikiButton, forceAllOff || (masterDataManager.Instance.adventhintdata.viewFlags & 4) == 0);
        UIUtil.SetDisableButtonWithLabel(m_LobiMoveBtn, forceAllOff || (masterDataManager.Instance.adventhintdata.viewFlags & 8) == 0);
    }

#region Api

	public bool IsLocked()
	{
		return m_isLock ;
	}

    /// <summary>
    /// Invoked by APIAgent on a successful hint request; WaitForAPI notices the flag at its next
    /// frame-end check.
    /// </summary>
    public void InfoSuccess()
    {
        apisuccess = true ;
        m_isLock = false ;
    }

    IEnumerator WaitForAPI()
    {
        // The first yield guarantees at least one frame passes before the flag is checked, even if
        // the response was already handled.
        yield return new WaitForEndOfFrame();
        while (apisuccess == false)
        {
            yield return new WaitForEndOfFrame();
        }
        // Runs exactly once per coroutine, after the hint data in masterDataManager has been
        // filled by the request.
        setAdviceData();
    }

    public void InfoError()
    {
        // apisuccess stays false here, so WaitForAPI never reaches setAdviceData after an error.
        m_isLock = false ;
        Hide();
    }

    #endregion API

    public override void Hide()
    {
        // Boss ability buttons are turned off before the base hide so they are not left visible if
        // the window is shown again.
        HideAllAbilities();
        base.Hide();
    }
    
    public void openGimmickTips(int tipsId = 0)
	{
        // A non-positive id falls back to the stage's gimmick tip from the hint data.
        if (tipsId <= 0)
        {
            tipsId = masterDataManager.Instance.adventhintdata.gimmickTipsId;
        }

        TipsTable.TipsData data = MasterDataAssets.GetTipsData(tipsId);
        if (data == null)
        {
            Debug.LogError($"TipsId {tipsId} is not found");
            return;
        }

		var param = new Dictionary<string, object>() ;
        param.Add("TipsTitle", UIManager.LocalizeTitleKey(data.SearchKey));
        param.Add("TipsMessage", UIManager.LocalizeKey(data.SearchKey));

        // The image key is added only when the tip has an image path, so PopupTips receives no
        // TipsImage entry otherwise.
        if (!string.IsNullOrEmpty(data.ImagePath))
        {
            param.Add("TipsImage", data.ImagePath);
        }

        param.Add("UseBackground", true);

        // When the modal closes, the next tip in the chain opens; the NextTipsId != tipsId check
        // stops a tip that points to itself from reopening forever.
        UIManager.ShowModal ("PopupTips", param, (cb) => 
        {
            if (data.NextTipsId > 0 && data.NextTipsId != tipsId)
            {
                openGimmickTips(data.NextTipsId);
            }
        });
	}

    public void openWiki()
    {
        // The URL comes from DataAgent for the current stage id.
        Application.OpenURL(DataAgent.Instance.GetWikiURL(m_stageid));
    }

    public void OpenLobiMove()
    {
        // Builds a one-field JSON object {"stage":"..."} from the area name plus stage name with
        // spaces removed. Example: area "Fire Cave" and stage "Floor 1" give
        // {"stage":"FireCaveFloor1"}. Nothing is sent when the stage master is missing.
        WorldStageMasterData wsmd = masterDataManager.Instance.getWorldStageMasterData(m_stageid) ;
		if (wsmd != null)
		{
            StringBuilder sb = new StringBuilder();
            
            sb.Append("{");
            string stageName = string.Empty;
            WorldAreaTable.WorldAreaData areaNameData = MasterDataAssets.GetWorldArea(wsmd.WorldAreaID);
            if (areaNameData != null)
            {
                stageName = areaNameData.Name + wsmd.Name;
            }
            else
            {
                stageName = wsmd.Name;
            }

            sb.Append("\"stage\":");
            sb.Append("\"");
            sb.Append(stageName.Replace(" ", string.Empty));
            sb.Append("\"");
            sb.Append("}");

            RecWrapper.Instance.PresentLobiPlay(sb.ToString());
        }
    }

    public void TabSolo()
    {
        SwitchPartyTab(TabId.SINGLE);
    }

    public void TabMulti()
    {
        SwitchPartyTab(TabId.MULTI);
    }

    private void selectWikiButton()
    {
        // A zero adventWiki hides the wiki button; any other value shows it, and
        // SetupActiveButtons then decides whether it is enabled.
        if (masterDataManager.Instance.adventWiki == 0)
        {
            wikiButton.SetActive(false);
        }
        else
        {
            wikiButton.SetActive(true);
        }
    }

    private void setAdviceData()
    {
        // An empty description shows a fixed notice whose close hides the window, but the rest of
        // this method still runs and fills the window behind it.
        if (masterDataManager.Instance.adventhintdata.description.Length <= 0)
        {
            var param = new Dictionary<string, object>() ;
            param.Add("Message", "此任務沒有攻略資訊") ;
            UIManager.ShowModal ("ModalMessage", param, (cb) => 
            {
                Hide();
            });
        }

        ChangeMonsterIcon(m_monsterId);
        
        descri.text = masterDataManager.Instance.adventhintdata.description ;
		setPartyTab() ;

        SetRockFormation(m_rockTemplate, masterDataManager.Instance.adventhintdata.puzzleBoard);

        setBossAbilities();

        SetBreakBattle();

        // Re-enables each action button according to its viewFlags bit now that the hint data is
        // loaded.
        SetupActiveButtons(false);
        
        TipsTable.TipsData gimmickTipsData = null;

		// The gimmick row appears only when the hint names a positive tip id and that tip exists
		// in the tips table; otherwise the board sits at the default height.
		if (masterDataManager.Instance.adventhintdata.gimmickTipsId > 0)
		{
            gimmickTipsData = MasterDataAssets.GetTipsData(masterDataManager.Instance.adventhintdata.gimmickTipsId);            
		}

		if (gimmickTipsData != null)
		{
		    Util.SetLocalY(m_GameBoard.transform, GAMEBOARD_POSY_GIMMICK);
			UIUtil.SetActive(m_GimmickObj, true);

			UIUtil.SetText(m_GimmickName, gimmickTipsData.Description);
			if (m_GimmickIcon != null)
			{
				// The icon id is zero-padded to three digits, so IconId 7 gives
				// gimmick_icon_small_007; a missing texture leaves the icon unchanged.
				var tex_path = UIUtil.Format("gimmick_icon_small_{0:D3}", gimmickTipsData.IconId);
				var texture = AssetManager.GetGimmickIconSmall(tex_path);
				if (texture != null)
				{
					m_GimmickIcon.mainTexture = texture;
				}
			}
		}
		else
		{
			Util.SetLocalY(m_GameBoard.transform, GAMEBOARD_POSY_DEFAULT);
			UIUtil.SetActive(m_GimmickObj, false);
		}

        UIUtil.SetActive(m_GameBoard, true);

        SetAdviceAvilityCard();
    }

    /// <summary>
    /// Returns early when box hint 2 is absent or artifacts are inactive. An empty id list hides
    /// every card and shows the info object instead. Otherwise id i fills card slot i; ids without
    /// master data are skipped, leaving their slot hidden, and ids past the end of the slot arrays
    /// are ignored by the bounds checks.
    /// </summary>
    private void SetAdviceAvilityCard()
    {
        if(m_boxHint2 == null)
        {
            return;
        }
        if(!IsArtifactActive)
        {
            return;
        }

        int[] avilityCardIds = masterDataManager.Instance.adventhintdata.ArtifactIds;
        if(avilityCardIds.Length == 0)
        {
            for(int i2 = 0; i2 < m_avilityCard.Length; i2++)
            {
                UIUtil.SetActive(m_avilityCard[i2], false);
            }
            UIUtil.SetActive(m_avilityCardInfo, true);
            return;
        }
        
        for(int i = 0; i < avilityCardIds.Length; i++)
        {
            var masterData = ArtifactManager.Instance.GetArtifactMaster(avilityCardIds[i]);
            if(masterData == null)
            {
                continue;
            }

            if(i < m_avilityCard.Length)
            {
                UIUtil.SetActive(m_avilityCard[i], true);
            }

            var artifactIcon = AssetManager.GetArtifactIconTexture(avilityCardIds[i]);
            if(artifactIcon != null 
                && i < m_avilityCardTexture.Length
                && m_avilityCardTexture[i] != null)
            {
                m_avilityCardTexture[i].mainTexture = artifactIcon;
            }

            if(i < m_avilityCardLabel.Length)
            {
                UIUtil.SetText(m_avilityCardLabel[i],  masterData.Name);
            }
        }
    }

    /// <summary>
    /// The break section shows only when the stage's MultiplayType matches BREAK_BATTLE or
    /// NORMAL_BREAK. Within it, the skill pattern texture is drawn only when breakPuzzleParam has
    /// entries; otherwise the pattern is hidden. Any other stage, or a missing stage master, hides
    /// the whole section.
    /// </summary>
    public void SetBreakBattle()
    {
        WorldStageMasterData wsmd = masterDataManager.Instance.getWorldStageMasterData(m_stageid) ;
		if (wsmd != null)
		{
            if(QuestManager.Instance.CheckMultiPlayBattleType(wsmd.MultiplayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE.BREAK_BATTLE)
            || QuestManager.Instance.CheckMultiPlayBattleType(wsmd.MultiplayType, WorldStageMasterData.MULTIPLAY_BATTLE_TYPE.NORMAL_BREAK)
            )
            {
                UIUtil.SetActive(m_breakObj, true);

                if( masterDataManager.Instance.adventhintdata.breakPuzzleParam.Length > 0 )
                {
                    MonsterManager.SetSkillPatternIconTexture(
                        m_breakSkillPattern, 
                        masterDataManager.Instance.adventhintdata.breakWidth, 
                        masterDataManager.Instance.adventhintdata.breakHeight, 
                        masterDataManager.Instance.adventhintdata.breakPuzzleParam, 
                        masterDataManager.Instance.adventhintdata.breakAttribute) ;
                        UIUtil.SetActive(m_breakSkillPattern, true);
                }
                else
                {
                    UIUtil.SetActive(m_breakSkillPattern, false);
                }

                return;
            }
        }
        UIUtil.SetActive(m_breakObj, false);
    }

    public void ShowAbilityCardHint(int slot)
	{
        // Slots at or beyond the number of artifact ids do nothing.
        if (slot >= masterDataManager.Instance.adventhintdata.ArtifactIds.Length)
        {
            return;
        }

		var param = new Dictionary<string, object>() ;
        param.Add(PopupItemListDetail.KEY_ARTIFACT_ID, masterDataManager.Instance.adventhintdata.ArtifactIds[slot]);
        param.Add(PopupItemListDetail.KEY_CONFIRM, true);

        UIManager.ShowModal ("PopupItemListDetail", param);
	}

	private void ChangeMonsterIcon(int MonsterId)
	{
		// If the image is already local it is shown; otherwise an asset download is requested and
		// DownloadSuccess calls back here with m_monsterId. Example: id 123 checks
		// Images/QuestMonster/monster_0123.
		if (MonsterId > 0)
		{
			var path ="Images/QuestMonster/monster_" + MonsterId.ToString("D4") ;
            if( AssetManager.IsImageExists(path) )
            {
				monsterImage.gameObject.SetActive(true);
				UITexture sm = monsterImage.GetComponent<UITexture>();
				MonsterManager.SetMonsterTexture(MonsterId, sm) ;
            }
            else
            {
				APIAccessParameter accessParameter = new APIAccessParameter();
				accessParameter.m_naMonsterIdsForConsume = new int[] { MonsterId };
				APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "DownloadSuccess", "DownloadFail", accessParameter, false);
			}
		}
	}

    private void DownloadSuccess()
    {
        ChangeMonsterIcon(m_monsterId);
    }

    private void DownloadFail()
    {
    }

    /// <summary>
    /// Tab labels are grayed here and lightened by setPartyTab depending on which lists the stage
    /// allows.
    /// </summary>
    private void initclear()
    {
        monsterImage.gameObject.SetActive(false);
        descri.text = "";
        clearPartyList();
        foreach (UILabel lb in soloButtonText)
        {
            lb.color = Color.gray;
        }
        foreach (UILabel lb in multiTabText)
        {
            lb.color = Color.gray;
        }
        m_rockTemplate.SetActive(false);
    }

	/// <summary>
	/// Single-only stages show the single list and multi-only stages the multi list. Otherwise both
	/// labels turn white and the single list is preferred when non-empty, then the multi list, and
	/// with both empty the single list is shown, which leaves the blank text visible.
	/// </summary>
	private void setPartyTab()
	{
        m_tabSoloMulti.SetActive(true);
		if (QuestManager.Instance.CheckMultiPlayParsonType(m_stageMultiType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.SINGLE_ONLY))
        {
            SetPartyList(masterDataManager.Instance.adventhintdata.singlePartyList);
            foreach (UILabel lb in soloButtonText)
            {
                lb.color = Color.white;
            }
            foreach (UILabel lb in multiTabText)
            {
                lb.color = Color.gray;
            }
            SwitchTabButtons(TabId.SINGLE);
            currentTab = TabId.SINGLE;
        }
        else if (QuestManager.Instance.CheckMultiPlayParsonType(m_stageMultiType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.MULTI_ONLY))
        {
            SetPartyList(masterDataManager.Instance.adventhintdata.multiPartyList);
            SwitchTabButtons(TabId.MULTI);
            currentTab = TabId.MULTI;
            foreach (UILabel lb in soloButtonText)
            {
                lb.color = Color.gray;
            }
            foreach (UILabel lb in multiTabText)
            {
                lb.color = Color.white;
            }
        }
        else
        {
            foreach (UILabel lb in soloButtonText)
            {
                lb.color = Color.white;
            }
            foreach (UILabel lb in multiTabText)
            {
                lb.color = Color.white;
            }
            if ( masterDataManager.Instance.adventhintdata.singlePartyList.Count > 0)
            {
                SetPartyList(masterDataManager.Instance.adventhintdata.singlePartyList);
                SwitchTabButtons(TabId.SINGLE);
                currentTab = TabId.SINGLE;
            }
            else if (masterDataManager.Instance.adventhintdata.multiPartyList.Count > 0)
            {
                SetPartyList(masterDataManager.Instance.adventhintdata.multiPartyList);
                SwitchTabButtons(TabId.MULTI);
                currentTab = TabId.MULTI;
            }
            else
            {
                SetPartyList(masterDataManager.Instance.adventhintdata.singlePartyList);
                SwitchTabButtons(TabId.SINGLE);
                currentTab = TabId.SINGLE;
            }
		}
	}
    
    /// <summary>
    /// Each slot i shows its button when the hint gives a positive icon id for i. The no-ability
    /// object appears only when every slot is empty: with 3 slots all zero, zeroCount reaches 3.
    /// The button and name arrays must be at least as long as m_bossAbilityIcons.
    /// </summary>
    private void setBossAbilities()
    {
        int zeroCount = 0;
        for (int i = 0 ; i < m_bossAbilityIcons.Length ; i++)
        {
            if(masterDataManager.Instance.adventhintdata.GetAdviceSkillIconId(i) > 0)
            {
                m_bossAbilityBtnObject[i].SetActive(true);
                m_bossAbilityNames[i].text = masterDataManager.Instance.adventhintdata.GetAdviceSkillName(i);
                MonsterManager.SetAbilityIconTexture(masterDataManager.Instance.adventhintdata.GetAdviceSkillIconId(i), m_bossAbilityIcons[i]) ;
            }
            else
            {
                m_bossAbilityBtnObject[i].SetActive(false);
                zeroCount++;
            }
        }
        m_bossNoAbilityObject.SetActive(zeroCount >= m_bossAbilityIcons.Length);
    }

    private void HideAllAbilities()
    {
        for (int i = 0 ; i < m_bossAbilityIcons.Length ; i++)
        {
            m_bossAbilityBtnObject[i].SetActive(false);
        }
    }

    /// <summary>
    /// The popup is placed using the button's world y and x, and the returned window is kept so
    /// HideBossAbility can close it; slots without a positive icon id do nothing.
    /// </summary>
    public void ShowBossAbility(int slot)
    {
        int skillIconId = masterDataManager.Instance.adventhintdata.GetAdviceSkillIconId(slot);

        if (skillIconId > 0)
        {
            var param = new Dictionary<string, object>() ;
            param.Add("Triangle", 2) ;
            param.Add("WindowPos", m_bossAbilityBtnObject[slot].transform.position.y) ;
            param.Add("TrianglePos", m_bossAbilityBtnObject[slot].transform.position.x) ;
            param.Add("AbilityId", skillIconId) ;
            param.Add("AbilitySlotIndex", slot);
            param.Add("AttributeId", m_Attribute);

            m_abilityHintWindow = (WindowAbilityHint)UIManager.ShowModal ("WindowAbilityHint", param);
        }
    }

    public void HideBossAbility(int slot)
    {
        // Closes whichever popup ShowBossAbility opened last; the slot argument is not used.
        if (m_abilityHintWindow != null)
        {
            m_abilityHintWindow.Hide();
            m_abilityHintWindow = null;
        }
    }

    private void SetPartyList(List<AdventHintPartyData> partydata)
	{
        // m_partyData is stored even when the list is not drawn, so taps still index the most
        // recently chosen list.
        m_partyData = partydata;
        int listcount = 0;

        // Bit 16 of viewFlags gates showing any party at all; with it clear, or a null list, the
        // blank text is shown.
        if ((masterDataManager.Instance.adventhintdata.viewFlags & 16) > 0 && partydata != null)
        {
            listcount = partydata.Count ;
        }

		clearPartyList();

        if (listcount > 0)
        {
            // All frames are shown, the first listcount slots are filled and the rest blanked. The
            // list must not be longer than partyIconList, since slots are indexed directly.
            for(int i = 0 ; i < partyIconList.Length ; i++)
            {
                partyIconList[i].SetActive(true);
            }
            partyBlankText.SetActive(false);
            int i2;
            for (i2 = 0 ; i2 < listcount; i2++)
            {
                setPartyIcon(i2, partydata[i2]) ;
            }
            for (int i3 = i2 ; i3 < partyIconList.Length ;i3++)
            {
                setPartyIconBlank(i3);
            }
        }
        else
        {
            partyBlankText.SetActive(true);
        }
    }

    /// <summary>
    /// Every parallel slot array must be at least as long as partyIconList. Colliders are disabled
    /// so blank slots cannot be tapped; setPartyIcon re-enables them only for filled slots.
    /// </summary>
    private void clearPartyList()
    {
        for(int i = 0 ; i < partyIconList.Length ; i++)
        {
            partyMonsterIconList[i].gameObject.SetActive(false);
            partyMonsterLevelList[i].gameObject.SetActive(false);
            AttributeIcons[i].gameObject.SetActive(false);
            SubAttributeIcons[i].gameObject.SetActive(false);
			SoulContainers[i].gameObject.SetActive(false) ;
            partyIconList[i].SetActive(false);
            partyMonsterRibbon[i].SetActive(false);
            if(partyIconList[i] != null && partyIconList[i].GetComponent<BoxCollider>() != null )
            {
                partyIconList[i].GetComponent<BoxCollider>().enabled = false ;
            }
        }
        partyBlankText.SetActive(false);
    }

    private void setPartyIcon(int iconPos, AdventHintPartyData pmdata)
    {
        // A party entry whose monster has no master data is drawn as a blank slot.
        monsterMasterData mmdata = masterDataManager.Instance.getMonsterMasterData(pmdata.monsterId) ;

        if (mmdata == null)
        {
            setPartyIconBlank(iconPos) ;
        }
        else
        {
            if(partyIconList[iconPos] != null && partyIconList[iconPos].GetComponent<BoxCollider>() != null )
            {
                partyIconList[iconPos].GetComponent<BoxCollider>().enabled = true ;
            }
            partyMonsterIconList[iconPos].gameObject.SetActive(true);

            //monster icon
            MonsterManager.SetMonsterIconTexture(pmdata.monsterId, partyMonsterIconList[iconPos], pmdata.skinId) ;
            
            //monster banner
            if (pmdata.abilityUnlockFlg1 == 1)
            {
                //アビリティ覚醒枠
                MonsterManager.SetMonsterBorderTexture(mmdata.Attribute, partyMonsterFrameList[iconPos], partyMonsterAwakenList[iconPos], pmdata.ExUnlock);
            }
            else
            {
                //アビリティ未覚醒
                MonsterManager.SetMonsterBorderTexture(0, partyMonsterFrameList[iconPos], partyMonsterAwakenList[iconPos], pmdata.ExUnlock);
            }

            //monster level
            partyMonsterLevelList[iconPos].gameObject.SetActive(true);
            // The level label is the localized prefix followed by the number, e.g. prefix plus
            // "45".
            partyMonsterLevelList[iconPos].text = UIManager.LocalizeKey("MONSTER_ICON_LV") + pmdata.level.ToString();

            AttributeIcons[iconPos].gameObject.SetActive(true);
            SubAttributeIcons[iconPos].gameObject.SetActive(true);
            MonsterManager.SetAttributeSprite(mmdata.Attribute, AttributeIcons[iconPos], mmdata.AttributeSub, SubAttributeIcons[iconPos]) ;

			SoulContainers[iconPos].gameObject.SetActive(true) ;
			// Soul burst replaces the soul count with an empty label and a different sprite.
			if ( pmdata.IsSoulBurst )
			{
                UIUtil.SetText(SoulsLabel[iconPos], string.Empty) ;
                UIUtil.SetSprite(SoulsSprite[iconPos], "soul_burst_sm");
			}
			else
			{
                UIUtil.SetText(SoulsLabel[iconPos], pmdata.souls.ToString()) ;
                UIUtil.SetSprite(SoulsSprite[iconPos], "soul_normal_sm");
			}
            // The ribbon is only switched on here; clearPartyList has already switched it off for
            // every slot.
            if(pmdata.ribbonFlg == 1)
            {
                partyMonsterRibbon[iconPos].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the slot's contents and resets its border, but leaves the frame object active and its
    /// collider as clearPartyList left it.
    /// </summary>
    private void setPartyIconBlank(int iconPos)
    {
        partyMonsterIconList[iconPos].gameObject.SetActive(false);
        MonsterManager.SetMonsterBorderTexture(0, partyMonsterFrameList[iconPos], partyMonsterAwakenList[iconPos], false);
        partyMonsterLevelList[iconPos].gameObject.SetActive(false);
        partyMonsterRibbon[iconPos].SetActive(false);
        SoulContainers[iconPos].gameObject.SetActive(false) ;
        AttributeIcons[iconPos].gameObject.SetActive(false);
        SubAttributeIcons[iconPos].gameObject.SetActive(false);
    }

    private void SwitchPartyTab(TabId tabId)
    {
        // Must complete API call first
        if (!apisuccess) return;

        // Must be specified player type
        if (!QuestManager.Instance.CheckMultiPlayParsonType(m_stageMultiType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.NONE))
        {
            return;
        }

        // Must be inactive tab
        if (currentTab == tabId) return;

        // Only reached when data has arrived, the stage allows both modes, and the requested tab
        // differs from the current one.
        switch (tabId)
        {
            case TabId.SINGLE:
                SetPartyList(masterDataManager.Instance.adventhintdata.singlePartyList);
                break;
            case TabId.MULTI:
                SetPartyList(masterDataManager.Instance.adventhintdata.multiPartyList);
                break;
        }

        currentTab = tabId;
        SwitchTabButtons(tabId);
    }

    /// <summary>
    /// SINGLE hides the solo buttons and shows the multi buttons, MULTI does the reverse, and any
    /// other value shows both.
    /// </summary>
    private void SwitchTabButtons(TabId tabId)
    {
        switch (tabId)
        {
            case TabId.SINGLE:
                foreach (GameObject go in m_soloButtons)
                {
                    go.SetActive(false);
                }

                foreach (GameObject go in m_multiButtons)
                {
                    go.SetActive(true);
                }
                break;
            case TabId.MULTI:
                foreach (GameObject go in m_soloButtons)
                {
                    go.SetActive(true);
                }

                foreach (GameObject go in m_multiButtons)
                {
                    go.SetActive(false);
                }
                break;
            default:
                foreach (GameObject go in m_soloButtons)
                {
                    go.SetActive(true);
                }

                foreach (GameObject go in m_multiButtons)
                {
                    go.SetActive(true);
                }
                break;
        }
    }

    public void onClickMonsterIcon(int Id)
    {
        Debug.Log("click:" + Id);
        var param = new Dictionary<string, object>(){};
        // Id is a slot index into m_partyData, the list last passed to SetPartyList.
        param.Add("UserMonsterData", userMonsterData.CreateUserMonsterData(m_partyData[Id]));
        param.Add("isPickuped", false);
        UIManager.ShowModal("PopupSynergyMonsterPartyDetail", param);
    }

    public void ChangeToGachaScreen()
    {
        // Screen changes are blocked during the tutorial, including the confirm sound.
        if (TutorialManager.Instance.IsTutorial)
        {
            return;
        }

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);

        UIManager.ChangeScreen("ScreenGachaTop");
    }

    public void ChangeToMonsterTopScreen()
    {
        if (TutorialManager.Instance.IsTutorial)
        {
            return;
        }

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);

        UIManager.ChangeScreen("ScreenMonsterManage");
    }

    /// <summary>
    /// ドロップ品ポップアップ
    /// </summary>
    public void OnTapDropInfo()
    {
        List<DropItem> dropItemList = QuestManager.Instance.GetDropItemList(m_stageid, 0, m_isGuest, m_isMulti);

        var param = new Dictionary<string, object>();
        if (dropItemList.Count > 0)
        {
            param.Add("DungeonID", m_stageid);
            param.Add("DropItemList", dropItemList);
            // IsMultiGuest is true only when the window was opened for multiplayer and as a guest.
            param.Add("IsMultiGuest", m_isMulti && m_isGuest);
            param.Add("IsMulti", m_isMulti);

            UIManager.ShowModal("PopupQuestDropItemList", param);
        }
        else
        {
            //ドロップアイテムがない
            param.Add("Title", UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE_TITLE"));
            param.Add("Message", UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE"));
            param.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));

            UIManager.ShowModal("ModalMessage", param);
        }
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless the DEBUG_ADVENT_HINT symbol is
    /// defined.
    /// </summary>
    [Conditional("DEBUG_ADVENT_HINT")]
    void _DebugLog(object message)
    {
        Debug.Log("<color=lightblue>[AdventHint] " + message + "</color>");
    }
}
