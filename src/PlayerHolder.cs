using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player of the multiplayer team screen: the monsters of the player's deck, shown as the
/// MultiTeamItem slots of the player's row (keyed by monster id), which of them are chosen, and
/// how many the player may choose for the number of players present.
/// </summary>
public class PlayerHolder
{
	// 選択中ラベル付きの行
	private PartyParent m_rowParent;
	private GameObject m_row;

	public int UserID { get; private set; }
	public bool IsHost { get; private set; }
	// 行の番号
	public int index;
	public bool show = true;
	// 選べる数まで選び終えた
	public bool isFill;
	public Dictionary<int, MultiTeamItem> selectedMonster = new Dictionary<int, MultiTeamItem>();

	/// <summary>
	/// The local player, with the party chosen for the lobby.
	/// </summary>
	public PlayerHolder(UIMonsterParty party, bool isHost, int index, GameObject teamRoot)
	{
		Setup(masterDataManager.Instance.userDataInfo.UserId, isHost, index, teamRoot);
		MultiTeamItem[] items = GetItems();
		for (int i = 0; i < items.Length && i < party.monsterData.Count; i++)
		{
			if (party.monsterData[i] == null || party.monsterData[i].data == null)
			{
				continue;
			}
			items[i].SetItem(party, i, teamRoot);
			AddItem(items[i], teamRoot);
		}
	}

	/// <summary>
	/// A player of the lobby, with the deck the lobby sent.
	/// </summary>
	public PlayerHolder(LobbyUser lobbyUser, bool isHost, int index, GameObject teamRoot)
	{
		Setup(lobbyUser.UserID, isHost, index, teamRoot);
		MultiTeamItem[] items = GetItems();
		for (int i = 0; i < items.Length && i < lobbyUser.deckData.Count; i++)
		{
			items[i].SetItem(lobbyUser, i, teamRoot);
			AddItem(items[i], teamRoot);
		}
	}

	private void Setup(int userId, bool isHost, int rowIndex, GameObject teamRoot)
	{
		UserID = userId;
		IsHost = isHost;
		index = rowIndex;
		m_row = teamRoot.GetComponent<MultiplayerTeam>().GetRootObject(rowIndex);
		if (m_row != null)
		{
			m_rowParent = m_row.GetComponent<PartyParent>();
			if (m_rowParent != null)
			{
				m_rowParent.UserID = userId;
			}
		}
	}

	private MultiTeamItem[] GetItems()
	{
		return m_row != null ? m_row.GetComponentsInChildren<MultiTeamItem>(true) : new MultiTeamItem[0];
	}

	private void AddItem(MultiTeamItem item, GameObject teamRoot)
	{
		item.SetUserID(UserID);
		item.SetPPPM(teamRoot.GetComponent<MultiplayerTeam>().PlayerPartyMonster);
		// 同じモンスターは一枠だけ
		if (!selectedMonster.ContainsKey(item.MonsterId))
		{
			selectedMonster.Add(item.MonsterId, item);
		}
	}

	/// <summary>
	/// How many monsters the player may choose: the host two while fewer than four are present
	/// (alone too), a guest two when alone with the host and one otherwise.
	/// </summary>
	public int GetSelectLimit(int playerCount)
	{
		if (playerCount <= 1)
		{
			return IsHost ? 2 : 0;
		}
		if (playerCount == 2)
		{
			return 2;
		}
		if (playerCount == 3)
		{
			return IsHost ? 2 : 1;
		}
		return 1;
	}

	private int GetSelectedCount()
	{
		int count = 0;
		foreach (MultiTeamItem item in selectedMonster.Values)
		{
			if (item.IsSelected)
			{
				count++;
			}
		}
		return count;
	}

	public bool IsSelectionFinished(int playerCount)
	{
		return GetSelectedCount() >= GetSelectLimit(playerCount);
	}

	/// <summary>
	/// Drops the latest choices beyond what the player may choose now (after a player left or
	/// joined).
	/// </summary>
	public void RemoveExcessSelections(int playerCount)
	{
		List<MultiTeamItem> selected = new List<MultiTeamItem>();
		foreach (MultiTeamItem item in selectedMonster.Values)
		{
			if (item.IsSelected)
			{
				selected.Add(item);
			}
		}
		selected.Sort((a, b) => a.GetClickTime().CompareTo(b.GetClickTime()));
		for (int i = GetSelectLimit(playerCount); i < selected.Count; i++)
		{
			selected[i].ResetIcon();
		}
		isFill = IsSelectionFinished(playerCount);
	}

	/// <summary>
	/// Shows the choices that a selection message from this player names (monster ids and the
	/// slots they take); the player's other monsters are shown not chosen.
	/// </summary>
	public void UpdateMonsterSelection(SelectMonster message, int playerCount, int userId, bool isAllSelected)
	{
		Dictionary<int, int> positions = new Dictionary<int, int>();
		for (int i = 0; i < message.userMonsterId.Count && i < message.position.Count; i++)
		{
			if (message.userMonsterId[i] >= 0 && !positions.ContainsKey(message.userMonsterId[i]))
			{
				positions.Add(message.userMonsterId[i], message.position[i]);
			}
		}
		foreach (KeyValuePair<int, MultiTeamItem> pair in selectedMonster)
		{
			bool selected = positions.ContainsKey(pair.Key);
			if (selected != pair.Value.IsSelected)
			{
				pair.Value.SetMonsterSelected(selected, userId, selected ? positions[pair.Key] : -1);
			}
		}
		isFill = isAllSelected || IsSelectionFinished(playerCount);
		UpdateWaitingLabel(!isFill);
	}

	public void UpdateWaitingLabel(bool waiting)
	{
		if (m_rowParent == null)
		{
			return;
		}
		m_rowParent.SetWaitActive(waiting, false);
		if (waiting)
		{
			m_rowParent.UpdateWaitingLabel();
		}
	}

	public void SetPlayerName(int row, string name)
	{
		if (m_rowParent != null)
		{
			m_rowParent.SubName = name;
		}
	}

	/// <summary>
	/// Where the tutorial points: the first monster of the player's row.
	/// </summary>
	public Vector3 getTutorialMonsterPosition(int row)
	{
		foreach (MultiTeamItem item in selectedMonster.Values)
		{
			return item.transform.position;
		}
		return m_row != null ? m_row.transform.position : Vector3.zero;
	}
}
