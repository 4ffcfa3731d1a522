/*
 * Parses a VIP ticket reply into the active ticket's fields plus a table of ticket definitions,
 * and CreateVipData hands both to VipData. A null reply leaves every field at its default and
 * cardData null. A reply without vipTicketData gives an empty table.
 */
using UnityEngine;

public class response_VIP_DATA : responseBase {

    public int ticketType;
    public int recoveryTime;
    public int exp;
    public int drop;
    public int remainingTime;

    public System.Collections.Generic.Dictionary<int, VipCardData> cardData;

    public response_VIP_DATA(JSONObject json)
	{
        if (json != null)
        {
            cardData = new System.Collections.Generic.Dictionary<int, VipCardData>();

            JSONObject vipTicket = json.GetJSONObject("vipTicket");
            ticketType = vipTicket.GetInt("ticketType");
            recoveryTime = vipTicket.GetInt("recoveryTime");
            exp = vipTicket.GetInt("exp");
            drop = vipTicket.GetInt("drop");
            remainingTime = vipTicket.GetInt("remainingTime");

            if (json.HasField("vipTicketData"))
            {
                JSONObject vipTicketData = json.GetJSONObject("vipTicketData");

                if (vipTicketData != null)
                {

                    if (vipTicketData.keys != null)
                    {
                        // Definitions are keyed by their own ticketType field rather than the JSON
                        // key, so a repeated ticket type makes Add throw.
                        foreach (string key in vipTicketData.keys)
                        {
                            VipCardData card = new VipCardData();
                            card.TicketType = vipTicketData[key].GetInt("ticketType");
                            card.RecoveryTime = vipTicketData[key].GetInt("recoveryTime");
                            card.Exp = vipTicketData[key].GetInt("exp");
                            card.Drop = vipTicketData[key].GetInt("drop");
                            card.RemainingTime = vipTicketData[key].GetInt("remainingTime");

                            cardData.Add(card.TicketType, card);
                        }
                    }

                }

            }
        }
	}

    public VipData CreateVipData()
    {
        VipData data = new VipData();
        data.TicketType = ticketType;
        data.RecoveryTime = recoveryTime;
        data.Exp = exp;
        data.Drop = drop;
        data.RemainingTime = remainingTime;
        data.CardData = cardData;
        return data;
    }
}
