/*
 * Holds one party's monster slots, pre-filled with MonsterManager.MonsterPartyMemberMax null
 * entries for callers to fill by index, plus a party type and index. UsedInDefense asks
 * GuildWarManager's deck only for guild war parties; normal parties always report false.
 */
using System.Collections.Generic;

public class UIMonsterParty
{
    public enum ePartyType
    {
        Normal,
        GuildWar,
        DEFAULT = Normal,
    }

    public ePartyType PartyType { get; private set; }

    public int PartyIndex { get; private set; }

    public bool UsedInDefense
    {
        get
        {
			if (PartyType == ePartyType.GuildWar)
			{
				return GuildWarManager.Deck.IsMonsterDeckUsed(PartyIndex);
			}
			return false;
        }
    }

    public UIMonsterParty(ePartyType partyType, int partyIndex) : this()
    {
        PartyType = partyType;
        PartyIndex = partyIndex;
    }

	public UIMonsterParty()
	{
		monsterData = new List<UIMonsterData>();
		for (int i = 0; i < MonsterManager.MonsterPartyMemberMax; i++)
		{
			monsterData.Add(null);
		}
	}

	public List<UIMonsterData> monsterData;
}
