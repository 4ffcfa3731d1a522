/*
 * Holds one chat entry, built from a server JSON record, from local user input, from explicit
 * fields, from a typed message, or from a deck listing. The kind of entry is kept in Type, and
 * HasValidMessage checks that the fields needed for that kind are present.
 */
using System;
using System.Text;

public class ChatLogData
{
	public ChatLogData(JSONObject json)
	{
		// The id arrives as a string and is turned into a long; Convert.ToInt64 throws on
		// non-numeric text.
		this.Id = Convert.ToInt64(json.GetString("id", "0"));
		this.UserId = json.GetInt("uId", 0);
		this.Msg = json.GetString("m", string.Empty);
		this.Name = json.GetString("nn", string.Empty);
		this.LeaderMonster = json.GetInt("mId", 0);
		this.LeaderSkin = json.GetInt("sk", 0);
		this.Time = UIUtil.ConvertUnixTimeToLocalDateTime(json.GetInt("ut", 0));

		// "mt" defaults to 1 for a text message; for kind 2 the "m" key is read as the emotion id.
		// Any other kind leaves Type at MESSAGE and EmotionId at 0.
		int mt = json.GetInt("mt", 1);
		if (mt == 1)
		{
			this.Type = LogType.MESSAGE;
			this.EmotionId = 0;
		}
		else if (mt == 2)
		{
			this.EmotionId = json.GetInt("m", 0);
			this.Type = LogType.EMOTION;
		}
	}

	public ChatLogData(string _msg, int _emotionId = 0)
	{
		this.Msg = _msg;
		// Trims and removes newlines only for non-empty input, so null stays null and " a\nb "
		// becomes "ab".
		if (!string.IsNullOrEmpty(this.Msg))
		{
			this.Msg = this.Msg.Trim();
			this.Msg = this.Msg.Replace("\n", string.Empty);
		}
		this.EmotionId = (byte)_emotionId;

		// Uses the uncast argument, so any positive id marks the entry as an emotion.
		if (_emotionId > 0)
		{
			this.Type = LogType.EMOTION;
		}
		else
		{
			this.Type = LogType.MESSAGE;
		}
	}

	public ChatLogData(long _id, uint _userId, string _msg, int _leader, int _skin, string name, int _emotionId, DateTime _time, LogType _type, BtnType _btn)
	{
		this.Id = _id;
		this.UserId = (int)_userId;
		this.LeaderMonster = _leader;
		this.LeaderSkin = _skin;
		this.Msg = _msg;
		this.Name = name;
		this.EmotionId = _emotionId;
		this.Time = _time;
		this.Type = _type;
		this.Btn = _btn;
	}

	public ChatLogData(string _msg, LogType type)
	{
		this.Msg = _msg;
		this.Time = DateTime.Now;
		this.Type = type;
	}

	/// <summary>
	/// Serialises a deck as comma-separated ids with an optional ";title" suffix; for example,
	/// {101, 202} with "A" gives "101,202;A".
	/// </summary>
	public ChatLogData(int[] monsterList, string title = null)
	{
		StringBuilder msg = new StringBuilder();
		for (int i = 0; i < monsterList.Length; i++)
		{
			msg.Append(monsterList[i].ToString());
			if (i < monsterList.Length - 1)
			{
				msg.Append(",");
			}
		}

		if (!string.IsNullOrEmpty(title))
		{
			msg.Append(";");
			msg.Append(title);
		}

		this.Msg = msg.ToString();
		this.Type = LogType.DECK;
		this.Time = DateTime.Now;
	}

	public long Id { get; private set; }
	public int UserId { get; private set; }
	public string Msg { get; private set; }
	public string Name { get; set; }
	public int LeaderMonster { get; set; }
	public int LeaderSkin { get; set; }
	public int EmotionId { get; private set; }
	public DateTime Time { get; private set; }
	public LogType Type { get; private set; }
	public BtnType Btn { get; private set; }

	/// <summary>
	/// Validate Msg .
	/// </summary>
	public bool HasValidMessage()
	{
		if (this.Type == LogType.MESSAGE)
		{
			if (string.IsNullOrEmpty(this.Msg))
			{
				return false;
			}
			if (this.Msg.Length == 0)
			{
				return false;
			}
			return true;
		}
		else if (this.Type == LogType.EMOTION)
		{
			if (this.EmotionId <= 0)
			{
				return false;
			}

			return true;
		}

		return false;
	}

	public enum BtnType
	{
		NONE,
		GUILD_RAID,
	}

	public enum LogType
	{
		MESSAGE = 0,
		EMOTION = 1,
		SYSTEM = 2,
		DECK = 3,
		ACTIVITY = 4,
		PROFILE = 5,
		QUEST = 6,
	}
}
