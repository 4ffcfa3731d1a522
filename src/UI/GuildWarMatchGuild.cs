/*
 * Describes one guild in a guild war match, read from a positional JSON array of id, name and flag
 * color, and gets its points and rank from GuildWarManager by flag color. GuildNameWithBBCode
 * wraps the name in a color tag picked by flag color and a closing [-]. The tag dictionary is
 * shared by all instances and built on first use.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace UI
{
    public class GuildWarMatchGuild
    {
        private static Dictionary<GuildWarFlagColor, string> _BBCodeDic = null;

        public GuildWarMatchGuild(JSONObject json)
        {
            if( json == null )
                return;
            this.GuildId = json.Count > 0 ? json[0].GetInt() : 0;
            this.GuildName = json.Count > 1 ? json[1].GetString() : string.Empty;
            // A missing third element gives flag color value 1.
            this.FlagColor = (GuildWarFlagColor)(json.Count > 2 ? json[2].GetInt() : 1);
        }

        public int GuildId { get; private set; }

        public string GuildName { get; private set; }

        public GuildWarFlagColor FlagColor { get; private set; }

        public int Point
        {
            get
            {
                return GuildWarManager.GetPoint(FlagColor);
            }
        }

        public int Rank
        {
            get
            {
                return GuildWarManager.GetRank(FlagColor);
            }
        }
        
        public string RankIcon
        {
            get
            {
                // D2 pads the rank to two digits, so rank 3 gives "Ranking_Icon_03".
                return string.Format("Ranking_Icon_{0:D2}", Rank );
            }
        }

        private Dictionary<GuildWarFlagColor, string> BBCodeDic
        {
            get
            {
                // The static dictionary is built once and then reused by every instance.
                if (_BBCodeDic ==  null)
                {
                    var temp = new Dictionary<GuildWarFlagColor,string>();
                    temp.Add(GuildWarFlagColor.Red, "[F63600]");
                    temp.Add(GuildWarFlagColor.Blue, "[2E9AFF]");
                    temp.Add(GuildWarFlagColor.Yellow, "[FFE42E]");
                    temp.Add(GuildWarFlagColor.Green, "[44D341]");
                    _BBCodeDic = temp;
                }
                return _BBCodeDic;
            }
        }

        public string GuildNameWithBBCode
        {
            // Only Red, Blue, Yellow and Green have tags; a Red guild named Knights gives
            // "[F63600]Knights[-]".
            get { return BBCodeDic[this.FlagColor] + GuildName + "[-]"; }
        }
    }
}
