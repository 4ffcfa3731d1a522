/*
 * Parses login stamp bonus JSON into two dictionaries keyed by sheet id. loginStampData holds each
 * sheet's base info. loginStampList holds, for each sheet, a list of stamps, and each stamp has
 * its own list of rewards. The constructor creates both dictionaries and then calls
 * UpdateStampBonus, and later calls merge new payloads into them. stampSheetIds and totalSheetNum
 * are rebuilt from loginStampData at the end of every update.
 */
using System.Collections.Generic;
using System.Text;

public class StampBonus
{
    public class StampBaseInfo
    {
        public string start;
        public string end;
        public int nowDayId;
        public string accessPath;
        public bool isDisp;
        public int[] newMonsterIdList;

    }

    public class StampData
    {
        public List<RewardData> rewardList;
    }
    public class RewardData
    {
        public int cid;
        public int value;
        public int num;
        public JSONObject jsonReward;
    }
    public Dictionary<string, StampBaseInfo> loginStampData { get; private set; }
    public Dictionary<string, List<StampData>> loginStampList { get; private set; }

    public List<string> stampSheetIds { get; private set; }
    public int totalSheetNum;


    public StampBonus(JSONObject json)
    {
        loginStampData = new Dictionary<string, StampBaseInfo>();
        loginStampList = new Dictionary<string, List<StampData>>();

        UpdateStampBonus(json);      
    }
    /// <summary>
    /// スタンプボーナス情報追加
    /// </summary>
    /// <param name="json"></param>
    public void UpdateStampBonus(JSONObject json)
    {
        var loginStampDataJson = json.GetJSONObject("loginStampData");
        var loginStampListJson = json.GetJSONObject("loginStampList");

        if(loginStampDataJson != null)
        {
            // A new key is always added. A key that already exists is replaced only when the new
            // entry has isDisp 1, so a later payload with isDisp 0 keeps the earlier info.
            foreach (string key in loginStampDataJson.keys)
            {
                StampBaseInfo stampBonusData = new StampBaseInfo()
                {
                    start = loginStampDataJson[key].GetString("start", string.Empty),
                    end = loginStampDataJson[key].GetString("end", string.Empty),
                    nowDayId = loginStampDataJson[key].GetInt("nowDayId", 0),
                    accessPath = loginStampDataJson[key].GetString("accessPath", string.Empty),
                    isDisp = loginStampDataJson[key].GetInt("isDisp", 0) == 1 ? true : false,
                    newMonsterIdList = loginStampDataJson[key].GetIntArray("newMonsterIdList")
                };

                if (!loginStampData.ContainsKey(key))
                {
                    loginStampData.Add(key, stampBonusData);
                }
                else
                {
                    if (stampBonusData.isDisp)
                    {
                        loginStampData[key] = stampBonusData;
                    }
                }
            }
        }
        
        if (loginStampListJson != null)
        {
            foreach (string key in loginStampListJson.keys)
            {
                var stampDataList = new List<StampData>();

                // Each sheet value is an array of arrays: the outer array holds the stamps, and
                // each inner array holds reward objects.
                var stampValues = loginStampListJson[key].list;

                foreach(JSONObject v in stampValues)
                {
                    var list = new List<RewardData>();
                    foreach (JSONObject reward in v.list)
                    {
                        RewardData data = new RewardData()
                        {
                            cid = reward.GetInt("cId", 0),
                            value = reward.GetInt("value", 0),
                            num = reward.GetInt("num", 0),
                            jsonReward = reward
                        };
                        list.Add(data);
                    }

                    StampData sData = new StampData()
                    {
                        rewardList = list,
                    };
                    stampDataList.Add(sData);
                }

                if (!loginStampList.ContainsKey(key))
                {
                    loginStampList.Add(key, stampDataList);
                }
                else
                {

                    // An existing list is replaced only when the loginStampData of the same
                    // payload marks that key with isDisp 1. Otherwise the earlier reward list
                    // stays.
                    if (loginStampDataJson != null && loginStampDataJson[key] != null && loginStampDataJson[key].GetInt("isDisp", 0) == 1)
                    {
                        loginStampList[key] = stampDataList;
                    }

                }
            }
        }

        // Counts only the sheets in loginStampData, so a sheet that appears only in loginStampList
        // is not counted. A new id list is built on each update.
        if (loginStampData != null)
        {
            totalSheetNum = loginStampData.Count;
            stampSheetIds = new List<string>(loginStampData.Keys);
        }
    }

    
}
