/*
 * Parses the synergy list straight into the shared static MonsterManager.m_synergyMonsterDataList,
 * mapping each monster id to the monsters it pairs with; the response object itself keeps nothing.
 * The shared list is cleared only when the reply has synergyMonsterList; otherwise its earlier
 * contents remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class response_SYNERGY_MONSTER_PARTY_LIST : responseBase {

    public response_SYNERGY_MONSTER_PARTY_LIST(JSONObject json)
    {
        if (json != null && json.HasField("synergyMonsterList"))
        {
            MonsterManager.m_synergyMonsterDataList.Clear();

            JSONObject synergyMonsterList_json = json.GetJSONObject("synergyMonsterList");
            for (int i = 0, count = synergyMonsterList_json.Count; i < count; ++i)
            {
                if (synergyMonsterList_json[i] != null && synergyMonsterList_json[i].HasField("monsterId"))
                {
                    int setMonsterId = synergyMonsterList_json[i].GetInt("monsterId");
                    JSONObject targetMonsterList_json = synergyMonsterList_json[i].GetJSONObject("targetMonsterList");
                    // An entry with a missing or empty target list is skipped entirely rather than
                    // stored with an empty list.
                    if (targetMonsterList_json != null && targetMonsterList_json.Count > 0)
                    {
                        List<SynergyMonsterData> setMonsterIdList = new List<SynergyMonsterData>();
                        for (int j = 0, jCount = targetMonsterList_json.Count; j < jCount; ++j)
                        {
                            SynergyMonsterData monsterData = CreateSynergyMonsterData(targetMonsterList_json[j]);
                            if (monsterData != null)
                            {
                                setMonsterIdList.Add(monsterData);
                            }
                        }

                        // Entries with a non-positive id are dropped, and for a repeated id the
                        // first list wins. A list can still be stored empty when none of its
                        // targets had a monsterId.
                        if (setMonsterId > 0 && MonsterManager.m_synergyMonsterDataList.ContainsKey(setMonsterId) == false)
                        {
                            MonsterManager.m_synergyMonsterDataList.Add(setMonsterId, setMonsterIdList);
                        }
                    }
                }
            }
        }
    }

    private SynergyMonsterData CreateSynergyMonsterData(JSONObject _json)
    {
        SynergyMonsterData info = null;
        if (_json != null && _json.HasField("monsterId"))
        {
            int monsterId = _json.GetInt("monsterId");
            // Any ribbonFlg above 0 counts as set; the third flag is always false from this
            // parser.
            bool ribbonFlg = _json.GetInt("ribbonFlg") > 0;
            bool isAltInu = false;
            info = new SynergyMonsterData(monsterId, ribbonFlg, isAltInu);
        }
        return info;
    }
}
