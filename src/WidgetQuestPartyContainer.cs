/*
 * Shows the player's parties in the current group as a looping three-slot carousel inside an NGUI
 * scroll view, with a page indicator and buttons that are forwarded to each slot's
 * WidgetQuestParty. Slot 0 sits in the centre and shows the selected group index, slot 1 sits to
 * the right and shows the next party, and slot 2 sits to the left and shows the previous one. When
 * a drag is released, Update steps a small state machine. It moves the view one slot width,
 * changes the selected index, rotates the slot list, and refills only the slot that came into
 * view. UpdateQuestParty and BuildQuestParty reload the selected party from
 * DataAgent.LastUsedParty. Selection changes are saved back through MonsterManager and reported to
 * registered callbacks. The chosen rental deck is kept in a static field, so it is shared by every
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetQuestPartyContainer : UICommonWidget
{

    /// <summary>
    /// Direction of the finished drag: LEFT means the content was pulled left, which moves to the
    /// next party; RIGHT moves to the previous one; CENTER only snaps back.
    /// </summary>
    enum DIRECTION{
        CENTER=0,
        RIGHT,
        LEFT    
    }
    /// <summary>
    /// Current step of the swipe state machine run by Update; NONE means idle and is the only state
    /// in which a mouse release starts a new move.
    /// </summary>
    ANIMATION_STATE m_animState;
    enum ANIMATION_STATE{
        NONE,
        ROTATION_START,
        ROTATION,
        ROTATION_END
    }

    /// <summary>
    /// Horizontal distance between slots: slot 1 is placed at +900 and slot 2 at -900, and a full
    /// swipe scrolls exactly this far.
    /// </summary>
    private const float PARTYSIZE=900.0f;
    public int GetCurrentPartyIdxTotal()
    {
        return masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(m_partyIdxByGrp);
    }

    public QuestManager.QuestPartySetting PartySetting { get { return m_PartySetting; } }
    /// <summary>
    /// Used both as the per-frame scroll step during the animation and as the drag distance a
    /// release must pass to count as a swipe.
    /// </summary>
    private const float scrollSpeed = 100f;
    /// <summary>
    /// Number of slot widgets; every loop over MonsterPartyList by index assumes that
    /// BuildQuestParty has already created this many.
    /// </summary>
    const int VisibleItem = 3;

    [SerializeField]
    private UIScrollView m_scrollView;
    [SerializeField]
    private GameObject m_indicatorPosDefault;
    [SerializeField]
    private GameObject m_indicatorPosNoArtifact;

    //ページングのアイテムの初期化
    PageIndicator PartyIndicator;

    //動き終わったら次の状態を作りやすくする
    System.Action<int> CBOnIndexChange = null;
    /// <summary>
    /// Slot widgets ordered by role (0 centre, 1 right, 2 left) rather than by creation order;
    /// ROTATION_END reorders them after each swipe.
    /// </summary>
    List<GameObject> MonsterPartyList;
    DIRECTION TempDirection; //端までとパーティー回転のため

    /// <summary>
    /// Number of parties in the current group; every wrap-around modulo in this class uses it.
    /// </summary>
    int PartyMax = 0;
    int CurrentIndex = 0;
    [System.NonSerialized]
    private int m_partyIdxByGrp = 0; //グループ番号開始
    bool WaitingForResponse = false;
    bool IsCached = false;
    /// <summary>
    /// Stage id used for the load button and the ranking lookup; zero or less disables
    /// OnEventMonsterLoad and leaves StageId out of the widget data.
    /// </summary>
    int WorldStagetId = 0; //LoadButtonのためのステージ情報

    public static WidgetQuestPartyContainer Instance { get { return instance; } }
    private static WidgetQuestPartyContainer instance = null;

    private QuestManager.QuestPartySetting m_PartySetting = null;
    private System.Collections.Generic.Dictionary<int, MonsterPowerUp> PowerUpDic {
        get { return PartySetting != null ? PartySetting.PowerUpDic : null; }
    }

    private PopupQuestConfirm m_PopupQuestConfirm = null;

    private System.Action m_PartyEditCallBack = null;
    private System.Action<int> m_groupChangedCallback = null;

    /// <summary>
    /// Static storage, so a selected rental deck is shared by every container and stays set after
    /// this widget is rebuilt.
    /// </summary>
    private static RentalDeckDetail LastRentalDeck = null;
    public RentalDeckDetail SelectedRentalDeck {
        get {
            return WidgetQuestPartyContainer.LastRentalDeck;
        } private set {
            WidgetQuestPartyContainer.LastRentalDeck = value;
        }
    }

    //-------------------------------------------------------------

    //-------------------------------------------------------------
    //@info パーティーの1と3は今と一つ右、左が表示されているので4分割ページング
    //-------------------------------------------------------------
    public void UpdateLoadButtons(bool value,int stageId)
    {
        // The stage id is stored before the slots are updated so that OnEventMonsterLoad, which a
        // load button can call back into, reads the new stage.
        WorldStagetId = stageId;
        for (int i = 0;i < VisibleItem; ++i) {
            WidgetQuestParty wqp = MonsterPartyList[i].GetComponent<WidgetQuestParty>();
            wqp.SetLoadButtonActive(value, this);
        }
    }
    //------------------------------------------------------------
    //@ 試練チャレンジヒント表示処理
    //

    public void SetForAdventHint(int _stageId, int _ordealMonsterId) {
        // Stored even when the slots do not exist yet, so that a later BuildQuestParty passes it
        // to every slot as StageId.
        WorldStagetId = _stageId;

        if(MonsterPartyList == null) {
            return;
        }

        for (int i = 0; i < VisibleItem; ++i) {
            WidgetQuestParty wqp = MonsterPartyList[i].GetComponent<WidgetQuestParty>();
            wqp.SetStageId(WorldStagetId);
            wqp.SetOrdealMonsterId(_ordealMonsterId);
        }
    }

    public void UpdatePartyMonsterIcons() {
        // ※アイコンのみの対応なので 100%成功しないもの
        for(int updateCount = 0;updateCount != VisibleItem;++updateCount) {
            //Itemの右から3パーティ分のパーティ番号をセットし
            int totalIdx = GetTotalPartyIdx(updateCount);
            // Refills the three slots for the current selection without moving them, e.g. with 5
            // parties and selection 0 the slots show 0, 1 and 4 of the group.
            UpdateParty(totalIdx, MonsterPartyList[updateCount]);
        }
    }

    public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        instance = this;

        // Read before BuildQuestParty, because BuildQuestParty puts this popup into the data that
        // every slot widget receives.
        if(data != null && data.ContainsKey("PopupQuestConfirm")) {
            m_PopupQuestConfirm = (PopupQuestConfirm)data["PopupQuestConfirm"];
        }

        // The slots are built only once per component; later Initialize calls keep them, and
        // UpdateQuestParty refreshes their content.
        if(!IsCached) { 
            BuildQuestParty(data);             
        }
    }

    public UIPanel GetDisplayPanel()
    {
        return m_scrollView.panel;
    }

    public void ChangeParent(GameObject Parent, bool _change2D = false)
    {
        // Moves this existing object under the new parent instead of copying it, then makes sure
        // it is active.
        NGUITools.AddChildWithoutInstantiate(Parent, gameObject);
        gameObject.SetActive(true);

        // In 2D mode the container, scroll view and both possible indicator anchors go to the blur
        // layer; otherwise only objects currently on the blur layer are moved to the no-blur
        // layer.
        if(_change2D) {
            gameObject.layer = UIManager.LayerBlur;
            m_scrollView.gameObject.layer = UIManager.LayerBlur;

            if(m_indicatorPosDefault) UIUtil.RecursiveLayerChange(m_indicatorPosDefault.transform,UIManager.LayerBlur);
            if(m_indicatorPosNoArtifact) UIUtil.RecursiveLayerChange(m_indicatorPosNoArtifact.transform, UIManager.LayerBlur);
        } else {
            if(gameObject.layer == UIManager.LayerBlur) {
                gameObject.layer = UIManager.LayerNoBlur;
            }
            if(m_scrollView.gameObject.layer == UIManager.LayerBlur) {
                m_scrollView.gameObject.layer = UIManager.LayerNoBlur;
            }
            if(m_indicatorPosDefault) UIUtil.RecursiveLayerChange(m_indicatorPosDefault.transform,	UIManager.LayerNoBlur);
            if(m_indicatorPosNoArtifact) UIUtil.RecursiveLayerChange(m_indicatorPosNoArtifact.transform, UIManager.LayerNoBlur);
        }

        // 表示順を描画順に反映させる
        if(this.MonsterPartyList != null) {
            // Deactivating and then reactivating each slot makes it register again, so the drawing
            // order follows the current list order.
            foreach(var item in MonsterPartyList) {
                item.SetActive(false);
                item.SetActive(true);
            }
        }
    }

    public void UpdateMonsterIcons()
    {
        for (int i = 0; i < VisibleItem; ++i)
        {
            WidgetQuestParty wqp = MonsterPartyList[i].GetComponent<WidgetQuestParty>();
            wqp.UpdateParty(true);
        }
    }

    public void ScrollLock(bool value)
    {
        m_scrollView.CanDrag = !value;

        for (int i = 0; i < VisibleItem; ++i)
        {
            WidgetQuestParty wqp = MonsterPartyList[i].GetComponent<WidgetQuestParty>();
            wqp.SetActiveArrow(!value);
        }
    }

    public void EditButtonEnable(bool value)
    {
        for (int i = 0; i < VisibleItem; ++i)
        {
            WidgetQuestParty wqp = MonsterPartyList[i].GetComponent<WidgetQuestParty>();
            wqp.AllEditButtonEnable(value);
        }
    }

    public void ChatPostButtonEnable(bool value, string questTitle=null)
    {
        for (int i = 0; i < VisibleItem; ++i)
        {
            WidgetQuestParty wqp = MonsterPartyList[i].GetComponent<WidgetQuestParty>();
            wqp.ChatPostButtonEnable(value,questTitle);
        }
    }

    public void RentalPartyButtonEnable(bool value)
    {
        bool hasNew = false;
        // Each check in this chain forces the buttons off; hasNew is only computed when every
        // check passes, so hidden buttons never show a new-item mark.
        if(TutorialManager.Instance.IsTutorial) {
            value = false;
        }else if(!AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle)) {
            value = false;
        }else if(this.PartySetting == null) {
            value = false;
        }else if(!masterDataManager.Instance.RentalPartyList.ExistsList(PartySetting.EventType)) {
            value = false;
        }else {
            hasNew = masterDataManager.Instance.RentalPartyList.ExistsNew(PartySetting.EventType);
        }

        for(var i = 0;i < VisibleItem; ++i) {
            WidgetQuestParty wqp = MonsterPartyList[i].GetComponent<WidgetQuestParty>();
            // Each slot gets OnRentalDeckChanged as its callback, so picking a rental deck in any
            // slot reaches the same static selection.
            wqp.RentalPartyButtonEnable(value,hasNew, this.OnRentalDeckChanged);
        }
    }

    public void BallonTextActive(bool active,string text = "")
    {
        for (int i = 0; i < VisibleItem; ++i)
        {
            WidgetQuestParty wqp = MonsterPartyList[i].GetComponent<WidgetQuestParty>();
            wqp.BallonTextActive(active,text);
        }
    }

    public void UpdateQuestParty(System.Action<int> CallBack, bool _ignoreCallback = false)
    {
        // Clears a stored rental deck that cannot be used with the current event type, or any
        // stored deck when no setting is present, before the slots read it.
        if(this.SelectedRentalDeck != null) {
            if(this.PartySetting == null || !this.SelectedRentalDeck.CanUse(this.PartySetting.EventType)) {
                this.SelectedRentalDeck = null;
            }
        }

        // Monster and party data are refreshed first, so that the slot updates below show the
        // current parties.
        MonsterManager.UpdateMonsterData();
        MonsterManager.UpdateMonsterParty();

        // While a rental deck is set, dragging and the side arrows are turned off, so the carousel
        // cannot leave the rental party.
        ScrollLock(this.SelectedRentalDeck != null);

        //パーティー数が変わってる可能性があるので再取得
        CurrentIndex = 0;

        int totalPartyIdx = DataAgent.Instance.LastUsedParty;
        m_partyIdxByGrp = userData.ConvertTotalPartyIdxToByGrp(totalPartyIdx); //最後に選んだパーティー
        // PartyMax is read again because the number of parties in the group may have changed since
        // the last build.
        PartyMax = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;

        for (int i = 0; i < VisibleItem; ++i)
        {
            //若干効率悪いが、、、 やらないと前のモンスターアイコンが残る
            int totalIdx = GetTotalPartyIdx(i);
            UpdateParty(totalIdx, MonsterPartyList[i]);

            // Positions are also reset, because the list order may have been rotated by earlier
            // swipes; after this, list index again matches screen position.
            ResetPosition(MonsterPartyList[i], i);
        }

        //CallBackの中で表示されている全体パーティー番号が必要なので３つある最中に並んだまま呼ばれてしまうのを止める
        if(!_ignoreCallback) {
            // With _ignoreCallback the previous index callback is kept; callers that only refresh
            // (a group change, a rental deck change) use this so the callback is not replaced with
            // null.
            this.CBOnIndexChange = CallBack;
        }        
    }

    public void SetUpdatePartyEditCallBack(System.Action _callBack)
    {
        m_PartyEditCallBack = _callBack;
    }

    public void SetPartyGrpChangedCallback(System.Action<int> _callBack)
    {
        m_groupChangedCallback = _callBack;
    }

    public void ResetUpdatePartyEditCallBack()
    {
        m_PartyEditCallBack = null;
        // Clears both the edit callback and the group-change callback; slots refilled after this
        // no longer register OnPartyEdit.
        m_groupChangedCallback = null;
    }

    public void BuildQuestParty(System.Collections.Generic.Dictionary<string, object> data)
    {
        bool hideBg = false;

        MonsterManager.UpdateMonsterData();
        MonsterManager.UpdateMonsterParty();

        int totalPartyIdx = DataAgent.Instance.LastUsedParty;
        m_partyIdxByGrp = userData.ConvertTotalPartyIdxToByGrp(totalPartyIdx); //最後に選んだパーティー
        PartyMax = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;

        if(data != null && data.ContainsKey("Setting")) {
            m_PartySetting = (QuestManager.QuestPartySetting) data["Setting"];

            if(m_PartySetting != null) {
                // Hiding the background is only taken from a setting that is present; without a
                // setting hideBg stays false and m_PartySetting is cleared.
                hideBg = m_PartySetting.IsHideBackGroundImage;
            }
            
        }else {
            m_PartySetting = null;
        }

        MonsterPartyList = new List<GameObject>();
        // One dictionary is reused for all three slots; PartyNumber and StageId are overwritten on
        // each pass, and the other entries are the same for every slot.
        Dictionary<string, object> Temp = new Dictionary<string, object>();
        // The delegate reads WaitingForResponse at the moment a slot asks, so slots see later
        // changes without being rebuilt.
        System.Func<bool> pressEnabled = ()=>{ return !WaitingForResponse; };
        Temp.Add("CanPressWidget",pressEnabled);
        Temp.Add("PartyNumber", 0);
        Temp.Add("hideBg", hideBg); //一人で編成している事項がフィーバーなどあるので隠す用に追加
        Temp.Add("PopupQuestConfirm", this.m_PopupQuestConfirm);
        Temp.Add("PowerUpDic",this.PowerUpDic);
        for (int i = 0; i < VisibleItem; ++i)
        {
            Temp["PartyNumber"] = this.GetTotalPartyIdx(i);
            if (WorldStagetId > 0) Temp["StageId"] = WorldStagetId;

            UIBase uiWQPP = UIManager.LoadCommonWidget("WidgetQuestParty", Temp);
            WidgetQuestParty wqp = (WidgetQuestParty)uiWQPP;
            wqp.SetContainer(this);

            wqp.TutorialMode(TutorialManager.Instance.IsTutorial);

            wqp.ResetUpdateCallBack();

            wqp.SetPartyGUISetting(m_PartySetting);

            GameObject uitempGO = NGUITools.AddChildWithoutInstantiate(m_scrollView.gameObject, uiWQPP.gameObject);
            // Places the new widget at its role position (0, +900 or -900) before it is added to
            // the list at the same index.
            ResetPosition(uitempGO, i);
            MonsterPartyList.Add(uitempGO);
        }

        // Marks the slots as built so that Initialize does not create a second set.
        IsCached = true;
    }

    public void ResetDisplay()
    {
        EditButtonEnable(false);
        ChatPostButtonEnable(false);
        RentalPartyButtonEnable(false);
    }

    public void LoadPartyIndicator(UIBase parentUI,bool setPanelDepth = true)
    {
        int partyNumMax = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp; //一番右に合わせてアイテムを作りページング
        // The indicator is created and attached only once; later calls only update the panel depth
        // and the bulbs.
        if(PartyIndicator == null) {
            UIBase uiIndicator = UIManager.LoadCommonWidget("PartyIndicator");
            PartyIndicator = uiIndicator.GetComponent<PageIndicator>();
            PartyIndicator.BuildIndicator(partyNumMax, 4, true);  //要素数 - 最大に表示される要素数
            UIUtil.RecursiveLayerChange( uiIndicator.transform, parentUI.gameObject.layer );	//Layerを変更しなければ2Dに写らない

            // The indicator is attached under one of two anchors, chosen by whether the artifact
            // deck is enabled.
            var curObj = Singleton<ArtifactManager>.Instance.IsEnableDeck() ? m_indicatorPosDefault : m_indicatorPosNoArtifact;
            NGUITools.AddChildWithoutInstantiate(curObj, uiIndicator.gameObject);
        }

        if(setPanelDepth) {
            // Sets the indicator panel depth from parentUI with an offset of 1.
            parentUI.SetPanelDepthByParent(PartyIndicator.transform.GetComponent<UIPanel>(), 1);
        }

        RebuildPartyIndicator();
    }

    private void RebuildPartyIndicator()
    {
        if(PartyIndicator == null) return;

        if(this.SelectedRentalDeck == null) {
            UpdatePartyIndicator();
            PartyIndicator.gameObject.SetActive(true);

            // Highlights the last used party, converted from a total index to the group index that
            // the bulbs use.
            PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(DataAgent.Instance.LastUsedParty), true);
        }else {
            // While a rental deck is selected the page bulbs have no meaning, so the indicator is
            // hidden.
            PartyIndicator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// パーティーましにパーティーが拡張された時のアニメーションなど
    /// </summary>
    private void UpdatePartyIndicator()
    {
        if(PartyIndicator == null) return;
        int partyNumMax = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
        Debug.LogWarning("UpdatePartyIndicator to " + partyNumMax);
        // Adds or removes bulbs by the difference between the party count and the current bulb
        // count, e.g. 5 parties and 3 bulbs gives AddSubIndicator(2).
        int update = partyNumMax - PartyIndicator.BulbCount;
        PartyIndicator.AddSubIndicator(update);
    }

    /*-------------------------------------------------------------------------------/
     * @brief ボタン操作系
    /-------------------------------------------------------------------------------*/
    //Middleのパーティーを編集したとき
    public void OnPartyEdit()
    {
        if(m_PartyEditCallBack != null) {
            m_PartyEditCallBack();
        }
    }
    //パーティーインデックスを変更したときにインデックスの変更
    public void OnPartyIndexChanged(int totalIndex)
    {
        // An empty party can be shown in the centre, but only non-empty ones are saved as the last
        // used party.
        if (MonsterManager.IsEmptyParty(totalIndex) == false) {
            MonsterManager.SaveLastUsedParty(totalIndex);
        }

        if(PartyIndicator != null)
            PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(totalIndex), true);

        if(this.CBOnIndexChange != null) {
            // Receives the total index, not the group index; UpdateQuestParty may have replaced
            // this callback.
            this.CBOnIndexChange(totalIndex);
        }        
    }

    //パーティーグループを変更した時
    public void OnPartyGroupChanged(int totalIndex)
    {
        // 別グループのパーティに設定する
        if (MonsterManager.IsEmptyParty(totalIndex) == false) {
            // Switching to an empty party in another group does not overwrite the saved last used
            // party.
            MonsterManager.SaveLastUsedParty(totalIndex);
        }

        // 表示が変わるので更新
        this.RebuildPartyIndicator();

        if(m_groupChangedCallback != null) {
            m_groupChangedCallback(totalIndex);
        }
    }
    
    void Update()
    {
        switch (m_animState)
        {
            case ANIMATION_STATE.NONE: break;
            case ANIMATION_STATE.ROTATION_START:
                m_animState = ANIMATION_STATE.ROTATION;
                if (TempDirection == DIRECTION.LEFT)
                {
                    // Swiping left selects the next party with wrap-around, e.g. 5 parties: 4
                    // becomes 0; the index changes before the animation starts so callbacks see
                    // the new selection.
                    m_partyIdxByGrp=(m_partyIdxByGrp + 1) % PartyMax;
                    OnPartyIndexChanged(masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(m_partyIdxByGrp));
                }
                else if(TempDirection == DIRECTION.RIGHT)
                {
                    // PartyMax is added before subtracting so the remainder stays non-negative,
                    // e.g. 5 parties: (5 + 0 - 1) % 5 = 4.
                    m_partyIdxByGrp = (PartyMax + m_partyIdxByGrp - 1) % PartyMax;
                    OnPartyIndexChanged(masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(m_partyIdxByGrp));
                }
                else
                {
                    //まわさない
                }
                break;
            case ANIMATION_STATE.ROTATION:
                float currentpos = m_scrollView.gameObject.transform.localPosition.x;
                if (TempDirection == DIRECTION.LEFT)
                {
                    // Moves 100 units per frame until the remaining distance to -900 is no larger
                    // than one step, then closes the gap exactly, e.g. from -850 it moves -50 and
                    // ends.
                    if(-PARTYSIZE-currentpos < -scrollSpeed){
                        m_scrollView.MoveRelative(new Vector3(-scrollSpeed,0.0f));
                    }else{
                        m_scrollView.MoveRelative(new Vector3(-PARTYSIZE-currentpos, 0.0f));
                        m_animState = ANIMATION_STATE.ROTATION_END;
                    }
                }
                else if(TempDirection == DIRECTION.RIGHT)
                {
                    // Mirror of the left case, heading to +900.
                    if (PARTYSIZE - currentpos > scrollSpeed){
                        m_scrollView.MoveRelative(new Vector3(scrollSpeed, 0.0f));
                    }
                    else{
                        m_scrollView.MoveRelative(new Vector3(PARTYSIZE-currentpos, 0.0f));
                        m_animState = ANIMATION_STATE.ROTATION_END;
                    }
                }
                else if (TempDirection == DIRECTION.CENTER)
                {

                    // Snap back: move 100 per frame toward 0, then cover the last gap of 100 or
                    // less in one move.
                    if (Mathf.Abs(currentpos) > scrollSpeed)
                    {
                        if (currentpos > 0) m_scrollView.MoveRelative(new Vector3(-scrollSpeed, 0.0f));
                        else m_scrollView.MoveRelative(new Vector3(scrollSpeed, 0.0f)); 
                    }
                    else
                    {
                        m_scrollView.MoveRelative(new Vector3(-currentpos, 0.0f));
                        m_animState = ANIMATION_STATE.ROTATION_END;
                    }
                }
                else
                {
                    // Any other direction value stops the animation without the end step.
                    m_animState = ANIMATION_STATE.NONE;
                }
                break;
            
            case ANIMATION_STATE.ROTATION_END:
                float position = m_scrollView.gameObject.transform.localPosition.x;

                if (TempDirection == DIRECTION.LEFT)
                {
                    //左に行った後
                    GameObject SortTemp = MonsterPartyList[2];
                    MonsterPartyList[2] = MonsterPartyList[0];
                    MonsterPartyList[0] = MonsterPartyList[1];
                    MonsterPartyList[1] = SortTemp;

                    // Only the new right slot needs new content: the party after the current one,
                    // wrapped, then converted to a total index.
                    int totalIdx = (PartyMax + m_partyIdxByGrp + 1) % PartyMax; //右側のモンスターを更新
                    totalIdx = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(totalIdx);

                    UpdateParty(totalIdx, MonsterPartyList[1]);
                }
                else if(TempDirection == DIRECTION.RIGHT)
                {
                    //右に行った後
                    GameObject SortTemp = MonsterPartyList[1];
                    MonsterPartyList[1] = MonsterPartyList[0];
                    MonsterPartyList[0] = MonsterPartyList[2];
                    MonsterPartyList[2] = SortTemp;

                    int totalIdx = (PartyMax + m_partyIdxByGrp - 1) % PartyMax; //左側のモンスターを更新
                    totalIdx = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(totalIdx);

                    // Only the new left slot needs new content: the party before the current one.
                    UpdateParty(totalIdx, MonsterPartyList[2]);
                }
                else
                {
                    //動かなかった
                }

                for (int i = 0; i < VisibleItem; ++i)
                {
                    // Slots are moved back to their role positions and the scroll view is shifted
                    // back by the same amount, so nothing visibly jumps: a slot at +900 with the
                    // view at -900 ends up at 0 with the view at 0.
                    ResetPosition(MonsterPartyList[i], i);
                }

                m_scrollView.MoveRelative(new Vector3(-position, 0.0f));


                m_animState = ANIMATION_STATE.NONE;
                break;

        }

        // Swipe handling only starts when the mouse button is released while the carousel is idle.
        if(Input.GetMouseButtonUp(0))
        {
            if (m_animState == ANIMATION_STATE.NONE)
            {

                // A release at -100 or beyond counts as a left swipe, one at +100 or beyond as a
                // right swipe, and a smaller offset of at least 10 snaps back; anything under 10
                // is left as it is.
                if (m_scrollView.gameObject.transform.localPosition.x <= -scrollSpeed)
                {
                    TempDirection = DIRECTION.LEFT;
                    m_animState = ANIMATION_STATE.ROTATION_START;
                }
                else if (m_scrollView.gameObject.transform.localPosition.x >= scrollSpeed)
                {
                    TempDirection = DIRECTION.RIGHT;
                    m_animState = ANIMATION_STATE.ROTATION_START;
                }
                else if(Mathf.Abs(m_scrollView.gameObject.transform.localPosition.x)>=10.0f)
                {
                    TempDirection = DIRECTION.CENTER;
                    m_animState = ANIMATION_STATE.ROTATION_START;
                }
            }
        }
        
    }


    //パーティ判定を取得
    //今どのパーティを回しているかみる
    int GetTotalPartyIdx(int i)
    {
        //i = 0,1,2 のパーティーのアイテム
        int idx = 0;
        // Slot 0 shows the selected party, slot 1 (the only other value below VisibleItem - 1)
        // shows the next one, and slot 2 shows the previous one, e.g. 5 parties with selection 0
        // gives 0, 1 and 4.
        if (i == 0)
        {
            idx = m_partyIdxByGrp;
        }
        else if (i < VisibleItem - 1)
        {
            idx = Mathf.Abs((m_partyIdxByGrp + 1) % PartyMax);
        }
        else
        {
            idx = Mathf.Abs((m_partyIdxByGrp + (PartyMax - 1)) % PartyMax);
        }

        //グループから全体パーティー番号へ変換
        idx = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(idx);

        // A converted index past the end of MonsterManager's party list falls back to total party
        // 0.
        if (idx >= Singleton<MonsterManager>.Instance.monsterPartyList.Count) {
            idx = 0;
        }

        return idx;
    }

    public void OnEventMonsterLoad()
    {
        RankingData selfData = null;

        // Only when a stage is set and the player's ranking entry for it already has a deck is
        // loading offered.
        if(WorldStagetId > 0) {
            selfData = RankingManager.Instance.getSelfRankingData(WorldStagetId, false);

            //パーティがセットされているので
            if(selfData != null && selfData.HasDeck()) {
                OnLoadParty();
            }
        }
    }

    //パーティ配列選択
    private void OnLoadParty()
    {
        //こちらを作成してからUserPartyIndexを更新
        _DebugLog("Load POPUP Next Party");
        // Builds a two-button confirmation modal; the title and message come from localisation
        // keys, with the given text as the default.
        System.Collections.Generic.Dictionary<string,object> data = new System.Collections.Generic.Dictionary<string, object>();
        data.Add("Title",UIManager.LocalizeTitleKey("QUEST_START_PARTY_LOAD", "パーティー読み込み"));
        data.Add("Message",UIManager.LocalizeKey("QUEST_START_PARTY_LOAD","以前試練に使用したパーティーを読み込みますか？"));
        data.Add("Layout",ModalMessage.Layout.TWO_BUTTON);
        UIManager.ShowModal("ModalMessage", data, (x)=>{
            //リクエストウェイト(モーダルメッセージの表示でタップが出来る問題への対応)
            if(x.ContainsKey("Response") && (string)x["Response"] == "success") {
                updateParty();
            }

            if(this.m_PopupQuestConfirm) {
                this.m_PopupQuestConfirm.setWaitResponse(false);
            }
        },false);  
    }

    private void updateParty()
    {
        RankingData data= RankingManager.Instance.getSelfRankingData(WorldStagetId, true);
        // After the ranking party update succeeds, the edit callback runs so the caller can
        // refresh its display.
        RankingManager.Instance.RequestRankingPartyUpdate(data, this.UpdatePartyFromRankingSuccess, null, this);
    }

    private void UpdatePartyFromRankingSuccess() {
        if(this.m_PartyEditCallBack != null) {
            this.m_PartyEditCallBack();
        }
    }


    private void ToggleButtonOnSwipe(bool flag)
    {
        foreach (GameObject go in MonsterPartyList)
        {
            WidgetQuestParty wqp = go.GetComponent<WidgetQuestParty>();
            // Sets AllowCallback on every slot in the list, not only the visible index range.
            wqp.AllowCallback = flag;
        }
    }

    void ResetPosition(GameObject go,int Index)
    {
        //アイテムの絶対座標設定
        Transform trans = go.transform;

        // Index 0 is the centre, 1 the right and 2 the left; any other index leaves the transform
        // unchanged.
        switch(Index)
        {
            case 0:
                trans.SetLocalX(0.0f);
                break;
            case 1:
                trans.SetLocalX(PARTYSIZE);
                break;
            case 2:
                trans.SetLocalX(-PARTYSIZE);
                break;
        }

    }

    void UpdateParty(int _partyIdxByTotal, GameObject go)
    {
        Debug.LogWarning("UpdateParty(" + _partyIdxByTotal +", " + go + ")");
        WidgetQuestParty wqp = go.GetComponent<WidgetQuestParty>();
        wqp.TutorialMode(TutorialManager.Instance.IsTutorial);

        wqp.SetPartyGUISetting(m_PartySetting);

        wqp.SetPartyNumber(_partyIdxByTotal);
        // Callbacks are cleared before registering, because a slot is reused for different parties
        // after rotation and must not keep handlers from before.
        wqp.ResetUpdateCallBack();

        // The edit handler is only registered while a container edit callback exists, so
        // ResetUpdatePartyEditCallBack takes effect on the next refill.
        if (m_PartyEditCallBack != null) {
            //この後にコールバック
            wqp.RegisterUpdateCallBack(OnPartyEdit);
        }

        wqp.RegisterGrpChangedCallback(this.OnPartyGroupChanged);


        // The rental deck is set before UpdateParty so the slot draws with the current rental
        // state.
        wqp.SetRentalDeck(this.SelectedRentalDeck);
        wqp.UpdateParty(true);
        wqp.LoadArtifactSlotWidget();
    }

    public void OpenPartyEditCurrentIndex()
    {
        // CurrentIndex is set to 0 in UpdateQuestParty, which is the centre slot.
        WidgetQuestParty widgetPartyMid = MonsterPartyList[CurrentIndex].GetComponent<WidgetQuestParty>();
        if (widgetPartyMid != null) widgetPartyMid.OnClickMonster(5);
    }

    public void CbPartyEdited(int _totalPartyIdx) {
        // Only the side slots are checked; a side slot is refilled only if it shows the edited
        // party.
        foreach(var _sideIdx  in _targetSideIndex) {
            int partyIdx = this.GetTotalPartyIdx(_sideIdx);
            if(partyIdx != _totalPartyIdx) {
                continue;
            }

            UpdateParty(partyIdx, MonsterPartyList[_sideIdx]);
        }
    }

    public void CbPartyGrpChanged(int _totalPartyIdx) {
        // A group change reloads the selection and all three slots, and keeps the existing index
        // callback.
        this.UpdateQuestParty(null, true);
    }

    public void CbPartyGrpIconUpdate() {
        // Walks the whole list and skips destroyed entries, which Unity's object bool check treats
        // as false.
        for(var i = 0;i < MonsterPartyList.Count;++i) {
            if(MonsterPartyList[i]) MonsterPartyList[i].GetComponent<WidgetQuestParty>().UpdatePartyGroupChangeObjs();
        }
    }

    public void CbWeaponEdited(int _totalPartyIdx) {
        this.UpdateMonsterIcons();
    }

    static readonly int[] _targetSideIndex = new int[] { 1, 2 };

    public void SetPartyMonsterEffect(MonsterIcon.MonsterIconSetting[] _settings) {
        for(var i = 0;i < VisibleItem;++i) {
            var widget = this.MonsterPartyList[i].GetComponent<WidgetQuestParty>();
            // Every slot receives the centre party's total index along with the settings.
            widget.SetMonsterIconEffect(this.GetCurrentPartyIdxTotal(), _settings);
        }
    }

    public bool IsKiller(int _monsterIndex)
    {
        // Without a confirm popup no monster counts as a killer.
        if(this.m_PopupQuestConfirm == null) {
            return false;
        }
        
        return this.m_PopupQuestConfirm.IsKiller(_monsterIndex);
    }

    public void SetActiveBothSideParty(bool _active) {
        // Hides or shows the right and left slots by alpha only, so they stay active and keep
        // their positions.
        var target = this.MonsterPartyList[1].GetComponent<UIWidget>();
        if(target != null) {
            if(_active) {
                target.alpha = 1f;
            }else {
                target.alpha = 0f;
            }
        }
        target = this.MonsterPartyList[2].GetComponent<UIWidget>();
        if(target != null) {
            if(_active) {
                target.alpha = 1f;
            }else {
                target.alpha = 0f;
            }
        }
    }

    public void SetWidgetQuestPartyGUISetting(QuestManager.QuestPartySetting _setting)
    {
        // Stored as well, so slots refilled later by UpdateParty get the same setting.
        m_PartySetting = _setting;

        foreach(GameObject go in this.MonsterPartyList) {
            WidgetQuestParty wqp = go.GetComponent<WidgetQuestParty>();
            wqp.SetPartyGUISetting(_setting);
        }
    }
    private static TutorialOverlayManager.CallBackOnTap dni;
    public void OnRentalDeckChanged(RentalDeckDetail rentalDeck)
    {
        Debug.LogWarning("OnRentalDeckChanged(" + rentalDeck + ") id=" + (rentalDeck == null ? 0 : rentalDeck.rentalDeckId));
        // Choosing the deck that is already set does nothing, so the overlay is not shown twice.
        if(rentalDeck == this.SelectedRentalDeck) {
            return;
        }

        this.SelectedRentalDeck = rentalDeck;

        if(rentalDeck != null) {
            // Confirms a newly set rental deck with an overlay message that closes when tapped.
            var tutorialOverlay = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
            tutorialOverlay.ShowMessage(UIManager.LocalizeKey("SET_RENTAL_PARTY", "レンタルパーティをセットしました"), TutorialOverlayManager.Middle, true);
            tutorialOverlay.OnTap = () => {
                UIManager.CloseOverlay("TutorialOverlay");
            };
        }

        // Refreshes all slots and the scroll lock for the new rental state, keeps the index
        // callback, then shows or hides the indicator.
        this.UpdateQuestParty(null, true);
        RebuildPartyIndicator();
    }

    public bool IsMaxPartySelected
    {
        get
        {
            // A rental deck always counts as a full party; otherwise the centre party is checked
            // with MonsterManager.IsMonsterMax.
            if(this.SelectedRentalDeck != null) {
                return true;
            }
            return MonsterManager.IsMonsterMax(this.GetCurrentPartyIdxTotal());
        }
    }

    /// <summary>
    /// Calls to this method, including building the message, only run in builds that define
    /// DEBUG_WIDGET_QP_CONTAINER.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_WIDGET_QP_CONTAINER")]
    void _DebugLog(object message)
    {
        Debug.Log("<color=lightblue>[WQPContainer] " + message + "</color>");
    }
}
