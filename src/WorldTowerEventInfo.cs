/*
 * Holds one tower event, filled in by outside code mostly through plain settable properties, and
 * derives its countdowns and fever state from the clock. The constructor records the current Unix
 * time in seconds. RemainingSecond, FeverStartTime and FeverEndTime are then read as offsets from
 * that moment, so they must be set relative to when the object was built. The two banner methods
 * pass an image path, a URL and a title to DownloadManager and raise the matching finished flag
 * from the completion callback.
 */
using System;
using UnityEngine;

public class WorldTowerEventInfo
{
    private int world_tower_event_id;
    private int world_tower_event_type;
    private string world_tower_event_title;
    private int open_time;
    private string close_time;
    private int remaining_second;
    /// <summary>
    /// Unix time in seconds at construction; every time-based property subtracts it from the
    /// current time to get the seconds elapsed.
    /// </summary>
    private int creationTimeStamp;

    public int WorldTowerEventId
    {
        get
        {
            return this.world_tower_event_id;
        }
        set
        {
            this.world_tower_event_id = value;
        }
    }

    public int WorldTowerEventType
    {
        get
        {
            return this.world_tower_event_type;
        }
        set
        {
            this.world_tower_event_type = value;
        }
    }

    public string WorldTowerEventTitle
    {
        get
        {
            return this.world_tower_event_title;
        }
        set
        {
            // Null or empty values are ignored and the earlier title, initially an empty string,
            // is kept, so a title cannot be cleared through this setter.
            if (value != null && value != string.Empty)
            {
                this.world_tower_event_title = value;
            }
        }
    }

    public int WorldPositionId { get; set; }

    public int OpenTime
    {
        get
        {
            return this.open_time;
        }
        set
        {
            this.open_time = value;
        }
    }

    public string CloseTime
    {
        get
        {
            return this.close_time;
        }
        set
        {
            this.close_time = value;
        }
    }

    public int RemainingSecond
    {
        get { return this.remaining_second; }
        set { this.remaining_second = value; }
    }

    public WorldTowerEventInfo()
    {
        this.world_tower_event_id = 0;
        this.open_time = 0;
        this.close_time = string.Empty;
        this.world_tower_event_title = string.Empty;
        this.remaining_second = 0;
        ActionFlag = false;
        PushRecivedFlg = false;
        this.information_ids = null;
        this.world_tower_event_type = 0;
        this.pushId = 0;
        this.pushBaseSecond = 0;
        this.pushMessage = string.Empty;
        // Taken once here, so elapsed time counts from construction rather than from when the
        // event's other values were assigned.
        TimeSpan unixTime = DateTime.UtcNow - new DateTime(1970, 1, 1);
        this.creationTimeStamp = (int)unixTime.TotalSeconds;

        // Both format strings are fetched once per instance, with "HH:mm:ss" passed as the second
        // argument, and are not refreshed later. FeverTimeLeft and TimeTillFever use them to
        // format their countdowns.
        m_timeLeftFormat = UIManager.LocalizeTitleKey("TOWER_BONUS_FEVER", "HH:mm:ss");
        m_timeTillFormat = UIManager.LocalizeTitleKey("TOWER_BONUS", "HH:mm:ss");
    }

    private string m_timeLeftFormat;
    private string m_timeTillFormat;

    /// <summary>ポジションヒントメッセージキー</summary>
    public string PositionHintMsgKey
    {
        get
        {
            return posi_hint_msg_key;
        }
        set
        {
            posi_hint_msg_key = value;
        }
    }

    //
    // POSI_HINT_MSG_KEY==1が指定された場合に表示。
    //
    private string posi_hint_msg_key;

    //
    // InformationIdsは配列で先頭にスロット状態で案内するお知らせＩＤ、
    // ２番目以降にはポップアップで案内するお知らせＩＤとイベントパーク
    // スプラッシュで案内するお知らせＩＤが格納されている。
    //
    private int[] information_ids;

    public int[] InformationIds
    {
        get
        {
            return information_ids;
        }
        set
        {
            information_ids = value;
        }
    }

    //
    // やり方へのリダイレクトに使用。
    //
    public int InformationId
    {
        // Returns exactly what GetHowToInformation returns.
        get
        {
            return GetHowToInformation;
        }
    }

    /// <summary>
    /// Reads slot 0 of InformationIds and gives -1 when the array is null or empty.
    /// GetCharacterInformation and GetIntroInformation read slots 1 and 2 the same way, so an array
    /// of two ids gives -1 only from GetIntroInformation.
    /// </summary>
    public int GetHowToInformation
    {
        get
        {
            if (information_ids != null && information_ids.Length > 0)
            {
                return information_ids[0];
            }

            return -1;
        }
    }

    public int GetCharacterInformation
    {
        get
        {
            if (information_ids != null && information_ids.Length > 1)
            {
                return information_ids[1];
            }

            return -1;
        }
    }

