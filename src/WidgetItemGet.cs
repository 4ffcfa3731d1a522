/*
 * Shows a stage's drop items as a scrollable row of icon widgets under quest, PvP or championship
 * rules. Initialize reads its options from the data dictionary and builds the first batch of
 * DropItemObject widgets. A load call picks the data source, and SetDropItemIcon then clears the
 * icons and starts UpdateDropItemData. That coroutine fetches the list for the current SourceType,
 * filters it and calls UpdateDropItemView, which adds widgets if the list is longer and fills them
 * in order. It then repositions the grid, resets the scroll and sets the arrow from the item
 * count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
//=====================================
//@brief ステージのドロップアイテムをアイコン一覧で表示するウィジェット
//=====================================

public class WidgetItemGet : UICommonWidget
{
    /// <summary>
    /// Initialize data key; when present, its value is cast to bool and decides whether each icon
    /// is asked to show its drop count.
    /// </summary>
    public const string INITKEY_FORCE_DISP_NUM = "IsDispNum";

    //ステージ種別
    private const int STAGE_TYPE_MATERIAL_GATHER = 2;
    private const int STAGE_TYPE_MIRAGE = 5;
    private const int STAGE_TYPE_CHAMPIONSHIP = 12;

    [SerializeField]
    private UnityEngine.GameObject	InlayObj;
    [SerializeField]
    private UnityEngine.GameObject	DropPanelObj;
    [SerializeField]
    private UnityEngine.GameObject	IconArrow;
    [SerializeField]
    private UnityEngine.GameObject    m_DropLabelObj;
    [SerializeField]
    private UIGrid					DropGridView;
    [SerializeField]
    private UISprite					Inlay;
    [SerializeField]
    private UILabel					DropItemLabel;
	[SerializeField]
	private UIPanel					RibonPanel;

    private List<DropItem> DropItemData;
    private List<DropItemObject> DropItems;

    public UIPanel DropPanel;
    public bool InScroll = false;

    private int DungeonID;
    private int StoryID;
    private bool IsCached;
    private DropDataSource SourceType;
    private int  m_StageType;
    /// <summary>
    /// How many DropItemObject widgets the next LoadDropItemObj call creates; it starts at 4 and is
    /// reset to 0 after each batch.
    /// </summary>
    private int m_LoadObjectCount = 4;
	private UIScrollView m_UIScrollView;
	private SpringPanel	m_SpringPanel;
	private bool m_checkForDropTutorial = false;
	private PopupQuestConfirm m_PopupQuestConfirm;

    //
    //@briefチャンピオンシップ対応
    //
    private PvPInfomation.RoundType                     m_RoundType;
    /// <summary>
    /// Passed with m_RoundType to the championship drop info to pick the reward list; both keep
    /// their old values when Initialize data lacks the key.
    /// </summary>
    private int                                         m_ChampionshipRankingNum;
    //
    //　初回のみドロップ有りの開催期間限定ステージ対応
    //
    private bool                                        m_withoutTreasureEvent;

    /// <summary>
    /// Set only from the INITKEY_FORCE_DISP_NUM entry in Initialize, and read when each icon is
    /// filled.
    /// </summary>
    private bool                                        m_isForceDispNum = false;
	public enum DropDataSource
	{
		QUEST = 0,
		PVP,
		CHAMPIONSHIP,
	}

    //--------------------------------------------------------

    //前の画面の奥行き値を取ってくるにはウィンドウの生成状態が
    //完了している必要があるのでコルーチンを回して待つ
    private IEnumerator _SetPanelDepth(UIPanel setme , UIWidget parent ,int plus)
    {
        // Polls once per frame until the parent widget has a panel, because its depth can only be
        // read after the window is built.
        while( parent.panel == null){
            yield return new WaitForEndOfFrame();
        }

        // Places the panel a fixed offset above the parent's panel, e.g. parent depth 20 with plus
        // 2 gives 22.
        setme.depth = parent.panel.depth + plus;
    }


    private static TutorialOverlayManager.CallBackOnTap dmn;
    //UI初期化
    private static int UNSCROLL_COUNT = 4;

    public override void Initialize(Dictionary<string, System.Object> data, Action<Dictionary<string, System.Object>> cb)
    {
        base.Initialize(data, cb);

        UIUtil.SetActive(IconArrow, false);

        DungeonID = QuestManager.Instance.DungeonID;
        StoryID = 0;
        
        // The drag callbacks keep InScroll true only while the user drags the drop list.
        m_UIScrollView = DropPanel.gameObject.GetComponent<UIScrollView>();
		m_UIScrollView.onDragStarted = delegate {
			InScroll = true;
		};
        m_UIScrollView.onDragFinished = delegate {
            InScroll = false;
        };

        m_PopupQuestConfirm = UIUtil.GetData<PopupQuestConfirm>(data, "PopupQuestConfirm", null);

        //ステージがバトルかそうで無いかを調べます
        m_StageType = UIUtil.GetData<int>(data, "stageType", 1);//1 :quest(デフォルト)

        
        bool preload = UIUtil.GetData<bool>(data, "isPreload", false);
        //フレンドフォアバトル対応の為LoadDropData前に移動しました
        if(!IsCached)
        {
            // The first call builds the starting 4 widgets using the stage type read just above,
            // so mirage widgets can be chosen before any drop data exists.
            LoadDropItemObj(m_StageType, false);
            IsCached = true;
        }

        bool _isShowDropLabel = UIUtil.GetData<bool>(data, "DropLabelActive", true);
        UIUtil.SetActive(m_DropLabelObj, _isShowDropLabel);   
        m_withoutTreasureEvent        = UIUtil.GetData<bool>(data, "withoutTreasureEvent", false);
        if(data.ContainsKey("roundType")){
            m_RoundType               = UIUtil.GetData<PvPInfomation.RoundType>(data, "roundType", PvPInfomation.RoundType.QUALIFYING);
        }
        if(data.ContainsKey("rankingNum")){
            m_ChampionshipRankingNum  = UIUtil.GetData<int>(data, "rankingNum", 0);
        }

        // A missing key or null data gives false; a present key must hold a bool or the cast
        // throws.
        m_isForceDispNum = data!=null&&data.ContainsKey(INITKEY_FORCE_DISP_NUM) ? (bool)data[INITKEY_FORCE_DISP_NUM] : false;
        // With isPreload the widgets and options are set up but no drop data is fetched.
        if(preload) return;

        _LoadDropData(worldId:1);

    }//public override void Initialize()
    //
    //@brief テスト入力画面ではイベント最終ステージ以外はタップを無効に
    //
    public void SetDropItemObjectTouchEnabled(bool _enabled)
    {
        if( null == DropItems )
            return;


        for(int loop=0;loop<DropItems.Count;loop++)
        {
            if( DropItems[loop] != null )
                DropItems[loop].setTouchenabled(_enabled);
        }

    }//public void SetDropItemObjectTouchEnabled(bool)

	/// <summary>
	/// Arms a one-time gauge tutorial check that UpdateDropItemView runs after the next fill and
	/// then clears.
	/// </summary>
	public void SetCheckForDropTutorial()
	{
		m_checkForDropTutorial = true;
	}
	
    private void LoadDropItemObj(int _stageType, bool _additional=false)
    {
        // After the first batch this is 0, so later calls only create widgets when
        // AddMoreDropItemObject has set a new count.
        int loadObjectCount = m_LoadObjectCount;

        if (DropItemData == null)
        {
            DropItemData = new List<DropItem>();
        }

        if (DropItems == null)
        {
            DropItems = new List<DropItemObject>();
        }

        switch (_stageType)
        {
		case STAGE_TYPE_MIRAGE:
			// Mirage stages pass the mirage flag to each widget instead of the confirm popup.
			for (int loop = 0; loop < loadObjectCount; loop++)
			{
				Dictionary<string, System.Object> param = new Dictionary<string, object>();
				param.Add("mirage", true);
				GameObject obj = UIManager.LoadCommonWidget("DropItemObject", param).gameObject;
				NGUITools.AddChildWithoutInstantiate(this.DropGridView.gameObject, obj);
				obj.transform.GetComponent<DropItemObject>().setTouchenabled(true);

				DropItems.Add(obj.GetComponent<DropItemObject>());
			}
			break;

		default:
			for (int loop = 0; loop < loadObjectCount; loop++)
			{
				Dictionary<string, System.Object> param = new Dictionary<string, object>();
                param.Add("PopupQuestConfirm", m_PopupQuestConfirm);
				GameObject obj = UIManager.LoadCommonWidget("DropItemObject", param).gameObject;
				NGUITools.AddChildWithoutInstantiate(this.DropGridView.gameObject, obj);
				obj.transform.GetComponent<DropItemObject>().setTouchenabled(true);

				DropItems.Add(obj.GetComponent<DropItemObject>());
			}
			break;
        }

        // Zeroed so a later load call with no pending count adds no widgets.
        m_LoadObjectCount = 0;
    }

    private void _LoadDropData(int worldId=1)
    {
        // Without a positive DungeonID nothing loads and the icons keep their current content.
        if (DungeonID > 0)
        {
            WorldStageMasterData stageData    = masterDataManager.Instance.getWorldStageMasterData(DungeonID);
            if (stageData != null)
            {
                // If the master data has no row for the dungeon, the previous m_StageType stays in
                // use.
                m_StageType = stageData.Type;
            }

            SetDropItemIcon();
        }
        
    }//private void _LoadDropData(int worldId=(int)(1))

    /*!
        前の画面の奥行きにする
    */
    /// <summary>
    /// Sets the depth by U.
    /// </summary>
    /// <param name="panel">Panel.</param>
    public void SetDepthByUIPanel(UIPanel panel)
    {
        if(null == panel)
            return;		

        //一部画面でエラーが出るのでガードかけました
        if( false == this.gameObject.activeSelf ) return;


        // The ribbon panel goes one step above the drop panel, e.g. panel depth 10 gives DropPanel
        // 11 and RibonPanel 12.
        DropPanel.depth   = panel.depth + 1;//既存ウィンドウよりも常に最前面へ;
        RibonPanel.depth  = panel.depth + 2;//既存ウィンドウよりも常に最前面へ;
    }//public void SetDepthByUIPanel(UIPanel panel)

    public void SetDepthByUIWindow(UIWindow _window) {
        if( false == this.gameObject.activeSelf ) return;

        // Uses coroutines because the window's panel may not exist yet; RibonPanel is skipped when
        // it is not assigned.
        StartCoroutine(this._SetPanelDepth(DropPanel , _window.gameObject.transform.GetComponent<UIWidget>() , 1));
        if(RibonPanel != null) StartCoroutine(this._SetPanelDepth(RibonPanel , _window.gameObject.transform.GetComponent<UIWidget>() , 2));
    }


    /// <summary>
    /// Checks for drop tutorial.
    /// </summary>
	public void CheckForDropGaugeTutorial()
	{
		// Returns at once if the hint step is already saved, so the overlay appears at most until
		// the player taps it.
		if(AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.QuestDropWidgetHint))
		{
			return;
		}

		if(DropItemData == null)
		{
			return;
		}

		foreach(DropItem item in DropItemData)
		{
			// The first item with a progress value of 0 or more triggers the overlay, and the
			// break keeps it to a single overlay.
			if(item.DropRewardProgress >= 0)
			{
				TutorialOverlayManager manager = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();

				string winningRewards = "tutorial_dropbonus_gauge";
                manager.ShowCommonBoardSmall(winningRewards, 
				                             UIManager.LocalizeKey("TUTORIAL_DROPBONUS_GAUGE", null), 
				                             false, 
				                             false, 
				                             false,
				                             false,
				                             false,
				                             false);

				manager.OnTap = (delegate {
					UIManager.CloseOverlay("TutorialOverlay");
					// Saving the step on tap sets the flag that the early return checks on later
					// calls.
					AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.QuestDropWidgetHint);
				});

				break;
			}
		}
	}

    /*************** Public **********************/
    /// <summary>
    /// Loads the drop data.
    /// </summary>
    /// <param name="dungeonID">Dungeon identifier.</param>
    /// <param name="story">Story.</param>
	public void LoadDropData(int dungeonID, int story=0, bool withoutTreasureEvent=false)
	{
		DungeonID       = dungeonID;
        // Setting QUEST here makes UpdateDropItemData fetch the list from QuestManager with this
        // dungeon and story.
        this.SourceType = DropDataSource.QUEST;
		StoryID         = story;
		m_withoutTreasureEvent = withoutTreasureEvent;

		if(null != DropItemLabel)
		{
			DropItemLabel.text = UIManager.LocalizeKey("STAGESELECT_DROPITEM");
		}

		_LoadDropData(1);
	}//public void LoadDropData()


    /// <summary>
    /// Loads the drop data for championship.
    /// </summary>
    public void LoadDropDataForChampionship()
    {
        this.SourceType = DropDataSource.CHAMPIONSHIP;
        //チャンピオンシップ特別設計ドロップリスト
        LoadDropItemObj( STAGE_TYPE_CHAMPIONSHIP );
        SetDropItemIcon();

    }//public void LoadDropDataForChampionship()


    public void LoadDropDataForPvP()
    {
        this.SourceType = WidgetItemGet.DropDataSource.PVP;

        if(DropItemLabel != null) {
            DropItemLabel.text = UIManager.LocalizeKey("PVP_BATTLE_WIN_REWARD");
        }

        _LoadDropDataForPvP();
    }//public void LoadDropDataForPvP()

    private void _LoadDropDataForPvP()
    {
        // Uses the PvP stage's type, so a mirage-type PvP stage gets mirage widgets for any
        // pending count.
        LoadDropItemObj( (int)(PvPSystem.Instance.PvPStageDataObject.Type) );
        SetDropItemIcon();
    }


    /// <summary>
    /// Gets the inlay.
    /// </summary>
    /// <returns>The inlay.</returns>
    public UISprite GetInlay()
    {
        return this.Inlay;
    }

    //アイコン情報セットとオブジェクト生成
    //UI初期化
    private void SetDropItemIcon()
    {
        // Clears every widget before the reload so stale icons do not stay shown while the
        // coroutine waits a frame.
        ResetDropItemUI();
        // On an inactive object the coroutine cannot start, so no data is fetched and the icons
        // stay empty.
        if(this.gameObject.activeSelf) StartCoroutine(this.UpdateDropItemData(UpdateDropItemView));
    }//private void SetDropItemIcon()


    private void UpdateDropItemView()
    {

        //データのドロップ数と、生成済みDropItemObjectの数の差
        int _Amount = DropItems.Count;
        // For example, 7 drops and 4 widgets give a difference of 3, so 3 more widgets are made
        // and _Amount becomes 7.
        int _Difference = DropItemData.Count - _Amount;

        //ドロップ数が、生成済みDropItemObjectの数より上回っている場合
        if (_Difference > 0)
        {
            AddMoreDropItemObject(_Difference);
            _Amount = DropItems.Count;
        }


        if (DropItemData != null)
        {
            //できんくんステージは飼料を取っ散らかさず、育成できるモンスターをドロップの先頭に集める
            if (m_StageType == STAGE_TYPE_MATERIAL_GATHER)
            {
                List<DropItem> tmp_items = new List<DropItem>();
                List<DropItem> rest_items = new List<DropItem>();

                for (int i = 0; i < DropItemData.Count; i++)
                {
                    // Only the first _Amount entries are sorted, and entries past that would be
                    // dropped from the list here.
                    if (i < _Amount)
                    {
                        if (DropItemData[i].AssetCategory == AssetData.CATEGORY.MATERIAL && MonsterManager.HasCanEvolveMonsterByMaterialId(DropItemData[i].IconID))
                        {
                            tmp_items.Add(DropItemData[i]);
                            DropItemData[i].MaterialState = DropItem.MATERIAL_STATE.RIGHT_NOW;
                            continue;
                        }

                        DropItemData[i].MaterialState = DropItem.MATERIAL_STATE.NONE;
                        rest_items.Add(DropItemData[i]);
                    }
                }

                // The list is rebuilt with evolvable materials first, each group in its old order,
                // e.g. A, B(evolvable), C becomes B, A, C.
                DropItemData.Clear();
                DropItemData.AddRange(tmp_items);
                DropItemData.AddRange(rest_items);
            }

            for (int i = 0; i < DropItemData.Count; i++)
            {
                // Widgets with no matching entry keep the empty state from ResetDropItemUI.
                if ( i < _Amount )
                {
                    Dictionary<string,object> param = new Dictionary<string, object>();
                    param.Add("DropItem"  , DropItemData[i]);

                    // Both keys are added together so the icon shows its count.
                    if(m_isForceDispNum){
                        param.Add("IsUseText" , true);//ドロップ表示枠、ドロップ数の表示をする為
                        param.Add("IsForceDispNum" , true);//ドロップ表示枠、ドロップ数の表示をする為
                    }

                    DropItems[i].UpdateData(param);
                }
            }


			if(m_checkForDropTutorial)
			{
				m_checkForDropTutorial = false;
				CheckForDropGaugeTutorial();
			}
		}
	}//private void UpdateDropItemView()

    /// <summary>
    /// Adds the more drop item object.
    /// </summary>
    private void AddMoreDropItemObject(int _Amount)
    {
        // Stores the shortfall as the batch size that LoadDropItemObj will create and then reset.
        m_LoadObjectCount = _Amount;
        // The stage type for the new widgets is chosen from the data source; a quest with no
        // dungeon falls back to 0, which takes the default widget path.
        if (this.SourceType == DropDataSource.PVP)
        {
            m_StageType = (int)PvPSystem.Instance.PvPStageDataObject.Type;
        }
        else if (this.SourceType == DropDataSource.CHAMPIONSHIP)
        {
            m_StageType = STAGE_TYPE_CHAMPIONSHIP;
        }
        else if (DungeonID > 0)
        {
            WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData(DungeonID);
            m_StageType = stageData.Type;
        }
        else
        {
            m_StageType = 0;
        } 

        LoadDropItemObj(m_StageType, true);
    }

    /// <summary>
    /// Updates the drop item data.
    /// </summary>
    /// <returns>The drop item data.</returns>
    /// <param name="UpdateAction">Update action.</param>
    private IEnumerator UpdateDropItemData(System.Action UpdateAction)
    {
        //少し待機させないと大量につなげた場合残ることがあるのでちゃんと待つ
        yield return new WaitForEndOfFrame();

        //詳細ウィンドウ内でのドロップ情報データの作り方が
        //ストーリー、チャンピオン、PvP等で変わるのでここで判定して分岐させてます

        switch( this.SourceType )
        {
        case DropDataSource.PVP:
            DropItemData = PvPSystem.Instance.PvPStageDataObject.GetDropItemList();
            break;
        case DropDataSource.CHAMPIONSHIP:
            {
                ChampionshipDropInfo _dropInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipDropInfo>(APIAccessForChampionship.ManagementKey.DROPINFO);
                DropItemData = _dropInfo.GetDropItemList ( m_RoundType, m_ChampionshipRankingNum );
            }

            break;
        default:
            DropItemData = QuestManager.Instance.GetDropItemList( this.DungeonID , StoryID , false , false);
            break;

        }

        // Filtering runs before the view update, so removed treasure-event drops get no widget and
        // do not count toward the arrow.
        this.FilteringDropItemData();
        if (UpdateAction != null)
        {
            UpdateAction();
        }

        DropGridView.Reposition();
        // Forces a scroll reset, since the scroll view may skip it when it sees the same contents.
        DropPanel.GetComponent<UIScrollView>().ResetPosition();// 内部要素が同じと判定 skip することがあるので上書き

        SetArrowView();

        // Re-enables a held spring panel after one second.
        if( null != m_SpringPanel) StartCoroutine(this._StartSpring(1));
    }//private IEnumerator UpdateDropItemData(System.Action UpdateAction)
    private IEnumerator _StartSpring(float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);

        // Clearing the reference after enabling means the spring is re-enabled only once.
        if(null != m_SpringPanel){
            m_SpringPanel.enabled = true;//フリックで復帰 
            m_SpringPanel = null;
        }
    }

    //
    //@brief 期間限定トレジャーイベントのドロップを表示対象から除外する
    //
    private void FilteringDropItemData()
    {
        // Only runs when the stage was opened with withoutTreasureEvent.
        if (!m_withoutTreasureEvent)
            return;

        // Walks backward so that removing an entry does not shift the indices still to be checked.
        for (int i = DropItemData.Count - 1; i >= 0; i--)
        {
            if (DropItemData[i].AssetCategory == AssetData.CATEGORY.TREASURE_EVENT)
            {
                DropItemData.Remove(DropItemData[i]);
            }
        }
    }//private void FilteringDropItemData()

    public void OpenDropList()//イベント(ボタン)から
    {
        // Marks gestures as owned by another UI until SwipeReset runs when the popup closes.
        GestureManager.Instance.IsOtherUI = true;
        
        Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
        param.Add("DungeonID", DungeonID);
        param.Add("DropItemList", DropItemData);
	    
        // Opens the list only when no such popup exists, so a second tap does not stack a
        // duplicate.
        if (UIManager.GetWindowLike("PopupQuestDropItemList") == null)
        {
            UIManager.ShowModal("PopupQuestDropItemList", param, SwipeReset);
        }
    }//public void OpenDropList()

    public void ResetDropItemUI()
    {
        if (DropItems == null)
            return;

        foreach (var DropItem in DropItems)
        {
            // A null update empties each widget without destroying it, so the pool keeps its size.
            DropItem.UpdateData(null);
        }
    }

    public void SwipeReset(Dictionary<string, System.Object> Param)
    {
        // During the main tutorial, IsOtherUI is left true.
        if (TutorialManager.Instance.IsTutorial)
            return;

        GestureManager.Instance.IsOtherUI = false;
    }

    private void SetArrowView()
    {
        //スクロールできるアイテムだけ
        if (DropItemData.Count <= WidgetItemGet.UNSCROLL_COUNT)
        {
            if (IconArrow != null)
            {
                IconArrow.SetActive(false);
            }
        }
        else
        {
            if (IconArrow != null)
            {
                IconArrow.SetActive(true);
            }
        }

    }//private void SetArrowView()
}
