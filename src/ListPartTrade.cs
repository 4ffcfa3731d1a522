/*
 * Shows one row of a trade list and starts a trade from it. Initialize reads the reward, the
 * needed assets, the texts and the tutorial target from its data dictionary. It then calls
 * InitDropItem to build the prize icon and name, and BuildCostUI to build the cost slots, limit,
 * description and precondition, in that order. OnExchange opens the confirm popup and, on success,
 * refreshes the parent PopupTrade. That parent is set only through SetParentTradeWindow, so it
 * must be set before a trade can succeed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trade一覧のパーツ
/// </summary>
public class ListPartTrade : UICommonWidget
{
    //------------------------------------------------------------
    // SerializeField
    //------------------------------------------------------------
    [SerializeField]
    private GameObject GO_Icon;                         // アイコン
    /// <summary>
    /// InitDropItem writes the same prize name into every label in this list; a null list skips
    /// naming.
    /// </summary>
    [SerializeField]
    private List<UILabel> m_exchangeNameList;           // 必要アセット名詳細(ないときは空)
    [SerializeField]
    private GameObject GO_TradeBtn;                     // 交換ボタン
    [SerializeField]
    private UILabel L_REMAINING_NUM;                    // 残り交換回数ラベル
    [SerializeField]
    private UILabel m_remainingTimeLimit;               // 残り時間制限制限
    [SerializeField]
    private GameObject m_detailBtn;                     // 詳細ボタン
    [SerializeField]
    private UILabel m_detailBtnLabel;                   // 詳細ボタンのラベル

    /// <summary>
    /// Only one of this wrapper and m_wrapNeedMultiple is active after BuildCostUI, picked by the
    /// number of needed assets; a precondition hides both.
    /// </summary>
    [SerializeField]
    private GameObject m_wrapNeedSingle;                // 必要アセットがひとつのとき
    [SerializeField]
    private GameObject m_iconSingle;                    // 必要アセットアイコンのスクロールビューで使う
    [SerializeField]
    private UILabel m_needSingle;                       // 必要アセット
    [SerializeField]
    private UILabel m_haveSingle;                       // もっているアセット

    /// <summary>
    /// Slot i of m_itemWrapMultiple, m_iconMultiple and m_numMultiple shows the i-th needed asset;
    /// assets past a list's length get nothing in that list.
    /// </summary>
    [SerializeField]
    private GameObject m_wrapNeedMultiple;              // 必要アセットがふたつ以上
    [SerializeField]
    private List<GameObject> m_itemWrapMultiple;        // 必要アセットアイコンのスクロールビューをセットしてるワッパー
    [SerializeField]
    private List<GameObject> m_iconMultiple;            // 必要アセットアイコン
    [SerializeField]
    private List<UILabel> m_numMultiple;                // 必要アセット数
    [SerializeField]
    private GameObject m_preconditionObj;               // 交換条件
    [SerializeField]
    private UILabel m_preconditionLabel;                // 交換条件文言
    [SerializeField]
    private GameObject m_haveIcon;                      // 交換できるモンスターが手持ちに存在する場合のアイコン
    [SerializeField]
    private GameObject m_notHaveIcon;                   // 交換できるモンスターが手持ちに存在しない場合のアイコン


    /// <summary>
    /// Built in Initialize from one of three cases: icon-only asset, pack of several prizes, or the
    /// single prize with its count.
    /// </summary>
    private DropItem m_dropItem;                        // アイコン表示用
    private ExchangeRewardData m_exchangeRewardData;    // 報酬情報
    /// <summary>
    /// Replaced only when NeedAssetGroup is passed, so a later Initialize without that key keeps
    /// the previous list; an empty list shows no cost layout.
    /// </summary>
    private List<AssetData> m_assetDataList = new List<AssetData>();        // 必用アセット
    /// <summary>
    /// Keeps its last value across Initialize calls unless Type is passed, and is forwarded to the
    /// confirm popup as ExchangeType.
    /// </summary>
    private int m_exchangeType = 1;                     // 交換タイプ
    /// <summary>
    /// Reset to false at the start of every Initialize, then set only in the several-prizes branch.
    /// </summary>
    private bool m_isDefaultPack = false;               // デフォルトパック扱いか

    //------------------------------------------------------------
    // DropItemObject
    //------------------------------------------------------------
    private DropItemObject m_dropItemObj;
    // 必要アセット用のアイコンリスト
    private List<DropItemObject> m_needDropItemObj = new List<DropItemObject>();

    /// <summary>
    /// Used without a null check in the trade-success callback for both the tutorial and the
    /// refresh paths.
    /// </summary>
    private PopupTrade m_parentTradeWindow;     // 親のTradeWindow

    /// <summary>
    /// True when this row's first prize does not match the tutorial monster; its trade button is
    /// then disabled and it gets no cursor.
    /// </summary>
    private bool m_isTutorialDisable = false;   // チュートリアルで非アクティブかどうか
    /// <summary>
    /// Set only when tutorialMonsterID is present and never cleared by Initialize.
    /// </summary>
    private bool m_isTutorial = false;          // チュートリアルにこのパーツが含まれているか
    private GameObject m_TutorialCursor;        // チュートリアル用カーソル

    /// <summary>
    /// Filled from TextTradeLimit only while still empty, so the first non-empty text given is kept
    /// on later Initialize calls.
    /// </summary>
    private string m_tradeListLimitText = string.Empty;     // "残り交換回数 {0}回"
    private string m_itemNumText = string.Empty;            // "個数"

    // 以下はガシャチケット交換の時に使用する。それ以外の交換では参照されない。
    private int m_spGachaThemeId = -1;          // ガシャチケットのガシャのテーマID
    /// <summary>
    /// Stays -1 when SpHaveCount is absent, so any SUMMON_POINT cost of zero or more then shows as
    /// short.
    /// </summary>
    private int m_spHaveCount = -1;             // ガシャチケットの現在の所有数

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="cb">Cb.</param>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        m_isDefaultPack = false;

        // 交換情報
        if(data != null && data.ContainsKey("ExchangeRewardData"))
        {
            // A value that is not an ExchangeRewardData makes this cast throw.
            m_exchangeRewardData = (ExchangeRewardData)data["ExchangeRewardData"];

            // Both fall back to -1 when their keys are missing and are passed on unchanged to the
            // confirm popup.
            m_spGachaThemeId = this.GetData<int>("SpGachaThemeId", -1);
            m_spHaveCount = this.GetData<int>("SpHaveCount", -1);

            // アイコン表示だけするとき
            if(m_exchangeRewardData.iconAssetData != null)
            {
                // An icon asset wins over the prize list, and the icon shows no count.
                m_dropItem = new DropItem(m_exchangeRewardData.iconAssetData.AssetCategoryId, m_exchangeRewardData.iconAssetData.AssetValue, string.Empty, DropItem.ITEM_STATE.NONE);
            }
            // デフォルトパックの時
            else if(m_exchangeRewardData.prizeAssetGroup.Count > 1)
            {
                // With more than one prize, the row shows one pack item instead; InitDropItem
                // names it from the first prize and makes the icon open the full prize list.
                m_isDefaultPack = true;
                // 1 is the default passed to GetConstantNumber along with the constant's key.
                int defaultId = UIUtil.GetConstantNumber("DEFAULT_PACK_ITEM_ID", 1);
                m_dropItem = new DropItem(AssetData.CATEGORY.ITEM, defaultId);
            }
            // アセット情報を作る
            else
            {
                // 交換に1種類
                m_dropItem = new DropItem(m_exchangeRewardData.prizeAssetGroup[0].AssetCategoryId, m_exchangeRewardData.prizeAssetGroup[0].AssetValue);
                // An empty prizeAssetGroup with no icon asset reaches index 0 here and throws.
                m_dropItem.Num = m_exchangeRewardData.prizeAssetGroup[0].AssetNum;
            }

            if(data.ContainsKey("tutorialMonsterID"))
            {
                // チュートリアル用のカーソルはモンスターのときに表示してそれ以外のときは非アクティブにしておく
                m_isTutorialDisable = !(UIUtil.GetData<int>(data, "tutorialMonsterID", -1) == m_exchangeRewardData.prizeAssetGroup[0].AssetValue);
                m_isTutorial = true;
            }
        }

        // 交換タイプを指定した時

        if (data != null && data.ContainsKey("Type"))
        {
            // The value must be a boxed int for this cast.
            m_exchangeType = (int)data["Type"];
        }

        // 必要アセットを指定したとき
        if(data != null && data.ContainsKey("NeedAssetGroup"))
        {
            // The whole list is swapped; BuildCostUI then reads its Count to pick the layout.
            m_assetDataList = GetData<List<AssetData>>("NeedAssetGroup", null);
        }

        if(data != null
        && data.ContainsKey("TextItemNum")
        && m_itemNumText == string.Empty)
        {
            // Only the first non-empty value is stored; this text is not read elsewhere in this
            // class.
            m_itemNumText = (string)data["TextItemNum"];
        }
        if(data != null
        && data.ContainsKey("TextTradeLimit")
        && m_tradeListLimitText == string.Empty)
        {
            m_tradeListLimitText = (string)data["TextTradeLimit"];
        }

        // ドロップ品情報
        InitDropItem();

        // 必要アセット情報
        BuildCostUI();
    }

    /// <summary>
    /// 親のTradeWindowを設定
    /// </summary>
    /// <param name="parent">Parent.</param>
    public void SetParentTradeWindow(PopupTrade parent)
    {
        m_parentTradeWindow = parent;
    }

    /// <summary>
    /// ドロップ品情報構築
    /// </summary>
    private void InitDropItem()
    {
        // 交換後アイテムの情報
        Dictionary<string, object> userData = new Dictionary<string, object>();
        // The same keys are used for the cost icons in BuildCostUI, so prize and cost icons are
        // set up alike.
        userData.Add("DropItem", m_dropItem);
        userData.Add("IsMonsterInfoRebirthTab", true);
        userData.Add("useBgFrame", false);

        if(m_exchangeRewardData.iconAssetData != null)
        {
            // Icon-only rows show no text on the icon.
            userData.Add("IsUseText", false);
        }
        else
        {
            userData.Add("IsUseText", true);
        }

        // ゲット後のアイテムをタップできるようにする
        if(m_exchangeRewardData.prizeAssetGroup.Count > 1 || m_exchangeRewardData.iconAssetData != null)
        {
            Action onAction = delegate{
                OnPrizeDetail();
            };
            userData.Add("onTap", onAction);
        }

        // アイコンの生成
        if(m_dropItemObj == null)
        {
            // The first call creates the icon under GO_Icon; tap handling depends on the tutorial
            // flag set earlier in Initialize.
            UIBase icon = UIManager.LoadCommonWidget("DropItemObject", userData, GO_Icon.transform);
            m_dropItemObj = icon.transform.GetComponent<DropItemObject>();
            SetIconTouchEnabled(m_dropItemObj, m_dropItem.AssetCategory);

        }
        // 初期化時以外はデータを更新してアイコンを作り直す
        else
        {
            // Later Initialize calls reuse the icon and push the new data, so no second icon is
            // stacked.
            m_dropItemObj.UpdateData(userData);
        }

        if(m_detailBtn != null && m_detailBtnLabel != null)
        {
            // アイコンのdepthを取得する
            int maxDepth = 0;
            // The highest depth among all widgets of the icon is found so the detail button can
            // sit above it.
            var widgets = m_dropItemObj.GetComponentsInChildren<UIWidget>();
            for(int i = 0; i < widgets.Length; i ++)
            {
                if(maxDepth < widgets[i].depth)
                {
                    maxDepth = widgets[i].depth;
                }
            }
            // アイコン群より前面に出す
            m_detailBtn.GetComponent<UIWidget>().depth = maxDepth + 1;
            // For child depths 3, 5 and 8 the button gets 9 and its label 10, keeping the label
            // above the button and both above the icon.
            m_detailBtnLabel.GetComponent<UIWidget>().depth = maxDepth + 2;
        }

        // 交換後のアセット名をセット
        if(m_exchangeNameList != null)
        {
            string widgetName = string.Empty;
            // デフォルトパックのときは報酬アセット名のピース
            if(m_isDefaultPack)
            {
                // A pack is named through the localized format with the first prize's AssetName.
                widgetName = UIUtil.Format(UIManager.LocalizeKey("MONSTER_PIECE_STAGE_INFO"), m_exchangeRewardData.prizeAssetGroup[0].AssetName);
            }
            else
            {
                // Other rows take the name from the drop item's category and IconID.
                widgetName = AssetData.GetAssetName((int)m_dropItem.AssetCategory, m_dropItem.IconID);
            }
            foreach(var label in m_exchangeNameList)
            {
                UIUtil.SetText(label, widgetName);
            }
        }
    }

    // アイテムアイコンのタップが有効かどうか
    private void SetIconTouchEnabled(DropItemObject dropObject, AssetData.CATEGORY dropType)
    {
        // Touch depends only on whether this row is part of a tutorial; the category argument does
        // not change it.
        bool IsIconTouchEnabled = false;

        // チュートリアル中は、アイテム紹介やモンスター図鑑、フレンド情報の表示を無効にする

        if(m_isTutorial == false)
        {
            IsIconTouchEnabled = true;
        }

        dropObject.setTouchenabled(IsIconTouchEnabled);
    }

    /// <summary>
    /// 交換に必要なアセット群の構築
    /// </summary>
    private void BuildCostUI()
    {
        // Only the tutorial's target row shows the cursor.
        if(m_isTutorial && m_isTutorialDisable == false)
        {
            // チュートリアル用のカーソルを表示
            if(m_TutorialCursor == null)
            {
                // The cursor is loaded and added under the trade button once, then only moved on
                // later calls.
                GameObject cursorPrefab = Resources.Load("UIWidgets/CursorHolder") as GameObject;
                m_TutorialCursor = NGUITools.AddChild(GO_TradeBtn, cursorPrefab);
            }
            // Fixed offset from the trade button.
            m_TutorialCursor.transform.localPosition = new Vector3(22.0f, -57.0f, 0.0f);
        }

        // 交換は、チュートリアル中なら交換対象のアセット
        // または回数が0になると、非活性
        if((m_isTutorial && m_isTutorialDisable) || (m_exchangeRewardData.remainNum == 0))
        {
            // Disabled for non-target tutorial rows or when remainNum is exactly 0; the
            // precondition block below can disable it again.
            UIUtil.SetDisableButtonWithLabel(GO_TradeBtn, true);
        }
        else
        {
            UIUtil.SetDisableButtonWithLabel(GO_TradeBtn, false);
        }

        // 必要アセットが2つ以上
        if(m_assetDataList.Count > 1)
        {
            // Several needed assets use the multi-slot layout.
            UIUtil.SetActive(m_wrapNeedSingle, false);
            UIUtil.SetActive(m_wrapNeedMultiple, true);

            // まずはすべて非アクティブにする
            foreach(var item in m_itemWrapMultiple)
            {
                // Hides every slot first so slots left from a longer earlier list stay hidden;
                // with 3 slots and 2 assets, slot 3 stays off.
                UIUtil.SetActive(item, false);
            }

            for(int i = 0; i < m_assetDataList.Count; i ++)
            {
                DropItem dropItem = new DropItem(m_assetDataList[i].AssetCategoryId,
                    m_assetDataList[i].AssetValue, m_assetDataList[i].AssetName);

                if(dropItem == null)
                {
                    continue;
                }

                // An asset without an icon slot still gets its number and colour below.
                if(m_iconMultiple.Count > i)
                {
                    Dictionary<string,object> userData = new Dictionary<string, object>();
                    userData.Add("IsUseText", true);
                    userData.Add("IsMonsterInfoRebirthTab", true);
                    userData.Add("DropItem", dropItem);
                    userData.Add("useBgFrame", false);

                    // アイコンの生成
                    if(m_needDropItemObj.Count <= i || m_needDropItemObj[i] == null)
                    {
                        // New icons are appended, so the cache lines up with asset indexes only
                        // while they are created in order.
                        DropItemObject icon = UIManager.LoadCommonWidget("DropItemObject",
                            userData, m_iconMultiple[i].transform) as DropItemObject;
                        SetIconTouchEnabled(icon, dropItem.AssetCategory);
                        if(icon != null)
                        {
                            m_needDropItemObj.Add(icon);
                        }
                    }
                    // 作成済みのアイコンを更新する
                    else
                    {
                        m_needDropItemObj[i].UpdateData(userData);
                        // Index 0 of the cache is shared with the single layout, so a reused icon
                        // is moved into slot i and its local position and scale reset.
                        m_needDropItemObj[i].transform.parent = m_iconMultiple[i].transform;
                        m_needDropItemObj[i].transform.localPosition = Vector3.zero;
                        m_needDropItemObj[i].transform.localScale = Vector3.one;
                    }
                }

                // 必用数
                int needNum = m_assetDataList[i].AssetNum;
                if(m_numMultiple.Count > i)
                {
                    // The format adds digit grouping from the current culture, for example 12345
                    // becomes "12,345" where commas group digits.
                    UIUtil.SetText(m_numMultiple[i], needNum.ToString("#,0"));
                }

                // 所持数
                int haveNum = 0;
                // SUMMON_POINT counts come from SpHaveCount in the data instead of GetHaveCount.
                if(m_assetDataList[i].AssetCategoryId == AssetData.CATEGORY.SUMMON_POINT)
                {
                    // チケットである場合はMasterDataから取得した個数が参照されないので、データ内のものを参照する。
                    haveNum = m_spHaveCount;
                }
                else
                {
                    haveNum = AssetData.GetHaveCount(m_assetDataList[i].AssetCategoryId, m_assetDataList[i].AssetValue);
                }

                if(m_numMultiple.Count > i && m_numMultiple[i] != null)
                {
                    // 足りないときは黄色文字
                    if(needNum > haveNum)
                    {
                        // Too few shows orange-yellow: need 10 and have 7 is coloured, need 10 and
                        // have 10 is white.
                        m_numMultiple[i].color = new Color(1.0f, 0.7f, 0.0f);
                    }
                    else
                    {
                        m_numMultiple[i].color = new Color(1.0f, 1.0f, 1.0f);
                    }
                }

                // 新しく用意したwrapをアクティブにする
                if(m_itemWrapMultiple.Count > i)
                {
                    // Only slots that hold an asset are shown again.
                    UIUtil.SetActive(m_itemWrapMultiple[i], true);
                }
            }
        }
        // 必要アセットが一つのとき
        else if(m_assetDataList.Count > 0)
        {
            // Exactly one needed asset uses the single layout.
            UIUtil.SetActive(m_wrapNeedSingle, true);
            UIUtil.SetActive(m_wrapNeedMultiple, false);

            DropItem dropItem = new DropItem(m_assetDataList[0].AssetCategoryId,
                m_assetDataList[0].AssetValue, m_assetDataList[0].AssetName);

            if(dropItem == null)
            {
                return;
            }

            Dictionary<string,object> userData = new Dictionary<string, object>();
            userData.Add("IsUseText", true);
            userData.Add("IsMonsterInfoRebirthTab", true);
            userData.Add("DropItem", dropItem);
            userData.Add("useBgFrame", false);

            // アイコンの生成
            if(m_needDropItemObj.Count <= 0 || m_needDropItemObj[0] == null)
            {
                DropItemObject icon = UIManager.LoadCommonWidget("DropItemObject",
                    userData, m_iconSingle.transform) as DropItemObject;

                SetIconTouchEnabled(icon, dropItem.AssetCategory);
                if(icon != null)
                {
                    m_needDropItemObj.Add(icon);
                }
            }
            // 作成済みのアイコンを更新する
            else
            {
                m_needDropItemObj[0].UpdateData(userData);
                m_needDropItemObj[0].transform.parent = m_iconSingle.transform;
                m_needDropItemObj[0].transform.localPosition = Vector3.zero;
                m_needDropItemObj[0].transform.localScale = Vector3.one;
            }

            // 必用数
            int needNum = m_assetDataList[0].AssetNum;
            // The need label shows the count only; its colour below marks whether the user has
            // enough.
            UIUtil.SetText(m_needSingle, needNum.ToString("#,0"));

            // 所持数
            int haveNum = 0;
            // Same SUMMON_POINT rule as the multi-slot branch.
            if(m_assetDataList[0].AssetCategoryId == AssetData.CATEGORY.SUMMON_POINT)
            {
                // チケットである場合はMasterDataから取得した個数が参照されないので、データ内のものを参照する。
                haveNum = m_spHaveCount;
            }
            else
            {
                haveNum = AssetData.GetHaveCount(m_assetDataList[0].AssetCategoryId, m_assetDataList[0].AssetValue);
            }

            if(m_needSingle != null)
            {
                // 足りないときは黄色文字
                if(needNum > haveNum)
                {
                    m_needSingle.color = new Color(1.0f, 0.7f, 0.0f);
                }
                else
                {
                    m_needSingle.color = new Color(1.0f, 1.0f, 1.0f);
                }
            }

            // モンスターの場合「レアリティ 属性名 モンスター名」
            AssetData.CATEGORY category = m_assetDataList[0].AssetCategoryId;
            switch(category)
            {
                case AssetData.CATEGORY.MONSTER:
                    // For a monster cost, ownership is checked by any owned monster of the same
                    // MonsterCategoryId, not the exact AssetValue.
                    monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(m_assetDataList[0].AssetValue);
                    userMonsterData userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(monsterMaster.MonsterCategoryId);

                    // Exactly one of the two markers is shown, depending on whether such a monster
                    // was found.
                    UIUtil.SetActive(m_haveIcon, userMonster != null);
                    UIUtil.SetActive(m_notHaveIcon, userMonster == null);
                break;
                default:
                    // Non-monster costs hide both ownership markers; the multi-slot branch does
                    // not touch them.
                    UIUtil.SetActive(m_haveIcon, false);
                    UIUtil.SetActive(m_notHaveIcon, false);
                break;
            }

        }

        // 交換可能回数
        if(m_exchangeRewardData.limitNum == 0)
        {
            // A limitNum of 0 hides the remaining-count label.
            L_REMAINING_NUM.gameObject.SetActive (false);
        }
        else
        {
            L_REMAINING_NUM.gameObject.SetActive (true);
            // The stored template gets remainNum at {0}; with remainNum 3 it shows 3 at that
            // place.
            L_REMAINING_NUM.text = string.Format(m_tradeListLimitText, m_exchangeRewardData.remainNum);
        }

        // 説明
        if(m_exchangeRewardData.description.Length > 0){
            // The description is shown in the time-limit label; an empty one hides the label and
            // clears its text.
            m_remainingTimeLimit.gameObject.SetActive (true);
            m_remainingTimeLimit.text = m_exchangeRewardData.description;
        }else{
            m_remainingTimeLimit.text = string.Empty;
            m_remainingTimeLimit.gameObject.SetActive (false);
        }

        // 交換条件テキスト
        if(m_exchangeRewardData.precondition.Length > 0)
        {
            UIPanel preconditionPanel = m_preconditionObj.GetComponent<UIPanel>();
            // The precondition panel's depth is set from the parent with an offset of 2 so the
            // text shows above the row.
            SetPanelDepthByParent(preconditionPanel, 2);

            UIUtil.SetActive(m_preconditionObj, true);
            UIUtil.SetText(m_preconditionLabel, m_exchangeRewardData.precondition);
            // テキストを表示して交換はできないようにする
            UIUtil.SetActive(m_wrapNeedSingle, false);
            UIUtil.SetActive(m_wrapNeedMultiple, false);
            // This block runs last in BuildCostUI, so a precondition hides both cost layouts and
            // disables trading even if earlier steps enabled it.
            UIUtil.SetDisableButtonWithLabel(GO_TradeBtn, true);
        }
        else
        {
            UIUtil.SetActive(m_preconditionObj, false);
        }
    }

    /// <summary>
    /// 交換可能かどうか
    /// </summary>
    /// <returns><c>true</c>, if exchangable was ised, <c>false</c> otherwise.</returns>
    private bool IsExchangable()
    {
        // A remainNum of 0 means no trades are left.
        if(m_exchangeRewardData != null && m_exchangeRewardData.remainNum == 0)
        {
            return false;
        }

        int haveNum = 0;
        foreach(AssetData asset in m_exchangeRewardData.needAssetGroup)
        {
            // Checks needAssetGroup from the reward data, not m_assetDataList, and uses
            // GetHaveCount for every category.
            haveNum = AssetData.GetHaveCount(asset.AssetCategoryId, asset.AssetValue);

            if(haveNum < asset.AssetNum)
            {
                // The first short asset returns false; an empty group passes and returns true.
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 必要アセットの詳細
    /// </summary>
    public void OnNeedDetail()
    {
        // Decides by the number of created cost icons, not by the asset count; with none, nothing
        // opens.
        if(m_needDropItemObj.Count > 1)
        {
            var data = new Dictionary<string, object>();
            data.Add("DataList", m_exchangeRewardData.needAssetGroup);
            data.Add("IsExchangeNeed", true);
            // Several costs open the overview modal flagged as exchange costs.
            data.Add("Title", UIManager.LocalizeKey("WORKSHOP_LIST_DETAIL_BTN"));

            UIManager.ShowModal("ModalPrizeOverview", data, null, false);
        }
        // 1つのときはそのまま詳細を開く
        else if(m_needDropItemObj.Count == 1 && m_needDropItemObj[0] != null)
        {
            // A single cost opens its own icon's detail view.
            m_needDropItemObj[0].ShowDropItemDetail();
        }
    }

    /// <summary>
    /// 報酬の詳細
    /// </summary>
    public void OnPrizeDetail()
    {
        Dictionary<string,object> data = new Dictionary<string, object>();

        // Lists every prize, and is also the tap action for pack and icon-only rows.
        data.Add("DataList", m_exchangeRewardData.prizeAssetGroup);
        data.Add("IsExchange", true);

        UIManager.ShowModal("ModalPrizeOverview", data, null, false);
    }

    /// <summary>
    /// 交換ボタン
    /// </summary>
    public void OnExchange()
    {
        // 既にレスポンス待ちならなにもしない
        if(m_parentTradeWindow != null && m_parentTradeWindow.IsWaitingAPI())
        {
            // A trade request already pending on the parent makes this tap do nothing, so repeated
            // taps send no second request.
            return;
        }
        // ブロック中なら抜ける
        if(APIAgent.Instance.IsBlockUI())
        {
            // Also ignored while the API layer blocks the UI.
            return;
        }

        // チュートリアル用カーソルを削除
        if(m_TutorialCursor != null)
        {
            // The tutorial cursor is removed on the first tap that gets past the guards.
            UnityEngine.Object.Destroy(m_TutorialCursor);
        }

        // Data passed to PopupTradeConfirm: the reward, type, tutorial flag and ticket values from
        // Initialize.
        Dictionary<string,object> data = new Dictionary<string, object>();
        data.Add("ExchangeRewardData", m_exchangeRewardData);
        data.Add("ExchangeType", m_exchangeType);
        data.Add("isTuto", m_isTutorial);
        data.Add("SpGachaThemeId", m_spGachaThemeId);
        data.Add("SpHaveCount", m_spHaveCount);

        // 値セット
        if(m_assetDataList != null){
            data.Add("NeedAssetGroup", m_assetDataList);
        }

        // 確認前に処理を挿し込みたいとき
        if(m_data != null && m_data.ContainsKey("ExchangeAction"))
        {
            Action action = (Action)m_data["ExchangeAction"];
            action();
        }

        UIManager.ShowModal("PopupTradeConfirm", data, delegate(Dictionary<string, object> returnValue) {
            // Closing the popup without TradeSuccess changes nothing.
            if(returnValue.ContainsKey("TradeSuccess"))
            {
                // チュートリアル中
                if(m_isTutorial)
                {
                    // チュートリアルの交換を終了する
                    m_parentTradeWindow.FinishExchangeTutorial();
                }
                // チュートリアル中でないとき
                else
                {
                    // 交換で素材を得たときは「素材獲得情報」の表示情報を消す
                    foreach(AssetData asset in m_exchangeRewardData.prizeAssetGroup)
                    {
                        // Each MATERIAL prize has its drop info entry removed, only when that drop
                        // info exists.
                        if(asset.AssetCategoryId == AssetData.CATEGORY.MATERIAL && masterDataManager.Instance.materialDropInfo != null)
                        {
                            masterDataManager.Instance.materialDropInfo.RemoveDropInfoItem(asset.AssetValue);
                        }
                    }

                    // 交換タイプが返ってきたときは交換タイプと交換IDを指定して更新する
                    if (returnValue.ContainsKey ("exchangeType"))
                    {
                        Dictionary<string,object> updateData = new Dictionary<string, object>();
                        // If itemId or exchangeType is missing from the result, 0 is used for it.
                        int exchangeType = UIUtil.GetData<int>(returnValue, "exchangeType", 0);
                        updateData.Add ("Type", exchangeType);

                        // 交換したアイテムから交換IDを取得する
                        int itemId = UIUtil.GetData<int>(returnValue, "itemId", 0);
                        // The exchange id is looked up from the returned type and traded item so
                        // the parent can rebuild around that exchange.
                        int exchangeId = masterDataManager.Instance.exchangeData.GetExchengeIdFromItemID(exchangeType, itemId);
                        updateData.Add("ExchangeId", exchangeId);

                        m_parentTradeWindow.UpdateDataAndInitialize (updateData);
                    }
                    else {
                        // Without a returned type, the parent only refreshes its current data.
                        m_parentTradeWindow.UpdateData();
                    }
                }
            }
        }, false);
    }
}