    public int GetIntroInformation
    {
        get
        {
            if (information_ids != null && information_ids.Length > 2)
            {
                return information_ids[2];
            }

            return -1;
        }
    }

    //
    // スロットのインデックス番号。
    //
    private int slot_index;

    public int SlotIndex
    {
        get
        {
            return slot_index;
        }
        set
        {
            slot_index = value;
        }
    }

    //
    // フェステバルパークのスプラッシュ参照用。
    //
    private string banner_image_path;

    public string BannerImagePath
    {
        get
        {
            return banner_image_path;
        }
        set
        {
            banner_image_path = value;
        }
    }

    private string access_url;

    public string AccessURL
    {
        get
        {
            return access_url;
        }
        set
        {
            access_url = value;
        }
    }

    //
    // もっと見る
    //
    private int inner_slot_index;

    public int InnerSlotIndex
    {
        get
        {
            return inner_slot_index;
        }
        set
        {
            inner_slot_index = value;
        }
    }

    private string inner_banner_image_path;

    public string InnerBannerImagePath
    {
        get
        {
            return inner_banner_image_path;
        }
        set
        {
            inner_banner_image_path = value;
        }
    }

    private string inner_access_url;

    public string InnerAccessURL
    {
        get
        {
            return inner_access_url;
        }
        set
        {
            inner_access_url = value;
        }
    }

    /// <summary>
    /// DownLoadBannerImage sets this false when a download starts, and the download's completion
    /// callback sets it true.
    /// </summary>
    public bool BannerDownloadFinished
    {
        get;
        set;
    }

    public bool InnerBannerDownloadFinished
    {
        get;
        set;
    }

    private int pushId;

    public int PushId
    {
        get
        {
            return pushId;
        }
        set
        {
            pushId = value;
        }
    }

     private int pushBaseSecond;

    public int PushBaseSecond
    {
        get
        {
            return pushBaseSecond;
        }
        set
        {
            pushBaseSecond = value;
        }
    }

     private string pushMessage;

    public string PushMessage
    {
        get
        {
            return pushMessage;
        }
        set
        {
            pushMessage = value;
        }
    }

    private int mapEffectColor_R;

    public int MapEffectColorR
    {
        get
        {
            return mapEffectColor_R;
        }
        set
        {
            mapEffectColor_R = value;
        }
    }

    private int mapEffectColor_G;

    public int MapEffectColorG
    {
        get
        {
            return mapEffectColor_G;
        }
        set
        {
            mapEffectColor_G = value;
        }
    }

    private int mapEffectColor_B;

    public int MapEffectColorB
    {
        get
        {
            return mapEffectColor_B;
        }
        set
        {
            mapEffectColor_B = value;
        }
    }

    private int feverStartTime;

    public int FeverStartTime
    {
        get { return feverStartTime; }
        set { feverStartTime = value; }
    }

    private int feverEndTime;

    public int FeverEndTime
    {
        get { return feverEndTime; }
        set { feverEndTime = value; }
    }

    private int specialItemId;

    public int SpecialItemId
    {
        get { return specialItemId; }
        set { specialItemId = value; }
    }

    private int specialItemUseCount;

    public int SpecialItemUseCount
    {
        get { return specialItemUseCount; }
        set { specialItemUseCount = value; }
    }

    private bool useAvatarBonusFlag;

    public bool UseAvatarBonusFlag
    {
        get { return useAvatarBonusFlag; }
        set { useAvatarBonusFlag = value; }
    }

    private int feverCount;

    public int FeverCount
    {
        get { return feverCount; }
        set { feverCount = value; }
    }

    private int effectType;

    public int EffectType
    {
        get { return effectType; }
        set { effectType = value; }
    }

    private int unlockProgress;

    public int UnlockProgress
    {
        get { return unlockProgress; }
        set { unlockProgress = value; }
    }

    private bool isRanking;

    public bool IsRanking
    {
        get { return isRanking; }
        set { isRanking = value; }
    }

    private bool useEventBalloon;

    public bool UseEventBalloon
    {
        get { return useEventBalloon; }
        set { useEventBalloon = value; }
    }

    private int eventBalloonMonsterId;

    public int EventBalloonMonsterId
    {
        get { return eventBalloonMonsterId; }
        set { eventBalloonMonsterId = value; }
    }

    private int eventTribe;

    public int EventTribe
    {
        get { return eventTribe; }
        set { eventTribe = value; }
    }

    private int requiredRank;

    public int RequiredRank
    {
        get { return requiredRank; }
        set { requiredRank = value; }
    }

    private string backgroundTheme;

    public string BackgroundTheme
    {
        get
        {
            return backgroundTheme;
        }
        set
        {
            backgroundTheme = value;
        }
    }

