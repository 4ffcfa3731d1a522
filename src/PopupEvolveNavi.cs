/*
 * Runs an evolution navigator popup with three tabs: evolvable monsters, monsters awaiting
 * rebirth, and monsters whose ex ability is not set. Initialize first collects, from the running
 * WORLD-map events, the monster ids whose materials drop and the base monsters of unmet rebirth
 * relations. It then builds one row-parameter list per tab from those ids, so the collection must
 * come before the Create*List calls. TabChange sets the subtitle, clears the scroll view and
 * starts LoadWaitSpinner to fill it, while Update shows a spinner if loading runs past one second.
 * TeldevoPrefs flags drive the NEW markers on the rebirth and episode tabs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupEvolveNavi : UIWindow
{
    #region typedef
    enum TABSTATE{
        EVOLVE,
        REBIRTH,
        EPISODE
    }

    /// <summary>
    /// The non-negative values 0 to 2 double as indices into the tab object lists in TabChange.
    /// NONE (-1) is the starting value, so the first TabChange(EVOLVE) is not skipped as a repeat.
    /// </summary>
    private enum VIEWSTATE
    {
        NONE = -1,
        EVOLVE,
        REBIRTH,
        EPISODE,
    }
    #endregion

    #region member
    [SerializeField] private List<GameObject> m_tabActiveObjList;
    [SerializeField] private List<GameObject> m_tabButtonObjList;
    [SerializeField] private ScrollViewSystem m_scrollView;
    [SerializeField] private UILabel m_subTitlelabel;
    [SerializeField] private UILabel m_hasNotListLabel;
    [SerializeField] private GameObject m_scrollbar;
    [SerializeField] private GameObject m_scrollThumb;
    [SerializeField] private GameObject m_rebirthNewPop;
    [SerializeField] private GameObject m_episodeNewObj;

    /// <summary>
    /// Seconds accumulated by Update while m_loadState is LOADING; reset to 0 when loading ends.
    /// </summary>
    private float m_loadingTime = 0;

    [SerializeField]
    private LOAD_STATE	m_loadState = LOAD_STATE.NONE;

    /// <summary>
    /// Overwritten by CreateEvolveMonsterList and CreateFusionMonsterList; the loop in Initialize
    /// uses a local variable of the same name instead.
    /// </summary>
    private Dictionary<int, userMonsterData> userMonsterDictionary = new Dictionary<int, userMonsterData> ();
    private List<userMonsterData> monsterList = new List<userMonsterData>();
    private List<Dictionary<string, object>> m_evolveMonsterParam = new List<Dictionary<string, object>>();
    private List<Dictionary<string, object>> m_fusionMonsterParam = new List<Dictionary<string, object>>();
    private List<Dictionary<string, object>> m_episodeMonsterParam = new List<Dictionary<string, object>>();
    /// <summary>
    /// Ids of owned monsters whose MaterialId matches a drop in a running event. An id is added
    /// once per matching drop, so it can repeat; it is only used through Contains.
    /// </summary>
    List<int> m_EventGetMonsterIdList = new List<int>();
    /// <summary>
    /// Base monsters of NeedType 1 rebirth relations whose required monster is missing or short of
    /// souls; used to put these monsters first in the rebirth tab.
    /// </summary>
    List<int> m_RebirthGetMonsterIdList = new List<int>();

    private VIEWSTATE m_viewState = VIEWSTATE.NONE;

    #endregion

    #region Callbacks
    public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
    {
        base.Initialize( data, cb );

        // The scroll view is initialised before its panel is read, and its depth is set relative
        // to this window's panel.
        m_scrollView.Init();

        if ( null != m_scrollView.ScrollView )
        {
            SetPanelDepthByParent( m_scrollView.ScrollView.panel, 1 );
        }

        // Cleared so a repeat Initialize does not carry over ids from an earlier call.
        m_EventGetMonsterIdList.Clear ();
        m_RebirthGetMonsterIdList.Clear ();
        WorldQuestData questData = masterDataManager.Instance.worldQuestData;
        
        //開催中のものを表示
        List<DropItem> materialList = new List<DropItem>();
        foreach( KeyValuePair<int, WorldEventInfo> info in questData.GetWorldEventInfoByMapType( WorldMap.MapType.WORLD ) )
        {
            materialList.AddRange( DataAgent.Instance.GetMaterialDropList( info.Value.WorldStageId, 0 ) );
            
            //================
            // 転生RelationList
            //================
            List<MonsterRebirthRelationTable.MonsterRebirthRelationData> RebirthData = info.Value.RebirthData;
            foreach (MonsterRebirthRelationTable.MonsterRebirthRelationData _data in RebirthData)
            {
                // モンスター転生
                if (_data.NeedType == 1)
                {
                    // Only NeedType 1 relations are checked. For example, with NeedValue 10 and an
                    // owned required monster at 7 souls, the condition holds and the owned base
                    // monster is flagged; at 10 souls it is not.
                    userMonsterData uMonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(_data.NeedMonsterCategoryId);
                    if (uMonsterData == null || uMonsterData.Souls < _data.NeedValue)
                    {
                        // 転生元モンスターをセット
                        userMonsterData uMonsterData1 = masterDataManager.Instance.userMonster.getMonsterByCategory(_data.BaseMonsterCategoryId);
                        if (uMonsterData1 != null) {
                            m_RebirthGetMonsterIdList.Add (uMonsterData1.MonsterId);
                        }
                    }
                }
            }
        }

        Dictionary<int, userMonsterData> userMonsterDictionary = masterDataManager.Instance.userMonster.GetUserMonsterDataList();
        foreach( KeyValuePair<int, userMonsterData> userData in userMonsterDictionary )
        {
            monsterMasterData monsterData    = masterDataManager.Instance.getMonsterMasterData( userData.Value.MonsterId );
            for( int i = 0; i < materialList.Count; ++i )
            {
                // Owned monsters are matched through their MaterialId against each drop's IconID,
                // so a monster is flagged when the material it needs drops in a running event.
                if( materialList[i].IconID == monsterData.MaterialId )
                {
                    m_EventGetMonsterIdList.Add(monsterData.MonsterId);
                }
            }
        }
        // All three lists are built once here, after both id lists are complete, and tabs
        // afterwards only display them.
        CreateEvolveMonsterList();
        CreateFusionMonsterList();
        CreateEpisodeMonsterList();
        TabChange( VIEWSTATE.EVOLVE );

        // A NEW marker stays visible while its pref is 0; the tab handlers set the pref to 1 on
        // the first visit.
        UIUtil.SetActive(m_rebirthNewPop, TeldevoPrefs.GetInt (TeldevoPrefs.GKEY.EVO_NAVI_ORDEAL_CONFIRM_NEW) == 0);
        UIUtil.SetActive(m_episodeNewObj, TeldevoPrefs.GetInt (TeldevoPrefs.GKEY.EPISODE_EVOL_NAVI_NEW) == 0);

        //最新のイベント情報をとってくる
        UIManager.ShowOverlay( "Spinner" );
        // The spinner opened above is closed by either handler, so it does not stay up when the
        // request fails.
        APIAgent.Instance.Access( APIAccessId.ID.WORLD_GET_DAILY_EVENT_INFO, this, "SuccessEventInfo", "ErrorEventInfo" );
    }

    /// <summary>
    /// 通信成功
    /// </summary>
    void SuccessEventInfo()
    {
        UIManager.CloseOverlay( "Spinner" );
    }

    /// <summary>
    /// 通信失敗
    /// </summary>
    void ErrorEventInfo()
    {
        //失敗してもスピナーを消す
        UIManager.CloseOverlay( "Spinner" );
    }

	/// <summary>
	/// While DataAgent reports a purchase in progress, the request to hide is ignored and the popup
	/// stays open.
	/// </summary>
	public override void Hide()
	{
		//現在課金を行っている最中か
		if( DataAgent.Instance.HaltPurchase == true )
		{
			return;
		}

		base.Hide();
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

    #endregion

    #region ButtonEvents

    public void OnTapEvolveTab()
    {
        TabChange( VIEWSTATE.EVOLVE );
    }

    /// <summary>
    /// The first visit to the rebirth tab stores 1 for its pref, saves it, and hides the NEW
    /// marker.
    /// </summary>
    public void OnTapFusionTab()
    {
        TabChange( VIEWSTATE.REBIRTH );

        if( TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.EVO_NAVI_ORDEAL_CONFIRM_NEW ) == 0 )
        {
            TeldevoPrefs.SetInt( TeldevoPrefs.GKEY.EVO_NAVI_ORDEAL_CONFIRM_NEW, 1 );
            TeldevoPrefs.Save();
            UIUtil.SetActive( m_rebirthNewPop, false );
        }
    }

    /// <summary>
    /// エピソードタブボタン
    /// ( エピソードタブに 「NEW」 マークつけるため一回ボタン消す )
    /// </summary>
    public void OnTapEpisodeTab()
    {
        // The episode tab clears its NEW marker the same way, but before switching tabs instead of
        // after.
        if (  TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.EPISODE_EVOL_NAVI_NEW ) == 0  )
        {
            TeldevoPrefs.SetInt( TeldevoPrefs.GKEY.EPISODE_EVOL_NAVI_NEW , 1 );
            TeldevoPrefs.Save();
            UIUtil.SetActive( m_episodeNewObj , false ); 
        }
        
        TabChange( VIEWSTATE.EPISODE );
    }

    #endregion

    #region Function
    /// <summary>
    /// 進化モンスターリスト作成
    /// </summary>
    private void CreateEvolveMonsterList()
    {
        // Keeps owned monsters that are not caught by IsMonsterCanEvolve, whose rebirth state is
        // COMPLETE, that have a next evolution, and whose RebirthStageId is 0. Monsters whose
        // material drops in a running event are listed first.
        m_evolveMonsterParam.Clear();
        userMonsterDictionary = masterDataManager.Instance.userMonster.GetUserMonsterDataList();

        monsterList = new List<userMonsterData>();
        monsterList.Clear();

        List<userMonsterData> normalMonsterList = new List<userMonsterData>();
        normalMonsterList.Clear();

        foreach( KeyValuePair<int, userMonsterData> userData in userMonsterDictionary )
        {
            //合成進化は含まない
            if (MonsterManager.IsMonsterCanEvolve (userData.Value.MonsterId))
            {
                continue;
            }

            //転生待ちはふくまない
            if (userData.Value.RebirthState != UserMonster.REBIRTH_STATE.COMPLETE)
            {
                continue;
            }

            //これ以上進化しないはふくまない
            monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData( userData.Value.MonsterId );
            if (monsterData == null || monsterData.NextEvolveMonster == null || monsterData.RebirthStageId > 0)
            {
                continue;
            }

            if (m_EventGetMonsterIdList.Contains(userData.Value.MonsterId))
            {
                monsterList.Add(userData.Value);
            }
            else
            {
                normalMonsterList.Add(userData.Value);
            }
        }

        // Each group is sorted separately and then joined, so event monsters always come first
        // regardless of rarity.
        monsterList.Sort (ListSortSet);
        normalMonsterList.Sort(ListSortSet);
        monsterList.AddRange (normalMonsterList);
        normalMonsterList = null;    
        for (int i = 0;i < monsterList.Count; i++) {
            Dictionary<string, object> dic = new Dictionary<string, object> ();
            dic.Add ("monsterData", monsterList [i]);
            // isDropable tells a row whether the monster's material currently drops in an event.
            dic.Add ("isDropable", m_EventGetMonsterIdList.Contains (monsterList [i].MonsterId));
            m_evolveMonsterParam.Add (dic);
        }
    }

    /// <summary>
    /// True when the monster's id appears in m_EventGetMonsterIdList; it is the same test as the
    /// Contains call used in CreateEvolveMonsterList.
    /// </summary>
    private bool EvolveGetEventCheck(userMonsterData uMonsterData){
        for (int i = 0; i < m_EventGetMonsterIdList.Count; i++) {
            if(m_EventGetMonsterIdList[i] == uMonsterData.MonsterId){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 転生モンスターリスト作成
    /// </summary>
    private void CreateFusionMonsterList()
    {
        // Keeps owned monsters whose rebirth state is neither COMPLETE nor CAN_EVOLVE and whose
        // final evolution has a rebirth stage. Monsters from m_RebirthGetMonsterIdList come first.
        m_fusionMonsterParam.Clear();
        userMonsterDictionary = masterDataManager.Instance.userMonster.GetUserMonsterDataList();

        monsterList = new List<userMonsterData>();
        monsterList.Clear();

        List<userMonsterData> normalMonsterList = new List<userMonsterData>();
        normalMonsterList.Clear();

        foreach( KeyValuePair<int, userMonsterData> userData in userMonsterDictionary )
        {
            //転生完了は表示しない
            if ( userData.Value.RebirthState == UserMonster.REBIRTH_STATE.COMPLETE)
            {
                continue;
            }

            //合成可、または最終進化に転生ステージがないものは表示しない
            if ( userData.Value.RebirthState == UserMonster.REBIRTH_STATE.CAN_EVOLVE || FusionWaitCheck (userData.Value))
            {
                continue;
            }

            if (m_RebirthGetMonsterIdList.Contains(userData.Value.MonsterId))
            {
                monsterList.Add(userData.Value);
            }
            else
            {
                normalMonsterList.Add(userData.Value);
            }
        }

        monsterList.Sort (ListSortSet);
        normalMonsterList.Sort(ListSortSet);
        monsterList.AddRange (normalMonsterList);
        normalMonsterList = null;
       
        for (int i = 0;i < monsterList.Count; i++) {
            Dictionary<string, object> dic = new Dictionary<string, object> ();
            dic.Add ("monsterData", monsterList [i]);
            // FusionFlag marks every row of this list as a rebirth-tab row.
            dic.Add ("FusionFlag", true);
            dic.Add ("isDropable", m_RebirthGetMonsterIdList.Contains (monsterList [i].MonsterId));
            m_fusionMonsterParam.Add (dic);
        }
    }

    /// <summary>
    /// Follows the monster to its last evolution and returns true when that form's RebirthStageId
    /// is 0, meaning there is no rebirth stage to wait for.
    /// </summary>
    private bool FusionWaitCheck(userMonsterData uMonsterData){
        int lastEvoMonsterId = MonsterManager.GetLastEvolutionMonsterId(uMonsterData.MonsterId);
        monsterMasterData MasterData = masterDataManager.Instance.getMonsterMasterData(lastEvoMonsterId);
        return MasterData.RebirthStageId == 0 ? true : false;
    }

    /// <summary>
    /// エピソードモンスターリスト作成
    /// </summary>
    private void CreateEpisodeMonsterList()
    {
        // 開催中のイベントを取得
        Dictionary<int, WorldEventInfo> _evenInfoList = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType( WorldMap.MapType.WORLD );
        // ユーザー持ちのモンスターを全て取得
        Dictionary<int, userMonsterData> userMonsterDic = masterDataManager.Instance.userMonster.GetUserMonsterDataList();

        // 開催イベント中のモンスターを取得
        System.Func<int ,bool > func = (int _category ) => 
        {
            // Returns true when the category appears in the EpisodeMonsters of any running WORLD
            // event. The inner break ends the scan of one array, and the outer break stops
            // scanning events once a match is found.
            bool isEventAppearMonster = false;
            foreach ( int _infoListKeys in  _evenInfoList.Keys )
            {
                // EpisodeMonsterList取得
                int[] EpisodeMonsterCategoryList = _evenInfoList[_infoListKeys].EpisodeMonsters;
                if( EpisodeMonsterCategoryList != null && EpisodeMonsterCategoryList.Length > 0 )
                {
                    for( int i = 0; i < EpisodeMonsterCategoryList.Length; ++i )
                    {
                        if( _category == EpisodeMonsterCategoryList[i] )
                        {
                            isEventAppearMonster = true;
                            // 同じIDが見つかったら
                            break;
                        }
                    }
                    if( isEventAppearMonster )
                    {
                        // キーのループを中止
                        break;
                    }
                }
            }
            return isEventAppearMonster;

        };

        List<userMonsterData> eventAppearMonsterList = new List<userMonsterData>();
        List<userMonsterData> NotEventAppearMonsterList = new List<userMonsterData>();
        foreach ( int keyItem in userMonsterDic.Keys )
        {
            // Monsters whose master data has no ex ability (0) are skipped, as are monsters whose
            // own ExAbilityId is already above 0.
            monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(userMonsterDic[keyItem].MonsterId);
            // 神器情報がなかったら
            if (monsterData.ExAbilityId == 0) continue;

            // 装備中だったら
            if (userMonsterDic[keyItem].ExAbilityId > 0) continue; 

            if (func(monsterData.MonsterCategoryId))
            {
                eventAppearMonsterList.Add (userMonsterDic [keyItem]);
            }
            else
            {
                NotEventAppearMonsterList.Add (userMonsterDic [keyItem]);
            }
        }

        // Event monsters come first; neither group is sorted, so order within each follows the
        // dictionary's enumeration.
        eventAppearMonsterList.AddRange(NotEventAppearMonsterList);

        for (int i=0; i<eventAppearMonsterList.Count; ++i)
        {
            Dictionary<string, object> dic;
            dic = new Dictionary<string, object> ();
            // Episode rows carry only the monster id and an "episode" flag, not the
            // userMonsterData object used by the other two tabs.
            dic.Add ("monsterID",eventAppearMonsterList[i].MonsterId);
            dic.Add ("episode",true);
            m_episodeMonsterParam.Add (dic);
        }

    }


    /// <summary>
    /// Orders by rarity, then level, both descending. For example, x with Rarity 5 and y with
    /// Rarity 4 gives -1, so x comes first; equal rarity and level gives 0, and List.Sort does not
    /// keep such ties in their original order.
    /// </summary>
    private int ListSortSet ( userMonsterData x, userMonsterData y ){
        if (x.Rarity < y.Rarity) {
            return 1;
        }
        if (x.Rarity > y.Rarity) {
            return -1;
        }
        if (x.Level < y.Level) {
            return 1;
        }
        if (x.Level > y.Level) {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// サブタブ処理
    /// </summary>
    /// <param name="state"></param>
    private void TabChange( VIEWSTATE state )
    {
        //同じ場合は処理いれない
        if ( state == VIEWSTATE.EVOLVE )
        {
            // Selecting the tab already shown returns without clearing or reloading the list.
            if ( m_viewState == VIEWSTATE.EVOLVE )
            {
                return;
            }
            UIUtil.SetText( m_subTitlelabel, UIManager.LocalizeKey( "EVOLVE_NAVI_SUB_TITLE_1" ) );
        }
        else if (state == VIEWSTATE.REBIRTH )
        {
            if ( m_viewState == VIEWSTATE.REBIRTH )
            {
                return;
            }
            UIUtil.SetText( m_subTitlelabel, UIManager.LocalizeKey( "EVOLVE_NAVI_SUB_TITLE_2" ) );
        }
        else if ( state == VIEWSTATE.EPISODE )
        {
            if ( m_viewState == VIEWSTATE.EPISODE )
            {
                return;
            }
            UIUtil.SetText( m_subTitlelabel, UIManager.LocalizeKey( "POPUP_EVOLVE_NAVI_EX_MESSAGE" ) );
        }
        // モンスターリスト削除
        m_scrollView.Clear();
        // ローディングスピナー
        StartCoroutine( LoadWaitSpinner( state ) );
        m_viewState = state;

        // Tab i shows its active object and hides its button when i equals the view state, so both
        // lists must have an entry for every VIEWSTATE index.
        for ( int i = 0; i < m_tabActiveObjList.Count; ++i )
        {
            UIUtil.SetActive( m_tabActiveObjList[i], i == ( int )m_viewState );
            UIUtil.SetActive( m_tabButtonObjList[i], i != ( int )m_viewState );
        }
    }

    private IEnumerator LoadWaitSpinner( VIEWSTATE state )
    {
        // LOADING makes Update start timing, so the spinner only appears if this coroutine takes
        // more than one second to finish.
        m_loadState = LOAD_STATE.LOADING;
        UIUtil.SetActive( m_hasNotListLabel.gameObject, false );

        if( state == VIEWSTATE.EVOLVE )
        {
            if ( m_evolveMonsterParam.Count > 0 )
            {
                m_scrollView.Init();
                m_scrollView.SetData( "ListPartEvolveNavi", m_evolveMonsterParam );

                if ( null != m_scrollView.ScrollView )
                {
                    SetPanelDepthByParent( m_scrollView.ScrollView.panel, 1 );
                }

                m_scrollView.ScrollView.ResetPosition();
                // The scrollbar is shown only for more than 4 rows: 4 rows hide it, and 5 rows
                // show it.
                bool active = ( m_evolveMonsterParam.Count <= 4 ) ? false : true;
                yield return StartCoroutine( ScrollBarActive( active ) );
            }
            else
            {
                //モンスターがいない
                UIUtil.SetActive( m_hasNotListLabel.gameObject, true );
                m_hasNotListLabel.text = UIManager.LocalizeKey( "EVOLVE_NAVI_NOT_MONSTER" );
            }
        }
        else if( state == VIEWSTATE.REBIRTH )
        {
            // An empty rebirth list shows no message and leaves the scrollbar as it was, unlike
            // the other two tabs.
            if ( m_fusionMonsterParam.Count > 0 )
            {
                m_scrollView.Init();
                m_scrollView.SetData( "ListPartEvolveNavi", m_fusionMonsterParam );

                if ( null != m_scrollView.ScrollView )
                {
                    SetPanelDepthByParent( m_scrollView.ScrollView.panel, 1 );
                }

                m_scrollView.ScrollView.ResetPosition();
                bool active = ( m_fusionMonsterParam.Count <= 4 ) ? false : true;
                yield return StartCoroutine( ScrollBarActive( active ) );
            }
        }
        else if (state == VIEWSTATE.EPISODE)
        {
            bool scroolActive = false;
            if( m_episodeMonsterParam.Count > 0 )
            {
                m_scrollView.Init();
                m_scrollView.SetData( "ListPartEvolveNavi" , m_episodeMonsterParam );

                if( m_scrollView.ScrollView != null )
                {
                    SetPanelDepthByParent( m_scrollView.ScrollView.panel , 1 );
                }

                m_scrollView.ScrollView.ResetPosition();
                // The scrollbar flag stays false when the list is empty, so the call below hides
                // the bar in that case too.
                scroolActive = ( m_episodeMonsterParam.Count <= 4 ) ? false : true;
            }
            else
            {
                UIUtil.SetActive( m_hasNotListLabel.gameObject , true );
                m_hasNotListLabel.text = UIManager.LocalizeKey( "EVOLVE_NAVI_NOT_EX_ABILITY" );
            }

            yield return StartCoroutine( ScrollBarActive( scroolActive ) );
        }
        // Returning to NONE stops Update from raising the spinner after loading has finished.
        m_loadingTime = 0;
        m_loadState = LOAD_STATE.NONE;
        yield return new WaitForEndOfFrame();//１フレーム待たないとスピナー消すときにスクロールビューがアクティブになる
        // Closed whether or not Update ever showed the spinner.
        UIManager.CloseOverlay( "Spinner" );
    }


    /// <summary>
    /// 即処理があると不使用に動きがとまって見えるため
    /// ローディングスピナーの発動を遅延
    /// </summary>
    private void Update()
    {
        // For example, two frames of 0.6 s bring m_loadingTime to 1.2, past the one-second
        // threshold; the spinner is shown once and LOADING_WITH_SPINNER prevents it from being
        // shown again.
        if ( m_loadState == LOAD_STATE.NONE ) return;
        switch ( m_loadState )
        {
            case LOAD_STATE.LOADING:
                {
                    m_loadingTime += Time.deltaTime;
                    if ( 1.0f < m_loadingTime )
                    {
                        m_loadState = LOAD_STATE.LOADING_WITH_SPINNER;
                        UIManager.ShowOverlay( "Spinner" );
                    }
                } break;
            case LOAD_STATE.LOADING_WITH_SPINNER:
                {

                } break;
        }
    }

    /// <summary>
    /// Waits until the end of the frame before showing or hiding the scrollbar and thumb.
    /// </summary>
    private IEnumerator ScrollBarActive( bool active )
    {
        yield return new WaitForEndOfFrame();
        UIUtil.SetActive( m_scrollbar, active );
        UIUtil.SetActive( m_scrollThumb, active );
    }

    /// <summary>
    /// Tracks loading progress: NONE when idle, LOADING while being timed, and LOADING_WITH_SPINNER
    /// once the spinner has been shown.
    /// </summary>
    private enum LOAD_STATE
    {
        NONE = 0,
        LOADING,
        LOADING_WITH_SPINNER,
    }
    #endregion
}
