/// <summary>
/// Categories of a challenge mission reward, compared with MissionPrize.PrizeCategory.
/// </summary>
public class RewardData
{
	/// <summary>
	/// These are plain int constants rather than an enum, so they compare with an int category
	/// without a cast; the values run from 0 to 18 with no gaps.
	/// </summary>
	public static class PrizeCategory
	{
		public const int ZENY = 0;
		public const int GEM = 1;
		public const int STONE = 2;
		public const int MONSTER = 3;
		public const int ITEM = 4;
		public const int EQUIPMENT = 5;
		public const int WEAPON = 6;
		public const int COIN = 7;
		public const int COMMON_ITEM = 8;
		public const int SPECIAL_ITEM = 9;
		public const int EVOLVE = 10;
		public const int MONSTER_PIECE = 11;
		public const int BOOST_DISK = 12;
		public const int BADGE = 13;
		public const int LEADER_SKILL_STONE = 14;
		public const int SKILL_STONE = 15;
		public const int FRIENDSHIP = 16;
		public const int GACHATICKET = 17;
		public const int ADVENTURE = 18;
	}
}
