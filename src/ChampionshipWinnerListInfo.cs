/*
 * Holds several parsed championship result types: the final winners of a round keyed by user ID,
 * the extra fields for each such winner, stamp-event reward items, and battle users for a reward
 * list. Each derived constructor reads its own fields after the base constructor has parsed the
 * shared ones. Missing fields default to 0 or empty.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 決勝の勝者情報.
/// </summary>
public class ChampionshipFinalWinnerInfo
{
    public ChampionshipFinalWinnerInfo(JSONObject json)
    {
        if(json == null)
        {
            return ;
        }
        RoundName = json.GetString( "name", string.Empty);
        EventCount = json.GetInt( "eventCnt", 0 );

        //ユーザー情報
        var winnerJsonArray = json.GetJSONObject( "userInfo" );
        // Without userInfo, FinalUserResults stays null.
        if (winnerJsonArray != null)
        {
            FinalUserResults = new Dictionary<int, ChampionshpResultUserInfoForFinal>();
            //ユーザー情報テーブル
            var keyArray = winnerJsonArray.keys;
            for (int i = 0; i < keyArray.Count; i++)
            {
                int userID = 0;
                // userInfo is keyed by user ID strings, and keys that are not integers are
                // skipped. Dictionary.Add throws if two keys parse to the same ID, such as "7" and
                // "07".
                if(int.TryParse(keyArray[i], out userID))
                {
                    FinalUserResults.Add(userID, new ChampionshpResultUserInfoForFinal(winnerJsonArray[keyArray[i]]));
                }
                else
                {
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// 回戦名
    /// </summary>
    public string RoundName { get; private set; }

    /// <summary>
    /// 進行度
    /// </summary>
    public int EventCount { get; private set; }

    /// <summary>
    /// 決勝結果ユーザー情報
    /// </summary>
    public Dictionary<int, ChampionshpResultUserInfoForFinal> FinalUserResults { get; private set; }
}

/// <summary>
/// 優勝者のユーザー情報.
/// </summary>
public class ChampionshpResultUserInfoForFinal : ChampionshipResultUserInfo
{
    public ChampionshpResultUserInfoForFinal(JSONObject json) : base(json)
    {
        // The base constructor has already run with the same JSON, so this check only guards the
        // fields added here.
        if (json == null) return;
        QualifyingWinCount = json.GetInt("qualifyingWinCnt", 0);
        SemiFinalWinCount = json.GetInt("semiFinalWinCnt", 0);
        MonsterID = json.GetInt("monsterId", 0);
        SkinID = json.GetInt("skinId", 0);
    }
    
    /// <summary>
    /// 予選勝利数
    /// </summary>
    public int QualifyingWinCount { get; private set; }

    /// <summary>
    /// 準決勝勝利数
    /// </summary>
    public int SemiFinalWinCount { get; private set; }

    /// <summary>
    /// ユーザーのリーダーモンスターID
    /// </summary>
    public int MonsterID { get; private set; }

    /// <summary>
    /// ユーザーのリーダーモンスターのスキンID
    /// </summary>
    public int SkinID { get; private set; }
}

/// <summary>
/// スタンプイベントの報酬データクラス.
/// </summary>
public class ChampionshipCalendarStampRewardItem : ChampionshipRewardItem
{
    /// <summary>
    /// スタンプカウント.
    /// </summary>
    public int LoginCnt { get; private set; }

    /// <summary>
    /// イベントID
    /// </summary>
    public int EventID { get; private set; }

    public ChampionshipCalendarStampRewardItem(int _id,JSONObject json) :base(_id,json)
    {
        if (json == null) return;

        // The base reward fields have already been read with the same index and JSON.
        LoginCnt = json.GetInt("loginCnt",0);
        EventID = json.GetInt("eventId",0);
    }
}

/// <summary>
/// TW報酬リストに突っ込む戦闘ユーザー情報.
/// </summary>
public class ChampionshipResultBattleUser : PvPHistory
{
   /// <summary>
   /// ギルドID.
   /// </summary>
    public int m_guildId { get; private set; }

    /// <summary>
    /// ユーザーレベル.
    /// </summary>
    public int m_level { get; private set; }

    /// <summary>
    /// バトルパワー.
    /// </summary>
    public int m_mStatBf { get; private set; }

    /// <summary>
    /// トロフィー数.
    /// </summary>
    public int m_trophy { get; private set; }

    /// <summary>
    /// 情報が有効かどうか.
    /// 戦闘ユーザーの無い部分には、ユーザーIDの0がセットされているので、 判定に使用して、falseならnullと同じ扱いにする.
    /// </summary>
    public bool IsValid { get{ return m_userId > 0; } }

	public ChampionshipResultBattleUser(JSONObject json):base(json)
    {
        // Only level, guild, battle power and trophies are read here; the user ID that IsValid
        // checks comes from the PvPHistory constructor.
        m_level = json.GetInt("level", 0);
        m_guildId = json.GetInt("guildId", 0);

        m_mStatBf = json.GetInt("mStatBf", 0);
        m_trophy = json.GetInt("trophy", 0);
    }
}
