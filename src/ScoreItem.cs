/*
 * Holds one row of a score breakdown: title, raw and final score, display, sound and sub-window
 * types, formats and image lists. mainList holds the main image ids as strings. ParseMainImageIds
 * converts each id into a LeaderMonsterData in mainMonsterList, one per id and in the same order.
 * ToString reads both lists by index, so it expects ParseMainImageIds to have run whenever
 * mainList is set.
 */
using System.Collections.Generic;

//! スコア項目
public class ScoreItem
{
	public enum DisplayType
	{
		NORMAL = 0,
		GREY_OUT = 1,
		SPECIAL = 2,
	}

	public enum SoundType
	{
		RAPID = 0,
		SLOW = 1,
		NORMAL,
	}

	public enum WindowType
	{
		BASIC = 0,
		DAMAGE = 1,
		CORE = 2,
		STATUS_EFFECT = 3,
		OTHER = 4,
		S,
	}

	public string title;
	public int score;
	public int finalScore;
	public DisplayType display;
	public WindowType window;
	public SoundType soundType;
	public string scoreFormat;
	public string[] mainList;
	public List<LeaderMonsterData> mainMonsterList;
	public int[] subImageList;
	public int subValue;
	public string subDescription;
	public string subValueFormat;
	/// <summary>
	/// maxScore and bonusEffect start at -1 to mark values the JSON left out.
	/// </summary>
	public int maxScore = -1;
	public float bonusEffect = -1.0f;

	//! コンストラクタ
	public ScoreItem()
	{
	}

	// メイン画像のIDリストをモンスター情報に変換する
	public void ParseMainImageIds()
	{
		if (mainList == null)
			return;

		mainMonsterList = new List<LeaderMonsterData>();
		for (int i = 0; i < mainList.Length; ++i)
		{
			mainMonsterList.Add(new LeaderMonsterData(mainList[i]));
		}
	}

	public override string ToString()
	{
		string mainText = string.Empty;
		if (mainList != null)
		{
			for (int i = 0; i < mainList.Length; ++i)
			{
				mainText += "id: " + mainMonsterList[i].MonsterId
					+ "  sub1: " + mainMonsterList[i].MonsterAwakend
					+ "  sub2: " + mainMonsterList[i].MonsterExUnlock + "\n";
			}
		}

		string iconText = string.Empty;
		if (subImageList != null)
		{
			for (int i = 0; i < subImageList.Length; ++i)
			{
				// A comma goes before every id except the first, so ids 3 and 7 give "3,7".
				if (i > 0)
					iconText += ",";
				iconText += subImageList[i];
			}
		}

		return "Score Item ->  Title: " + title
			+ "  Score: " + score
			+ "  score format: " + scoreFormat
			+ "  sub Value: " + subValue
			+ "  sub format: " + subValueFormat
			+ "  display type: " + display
			+ "   window type: " + window
			+ "  main image list: \n" + mainText
			+ "  iconIdList: " + iconText
			+ "  subDescription: " + subDescription;
	}
}
