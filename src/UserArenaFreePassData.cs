/*
 * Holds a user's arena free pass: its id, expiry and resale times, and a per-id table of cards.
 * The validity and buyability checks both go through UIUtil.CalcRemainingSec, using ExpireTime and
 * ResaleTime respectively.
 */
using System;
using System.Collections.Generic;

public class UserArenaFreePassData
{
    private int m_arenaFreePassId;
    private int m_expireTime;
    private int m_resaleTime;
    /// <summary>
    /// Not created here; CardData must be assigned before GetCard is called, since GetCard reads it
    /// directly.
    /// </summary>
    private Dictionary <int, ArenaFreePass> m_cardData;

    public UserArenaFreePassData()
    {
        m_arenaFreePassId = 0;
        m_expireTime = 0;
    }
    public int ArenaFreePassId
    {
        get
        {
            return m_arenaFreePassId;
        }
        set
        {
            m_arenaFreePassId = value;
        }
    }
    public int ExpireTime
    {
        get
        {
            return m_expireTime;
        }
        set
        {
            m_expireTime = value;
        }
    }
    public int ResaleTime
    {
        get
        {
            return m_resaleTime;
        }
        set
        {
            m_resaleTime = value;
        }
    }
    public Dictionary<int, ArenaFreePass> CardData
    {
        get
        {
            return m_cardData;
        }
        set
        {
            m_cardData = value;
        }
    }
    /// <summary>
    /// Returns null for an id that is not in the table, instead of throwing.
    /// </summary>
    public ArenaFreePass GetCard(int _id)
    {
        if (m_cardData.ContainsKey(_id))
        {
            return m_cardData[_id];
        }
        return null;
    }

    public bool IsValid
    {
        get
        {
            int now_sec = UIUtil.CalcRemainingSec( ExpireTime );

            //残り時間が残っていたらTRUE
            if ( 0 < now_sec )
                return true;

            return false;
        }
    }

    public bool IsCanBuyArenaFreePassStatus
    {
        get
        {
            // Only a negative result allows buying, so exactly zero still returns false, whereas
            // IsValid needs a positive result.
            int now_sec = UIUtil.CalcRemainingSec( ResaleTime );

            //開始時刻を超えて入れば購入できる
            if ( now_sec < 0)
                return true;

            return false;
        }
    }
    public DateTime ExpirationDate
    {
        get
        {
            // ExpireTime is passed as a Unix time and converted to local time.
            DateTime dt = UIUtil.ConvertUnixTimeToLocalDateTime( ExpireTime );
            return dt;
        }
    }
}
