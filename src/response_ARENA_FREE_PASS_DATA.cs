/*
 * Parses a free pass reply into the current pass id and times plus a table of pass definitions.
 * CreateUserArenaFreePassData hands these to UserArenaFreePassData. A null reply leaves every
 * field at its default, including a null m_cardData.
 */
using UnityEngine;

public class response_ARENA_FREE_PASS_DATA : responseBase
{
    public int m_arenaFreePassId;
    public int m_expireTime;
    public int m_resaleTime;
    public System.Collections.Generic.Dictionary<int, ArenaFreePass> m_cardData;

    public response_ARENA_FREE_PASS_DATA(JSONObject json)
    {
        if (json != null)
        {
            m_cardData = new System.Collections.Generic.Dictionary<int, ArenaFreePass>();

            JSONObject arenaFreePassJson = json.GetJSONObject("arenaFreePass");
            m_arenaFreePassId = arenaFreePassJson.GetInt("arenaFreePassId");
            m_expireTime = arenaFreePassJson.GetInt("expireTime");
            m_resaleTime = arenaFreePassJson.GetInt("resaleTime");

            // The definitions block is optional; without it, m_cardData stays an empty, non-null
            // dictionary.
            if (json.HasField("arenaFreePassData"))
            {
                JSONObject arenaFreePassDataJson = json.GetJSONObject("arenaFreePassData");

                if (arenaFreePassDataJson != null)
                {

                    if (arenaFreePassDataJson.keys != null)
                    {
                        // Each definition is keyed by its own arenaFreePassId field, not by the
                        // JSON key, so two entries with the same id make Add throw.
                        foreach (string key in arenaFreePassDataJson.keys)
                        {
                            ArenaFreePass card = new ArenaFreePass();
                            card.ArenaFreePassId = arenaFreePassDataJson[key].GetInt("arenaFreePassId");
                            card.Name = arenaFreePassDataJson[key].GetString("name");
                            card.Expire = arenaFreePassDataJson[key].GetInt("expire");
                            card.Description = arenaFreePassDataJson[key].GetString("description");

                            // ribbonColor is optional and keeps the ArenaFreePass default when
                            // absent.
                            if (arenaFreePassDataJson[key].HasField("ribbonColor"))
                            {
                                card.RibbonColor = arenaFreePassDataJson[key].GetInt("ribbonColor");
                            }

                            m_cardData.Add(card.ArenaFreePassId, card);
                        }
                    }

                }

            }
        }
    }

    public UserArenaFreePassData CreateUserArenaFreePassData()
    {
        UserArenaFreePassData data = new UserArenaFreePassData();
        data.ArenaFreePassId = m_arenaFreePassId;
        data.ExpireTime = m_expireTime;
        data.ResaleTime = m_resaleTime;
        data.CardData = m_cardData;
        return data;
    }
}
