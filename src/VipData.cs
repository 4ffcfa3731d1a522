using System;
using System.Collections.Generic;

/// <summary>
/// VIP pass state. RemainingTime is seconds left at construction, and the countdown runs from that
/// moment in UTC.
/// </summary>
public class VipData
{
    int m_ticketType;
    int m_recoveryTime;
    int m_exp;
    int m_drop;
    int m_remainingTime;
    Dictionary <int,VipCardData> m_cardData;
    int creationTimeStamp;
    public VipData() {
        m_ticketType = 0;
        m_recoveryTime = 0;
        m_exp = 0;
        m_drop = 0;
        m_remainingTime = 0;
        TimeSpan ts = DateTime.UtcNow - new DateTime( 1970, 1, 1 );
        creationTimeStamp = (int)ts.TotalSeconds;
    }

    public int TicketType { get{return m_ticketType;} set{m_ticketType=value;} }
    public int RecoveryTime { get{return m_recoveryTime;} set{m_recoveryTime=value;} }
    public int Exp { get{return m_exp;} set{m_exp=value;} }
    public int Drop { get{return m_drop;} set{m_drop=value;} }
    public int RemainingTime { get{return m_remainingTime;} set{m_remainingTime=value;} }

    public Dictionary<int,VipCardData> CardData {get{return m_cardData;} set{m_cardData=value;}}

    public VipCardData GetCard(int type)
    {
        // CardData is never set in the constructor, so this throws until it is assigned.
        if( m_cardData.ContainsKey( type ) ){
            return m_cardData[type];
        }
        return null;
    }

    public bool IsValid {
        get {
            TimeSpan ts = DateTime.UtcNow - new DateTime( 1970, 1, 1 );
            int nowTimeStamp = (int)ts.TotalSeconds;
            int timeStamp = nowTimeStamp - creationTimeStamp;

            // The pass is valid while elapsed seconds are strictly less than RemainingTime. For
            // example, 100 seconds elapsed with RemainingTime 100 is expired.
            if (timeStamp < RemainingTime)
                return true;
            return false;
        }
    }

    public int RemainingTimeNow {
        get {
            TimeSpan ts = DateTime.UtcNow - new DateTime( 1970, 1, 1 );
            int nowTimeStamp = (int)ts.TotalSeconds;
            int timeStamp = nowTimeStamp - creationTimeStamp;
            // This can go negative once the pass has lapsed. In that case ExpirationDate lies in
            // the past.
            return RemainingTime - timeStamp;
        }
    }

    public DateTime ExpirationDate
    {
        get{
            DateTime dt = System.DateTime.Now;
            TimeSpan ts = TimeSpan.FromSeconds( RemainingTimeNow );
            dt = dt.Add(ts);
            return dt;
        }
    }

    public string GetSpriteTicketName()
    {
        string ticket_name = "gold_ribbon";
        // Only ticket type 3 is silver. Every other value, including 0, shows gold.
        if (TicketType == 3)
        {
            ticket_name = "silver_ribbon";
        }
        return ticket_name;
    }
}
