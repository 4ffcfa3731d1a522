/// <summary>
/// Categories of a mission reward (MissionPrize.PrizeCategory).
/// </summary>
public enum RewardType
{
	GachaCoin,
	BeforeMana,
	Mana,
	Frame,
	Monster,
	Event_Item,
	Real_Item,
	WeaponSeed,
	MonsterStone,
	MonsterSeed,
	SoulBerry,
	MonsterChunk,
	EvolutionMaterial,
	MonsterGet,
	Honor,
	Artifact,
	PremiumPiece,
	SilverPiece,
	NextPremiumPiece,
	TWManaPiece,
}
