/*
 * Tracks a timed bonus event for the mana well. SetManawellEventData copies the campaign's
 * remaining and total seconds along with the time the data was fetched, and
 * GetEventRemainingSecond later recomputes the remaining time from the local clock against that
 * fetch time. IsEventValidNow reports the event as active only while the stored flag is set and
 * the recomputed remaining time is above zero and no greater than the total length. A missing or
 * non-positive "rate" setting turns the flag off.
 */
using System;
using UnityEngine;

public class ManaWellBonusEvent
{
    //----------------------------------------------------------
    // 公開プロパティ
    //----------------------------------------------------------

    //イベント有効かどうか
    public bool IsEventValid { get; private set; }

    //イベントのボーナス率 -> (+50%) = 0.5f
    public float BonusRate { get; private set; }

    //イベント残り時間（秒）
    public int EventRemainingSecond { get; private set; }

    //イベント開催時間（秒）
    public int EventTotalSecond { get; private set; }

    //サーバー記録時間（この時間を基準に時間の経過を判定する）
    public DateTime DataGetTime { get; private set; }

    //----------------------------------------------------------
    // コンストラク
    //----------------------------------------------------------
    public ManaWellBonusEvent()
    {
        IsEventValid = false;
        BonusRate    = 0.0f;
        EventRemainingSecond = 0;
    }

    //----------------------------------------------------------
    // 公開メソッド
    //----------------------------------------------------------

    //イベントが有効か
    public bool IsEventValidNow()
    {
        if (!IsEventValid)
            return false;

        // The remaining time rises above the total when the local clock reads earlier than the
        // fetch time. For example, total 3600, stored 600 and elapsed -3100 give 3700, so the
        // event is rejected.
        if (GetEventRemainingSecond() - EventTotalSecond > 0)
            return false;

        if (GetEventRemainingSecond() > 0)
            return true;

        return false;
    }

    //イベントの残り時間（秒）
    public int GetEventRemainingSecond()
    {
        TimeSpan ts = DateTime.Now - DataGetTime;

        return EventRemainingSecond - (int)ts.TotalSeconds; 
    }

    //マナの泉のイベントを無効化
    public void ClearManaWellBonusEvent()
    {
        IsEventValid = false;
    }

    public void SetManawellEventData(DateTime _getTime , CampaignListItem _cmpdata)
    {
        IsEventValid        = true;

        DataGetTime         = _getTime;
        EventTotalSecond    = _cmpdata.GetEventOpenTotalSeconds();
        EventRemainingSecond= _cmpdata.remainSec;

        if (_cmpdata.setting.ContainsKey("rate"))
        {
            int rate = 0;
            // A failed parse leaves rate at 0, so it falls into the error branch below.
            int.TryParse(_cmpdata.setting["rate"], out rate);

            if (rate <= 0)
            {
                Debug.LogError("マナの泉増量イベントのrateの数値が異常。またはParse失敗（000008）のレスポンスを確認してください");
                ClearManaWellBonusEvent();
            }

            // The setting is a percentage, so for example "150" gives 1.5.
            BonusRate = ((float)rate / 100.0f);
        }
        else 
        {
            Debug.LogError("マナの泉増量イベントのrate が無いです！(000008)のレスポンスの確認をお願いします");
            ClearManaWellBonusEvent();
        }
    }
}
