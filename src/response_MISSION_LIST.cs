/*
 * Parses the mission list response into one internal mission list, two notification lists, an
 * optional My-monster button entry and at most one limitation entry. Four JSON arrays feed the
 * mission list in a fixed order: normal, limit, guild, guildLimit. The two fetch timestamps are
 * not set from the JSON; they stay at their default DateTime value until the caller calls
 * SetMissionListGetTime or SetMissionDataGetTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

//=========================================================================
// ミッション一覧取得結果受取レスポンス
//=========================================================================
public class response_MISSION_LIST : responseBase
{
    /// <summary>
    /// ミッション一覧取得日時
    /// </summary>
    public DateTime missionListGetTime
    {
        get;
        private set;
    }

    /// <summary>
    /// 進行中ミッション数
    /// </summary>
    public int missionNum
    {
        get;
        private set;
    }

    /// <summary>
    /// 『ボタン下に表示する「ミッション名」＆「Myモンスターのアイコン」』を格納する。
    /// </summary>
    public MissionNotification        MyMonsterMissionBtn = null;

    // ミッション一覧データ取得時刻
    public DateTime missionDataGetTime
    {
        get;
        private set;
    }

    /// <summary>
    /// ミッション
    /// </summary>
    private List<MissionListData> missionListData = new List<MissionListData>();

    /// <summary>
    /// クエストハイライト通知用
    /// </summary>
    public List<MissionNotification> notificationList = new List<MissionNotification>();

    /// <summary>
    /// 新規通知ミッション
    /// </summary>
    public List<MissionNotification> newNotificationList = new List<MissionNotification>();

    /// <summary>
    /// 制限ミッション
    /// </summary>
    public List<LimitationMission> limitationList = new List<LimitationMission>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_MISSION_LIST(JSONObject json)
    {
        // ノーマルミッション
        JSONObject list = json.GetJSONObject("normal");
        // A list is read only when IsProperArray accepts it for the missionId key; otherwise that
        // source adds nothing and parsing goes on with the next one.
        if (list != null && list.IsProperArray("missionId"))
        {
            for (int i = 0; i < list.Count; i++)
            {
                // The four sources differ only in the two extra arguments: 1 instead of 0 for the
                // guild lists, and true instead of false for the limited-time lists.
                missionListData.Add(new MissionListData(list[i], 0, false));
            }
        }

        // 一定時間内しか受け取れないミッション
        list = json.GetJSONObject("limit");
        if (list != null && list.IsProperArray("missionId"))
        {
            for (int i = 0; i < list.Count; i++)
            {
                missionListData.Add(new MissionListData(list[i], 0, true));
            }
        }

        // ノーマルミッション（ギルド)
        list = json.GetJSONObject("guild");
        if (list != null && list.IsProperArray("missionId"))
        {
            for (int i = 0; i < list.Count; i++)
            {
                missionListData.Add(new MissionListData(list[i], 1, false));
            }
        }

        // 一定時間内しか受け取れないミッション(ギルド)
        list = json.GetJSONObject("guildLimit");
        if (list != null && list.IsProperArray("missionId"))
        {
            for (int i = 0; i < list.Count; i++)
            {
                missionListData.Add(new MissionListData(list[i], 1, true));
            }
        }

        // 進行中ミッション数
        missionNum = json.GetInt("missionNum", 0);

        // クエストハイライト通知ミッション情報
        var notificationListjson = json.GetJSONObject("missionNotification");
        // Both the JSON null check and the Count check must pass, so a missing, null or empty
        // array leaves notificationList empty.
        if ((notificationListjson != null)&&(false == notificationListjson.IsNull)&&(0 < notificationListjson.Count))
        {
            for (int i = 0; i < notificationListjson.Count; i++)
            {
                if (notificationListjson[i] != null)
                {
                    var eventType = notificationListjson[i].GetInt("eventType", 0);
                    var missionId = notificationListjson[i].GetInt("missionId", 0);

                    // A missing missionId reads as 0 and drops the entry; for example, an entry
                    // with only eventType 2 is skipped, while eventType 2 with missionId 15 is
                    // added.
                    if (missionId > 0)
                    {
                        var notification = new MissionNotification(eventType, missionId);
                        notificationList.Add(notification);
                    }
                }
            }
        }
        
        // 新規通知ミッション情報
        var newNotificationListjson = json.GetJSONObject("newNotification");
        if ((newNotificationListjson != null)&&(false == newNotificationListjson.IsNull)&&(0 < newNotificationListjson.Count))
        {
            for (int i = 0; i < newNotificationListjson.Count; i++)
            {
                if (newNotificationListjson[i] != null)
                {
                    var eventType = newNotificationListjson[i].GetInt("eventType", 0);
                    var missionId = newNotificationListjson[i].GetInt("missionId", 0);

                    // Uses the same filter as the highlight list: only entries with missionId
                    // above zero become notifications.
                    if (missionId > 0)
                    {
                        var notification = new MissionNotification(eventType, missionId);
                        newNotificationList.Add(notification);
                    }
                }
            }
        }

        // 「Myモンスターミッションボタン情報」のパース
        MyMonsterMissionBtn = null;
        var MyMonsterMissionBtnJson = json.GetJSONObject("myMonsterMissionBtn");
        if( ( MyMonsterMissionBtnJson != null ) && ( MyMonsterMissionBtnJson.IsNull == false ) )
        {
            var eventType = MyMonsterMissionBtnJson.GetInt( "eventType", 0 );
            var missionId = MyMonsterMissionBtnJson.GetInt( "missionId", 0 );
            if( missionId > 0 )
            {
                var notification = new MissionNotification( eventType, missionId );
                MyMonsterMissionBtn = notification;
            }
        }

        // 制限ミッション情報
        JSONObject tmplimitationMission = json.GetJSONObject("limitationMission");
        // Fills limitationList with at most one entry, because the response holds a single
        // limitationMission object.
        if (tmplimitationMission != null && tmplimitationMission.IsNull == false)
        {
            // リボン画像
            string categoryBanner = tmplimitationMission.GetString("ribbon", string.Empty);

            // 期間終了までの残り秒数
            int RemainingTime = tmplimitationMission.GetInt("remainingSecond", 0);
            
            var limitation = new LimitationMission(categoryBanner, RemainingTime);
            limitationList.Add(limitation);
        }
    }

    /// <summary>
    /// ミッション情報作成
    /// </summary>
    public List<MissionListData> CreateMissionListData()
    {
        // Returns the internal list itself, not a copy, so changes made by the caller are seen by
        // every later call.
        return missionListData;
    }

    /// <summary>
    /// ミッション一覧取得日時をセットする
    /// </summary>
    public void SetMissionListGetTime()
    {
        // Uses local time from DateTime.Now; until this is called, the property keeps its default
        // DateTime value.
        missionListGetTime = DateTime.Now;
    }
    
    /// <summary>
    /// ミッション一覧データ取得日時をセットする
    /// </summary>
    public void SetMissionDataGetTime()
    {
        // Kept apart from missionListGetTime, so the two timestamps can be refreshed at different
        // moments.
        missionDataGetTime = DateTime.Now;
    }
}
