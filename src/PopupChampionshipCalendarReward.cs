/*
 * Reward popup built on PopupDivinePalaceReward that adds a highlighted top-reward block above the
 * inherited reward list. It also switches the background, trophy, stamp and help button by reward
 * type. Initialize drops the widget's alpha to 0.01 before the base initialization runs. The
 * overridden Setup picks the top reward, hides the popup when there is none, fills the top block
 * and spawns its DropItemObject widget. WaitLoadList then restores full alpha once RewardList
 * exists and a frame has ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 総合戦「カレンダー」報酬ポップアップ
/// </summary>
public class PopupChampionshipCalendarReward : PopupDivinePalaceReward
{
    [SerializeField] private UILabel m_TopRewardTitle = null;
    [SerializeField] private UILabel m_TopRewardMessage = null;
    [SerializeField] private UILabel m_TopRewardRequireNum = null;
    [SerializeField] private UILabel m_TopRibbonRewardRequireNum = null;
    [SerializeField] private UITexture m_StampTexture = null;

    [SerializeField] private Transform m_TopRewardItemLocate = null;

    [SerializeField] private GameObject m_TopRewardCompleteBG = null;
    [SerializeField] private GameObject m_TopRewardCompleteIcon = null;
    [SerializeField] private GameObject m_TopRewardRibbon = null;
    [SerializeField] private GameObject m_TitleStamp = null;
    [SerializeField] private GameObject m_HelpButton = null;

    [SerializeField] private GameObject m_DefaultBg = null;
    [SerializeField] private GameObject m_DefaultCloseButton = null;
    [SerializeField] private UITexture m_CollaboSpBg = null;
    [SerializeField] private UITexture m_CollaboSpCloseButton = null;

    #region 各部品Getter
    /// <summary>
    /// 報酬情報
    /// </summary>
    private ChampionshipCalendarInfo CalendarInfo
    {
        get
        {
            // Fetched from ChampionshipDataManager on every read, so each use in a method queries
            // the manager again.
            return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCalendarInfo>(APIAccessForChampionship.ManagementKey.CALENDAR_INFO);
        }
    }

    /// <summary>
    /// 必要数表示の文言キー
    /// </summary>
    private string RequireMessageKey
    {
        get
        {
            // Localization key for the ribbon text, which Setup formats with the top reward's
            // RequiredAssetNum.
            switch (Type)
            {
                case PopupDivinePalaceReward.RewardType.GuildRaidPersonalPoint:
                case PopupDivinePalaceReward.RewardType.GuildRaidPersonalRank:
                case PopupDivinePalaceReward.RewardType.GuildRaidGuildRank:
                    return "GUILD_RAID_POINT_BONUS_GET";
                case PopupDivinePalaceReward.RewardType.UndergroundCollabo:
                    return "COLLABO_SP_REWARD_TITLE";
                default:
                    return "STAMP_BONUS_GET";
            }
        }
    }

    /// <summary>
    /// チュートリアルのリスト
    /// </summary>
    private List<List<string>> SlideList
    {
        get
        {
            // A new list is built on every read, holding a single two-string entry that OnTapHelp
            // hands to UIUtil.OpenSlideHelp.
            var list = new List<List<string>>()
            {
                new List<string>() { "GUILD_RADE_TUTO_PT", "Tutorial_GuildRaid_point" },
            };

            return list;
        }
    }

    /// <summary>
    /// コラボSP表示か
    /// </summary>
    private bool IsCollaboSp
    {
        get { return this.GetData<bool>("IsCollaboSp"); }
    }
    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        this.GetComponent<UIWidget>().alpha = 0.01f;

        base.Initialize(data, cb);
    }

    /// <summary>
    /// 報酬リストの最上位を返却する
    /// </summary>
    /// <returns>報酬リストの最上位</returns>
    private IRewardItem GetTopReward()
    {
        // An empty or missing list yields null, which makes Setup hide the popup, even for the
        // calendar type whose top reward would come from CalendarInfo.
        if (RewardList == null || RewardList.Count == 0)
        {
            return null;
        }

        IRewardItem ret = null;

        switch (Type)
        {
            // For the calendar type the top reward comes from CalendarInfo when it has one;
            // otherwise control breaks out to the largest-requirement search below.
            case PopupDivinePalaceReward.RewardType.ChampionshipCalendar:
                if (CalendarInfo != null && CalendarInfo.GetTopReward() != null)
                {
                    ret = CalendarInfo.GetTopReward();
                    
                    return ret;
                }
                else
                {
                    if (RewardList == null || RewardList.Count == 0)
                    {
                        return ret;
                    }
                }
                break;

            // Guild raid types take the first list entry as the top reward without searching.
            case PopupDivinePalaceReward.RewardType.GuildRaidPersonalPoint:
            case PopupDivinePalaceReward.RewardType.GuildRaidPersonalRank:
            case PopupDivinePalaceReward.RewardType.GuildRaidGuildRank:
                return RewardList[0];

            default:
                break;
        }

        // 万が一取得できなかった時は必要スタンプの数が最大報酬として表示する
        int maxStampNum = -1;
        // The strict comparison keeps the first entry with the largest RequiredAssetNum, e.g.
        // requirements 3, 10, 10 pick index 1. Starting at -1 lets an entry requiring 0 win.
        for (int i = 0; i < RewardList.Count; i++)
        {
            if (maxStampNum < RewardList[i].RequiredAssetNum)
            {
                maxStampNum = RewardList[i].RequiredAssetNum;
                ret = RewardList[i];
            }
        }

        return ret;
    }

    /// <summary>
    /// スクロールさせる場所
    /// </summary>
    protected override float GetScrollDistance()
    {
        // Returns -1 for two or fewer items; otherwise (count - 2) rows plus the wrap content's y
        // and 100, e.g. count 5, itemSize 100, y -200 gives 3*100 - 200 + 100 = 200.
        return (m_itemScrollCount <= 2) ? -1.0f : ((m_itemScrollCount - 2) * m_wrapContent.itemSize + m_wrapContent.transform.localPosition.y + 100.0f);
    }

    /// <summary>
    /// スクロールさせる場所
    /// </summary>
    protected override float GetBeforeScrollDistance()
    {
        // Same formula as GetScrollDistance, applied to m_itemBeforeScrollCount.
        return (m_itemBeforeScrollCount <= 2) ? -1.0f : ((m_itemBeforeScrollCount - 2) * m_wrapContent.itemSize + m_wrapContent.transform.localPosition.y + 100.0f);
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    protected override void Setup()
    {
        base.Setup();

        // The default background and close button are shown first; only UndergroundCollabo with
        // IsCollaboSp swaps them for the collaboration textures.
        UIUtil.SetActive(m_DefaultBg, true);
        UIUtil.SetActive(m_DefaultCloseButton, true);
        UIUtil.SetActive(m_CollaboSpBg, false);
        UIUtil.SetActive(m_CollaboSpCloseButton, false);

        switch (Type)
        {
            case PopupDivinePalaceReward.RewardType.GuildRaidPersonalPoint:
                UIUtil.SetActive(m_TitleStamp, false);
                UIUtil.SetActive(m_trophyTexture, true);
                UIUtil.SetActive(m_HelpButton, true);
                break;
            case PopupDivinePalaceReward.RewardType.GuildRaidPersonalRank:
            case PopupDivinePalaceReward.RewardType.GuildRaidGuildRank:
                UIUtil.SetActive(m_TitleStamp, false);
                UIUtil.SetActive(m_trophyTexture, true);
                UIUtil.SetActive(m_HelpButton, false);
                break;
            case PopupDivinePalaceReward.RewardType.EncounterScore:
                UIUtil.SetActive(m_TitleStamp, false);
                UIUtil.SetActive(m_trophyTexture, false);
                UIUtil.SetActive(m_HelpButton, false);
                break;
            case PopupDivinePalaceReward.RewardType.UndergroundCollabo:
                UIUtil.SetActive(m_TitleStamp, false);
                UIUtil.SetActive(m_trophyTexture, true);
                UIUtil.SetActive(m_HelpButton, false);
                if (this.IsCollaboSp)
                {
                    UIUtil.SetActive(m_DefaultBg, false);
                    UIUtil.SetActive(m_DefaultCloseButton, false);
                    UIUtil.SetActive(m_CollaboSpBg, true);
                    UIUtil.SetActive(m_CollaboSpCloseButton, true);
                    SetTexture(m_CollaboSpBg, "Collabo_sp_big_bg");
                    SetTexture(m_CollaboSpCloseButton, "Collabo_sp_btn");
                }
                break;

            case PopupDivinePalaceReward.RewardType.ChampionshipCalendar:
                UIUtil.SetActive(m_TitleStamp, true);
                UIUtil.SetActive(m_trophyTexture, false);
                UIUtil.SetActive(m_HelpButton, false);
                break;
            default:
                UIUtil.SetActive(m_TitleStamp, true);
                UIUtil.SetActive(m_trophyTexture, false);
                UIUtil.SetActive(m_HelpButton, false);
                break;
        }

        IRewardItem topReward = this.GetTopReward();
        if (topReward == null)
        {
            this.Hide();
            return;
        }

        // Completion comes from CalendarInfo for every reward type. The complete background and
        // icon replace the ribbon only when the calendar reports all rewards taken; with no
        // CalendarInfo the ribbon shows.
        var AllCompletion = (CalendarInfo != null && CalendarInfo.IsGetAllReward()) ? true : false;
        UIUtil.SetActive(m_TopRewardCompleteBG, AllCompletion);
        UIUtil.SetActive(m_TopRewardCompleteIcon, AllCompletion);
        UIUtil.SetActive(m_TopRewardRibbon, !AllCompletion);

        m_TopRewardTitle.text = topReward.Title;
        m_TopRewardMessage.text = topReward.Message;
        // Line breaks are stripped so the requirement reads on one line in this label.
        m_TopRewardRequireNum.text = UIUtil.ReplaceStr(topReward.DisplayRequiredNum, "\n", string.Empty);
        m_TopRibbonRewardRequireNum.text = UIUtil.Format(UIManager.LocalizeKey(this.RequireMessageKey), topReward.RequiredAssetNum);
        m_StampTexture.mainTexture = TrophyTexture;

        // The category id is cast straight to AssetData.CATEGORY. AssetNum is copied only for
        // non-calendar types, so a calendar top reward keeps the Num the constructor gave it.
        DropItem drop_data = new DropItem((AssetData.CATEGORY)topReward.AssetCategoryId, topReward.AssetValue, topReward.Message, DropItem.ITEM_STATE.NONE, 0.0f);

        if (Type != RewardType.ChampionshipCalendar)
        {
            drop_data.Num = topReward.AssetNum;
        }

        Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "IsUseText",true },
                { "IsMonsterInfoRebirthTab", true },
            { "DropItem", drop_data }
        };

        // The widget is parented under m_TopRewardItemLocate; the coroutine started next keeps the
        // popup near-transparent until the reward list exists.
        UIManager.LoadCommonWidget("DropItemObject", param, m_TopRewardItemLocate);

        ///報酬アイテムを表示されるまで待つためにコルーチンで待機
        StartCoroutine(WaitLoadList());
    }

    /// <summary>
    /// アイテムリスト読み込み待機
    /// </summary>
    private IEnumerator WaitLoadList()
    {
        // Polls once per frame until RewardList is set, then waits for the end of the frame before
        // raising alpha from 0.01 to 1. The popup only becomes visible after the list exists and a
        // frame has been drawn.
        while (RewardList == null)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();

        this.GetComponent<UIWidget>().alpha = 1;

        yield break;
    }

    /// <summary>
    /// 説明windowを作る
    /// スライドのcsvのkeyを使いwindowの中身を作る
    /// </summary>
    public void OnTapHelp()
    {
        // スライド用・マスター呼ぶ
        UIUtil.OpenSlideHelp(SlideList, null, null);
    }
}
