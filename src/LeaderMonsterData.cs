/// <summary>
/// Holds a leader monster's id, skin, awakening and extra-ability flags, level and souls, each set
/// once by a constructor from plain values, a status bit field, a JSON object or a fixed-width
/// string, since every setter is private. The == and != operators compare only id and skin.
/// </summary>
public class LeaderMonsterData
{
	public LeaderMonsterData()
	{
		// Only this constructor and the JSON one give level and souls a default of 1; the
		// constructors taking an id and skin leave them at 0.
		MonsterId = 1;
		MonsterLevel = 1;
		MonsterSouls = 1;
	}

	/// <summary>
	/// わざわざ色違いのMonsterを作って表示することがないなら、こっちのほうがはやい
	/// : 何も表示しないものをつくって、はいってきた物に入れ替える
	/// </summary>
	/// <param name="monsterId"></param>
	/// <param name="skinId"></param>
	public LeaderMonsterData(int monsterId, int skinId)
	{
		MonsterId = monsterId;
		MonsterSkinId = skinId;
	}

	/// <summary>
	/// Mステータス パッシブ技などのバフの情報を含めたLeaderMonsterを作る
	/// </summary>
	/// <param name="monsterId"></param>
	/// <param name="skinId"></param>
	/// <param name="statusBuff"></param>
	public LeaderMonsterData(int monsterId, int skinId, int statusBuff)
	{
		MonsterId = monsterId;
		MonsterSkinId = skinId;
		// Both flags come from the same bit field, so one value can set awakening and the extra
		// ability together.
		MonsterAwakend = UserMonster.IsMState(statusBuff, UserMonster.MSTATE_BF.AWAKE);
		MonsterExUnlock = UserMonster.IsMState(statusBuff, UserMonster.MSTATE_BF.EXABI);
	}

	/// <summary>
	/// 元のプロダクトとの相互性（互換性なのか？）を保つために、Boolで受けるコンストラクタを残しています
	/// : ModeKingではつかわないかもしれないけど、念のためだそうです
	/// </summary>
	/// <param name="monsterId"></param>
	/// <param name="skinId"></param>
	/// <param name="isAwaken"></param>
	public LeaderMonsterData(int monsterId, int skinId, bool isAwaken)
	{
		MonsterId = monsterId;
		MonsterSkinId = skinId;
		MonsterAwakend = isAwaken;
	}

	public LeaderMonsterData(JSONObject json)
	{
		// Absent keys give 0 for id, skin and both flags, but 1 for level and souls.
		MonsterId = json.GetInt("monsterId", 0);
		MonsterSkinId = json.GetInt("skinId", 0);
		MonsterAwakend = json.GetInt("abilityUnlockFlg1", 0) != 0;
		MonsterExUnlock = json.GetInt("exAbilityUnlockFlg", 0) != 0;
		MonsterLevel = json.GetInt("level", 1);
		MonsterSouls = json.GetInt("souls", 1);
	}

	public LeaderMonsterData(string str)
	{
		// A null string, or one shorter than 5 characters, leaves every property at 0 or false.
		if (str == null)
		{
			return;
		}
		if (str.Length < 5)
		{
			return;
		}
		MonsterId = int.Parse(str.Substring(1, 4));
		// Any length from 5 to 11, or above 12, keeps only the id, and no string of any length
		// sets MonsterLevel.
		if (str.Length != 12)
		{
			return;
		}
		// Character 7 is one digit of status bits, characters 5 and 6 hold souls, and characters 8
		// to 11 hold the skin.
		MonsterAwakend = UserMonster.IsMState(int.Parse(str.Substring(7, 1)), UserMonster.MSTATE_BF.AWAKE);
		MonsterExUnlock = UserMonster.IsMState(int.Parse(str.Substring(7, 1)), UserMonster.MSTATE_BF.EXABI);
		MonsterSkinId = int.Parse(str.Substring(8, 4));

		// Lv系は必須でない
		MonsterSouls = int.Parse(str.Substring(5, 2));
		// Mtoolsバージョン0.2.2からキューブから出たMレアの精霊石の値が0の場合があるがその場合は100に変換
		if (MonsterSouls == 0)
		{
			MonsterSouls = 100;
		}
	}

	public int MonsterId
	{
		get;
		private set;
	}

	public int MonsterSkinId
	{
		get;
		private set;
	}

	public bool MonsterAwakend
	{
		get;
		private set;
	}

	public bool MonsterExUnlock
	{
		get;
		private set;
	}

	public int MonsterLevel
	{
		get;
		private set;
	}

	public int MonsterSouls
	{
		get;
		private set;
	}

	public static bool operator ==(LeaderMonsterData a, LeaderMonsterData b)
	{
		if (object.ReferenceEquals(a, b))
		{
			return true;
		}
		if ((object)a == null || (object)b == null)
		{
			return false;
		}
		// Awakening, level and souls are ignored here, so two leaders that differ only in those
		// count as equal.
		return a.MonsterId == b.MonsterId && a.MonsterSkinId == b.MonsterSkinId;
	}

	public static bool operator !=(LeaderMonsterData a, LeaderMonsterData b)
	{
		return !(a == b);
	}
}
