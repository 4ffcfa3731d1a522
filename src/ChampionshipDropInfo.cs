/*
 * Holds ranking rewards parsed from a JSON array, grouped first by round type and then by rank
 * key, and answers which reward list applies to a given rank. The constructor builds the whole
 * table at once; GetDropItemList only reads it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChampionshipDropInfo
{
    Dictionary<PvPInfomation.RoundType, Dictionary<int, List<DropItem>>> m_DropDict = null;

    public ChampionshipDropInfo( JSONObject json )
    {
        // A null reply leaves the table null, and GetDropItemList then returns an empty list.
        if(json == null)
        {
            return ;
        }
        m_DropDict = new Dictionary<PvPInfomation.RoundType, Dictionary<int, List<DropItem>>>();
        for(int i = 0; i < json.Count; i++)
        {
            var item = json.list[i];

            var settings = item.GetJSONObject("setting");
            // Each entry names its round type in "setting"; a missing roundType reads as 0.
            var type = (PvPInfomation.RoundType)settings.GetInt("roundType",0);

            var prixeList = item.GetJSONObject("prizeList");
            var dict = new Dictionary<int, List<DropItem>>();
            // An entry without a prize object or keys is skipped, so its round type gets no table
            // at all.
            if(prixeList == null || prixeList.keys == null)
                continue;
            for(int j = 0; j < prixeList.keys.Count; j++ )
            {
                var key = prixeList.keys[j];
      
                // Keys are rank numbers held as strings. int.Parse throws on a non-numeric key,
                // and Dictionary.Add throws on a repeated rank or round type.
                dict.Add(int.Parse(key), _getDropItemList(prixeList.GetIntArray2D(key)));
            }
            m_DropDict.Add(type, dict);
        }
    }

    List<DropItem> _getDropItemList(int[][] _rankArray)
    {
        List<DropItem> dropList = new List<DropItem>();
        for(int i = 0; i < _rankArray.Length; i++)
        {
            var array = _rankArray[i];
            // Each row becomes one DropItem; rows for which the factory returns null are left out.
            DropItem item = DropItem.CreateDropItemFromIntArray(array, 0, 0, false);
            if(item != null)
            {
                dropList.Add(item);
            }
        }

        return dropList;
    }

    /// <summary>
    /// ランキングドロップ一覧を取得する.
    /// </summary>
    /// <param name="_roundType">ラウンドタイプ.</param>
    /// <param name="_nowRank">自分の順位.</param>
    /// <returns></returns>
    public List<DropItem> GetDropItemList(PvPInfomation.RoundType _roundType, int _nowRank = 1)
    {
        List<DropItem> dropList = new List<DropItem>();
        int maxKey = int.MaxValue;
        if (m_DropDict != null && m_DropDict.ContainsKey(_roundType))
        {
            // Keeps the smallest key that is at least the player's rank. Example: with keys 1, 3
            // and 10, rank 2 gets key 3's list, and rank 11 matches no key and gets an empty list.
            // The list returned is the stored one, not a copy.
            foreach (var key in m_DropDict[_roundType].Keys)
            {
                // 自分の順位以下の報酬.
                if (key >= _nowRank && key <= maxKey)
                {
                    maxKey = key;
                    dropList = m_DropDict[_roundType][key];
                }
            }
        }

        return dropList;
    }

    [System.Diagnostics.Conditional("DEBUG_CHAMPSHIP_DROP_INFO")]
    void _DebugLog(object message)
    {
        Debug.Log("<color=teal>" + message + "</color>");
    }
}
