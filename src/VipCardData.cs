/*
 * Holds a VIP card's ticket type, bonuses and remaining seconds, and derives an expiry moment from
 * them.
 */
using System;

public class VipCardData
{
    private int m_ticketType;
    private int m_recoveryTime;
    private int m_exp;
    private int m_drop;
    private int m_remainingTime;

    public VipCardData()
    {
        m_ticketType = 0;
        m_recoveryTime = 0;
        m_exp = 0;
        m_drop = 0;
        m_remainingTime = 0;
    }

    public int TicketType { get{return m_ticketType;} set{m_ticketType=value;} }
    public int RecoveryTime { get{return m_recoveryTime;} set{m_recoveryTime=value;} }
    public int Exp { get{return m_exp;} set{m_exp=value;} }
    public int Drop { get{return m_drop;} set{m_drop=value;} }
    public int RemainingTime { get{return m_remainingTime;} set{m_remainingTime=value;} }

    public DateTime ExpirationDate
    {
        get{
            // Recomputed from the current time on every read, so the result moves forward unless
            // RemainingTime is refreshed; 86400 gives exactly one day from now.
            DateTime dt = System.DateTime.Now;
            TimeSpan ts = TimeSpan.FromSeconds( RemainingTime );
            dt = dt.Add(ts);
            return dt;
        }
    }
}
