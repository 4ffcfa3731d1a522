using System.Collections.Generic;

/// <summary>
/// Reply of the player's decks: each deck's four monsters ("deckList": deck number and user monster
/// ids), the deck chosen, the group icons, and the artifact decks ("artifactDeckList").
/// </summary>
public class response_GET_USER_PARTY : responseBase
{
	private const int MEMBER_MAX = 4;

	public int selectDeckNum;
	public int[] deckGrpIcons = new int[0];
	public List<UserArtifactDeckData> uaddList;
	private JSONObject m_deckList;

	public response_GET_USER_PARTY(JSONObject json)
	{
		selectDeckNum = json.GetInt("selectDeckNum", 0);
		if (json.HasField("deckGrpIcons"))
		{
			deckGrpIcons = json.GetIntArray("deckGrpIcons");
		}
		m_deckList = json.GetJSONObject("deckList");
		uaddList = UserArtifactDeckData.CreateListByJson(json);
	}

	public List<userMonsterPartyData> CreateUserMonsterPartyDataList()
	{
		List<userMonsterPartyData> list = new List<userMonsterPartyData>();
		if (m_deckList == null || !m_deckList.IsArray)
		{
			return list;
		}
		foreach (JSONObject deck in m_deckList.list)
		{
			userMonsterPartyData party = new userMonsterPartyData();
			party.DeckId = deck.GetInt("deckNum", 0);
			int[] ids = deck.HasField("userMonsterIds") ? deck.GetIntArray("userMonsterIds") : new int[0];
			int[] members = new int[MEMBER_MAX];
			for (int i = 0; i < ids.Length && i < MEMBER_MAX; i++)
			{
				members[i] = ids[i];
			}
			party.UserMonsterId1 = members[0];
			party.UserMonsterId2 = members[1];
			party.UserMonsterId3 = members[2];
			party.UserMonsterId4 = members[3];
			list.Add(party);
		}
		return list;
	}
}