    /// <summary>
    /// Elapsed seconds since construction are compared with FeverStartTime and FeverEndTime, both
    /// inclusive.
    /// </summary>
    public bool IsFever
    {
        get
        {
            // 現在時刻
            var UnixTime = DateTime.UtcNow - new DateTime(1970, 1, 1);
            var TimeStamp = (int)UnixTime.TotalSeconds;

            TimeStamp -= this.creationTimeStamp;

            // With FeverStartTime 100 and FeverEndTime 400, fever holds from 100 through 400
            // seconds after construction.
            bool isFever = TimeStamp >= FeverStartTime && TimeStamp <= FeverEndTime;

            // A nonzero EffectType cancels fever while UnlockProgress is under 1000, whatever the
            // clock says; with EffectType 0, progress is not checked.
            if( this.EffectType != 0 && this.UnlockProgress < 1000 )
            {
                isFever = false;
            }

            return isFever;
        }
    }

    public string FeverTimeLeft
    {
        get
        {
            // 現在時刻
            var UnixTime = DateTime.UtcNow - new DateTime(1970, 1, 1);
            var timeStamp = (int)UnixTime.TotalSeconds;

            timeStamp -= this.creationTimeStamp;
            // The seconds left until FeverEndTime are placed on the Unix epoch so the stored
            // pattern can format them: 3725 seconds renders as 01:02:05 under HH:mm:ss.
            DateTime text = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            text = text.AddSeconds(this.FeverEndTime - timeStamp);

            return UIUtil.Format(UIManager.LocalizeKey("TOWER_BONUS_FEVER"), text.ToString(m_timeLeftFormat));
        }
    }

    public string TimeTillFever
    {
        get
        {
            // 現在時刻
            var UnixTime = DateTime.UtcNow - new DateTime(1970, 1, 1);
            var TimeStamp = (int)UnixTime.TotalSeconds;

            TimeStamp -= this.creationTimeStamp;
            // A countdown is shown up to and including the start second. Once elapsed time passes
            // FeverStartTime, the TOWER_BONUS_OVER text is returned, including while fever is
            // still running.
            if (this.FeverStartTime >= TimeStamp)
            {
                DateTime text = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                text = text.AddSeconds(this.FeverStartTime - TimeStamp);

                return UIUtil.Format(UIManager.LocalizeKey("TOWER_BONUS"), text.ToString(m_timeTillFormat));
            }

            return UIManager.LocalizeKey("TOWER_BONUS_OVER");
        }
    }

    public int ExchangeType
    {
        get;
        set;
    }

    public int ExchangeId
    {
        get;
        set;
    }

    public bool ActionFlag
    {
        get;
        set;
    }

    public bool PushRecivedFlg
    {
        get;
        set;
    }

    /// <summary>
    /// True exactly while TimeTillClose is positive: with RemainingSecond 3600, the event is valid
    /// for the first 3599 elapsed seconds and invalid from 3600 on.
    /// </summary>
    public bool IsValid
    {
        get
        {

            // 現在時刻
            var UnixTime = DateTime.UtcNow - new DateTime(1970, 1, 1);
            var TimeStamp = (int)UnixTime.TotalSeconds;

            // 期限までの時間
            var TimeLeft = TimeStamp- this.creationTimeStamp;

            // 表示可能
            if (TimeLeft < this.RemainingSecond)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// =>関数変更するときは絶対に直接値を入れてはダメ
    /// </summary>
    public int TimeTillClose
    {
        get
        {
            // 現在時刻
            var UnixTime = DateTime.UtcNow - new DateTime(1970, 1, 1);
            var TimeStamp = (int)UnixTime.TotalSeconds;
            // 期限までの時間
            var TimeLeft = TimeStamp - this.creationTimeStamp;
            // Goes negative after expiry: RemainingSecond 3600 and 4000 seconds elapsed give -400.
            return this.RemainingSecond - TimeLeft;
        }
    }


    public string ImageWorldTopSaveId
    {
        get;
        set;
    }

    public string ImageEventListSaveId
    {
        get;
        set;
    }


    public void DownLoadBannerImage()
    {
        // Cleared before the request, so a caller polling the flag waits for this download rather
        // than seeing an earlier one's result.
        BannerDownloadFinished = false;
        // The title is the file name without its extension followed by SlotIndex, so banner.png in
        // slot 3 becomes banner3.
        string title = System.IO.Path.GetFileNameWithoutExtension(BannerImagePath) + SlotIndex;
        DownloadManager.Instance.StartDownloadRawImage(BannerImagePath, AccessURL, title,
            () =>
            {
                BannerDownloadFinished = true;
            }
        );
    }

    public void DownLoadBannerInnerImage()
    {
        InnerBannerDownloadFinished = false;
        // Built the same way as the main banner title but with InnerSlotIndex, and it drives
        // InnerBannerDownloadFinished instead.
        string title = System.IO.Path.GetFileNameWithoutExtension(InnerBannerImagePath) + InnerSlotIndex;
        DownloadManager.Instance.StartDownloadRawImage(InnerBannerImagePath, InnerAccessURL, title,
            () =>
            {
                InnerBannerDownloadFinished = true;
            }
        );
    }

}
