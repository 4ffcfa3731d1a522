/*
 * Builds one line of the guild war log, either from given values or from a JSON record. In the
 * JSON, the "act" array holds, by position, the own guild id, player id, player name, action type,
 * stage id, enemy guild id and a fast-send flag. The JSON path picks a localization key from the
 * action type, whether an enemy guild is present and the fast-send flag. It fills that key with
 * the BBCode-colored guild names from GuildWarManager and the stage name, and formats the log time
 * as local HH:mm.
 */
using System.Text;
using UnityEngine;

namespace UI
{
    public class GuildWarLogRecord
    {
        public GuildWarLogRecord(string message, string time, bool isSlide, bool isDisplay)
        {
            this.Message = message;
            this.Time = time;
            this.IsSlide = isSlide;
            this.IsDisplay = isDisplay;
        }

        public GuildWarLogRecord(JSONObject json)
        {
            // Null or empty JSON, or a missing act array, leaves Message and Time null and both
            // flags false.
            if (json == null || json.IsEmpty)
            {
                return;
            }

            var jsonAct = json.GetJSONObject("act");
            if (jsonAct == null || jsonAct.IsEmpty)
            {
                return;
            }

            // A shorter array gives defaults for the missing positions; a four-element array, for
            // example, has stage 0, no enemy guild and no fast send.
            var ownGuildId = jsonAct.Count > 0 ? jsonAct[0].GetInt() : 0;
            var playerId = jsonAct.Count > 1 ? jsonAct[1].GetInt() : 0;
            var playerName = jsonAct.Count > 2 ? jsonAct[2].GetString() : string.Empty;
            var actType = jsonAct.Count > 3 ? jsonAct[3].GetInt() : 0;
            var stageId = jsonAct.Count > 4 ? jsonAct[4].GetInt() : 0;
            var enemyGuildId = jsonAct.Count > 5 ? jsonAct[5].GetInt() : 0;
            var isFastSend = jsonAct.Count > 6 ? jsonAct[6].GetInt() > 0 : false;

            // The stage is looked up by indexer with no presence check, even when the id defaults
            // to 0. The guild lookups are skipped for ids of 0 or less, which leave the name
            // empty.
            GuildWarStageInfo stageInfo = GuildWarManager.StageDic[stageId];
            string ownGuildBBCodeName = ownGuildId > 0 ? GuildWarManager.GuildDicById[ownGuildId].GuildNameWithBBCode : string.Empty;
            string enemyGuildbBBCodeName = enemyGuildId > 0 ? GuildWarManager.GuildDicById[enemyGuildId].GuildNameWithBBCode : string.Empty;
            string key = null;
            switch (actType)
            {
                case (int)ACT_TYPE.OCCUPATION:
                    key = enemyGuildId > 0 ? "GUILD_WAR_LOG_RECORD_6" : "GUILD_WAR_LOG_RECORD_5";
                    this.Message = string.Format(UIManager.LocalizeKey(key), ownGuildBBCodeName, playerName, enemyGuildbBBCodeName, stageInfo.StageName);
                    // Slide is set only for actions by players other than the current user.
                    IsSlide = (playerId != masterDataManager.Instance.userDataInfo.UserId);
                    IsDisplay = false;
                    break;
                case (int)ACT_TYPE.BATTLE:
                    // With fast send the key is 3 when an enemy guild is present and 1 when not;
                    // without it, 4 and 2.
                    if (isFastSend)
                    {
                        if (enemyGuildId > 0)
                        {
                            key = "GUILD_WAR_LOG_RECORD_3";
                        }
                        else
                        {
                            key = "GUILD_WAR_LOG_RECORD_1";
                        }
                    }
                    else
                    {
                        if (enemyGuildId > 0)
                        {
                            key = "GUILD_WAR_LOG_RECORD_4";
                        }
                        else
                        {
                            key = "GUILD_WAR_LOG_RECORD_2";
                        }
                    }
                    // The format arguments are the own guild, the player, the enemy guild, the
                    // stage name and the stage points; the occupation message passes no points.
                    this.Message = string.Format(UIManager.LocalizeKey(key), ownGuildBBCodeName, playerName, enemyGuildbBBCodeName, stageInfo.StageName, stageInfo.Point.ToString());
                    IsSlide = (playerId != masterDataManager.Instance.userDataInfo.UserId);
                    IsDisplay = true;
                    break;
                // An unknown action type gives an empty message that is neither shown nor slid,
                // but its time is still set.
                default:
                    this.Message = string.Empty;
                    this.IsSlide = false;
                    this.IsDisplay = false;
                    break;
            }

            // LogTime is converted by UIUtil to local time and kept as a 24-hour HH:mm string.
            this.Time = UIUtil.ConvertUnixTimeToLocalDateTime(json.GetInt("LogTime", 0)).ToString("HH:mm");
        }

        public string Message { get; private set; }

        public string Time { get; private set; }

        public bool IsSlide { get; private set; }

        public bool IsDisplay { get; private set; }
    }
}
