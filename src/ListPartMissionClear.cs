/*
 * Cleared-mission list row that shows the mission's first prize, a prize-kind label, a banner
 * chosen by header type, the description with its shadow copy, a rank icon and an optional daily
 * label. Initialize reads the optional "DailyLabelText" once, then calls SetRewardIcon,
 * SetDescription and SetDailyLabelObject, as OnUpdateData also does, against the "MissionData"
 * entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartMissionClear : UICommonWidget
{
    //文章
    [SerializeField]
    private UILabel description;

    [SerializeField]
    private UILabel descriptionSh; // 影文字

    [SerializeField]
    private UISprite m_missionRankIcon; // ミッションのランクを表すアイコン

    [SerializeField]
    private UILabel missionCategoryText; // ミッションのカテゴリが入ったテキスト

    //NEWアイコン
    [SerializeField]
    private GameObject m_listNewObj;

    //左のパーツのベース
    [SerializeField]
    private UISprite partsBase;

    //報酬アイコン表示部分 left
    private UIBase m_leftRewardIcon;
    [SerializeField]
    private GameObject rewardposLeft;

    //ミッションクリアObject
    [SerializeField]
    private GameObject missionClearObject;

    //今日の〇回目ボタンオブジェクト
    [SerializeField]
    private GameObject dailyLabelObj;

    //今日の〇回目ボタンラベル
    [SerializeField]
    private UILabel m_dailyLabel;
    /// <summary>
    /// Stays empty unless "DailyLabelText" was present at Initialize. OnUpdateData does not read it
    /// again, so updates keep the earlier text.
    /// </summary>
    private string m_dailyLabelText = string.Empty;

    //選択可能なアバター等が含まれているかどうかのバッジ
    [SerializeField]
    private GameObject m_badgeGameobject;

    //選択可能なアバター等が含まれているかどうかのバッジテキスト
    [SerializeField]
    private UILabel m_badgeLabel;

    //通常アイテムの場合のテキスト
    [SerializeField]
    private GameObject m_rewardTextSingle;

    //複数アイテムの場合のテキスト
    [SerializeField]
    private GameObject m_rewardTextMultiple;

    //選択可能なアバター等が含まれている場合のテキスト
    [SerializeField]
    private GameObject m_rewardTextSelection;

    /// <summary>
    /// バナーの制御
    /// </summary>
    [SerializeField]
    private GameObject m_normalBG;
    [SerializeField]
    private GameObject m_specialBG;

    [SerializeField]
    private GameObject m_gradeBG;

    [SerializeField]
    private GameObject m_anniversaryBG;

    private Mission MissionData
    {
        get { return this.GetData<Mission>("MissionData"); }
    }

    /// <summary>
    /// 左の報酬アイコン
    /// </summary>
    private void SetLeftIcon()
    {
        Transform t = rewardposLeft.transform;
        // With no mission, the anchor stays hidden, because SetRewardIcon deactivates it before
        // calling this method.
        if (t != null && MissionData != null)
        {
            rewardposLeft.SetActive(true);
            Dictionary<string, object> cd = new Dictionary<string, object>();

            cd.Add("PrizeData", MissionData.PrizeList[0]);

            // The widget is loaded on the first call; later calls update the same widget through
            // its WidgetMissionRewardObject component.
            if (m_leftRewardIcon == null)
            {
                m_leftRewardIcon = UIManager.LoadCommonWidget("UIWidgets/WidgetMissionRewardObject", cd, t, true);
            }
            else
            {
                m_leftRewardIcon.gameObject.GetComponent<WidgetMissionRewardObject>().UpdateData(cd);
            }

            //バッジ
            if (MissionData.IsContainSelectablePrize)
            {
                // Selectable prizes take precedence over the prize count, so the selection text is
                // shown without a count badge even when there are several prizes.
                m_badgeGameobject.SetActive(false);

                m_rewardTextSingle.SetActive(false);
                m_rewardTextMultiple.SetActive(false);
                m_rewardTextSelection.SetActive(true);
            }
            else if (MissionData.PrizeList.Count > 1)
            {
                // For example, three prizes show the badge "3" together with the multiple-items
                // text.
                m_badgeGameobject.SetActive(true);
                m_badgeLabel.text = MissionData.PrizeList.Count.ToString();

                m_rewardTextSingle.SetActive(false);
                m_rewardTextMultiple.SetActive(true);
                m_rewardTextSelection.SetActive(false);
            }
            else
            {
                m_badgeGameobject.SetActive(false);

                m_rewardTextSingle.SetActive(true);
                m_rewardTextMultiple.SetActive(false);
                m_rewardTextSelection.SetActive(false);
            }

            // ミッションバナー
            if (m_normalBG != null && m_specialBG != null)
            {
                // Banners are switched only when both the normal and special objects exist.
                // Special and any unlisted header type fall through to the special banner.
                switch (MissionData.HeaderType)
                {
                    case MissionHeaderType.Normal:
                        m_normalBG.SetActive(true);
                        m_specialBG.SetActive(false);
                        m_gradeBG.SetActive(false);
                        m_anniversaryBG.SetActive(false);
                        break;
                    case MissionHeaderType.GradeUp:
                        m_normalBG.SetActive(false);
                        m_specialBG.SetActive(false);
                        m_gradeBG.SetActive(true);
                        m_anniversaryBG.SetActive(false);
                        break;
                    case MissionHeaderType.Special:
                    default:
                        m_normalBG.SetActive(false);
                        m_specialBG.SetActive(true);
                        m_gradeBG.SetActive(false);
                        m_anniversaryBG.SetActive(false);
                        break;

                }
            }
        }
    }

    /// <summary>
    /// 報酬アイコンをセットしていく
    /// </summary>
    private void SetRewardIcon()
    {
        //初期化
        rewardposLeft.SetActive(false);

        //セット
        SetLeftIcon();
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize (data, cb);
        if (m_data.ContainsKey("DailyLabelText"))
        {
            m_dailyLabelText = (string)m_data["DailyLabelText"];
        }

		SetRewardIcon ();
		SetDescription ();
        SetDailyLabelObject();
    }

    protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
		base.OnUpdateData (data, cb);

		SetRewardIcon ();
		SetDescription ();
        SetDailyLabelObject();
    }

    /// <summary>
    /// 日替わりのラベルのオブジェクトの表示切替
    /// </summary>
    private void SetDailyLabelObject()
    {
        // Daily missions swap the base sprite and show the daily label with the stored text; other
        // missions restore the normal sprite.
        if (MissionData.IsDailyMission)
        {
            partsBase.spriteName = "Button_Square_Alt2";
            dailyLabelObj.SetActive(true);
            m_dailyLabel.text = m_dailyLabelText;
        }
        else
        {
            partsBase.spriteName = "Button_Square_Normal";
            dailyLabelObj.SetActive(false);
        }
    }

    /// <summary>
    /// 説明文の文章をセット
    /// </summary>
    private void SetDescription()
    {
        // The shadow label and the main label always receive the same text.
        descriptionSh.text = description.text = MissionData.Description;

        // ミッションのランクを表すアイコン
        if (MissionData.MissionRank >= 0 && MissionData.MissionRank < 5)
        {
            // Ranks 0 to 4 select the sprites "Mission_Treasure_0" to "Mission_Treasure_4". Any
            // other rank keeps the previous sprite and only logs a warning.
            m_missionRankIcon.spriteName = "Mission_Treasure_" + MissionData.MissionRank;
        }
        else
        {
            Debug.LogWarning("ミッションランクの値が範囲外" + MissionData.MissionRank + "   missionId:" + MissionData.MissionId);
        }
        missionCategoryText.text = MissionData.MissionIconCategoryText;
    }
}
