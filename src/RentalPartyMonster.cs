/// <summary>
/// A borrowed monster of a dungeon result ("rentalMonsterList"), sent in the form of a user
/// monster.
/// </summary>
public class RentalPartyMonster
{
	private response_MONSTER_DATA m_monster;

	public RentalPartyMonster(JSONObject json)
	{
		m_monster = new response_MONSTER_DATA(json);
	}

	public userMonsterData ToUserMonster()
	{
		return m_monster.CreateUserMonsterData();
	}
}
