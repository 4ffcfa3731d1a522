/*
 * Fills a quest detail popup. Initialize reads the window data, then sets the boss title, image
 * and HP/ATK, the stage gimmick rows, and the difficulty badge with its reward container, in that
 * order. GetParam must run first because every later step reads the fields it sets. When
 * difficulty info is present, the boss figures and gimmick values are compared against the event's
 * currently selected difficulty and coloured with the shared SetUpColor, SetDownColor and
 * SetNomalColor helpers. Update rewrites the remaining-time label each frame until the period
 * ends. The button handlers open reward, monster or confirm modals and hide this window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupQuestDetail : UIWindow
{

    /// <summary>
    /// Groups the localization key, sprite name and unit key for one gimmick icon type; instances
    /// are the values of kStageIconDic.
    /// </summary>
    public struct StageObjInfo
    {
        public string MsgKey;
        public string IconName;
        public string Unit;
        public StageObjInfo(string msgKey, string iconName, string unit) { MsgKey = msgKey; IconName = iconName; Unit = unit; }
    }

    /// <summary>
    /// These numbers are the ids that StageStatus.Icon carries, and kStageIconDic is keyed by them.
    /// </summary>
    public enum STAGE_ICON
    {
        BLOCK = 1,
        COMBO_BARRIER = 2,
        POISON_PIECE = 3,
        CORE_PIECE = 4,
    }

    /// <summary>
    /// One gimmick row in the inspector list. IconParent is both the icon sprite and the row's
    /// visibility switch, so IsActive reports whether the row is currently shown.
    /// </summary>
    [Serializable]
    private class StageObj
    {
        // アイコンIDをキーに、アイコンスプライト名、キー文字を管理する辞書
        static Dictionary<int, StageObjInfo> kStageIconDic = new Dictionary<int, StageObjInfo> {
            { (int)STAGE_ICON.BLOCK,            new StageObjInfo("MESSAGE_GIMMICK_TYPE_BLOCK",  "img_obstacle_rock",        "CRYSTAL_UNIT")},
            { (int)STAGE_ICON.COMBO_BARRIER,    new StageObjInfo("MESSAGE_GIMMICK_TYPE_COMBO",  "icon_combo",               "COMBO_UNIT")},
            { (int)STAGE_ICON.POISON_PIECE,     new StageObjInfo("MESSAGE_GIMMICK_TYPE_POISON", "piece_poison",             "CRYSTAL_UNIT")},
            { (int)STAGE_ICON.CORE_PIECE,       new StageObjInfo("MESSAGE_GIMMICK_TYPE_CORE",   "piece_enemy_core_nomal",   string.Empty)},
        };

        // GameObject
        [SerializeField]
        private UISprite IconParent;

        // Label
        [SerializeField]
        private UILabel   IconName;
        [SerializeField]
        private UILabel   upDownLabel;

        public void SetActive(bool active)
        {
            UIUtil.SetActive(IconParent, active);
        }

        public bool IsActive()
        {
           return IconParent.gameObject.activeSelf;
        }

        /// <summary>
        /// Shows the row, then compares the value with the selected difficulty's value. For
        /// example, with normalStatusVal 3: a value of 5 shows STATUS_UP_TEXT in the up colour, 2
        /// shows STATUS_DOWN_TEXT in the down colour, and 3 hides the row again.
        /// </summary>
        public void SetStageObjInfo(StageStatus stageStatus, int normalStatusVal)
        {
            UIUtil.SetActive(IconParent, true);
            // An icon id missing from kStageIconDic makes this Dictionary indexer throw
            // KeyNotFoundException.
            IconParent.spriteName = kStageIconDic[stageStatus.Icon].IconName;
            IconName.text = UIManager.LocalizeKey(kStageIconDic[stageStatus.Icon].MsgKey);

            // 個数アイコンのサイズ調整
            if (stageStatus.Icon == (int)STAGE_ICON.BLOCK)
            {
                IconParent.width = 50;
            }
            else
            {
                IconParent.width = 40;
            }

            // Hiding IconParent makes IsActive return false, so the outer SetStageObjInfo can
            // leave the "none" message visible.
            if (stageStatus.Value == normalStatusVal)
            {
                // テキストを消す
                UIUtil.SetActive(IconParent, false);
                return;
            }
            else if (stageStatus.Value < normalStatusVal)
            {
                // 減少カーブの場合
                upDownLabel.text = UIManager.LocalizeKey("STATUS_DOWN_TEXT");

                PopupQuestDetail.SetDownColor(upDownLabel);
            }
            else
            {
                // 上昇カーブの場合
                upDownLabel.text = UIManager.LocalizeKey("STATUS_UP_TEXT");
                PopupQuestDetail.SetUpColor(upDownLabel);
            }
        }
    }

    /// <summary>
    /// Only one of the two containers is switched on for a given popup, depending on the path
    /// SetDifficultyObj takes.
    /// </summary>
    [SerializeField]
    [Header("#=#=# QuestInfo Obj")]
    private GameObject m_itemGetContainer;
    [SerializeField]
    private GameObject m_itemGetContainerGauge;

    [SerializeField]
    private UILabel m_timeLabel;
    [SerializeField]
    private UISprite m_diffBackSp;
    [SerializeField]
    private UILabel m_diffLabel;
    [Header("#=#=# MonsterInfo Obj")]
    [SerializeField]
    private UITexture m_monsterTex;
    [SerializeField]
    private UILabel m_monsterNameLabel;
    [SerializeField]
    private UILabel m_hpLabel;
    [SerializeField]
    private UILabel m_correctionHpLabel;
    [SerializeField]
    private UISprite m_arrowHpSp;
    [SerializeField]
    private UILabel m_atkLabel;
    [SerializeField]
    private UILabel m_correctionAtkLabel;
    [SerializeField]
    private UISprite m_arrowAtkSp;

    /// <summary>
    /// Indexed in step with StageStatusList, so there must be at least as many rows as statuses or
    /// the indexer throws.
    /// </summary>
    [SerializeField]
    private List<StageObj> m_stageObjList;
    [SerializeField]
    private UILabel m_noneMsgLabel;

    [Header("#=#=# EasyDropInfo Obj")]
    [SerializeField]
    private UILabel m_getMeaageLabel;
    [SerializeField]
    private UILabel m_currentLabel;
    [SerializeField]
    private UILabel m_maxLabel;
    [SerializeField]
    private UIProgressBar m_currentGauge;
    [SerializeField]
    private GameObject m_monsterObj;

    // 連携用変数
    private WorldEventInfo m_eventInfo = null;
    /// <summary>
    /// Read only by OnMonsterInfo, which uses its bossMonsterID.
    /// </summary>
    private WorldStageMasterData m_stageMaster = null;
    private WidgetItemGet m_widgetItem = null;
    private WorldEventDifficultyInfo m_eventDiff = null;
    /// <summary>
    /// A value of 0 means no boss image is loaded.
    /// </summary>
    private int m_monsterId = 0;

    // その他
    private int m_dungeonID = 0;
    /// <summary>
    /// Last value written to the time label: whole minutes in minute mode, seconds in second mode,
    /// the remaining seconds once the period is over, or -1 after the special message. It keeps the
    /// label from being rewritten on every frame.
    /// </summary>
    private int m_lastDispTime = 0;
    /// <summary>
    /// Set once the period-over text has been shown; OnDecisionButton then shows an error instead
    /// of continuing.
    /// </summary>
    private bool m_isPeriodOver = false;
    /// <summary>
    /// Blocks OnDropDetail from opening a second reward modal until that modal's close callback
    /// clears it.
    /// </summary>
    private bool m_showRewardFlag = false;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        // GetParam reads m_data, so it runs only after base.Initialize has returned.
        base.Initialize(data, cb);
        GetParam();
        SetMonsterInfo();
        SetStageObjInfo();
        SetDifficultyObj();
    }

    // 効果なしの場合
    public static void SetNomalColor(UILabel label)
    {
        // Each colour helper turns off applyGradient first, so the flat colour is what gets drawn.
        label.applyGradient = false;
        label.color = Color.white;
    }

    // 効果ありの場合
    public static void SetUpColor(UILabel label)
    {
        label.applyGradient = false;
        label.color = new Color32(255, 202, 0, 255);
    }

    // 減少の場合
    public static void SetDownColor(UILabel label)
    {
        label.applyGradient = false;
        label.color = new Color32(19, 255, 0, 255);
    }

    /**
     * Paramを取得
     */
    private void GetParam()
    {
        // A missing MonsterID defaults to 0, which skips the image load; a missing DungeonID
        // defaults to 1.
        m_monsterId = UIUtil.GetData<int>(m_data, "MonsterID", 0);
        // EventInfo and WorldEventDifficultyInfo default to null; SetMonsterInfo dereferences
        // EventInfo without a check only when WorldEventDifficultyInfo is present.
        m_eventInfo = UIUtil.GetData<WorldEventInfo>(m_data, "EventInfo", null);
        m_stageMaster = UIUtil.GetData<WorldStageMasterData>(m_data, "StageMasterData", null);
        m_dungeonID = UIUtil.GetData<int>(m_data, "DungeonID", 1);
        m_eventDiff = UIUtil.GetData<WorldEventDifficultyInfo>(m_data, "WorldEventDifficultyInfo", null);
    }

    /**
     * クエスト情報のセット
     */
    private void SetMonsterInfo()
    {

        // The title comes from the dungeon id and is set even when no difficulty info was passed.
        UIUtil.SetText(m_monsterNameLabel, QuestManager.Instance.GetNormalQuestTitle(m_dungeonID));

        LoadMonsterImage();

        // Without difficulty info, the HP and ATK labels keep the text they already hold.
        if (m_eventDiff == null)
        {
            return;
        }

        // Single-difficulty events and difficulty 2 show plain figures with the arrows and
        // correction labels hidden. SetStageObjInfo tests the same condition, and the two must
        // stay in step.
        if((m_eventInfo.GetDifficultyCount() == 1) || (m_eventDiff.Difficulty == 2))
        {
            UIUtil.SetActive(m_arrowHpSp, false);
            UIUtil.SetActive(m_correctionHpLabel, false);
            UIUtil.SetActive(m_arrowAtkSp, false);
            UIUtil.SetActive(m_correctionAtkLabel, false);

            // "{0:#,0}" groups thousands, so 1234567 becomes "1,234,567" and 0 becomes "0".
            m_hpLabel.text = string.Format("{0:#,0}", m_eventDiff.BossHp);
            m_atkLabel.text = string.Format("{0:#,0}", m_eventDiff.BossAtk);
        }
        else
        {

            // 現在の通常の戦闘力補正を取得
            WorldEventDifficultyInfo difficultyInfo = m_eventInfo.GetDifficultyInfo(m_eventInfo.GetDifficulty());

            // The base labels show the selected difficulty's figures and the correction labels
            // show this difficulty's. For example, base HP 10000 with this difficulty at 15000
            // shows "15,000" in the up colour, 8000 shows the down colour, and 10000 shows white.
            m_hpLabel.text = string.Format("{0:#,0}", difficultyInfo.BossHp);
            m_atkLabel.text = string.Format("{0:#,0}", difficultyInfo.BossAtk);
            m_correctionHpLabel.text = string.Format("{0:#,0}", m_eventDiff.BossHp);
            m_correctionAtkLabel.text = string.Format("{0:#,0}", m_eventDiff.BossAtk);

            // HPの上昇値を比較する色の設定
            if (m_eventDiff.BossHp == difficultyInfo.BossHp)
            {
                // 効果なし
                PopupQuestDetail.SetNomalColor(m_correctionHpLabel);
            }
            else if (m_eventDiff.BossHp < difficultyInfo.BossHp)
            {
                // 下昇の場合
                PopupQuestDetail.SetDownColor(m_correctionHpLabel);
            }
            else
            {
                // 通常難易度より効果ありの場合
                PopupQuestDetail.SetUpColor(m_correctionHpLabel);
            }

            // Atk上昇値を比較する色の設定
            if (m_eventDiff.BossAtk == difficultyInfo.BossAtk)
            {
                // 効果なし
                PopupQuestDetail.SetNomalColor(m_correctionAtkLabel);
            }
            else if(m_eventDiff.BossAtk < difficultyInfo.BossAtk)
            {
                // 下昇の場合
                PopupQuestDetail.SetDownColor(m_correctionAtkLabel);
            }
            else
            {
                // 通常難易度より効果ありの場合
                PopupQuestDetail.SetUpColor(m_correctionAtkLabel);
            }
        }
    }

    /**
     * モンスターの画像をロード
     */
    private void LoadMonsterImage()
    {
        // モンスター情報取得
        if (m_monsterId == 0)
        {
            // モンスターIDの取得に失敗した場合
            return;
        }

        // アトラスロード
        string atlasName = "Images/QuestMonster/monster_" + m_monsterId.ToString("D4");
        // For m_monsterId 12 the path is "Images/QuestMonster/monster_0012", since D4 pads to four
        // digits. If that image exists, the texture is set at once; otherwise a bundle request is
        // sent.
        if (AssetManager.IsImageExists(atlasName))
        {
            // モンスター画像を設定
            MonsterManager.SetMonsterTexture(m_monsterId, m_monsterTex);
        }else{
            // The single monster id is wrapped in an array because m_naMonsterIdsForConsume takes
            // an array.
            List<int> easyDropPriceList = new List<int>();
            easyDropPriceList.Add(m_monsterId);
            APIAccessParameter accessParam = new APIAccessParameter();
            accessParam.m_naMonsterIdsForConsume = easyDropPriceList.ToArray();
            // The callbacks are passed as the strings "Success" and "Fail", which match the
            // private methods below by name, so renaming those methods means changing these
            // strings too.
            APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "Success", "Fail", accessParam, false);
        }
    }

    /// <summary>
    /// Runs after the bundle request succeeds and makes the same texture call as the local-image
    /// path.
    /// </summary>
    private void Success()
    {
        // モンスター画像を設定
        MonsterManager.SetMonsterTexture(m_monsterId, m_monsterTex);
    }
    private void Fail()
    {

    }

    /**
     * 特殊ステージの情報を表示
     */
    private void SetStageObjInfo()
    {
        // Every row is hidden first, so rows left over from an earlier state never show.
        foreach (StageObj obj in m_stageObjList)
        {
            obj.SetActive(false);
        }

        // The "none" message is shown when difficulty info is missing, when it has no status list,
        // or under the single/normal-difficulty condition below.
        if (m_eventDiff == null || m_eventDiff.StageStatusList == null)
        {
            // コラボクエストではないため、なしを表示
            UIUtil.SetActive(m_noneMsgLabel, true);
            return;
        }

        if((m_eventInfo.GetDifficultyCount() == 1) || (m_eventDiff.Difficulty == 2))
        {
            // 難易度選択がない場合、コラボクエストだが難易度選択なしのためなしを表示
            UIUtil.SetActive(m_noneMsgLabel, true);
            return;
        }
        else
        {
            // 現在の難易度情報を取得
            WorldEventDifficultyInfo nomalDiffInfo = m_eventInfo.GetDifficultyInfo(m_eventInfo.GetDifficulty());

            // ステージの表示
            for (int i = 0; i < m_eventDiff.StageStatusList.Count; i++)
            {
                // Each status is compared with the matching icon in the selected difficulty. For
                // example, if both statuses equal their normal values, both rows hide and the
                // "none" message stays visible.
                int normalStatusVal = GetNormalTypeVal(m_eventDiff.StageStatusList[i], nomalDiffInfo.StageStatusList);
                m_stageObjList[i].SetStageObjInfo(m_eventDiff.StageStatusList[i], normalStatusVal);
            }

            // なしメッセージを表示
            UIUtil.SetActive(m_noneMsgLabel, true);

            // いずれかのステージが有効である場合、なしメッセージを非表示
            foreach (StageObj obj in m_stageObjList)
            {
                // The first row still visible hides the "none" message and ends the method.
                if (obj.IsActive())
                {
                    UIUtil.SetActive(m_noneMsgLabel, false);
                    return;
                }
            }
        }

    }

    /**
     * 難易度に則してコンテナのセットを変更
     * 
     */
    private void SetDifficultyObj()
    {
        // Without difficulty info, the drop item list container is shown.
        if (m_eventDiff == null)
        {
            SetItemContainer();
            return;
        }

        // A difficulty other than 1, 2 or 3 sets neither a container nor the badge.
        switch (m_eventDiff.Difficulty)
        {
            // Easy uses the gauge prize container; 2 and 3 use the drop item list.
            case 1:
                // 簡単
                SetGaugeContainer();
                m_diffBackSp.spriteName = "diff_easy";
                UIUtil.SetText(m_diffLabel, UIManager.LocalizeKey("DIFFCULTY_EASY"));
                break;

            case 2:
                // 普通
                SetItemContainer();
                m_diffBackSp.spriteName = "diff_normal";
                UIUtil.SetText(m_diffLabel, UIManager.LocalizeKey("DIFFCULTY_NOMAL"));
                break;

            case 3:
                // 難しい
                SetItemContainer();
                m_diffBackSp.spriteName = "diff_hard";
                UIUtil.SetText(m_diffLabel, UIManager.LocalizeKey("DIFFCULTY_HARD"));
                break;
        }
    }

    /**
     * 普通、難しいコンテナを表示
     */
    private void SetItemContainer()
    {
        // The null check means the widget is created at most once; a later call, such as the
        // fallback from SetGaugeContainer, does nothing.
        if (m_widgetItem == null)
        {
            UIUtil.SetActive(m_itemGetContainer, true);
            // Prefab取得＆生成
            var item = new Dictionary<string, object> {
                    { "PopupQuestConfirm", this},
                    { "IsDispNum", true },
            };

            // The widget is placed under m_itemGetContainer, and its depth is aligned with this
            // window.
            m_widgetItem = (WidgetItemGet)UIManager.LoadCommonWidget("WidgetItemGet", item, m_itemGetContainer.transform);
            m_widgetItem.SetDepthByUIWindow(this);


            // The force-open flag is read from master data by dungeon id, not from m_eventInfo.
            WorldEventInfo eventInfo = masterDataManager.Instance.getWorldEventInfo(m_dungeonID);

            //強制開催の場合
            bool isForceOpend = false;

            if(eventInfo != null && eventInfo.IsForceOpend){
                isForceOpend = true;
            }

            m_widgetItem.LoadDropData(m_dungeonID,0,isForceOpend);
        }
    }

    /**
     * 簡単コンテナを表示
     */
    private void SetGaugeContainer()
    {
        // 暫定ゲージ実装した場合のエラー回避用
        if (m_eventDiff == null || m_eventDiff.GaugePrize == null)
        {
            // Without gauge prize data, the drop item list is shown instead of the gauge.
            SetItemContainer();
            return;
        }

        // 暫定ゲージ表示
        UIUtil.SetActive(m_itemGetContainerGauge, true);

        // ゲージの設定
        if (m_eventDiff.GaugePrize.before <= 0)
        {
            UIUtil.SetActive(m_currentGauge, false);
        }
        else
        {
            UIUtil.SetActive(m_currentGauge, true);
            m_currentGauge.value = (float)m_eventDiff.GaugePrize.before / (float)m_eventDiff.GaugePrize.max;
        }

        // モンスター画像
        UITexture monsterIcon = m_monsterObj.transform.FindChild("Texture").GetComponent<UITexture>();
        MonsterManager.SetMonsterIconTexture(m_eventDiff.GaugePrize.monsterId, monsterIcon, 0);

        // モンスター数の表示
        UILabel monsterNumLabel = m_monsterObj.transform.FindChild("Num").GetComponent<UILabel>();
        monsterNumLabel.text = "x1";

        // 報酬メッセージ
        m_getMeaageLabel.text = string.Format(UIManager.LocalizeKey("MONSTER_GAUGE_REMAIN"), m_eventDiff.GaugePrize.NextGetCount);

        // 報酬情報
        m_maxLabel.text = m_eventDiff.GaugePrize.MaxCount.ToString();
        m_currentLabel.text = m_eventDiff.GaugePrize.CurrentCount.ToString();

    }

    /// <summary>
    /// Called every frame, but writes the label only when the shown unit changes. For example, 125
    /// s gives 2.08 min, so the label is written and m_lastDispTime becomes 2. At 119 s, (int)1.98
    /// is 1, so the label is rewritten. At 60 s, 1.0 is not above 1, so seconds mode takes over and
    /// writes each second. At exactly 0 the period-over text is shown.
    /// </summary>
    private void UpdateOrdealRestTime()
    {
        if (m_timeLabel == null || m_eventInfo == null)
        {
            return;
        }

        //強制出現、イベントスケジュールによる特別テロップを使用する場合
        if (!m_eventInfo.IsForceOpend && 
             m_eventInfo.RecommendType == WorldEventInfo.RECOMMEND_PRIORITY.TYPE_ONLY_SERVER_WORD && 
             !string.IsNullOrEmpty(m_eventInfo.SpecialPriorityMsg))
        {
            // A value of -1 marks the special message as already written, so it is set only once.
            if(m_lastDispTime < 0)
            {
                return;
            }

            m_timeLabel.text = m_eventInfo.SpecialPriorityMsg;
            m_lastDispTime = -1;
            return;
        }

        // A negative result returns at once, so the period-over branch runs only when exactly 0
        // remains.
        int remainSec = QuestManager.GetOrdealRestSec(m_eventInfo);
        if (remainSec < 0)
        {
            return;
        }

        float remainMinuit = remainSec / 60.0f;
        if (remainMinuit > 1 && m_lastDispTime != (int)remainMinuit)
        {
            // 分表示

            string remainStr = UIManager.LocalizeKey("LEFT_COUNT_FORMAT", "残り {0}");

            if (WorldEventInfo.IsInfinityPeriod(remainSec))
            {
                // 残り3年以上は無限大表示
                remainStr = string.Format(remainStr, UIManager.LocalizeKey("INFINITY_SYMBOL", "∞"));
            }
            else
            {
                remainStr = string.Format(remainStr, UIUtil.ConvertRemainingSecToString(remainSec));
            }

            m_timeLabel.text = remainStr;
            m_lastDispTime = (int)remainMinuit;
        }
        else if (remainMinuit <= 1 && remainSec > 0 && m_lastDispTime != remainSec)
        {
            // 秒表示

            string remainStr = UIManager.LocalizeKey("LEFT_COUNT_FORMAT", "残り {0}");
            remainStr = string.Format(remainStr, UIUtil.ConvertRemainingSecToString(remainSec));

            m_timeLabel.text = remainStr;
            m_lastDispTime = remainSec;
        }
        else if (remainSec <= 0 && m_lastDispTime != remainSec)
        {
            // 開催期間外表示

            string remainStr = UIManager.LocalizeKey("PERIOD_OVER_TEXT", "開催期間外");

            m_timeLabel.text = remainStr;
            m_lastDispTime = remainSec;

            //時間表示は、これ以上は何もしない
            m_timeLabel = null;

            //期間外メッセージを表示済みであることを記録。
            m_isPeriodOver = true;
        }
    }

    /**
     * ドロップ情報の表示
     */
    private void ShowReward()
    {
        // Non-empty drops open the list modal; otherwise a no-prize message is shown. Both close
        // callbacks clear m_showRewardFlag so the button works again.
        List<DropItem> dropItemList = QuestManager.Instance.GetDropItemList(m_dungeonID, 0);

        var data = new Dictionary<string, object>() { 
            { "DungeonID", m_dungeonID},
            { "DropItemList", dropItemList},
        };

        if (dropItemList.Count > 0)
        {
            UIManager.ShowModal("PopupQuestDropItemList", data ,(Dictionary<string, object> x) =>
            {
                m_showRewardFlag = false;
            });
        }
        else
        {
            OpenNoItemWindow();
        }
    }

    // 詳細ボタンなしのウィンドウを表示
    private void OpenNoItemWindow()
    {
        var messageData = new Dictionary<string, object>(){
                    { "Title",UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE_TITLE")},
                    { "Message", UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE")},
                    { "ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1")},
            };

        UIManager.ShowModal("ModalMessage", messageData, (Dictionary<string, object> x) =>
        {
            m_showRewardFlag = false;

        });
    }

    /**
     * レスポンスから比較対象を取得
     */
    private int GetNormalTypeVal(StageStatus stageStatus, List<StageStatus> nomalStageStatusList)
    {
        // The first status whose icon matches wins. With no match the result is 0, so any positive
        // value counts as an increase.
        int val = 0;

        foreach (StageStatus nomalStatus in nomalStageStatusList)
        {
            // diffStatusのアイコンIDを元に、比較するステータスを取得
            if (nomalStatus.Icon == stageStatus.Icon)
            {
                val = nomalStatus.Value;
                break;
            }
        }

        return val;
    }

    private void Update()
    {
        UpdateOrdealRestTime();
    }

    public void OnMonsterInfo()
    {
        // The modal opens only for a positive boss id whose master data exists and has ReleaseFlg
        // set.
        if (m_stageMaster.bossMonsterID > 0)
        {
            monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData(m_stageMaster.bossMonsterID);
            if (masterData == null || !masterData.ReleaseFlg)
            {
                return;
            }

            var data = new Dictionary<string, object>() {
                     {"MonsterId", m_stageMaster.bossMonsterID}
                 };

            UIManager.ShowModal("ModalMonsterInformation", data);
        }
    }

    public void OnDropDetail(){
        if(!m_showRewardFlag){
            ShowReward();
            // The flag is set after ShowReward and is cleared only by the modals' close callbacks.
            m_showRewardFlag = true;
        }
    }

    /// <summary>
    /// After the period is over, only the error modal appears and this window stays open.
    /// </summary>
    public void OnDecisionButton()
    {
        //開催期間外の場合はエラー文を表示
        if(m_isPeriodOver){
            UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE");
            var errorMsg = new Dictionary<string, object>() { 
                     { "Message", UIManager.LocalizeKey("ERROR_WORLD_START_CLOSE")},
                 };

            UIManager.ShowModal("ModalMessage", errorMsg);
            return;
        }

        //決定ボタンを押下されたことを記録
        m_data.Add("FromQuestDetail",true);


        // クエスト確認ウィンドウを表示
        UIManager.ShowModal(masterDataManager.Instance.confirmWindowName, m_data );

        //クエスト解説ウィンドウを閉じる
        PopupQuestPublicity popupQuest = UIUtil.GetData<PopupQuestPublicity>(m_data, "PopupQuestPublicity", null);
        // The publicity popup passed in the window data, if any, is hidden along with this window.
        if (popupQuest != null)
        {
            popupQuest.Hide();
        }

        // ウィンドウを閉じる
        Hide();
    }

    /// <summary>
    /// Back hides only this window; OnCloseButton also hides the publicity popup.
    /// </summary>
    public void OnBackButton()
    {
        Hide();
    }

    public void OnCloseButton()
    {
        Hide();

        //クエスト解説ウィンドウを閉じる
        PopupQuestPublicity popupQuest = UIUtil.GetData<PopupQuestPublicity>(m_data, "PopupQuestPublicity", null);
        if (popupQuest != null)
        {
            popupQuest.Hide();
        }


    }
}
