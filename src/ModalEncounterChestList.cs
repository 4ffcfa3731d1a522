/*
 * Shows the encounter event's chests as a grid of one rainbow slot plus eight regular slots.
 * Tapping a held chest fades the grid out and switches to a swipeable detail view of only the held
 * chests. All data comes from the event's top info, which is fetched lazily and cached until an
 * unlock request clears it. SetUI rebuilds the grid and fills HasChestList, and both the grid
 * icons' tap indices and the SwipeRotation pages index into that list, so the list must be built
 * before SetupRotationPanel runs. Opening a chest confirms the cost in a popup, calls the unlock
 * API, then plays the open animation and shows the rewards one popup at a time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalEncounterChestList : UIWindow
{
    /// <summary>
    /// Only one of the two views is meant to be active at a time: the chest grid, or the swipe
    /// detail view used for opening chests.
    /// </summary>
    [SerializeField] private GameObject m_listWrap;
    [SerializeField] private GameObject m_selectWrap;

    //button rainbow
    [SerializeField] private GameObject m_rootRainbow;
    [SerializeField] private GameObject m_rootChest;
    [SerializeField] private GameObject m_rainbowMax;
    [SerializeField] private UILabel m_rainbowNumTxt;

    //button stock
    [SerializeField] private GameObject m_stockMax;
    [SerializeField] private UILabel m_stockNumTxt;

    //bottomButton
    [SerializeField] private UILabel m_btnCenterTxt;
    [SerializeField] private UILabel m_crystalCost;

    [SerializeField] private GameObject m_itemTexture;
    [SerializeField] private UILabel m_itemNum;

    [SerializeField] private GameObject m_bgTexture;

    [SerializeField] [Header("For Selection")] private SwipeRotation SwipeRotation;
    [SerializeField] private UIPanel SwipeRotationPanel;
    [SerializeField] private GameObject m_selectKeyTexture;
    [SerializeField] private GameObject m_keybutton;
    /// <summary>
    /// Backing cache for TopInfo; RequestAPI sets it to null so the next read picks up the server's
    /// updated encounter data.
    /// </summary>
    private EncounterInfo m_topInfo;
    /// <summary>
    /// Blocks repeated taps while a modal or request is pending; each handler sets it before
    /// acting, and the callbacks clear it.
    /// </summary>
    private bool IsBtnPressed;

    /// <summary>
    /// Created on the first SetCHestListUI call and then refreshed through UpdateData, because
    /// SetUI destroys only the regular icons.
    /// </summary>
    private UIBase RootRainbow;
    /// <summary>
    /// Holds the eight regular icons; an empty list means the grid must be built, and a non-empty
    /// one means only the labels and the rainbow slot are refreshed.
    /// </summary>
    private List<WidgetChestIcon> RootChestList;
    private ChestSetting m_chestSetting;
    /// <summary>
    /// Holds the chests whose type is not NONE, in grid order; a grid icon's tap index and each
    /// swipe page index into this list.
    /// </summary>
    private List<EncounterChestInfo> HasChestList = new List<EncounterChestInfo>();

    //for back key animation(list -> detail)
    private class ChestSetting
    {
        /// <summary>
        /// These values hold the original placement of m_rootChest, captured by
        /// InitializeChestInfo; regular icons start at Pos and are scaled by Scale.
        /// </summary>
        public Vector3 Pos;
        public Vector3 Scale;
        public Vector3 Size;
        public ChestSetting()
        {
            Pos = new Vector3(0f, 0f);
            Scale = new Vector3(1f, 1f);
            Size = new Vector3(130f, 130f);
        }
        /// <summary>
        /// Returns the footprint after scaling, so a scale of 0.5 gives 65 by 65; z is left at 0.
        /// </summary>
        public Vector3 GetSize()
        {
            return new Vector3(Size.x * Scale.x, Size.y * Scale.y);
        }
    }

    //for animattion after requestAPI;
    private EncounterChestInfo.CHEST_LEVEL_TYPE m_openChestType;

    /// <summary>
    /// Looked up again on every access, and null while world quest data is not loaded.
    /// </summary>
    private TreasureEventInfo EventInfo
    {
        get
        {
            WorldQuestData wqData = masterDataManager.Instance.worldQuestData;
            if (wqData == null)
            {
                return null;
            }

            return wqData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
        }
    }

    private EncounterInfo TopInfo
    {
        get
        {
            // Only a non-null result is cached, so a failed lookup is retried on the next access.
            if (m_topInfo == null && EventInfo != null)
            {
                m_topInfo = EventInfo.GetTopInfo<EncounterInfo>();
            }
            return m_topInfo;
        }
    }

    private int KeyItemId
    {
        get
        {
            // Falls back to 0 when there is no encounter info.
            if (TopInfo == null)
            {
                return 0;
            }
            return TopInfo.KeyItemId;
        }
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        // RootRainbow and RootChestList are reset here rather than in SetUI, so that later SetUI
        // calls keep the rainbow icon alive.
        base.Initialize(data, cb);

        //各anim再生のためにここで初期化するとおかしくなるもの達
        RootRainbow = null;
        RootChestList = new List<WidgetChestIcon>();
        // Must run before SetUI, because SetCHestListUI reads m_chestSetting for the icon start
        // position and scale.
        InitializeChestInfo();

        SetUI();
    }

    protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
    {
        base.OnUpdateData(data, callback);
        // Runs again after a successful unlock through UpdateData, so the grid reflects the new
        // server state.
        SetUI();
    }

    private void SetUI()
    {
        // Clearing both lists here makes RootChestList empty, which tells SetCHestListUI to
        // rebuild every regular slot and re-add every held chest exactly once.
        HasChestList.Clear();
        //UIWidgetを生成するとき位置を初期化しないと再生成される場所がおかしくなる
        foreach (WidgetChestIcon icon in RootChestList)
        {
            Destroy(icon.gameObject);
        }
        RootChestList.Clear();

        UIUtil.UITexture_SetTexture(m_bgTexture, AssetManager.Instance.GetTexture(AssetManager.Bundle.Encounter, "encounter_chest_bg"));
        //error
        if (EventInfo == null || TopInfo == null)
        {
            Hide();
            return;
        }

        // Order matters: the grid fills HasChestList, which SetupRotationPanel then uses as its
        // page count.
        SetCHestListUI();
        SetChestUI();
        SetupRotationPanel();
    }

    private void SetCHestListUI()
    {
        if(m_listWrap != null)
        {
            m_listWrap.GetComponent<UIWidget>().alpha = 1f;
        }

        // "D4" zero-pads the id to four digits, so id 12 loads "item_0012".
        UIUtil.UITexture_SetTexture(m_itemTexture, AssetManager.Instance.GetTexture(AssetManager.Bundle.ItemResources, "item_" + KeyItemId.ToString("D4")));
        UIUtil.SetText(m_itemNum, TopInfo.HaveKeyItems.ToString());


        //LableData
        int rainbowNum = TopInfo.RainbowTreasureBoxCount;
        int TotalRainbowNum = TopInfo.MaxRainbowTreasureBox;
        int stockNum = TopInfo.TreasureBoxCount;
        int TtoalStockNum = TopInfo.MaxTreasureBox;

        UIUtil.SetText(m_rainbowNumTxt, string.Format("{0}/{1}", rainbowNum, TotalRainbowNum));
        // The max marker shows once the count reaches the cap, for example 3/3.
        UIUtil.SetActive(m_rainbowMax, rainbowNum >= TotalRainbowNum);

        UIUtil.SetText(m_stockNumTxt, string.Format("{0}/{1}", stockNum, TtoalStockNum));
        UIUtil.SetActive(m_stockMax, stockNum >= TtoalStockNum);


        UIWidget rainbowWidget = null;
        WidgetChestIcon chest = null;

        //rainbowData;
        EncounterChestInfo rainbowData = null;
        // ChestList[0] is the rainbow slot; an empty list leaves rainbowData null, so the icon
        // stays untappable.
        if (TopInfo.ChestList.Count > 0)
        {
            rainbowData = TopInfo.ChestList[0];
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param["index"] = 0;
        param["chest"] = rainbowData;
        if (RootRainbow == null)
        {
            // The icon's depth is set one above the root widget so it draws on top of the frame.
            RootRainbow = UIManager.LoadCommonWidget("UIWidgets/WidgetChestIcon", param, m_rootRainbow.transform);
            chest = RootRainbow as WidgetChestIcon;

            rainbowWidget = m_rootRainbow.GetComponent<UIWidget>();
            UIWidget chestWidget = chest.GetComponent<UIWidget>();
            chestWidget.depth = rainbowWidget.depth + 1;
        }
        else
        {
            RootRainbow.UpdateData(param);
            chest = RootRainbow as WidgetChestIcon;
        }
        if (rainbowData == null || rainbowData.ChestType == EncounterChestInfo.CHEST_LEVEL_TYPE.NONE)
        {
            // Turning off the collider and clearing TapAction makes the empty slot ignore touches.
            chest.GetComponent<BoxCollider>().enabled = false;
            chest.TapAction = null;
        }
        else
        {
            chest.GetComponent<BoxCollider>().enabled = true;
            chest.TapAction = ((index) =>
            {
                OnTapChestIcon(index);
            });

            //have chest;
            if (RootChestList.Count == 0)
            {
                HasChestList.Add(rainbowData);
            }
        }

        // The variable is reused to hold the regular root's widget, whose depth the regular icons
        // sit above.
        rainbowWidget = m_rootChest.GetComponent<UIWidget>();
        Vector3 iconPos = new Vector3(m_chestSetting.Pos.x, m_chestSetting.Pos.y);

        if (RootChestList.Count == 0)
        {
            // ChestList is read at i + 1 because index 0 belongs to the rainbow slot; slots beyond
            // the list length stay empty with index -1.
            int maxChestNum = 8;
            for (int i = 0; i < maxChestNum; i++)
            {
                param.Clear();

                Action<int> tapAction = null;
                EncounterChestInfo chestInfo = null;

                //rainbowの分
                int iconIndex = i + 1;

                param["index"] = -1;
                param["chest"] = null;

                if (TopInfo.ChestList.Count > iconIndex)
                {
                    chestInfo = TopInfo.ChestList[iconIndex];
                    int HasChestindex = -1;

                    // Only held chests get a HasChestList index. For example, with a held rainbow,
                    // slot 1 NONE and slot 2 held, the indices are 0, -1 and 1.
                    if (chestInfo.ChestType != EncounterChestInfo.CHEST_LEVEL_TYPE.NONE)
                    {
                        HasChestList.Add(chestInfo);
                        HasChestindex = HasChestList.Count - 1;
                    }

                    param["index"] = HasChestindex;
                    param["chest"] = chestInfo;
                    // A tap action is attached to every slot backed by data, but the collider
                    // below stays off for NONE chests, so they cannot be tapped.
                    tapAction = ((res) =>
                    {
                        OnTapChestIcon(res);
                    });
                }

                var icon = UIManager.LoadCommonWidget("UIWidgets/WidgetChestIcon", param, m_rootChest.transform);
                // Each icon's GameObject is named after its ChestList index.
                icon.gameObject.name = iconIndex.ToString();

                WidgetChestIcon widget = icon as WidgetChestIcon;
                widget.SetPosition(iconPos);
                widget.SetScale(m_chestSetting.Scale);
                widget.TapAction = tapAction;

               if (chestInfo == null || chestInfo.ChestType == EncounterChestInfo.CHEST_LEVEL_TYPE.NONE)
               {
                    widget.GetComponent<BoxCollider>().enabled = false;
               }
               else
                {
                    widget.GetComponent<BoxCollider>().enabled = true;
                }

                UIWidget w = widget.GetComponent<UIWidget>();
                w.depth = rainbowWidget.depth + 1;
                RootChestList.Add(widget);

                //次の位置を算出
                //4で折り返し;
                if (i > 0 && (i + 1) % 4 == 0)
                {
                    iconPos.y -= widget.GetMargin().y;
                    iconPos.x = RootChestList[0].transform.localPosition.x;
                }
                else
                {
                    iconPos.x += widget.GetMargin().x;
                }
            }
        }
    }

    private void SetChestUI()
    {
        // The detail view starts hidden; ShowChestDetail reveals it.
        UIUtil.SetActive(m_selectWrap, false);
        
        UIUtil.UITexture_SetTexture(m_selectKeyTexture , AssetManager.Instance.GetTexture(AssetManager.Bundle.ItemResources, "item_" + TopInfo.KeyItemId.ToString("D4")));
        // The key button is grayed out while no key items are held.
        UIUtil.SetGray(m_keybutton, TopInfo.HaveKeyItems <= 0,true,true);
    }

    /// <summary>
    /// An index of -1 is used on a rebuild; OnTapChestIcon passes the tapped HasChestList index so
    /// the swipe opens on that chest.
    /// </summary>
    private void SetupRotationPanel(int index = -1)
    {
        SetPanelDepthByParent(SwipeRotationPanel, 1);
        SwipeRotation.SetDataTotal(HasChestList.Count, index, this);
        SwipeRotation.SetUpdateFunction(SetupSwipeWidget);

        Dictionary<string, object> param = new Dictionary<string, object>();
        SwipeRotation.Initialize(param);
    }

    /// <summary>
    /// Called by SwipeRotation for each page. It reuses the page's existing child icon or loads a
    /// new one. It then shows the crystal cost of the centered chest, which may differ from the
    /// page being filled.
    /// </summary>
    private void SetupSwipeWidget(int index, GameObject go, int centerIndex)
    {
        if (go == null)
        {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["index"] = index;
        param["chest"] = HasChestList[index];
        param["useDropInfo"] = true;

        if (go.transform.childCount > 0)
        {
            var obj = go.transform.GetChild(0).gameObject;
            WidgetChestIcon widget = obj.GetComponent<WidgetChestIcon>();
            DebugEx.Assert(widget != null, "WidgetChestIconがnull");
            if (widget == null)
                return;
            widget.UpdateData(param);
        }
        else
        {
            UIManager.LoadCommonWidget("WidgetChestIcon", param, go.transform);
        }

        // The cost is cleared first, so it stays blank when the current index is out of range or
        // the chest has no open info.
        m_crystalCost.text = string.Empty;
        int dataIndex = SwipeRotation.GetCurrentDataIndex();
        // This guards the list access: with 2 held chests and a current index of 2, the check 2 <
        // 3 returns early.
        if (HasChestList.Count < dataIndex + 1)
        {
            return;
        }
        
        EncounterChestOpenInfo openInfo = HasChestList[dataIndex].OpenInfo;
        if(openInfo == null)
        {
            return;
        }
        // "n0" adds group separators and drops decimals, so 1500 shows as "1,500" under an English
        // culture.
        m_crystalCost.text = string.Format("{0:n0}", openInfo.CrystalCost);
    }

    //List from the touched icon or after completion of action is fadeOut;
    private void PlayListFadeOut(System.Action callback)
    {
        if (m_listWrap == null)
        {
            return;
        }
        UIWidget widget = m_listWrap.GetComponent<UIWidget>();

        // Alpha goes from 1 to 0 in 0.2 s while the list slides down 40 units over 0.25 s. The
        // callback runs when the slide completes, so the detail view appears after both tweens
        // have finished.
        iTween.ValueTo(m_listWrap, iTween.Hash("from", 1f, "to", 0f, "time" , 0.2f,"easetype", iTween.EaseType.easeOutBack, "onupdate", (System.Action<float>)((value) =>
         {
             widget.alpha = value;
         })));

        iTween.MoveTo(m_listWrap, iTween.Hash("y", m_listWrap.transform.localPosition.y -40f, "time", 0.25f, "easetype", iTween.EaseType.easeOutCubic, "islocal", true, "oncomplete", (System.Action<float>)((value) =>
        {
            callback();
        })));
    }

    /// <summary>
    /// Each frame lowers alpha by 0.3 with a floor of 0, and the loop stops once alpha * 10
    /// truncates to 0. Starting from 1, it goes 0.7, 0.4, 0.1 and then 0, which takes four frames.
    /// </summary>
    IEnumerator ListFadeOut(UIWidget widget)
    {
        int alpha = 10;
        float dec = 0.3f;

        while (alpha > 0)
        {
            widget.alpha = widget.alpha - dec < 0 ? 0 : widget.alpha - dec;
            alpha = (int)(widget.alpha * 10);
            yield return new WaitForEndOfFrame();
        }
    }

    //*************Button Touch Action
    public void OnTapChestIcon(int index)
    {
        // The swipe panel is set up on the tapped chest before the fade, so it is ready when the
        // detail view appears.
        SetupRotationPanel(index);
        PlayListFadeOut(() =>
        {
            ShowChestDetail();
        });
    }

    private void ShowChestDetail()
    {
        UIUtil.SetActive(m_listWrap, false);
        UIUtil.SetActive(m_selectWrap, true);
        // Swiping is enabled only while the detail view is shown, and the center button becomes a
        // back button.
        SwipeRotation.SetEnabled(true);

        //bottomButtonの状態を代入;
        UIUtil.SetText(m_btnCenterTxt, UIManager.LocalizeKey("RESULT_DROPS_BACK_BUTTON"));
    }

    private void ShowChestList()
    {
        UIUtil.SetActive(m_listWrap, true);
        UIUtil.SetActive(m_selectWrap, false);

        if (m_listWrap != null)
        {
            // Resetting y to 0 undoes the 40-unit slide from PlayListFadeOut, and SetCHestListUI
            // restores the alpha.
            Util.SetLocalY(m_listWrap.transform, 0);
        }
        SetCHestListUI();
    }

    public void OnTapHelp()
    {
        if (IsBtnPressed)
        {
            return;
        }

        // The lock is released only when the web window closes.
        IsBtnPressed = true;
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_ENCOUNTER_HELP) + 2);
        param.Add("title", UIManager.LocalizeKey("ENCOUNTER_HELP_TITLE"));
        UIManager.ShowModal("ModalWebWindow", param, (res) =>
        {
            IsBtnPressed = false;
        });
    }

    public override void OnBack()
    {
        // The back key uses the default value 0, so it first steps from the detail view back to
        // the list, and only closes the window from the list.
        OnTapClose(0);
    }

    public void OnTapClose(int value = 0)
    {
        if (IsBtnPressed){ return; }
        IsBtnPressed = true;

        // This path returns to the list and releases the lock; every other case hides the window.
        if(value == 0 && m_selectWrap.activeSelf)
        {
            ShowChestList();
            UIUtil.SetText(m_btnCenterTxt, UIManager.LocalizeKey("NEWS_CLOSE"));
            IsBtnPressed = false;
        }
        else
        {
            Hide();
        }
    }

    private void InitializeChestInfo()
    {
        if(m_rootChest == null)
        {
            return;
        }
        // Captures the root's layout and then resets the root to the origin at unit scale, so each
        // icon carries the position and scale itself.
        m_chestSetting = new ChestSetting();
        // The Vector2 converts implicitly to a Vector3 with z set to 0.
        m_chestSetting.Pos = new Vector2(m_rootChest.transform.localPosition.x, m_rootChest.transform.localPosition.y);
        m_chestSetting.Scale = new Vector2(m_rootChest.transform.localScale.x, m_rootChest.transform.localScale.y);

        m_rootChest.transform.localPosition = new Vector3(0, 0);
        m_rootChest.transform.localScale = new Vector3(1, 1, 1);
    }

    #region Select Popup Button Action
    public void OnTapKeyBtton()
    {
        if (IsBtnPressed)
        {
            return;
        }

        IsBtnPressed = true;

        // Uses the chest currently centered in the swipe view.
        int index = SwipeRotation.GetCurrentDataIndex();
        if (HasChestList.Count < index + 1)
        {
            return;
        }

        EncounterChestOpenInfo openInfo = HasChestList[index].OpenInfo;
        int category = openInfo.AssetCategory;
        int itemId = openInfo.AssetValue;
        int maxUseItemNum = openInfo.MaxItemCost;

        Dictionary<string, object> param = new Dictionary<string, object>();

        var cost = new List<WorldStageRequirementItem>();
        cost.Add(new WorldStageRequirementItem(1, category, itemId, maxUseItemNum, 0));

        var key = new WorldStageRequirementItem(1, openInfo.AssetCategory, openInfo.AssetValue, 1, 0);
        // The rate is floor(100 / MaxItemCost), so a maximum of 3 gives 33; the decimal division
        // keeps the fraction until the floor.
        key.AvailableRate = (int)Math.Floor(new decimal(1) / maxUseItemNum * 100);

        param.Add("UseItemList", cost);
        param.Add("Title", string.Format(UIManager.LocalizeKey("ENCOUNTER_USE_CONFIRM", "{0}"), key.Name));
        param.Add("UseItemName", true);
        param.Add("Encounter", true);
        UIManager.ShowModal("PopupUseTicketConfirm", param, (res) =>
        {
            // Only a "success" response continues; anything else releases the lock. A missing
            // "UseItemNum" arrives as -1, which RequestAPI routes to FaildCb.
            if (string.Equals(UIUtil.GetData(res, "Response", string.Empty), "success"))
            {
                // The closure captures index, so the chest centered at tap time is the one
                // unlocked.
                RequestAPI(HasChestList[index], openInfo.AssetCategory, openInfo.AssetValue, UIUtil.GetData(res, "UseItemNum", -1));
            }
            else
            {
                IsBtnPressed = false;
            }
        });
    }

    public void OnTapShopButton()
    {
        // This checks the cached field directly, so it does nothing until TopInfo has been read at
        // least once since the last request.
        if (m_topInfo == null) { return; }

        int index = SwipeRotation.GetCurrentDataIndex();
        if (HasChestList.Count < index + 1)
        {
            return;
        }

        EncounterChestOpenInfo openInfo = HasChestList[index].OpenInfo;
        List<WorldStageRequirementItem> cost = new List<WorldStageRequirementItem>();
        WorldStageRequirementItem crystal = new WorldStageRequirementItem(1 , 2, 0 , openInfo.CrystalCost, 0);

        // When the player lacks the crystals, the crystal shop opens instead, with empty
        // callbacks, and no confirmation is shown.
        if (crystal.HasNum < crystal.ReqNum)
        {
            ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, () =>
            {

            }, () =>
            {

            });
            return;
        }
        crystal.AvailableRate = (int)Math.Floor((decimal)(openInfo.CrystalCost / openInfo.MaxItemCost * 100));
        cost.Add(crystal);


        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("UseItemList", cost);
        param.Add("Title", string.Format(UIManager.LocalizeKey("ENCOUNTER_USE_CONFIRM", "{0}"), crystal.Name));
        param.Add("UseItemName", true);
        param.Add("Encounter", true);
        UIManager.ShowModal("PopupUseTicketConfirm", param, (res) =>
        {
            if (string.Equals(UIUtil.GetData(res, "Response", string.Empty), "success"))
            {
                // The full CrystalCost is sent as the use count for the crystal payment.
                RequestAPI(HasChestList[index], 2, 0, openInfo.CrystalCost);
            }
        });
    }
    #endregion

    #region RewardAnimation

    private void PlayResultAnimation(bool open)
    {
        Action<UIBase> action = null;
        // The reward callback is passed to the animation modal only when the chest opened, and it
        // runs with that modal as obj.
        if (open)
        {
            action = new Action<UIBase>((UIBase obj) =>
            {
                AnimationInitialize(obj);
            });
        }

        Dictionary<string, object> light = new Dictionary<string, object>();
        light["open"] = open;
        light["action"] = action;
        light["chestType"] = m_openChestType;
        UIManager.ShowModal("ModalEncounterChestAnimation", light);
    }

    #endregion

    #region APIAccess

    private void RequestAPI(EncounterChestInfo chest, int category, int itemId, int itemNum)
    {
        // A negative count means the popup gave no quantity, so no request is sent.
        if (itemNum < 0)
        {
            FaildCb();
            return;
        }

        // Clearing the cache makes TopInfo in the callbacks reflect the response data.
        m_topInfo = null;
        APIAccessParameter param = new APIAccessParameter();
        param.m_parameterDictionary = new Dictionary<string, object>();

        param.m_parameterDictionary["chestId"] = chest.ChestId;
        param.m_parameterDictionary["category"] = category;
        param.m_parameterDictionary["itemId"] = itemId;
        param.m_parameterDictionary["useNum"] = itemNum;

        // Saved here for PlayResultAnimation, which runs after the response arrives.
        m_openChestType = chest.ChestType;
        // The callbacks are named by string, so they must match the names SuccessCb and FaildCb.
        APIAgent.Instance.Access(APIAccessId.ID.WORLD_ENCOUNTER_UNLOCK_CHEST, this, "SuccessCb", "FaildCb", param);
    }

    private void SuccessCb()
    {
        // The open status is read before it is reset to -1 on the next line.
        PlayResultAnimation(TopInfo.ChestOpenStatus > 0);
        TopInfo.ChestOpenStatus = -1;
        IsBtnPressed = false;
        // With the detail view showing, this returns to the list; UpdateData then rebuilds the
        // grid from the refreshed data.
        OnTapClose();
        UpdateData();
    }

    private void FaildCb()
    {
        // Same reset as on success, but with no animation and no grid rebuild.
        TopInfo.ChestOpenStatus = -1;
        IsBtnPressed = false;
        OnTapClose();
    }

    #endregion

    #region animationCb(ItemGet)

    private void AnimationInitialize(UIBase obj)
    {
        // When there are no rewards, the animation modal is left as it is.
        if(TopInfo.GetItem == null)
        {
            return;
        }

        Queue<AssetData> queue = new Queue<AssetData>();
        foreach(AssetData reward in TopInfo.GetItem)
        {
            queue.Enqueue(reward);
        }
        ShowReward(queue, obj);
    }

    private void ShowReward(Queue<AssetData> queue, UIBase obj)
    {
        // Each reward popup's close callback shows the next reward. When the queue is empty,
        // GetItem is cleared so the rewards are not shown again, and the animation modal is
        // hidden.
        if (queue.Count > 0)
        {
            var reward = queue.Dequeue();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("IsTreasure", false);
            var itemGet = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", param, (res)=>{
                ShowReward(queue, obj);
            });
            itemGet.GetComponent<ModalStageClearItemGet>().InitDropItem((int)reward.AssetCategoryId , reward.AssetValue, reward.AssetNum , string.Empty);
        }
        else
        {
            TopInfo.GetItem = null;
            obj.Hide();
        }
    }
    #endregion


}
