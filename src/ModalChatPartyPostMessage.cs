/*
 * Shows a yes/no confirmation for a party of monsters in one of three modes: setting a party
 * (IsPartySet), confirming a guild war defense party, or posting the party to chat. Initialize
 * fills one light icon widget per slot and picks the title and message for the mode. OnClick_Yes
 * then saves the party through MONSTER_SET_PARTY_ALL or moves to the monster manage screen,
 * returns SelectYES for guild war, or sends the deck to chat. Return data such as IsRefresh and
 * SelectYES carries the choice back to the opener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalChatPartyPostMessage : UIWindow
{
	[SerializeField]
	private List<GameObject> m_monsterIcons;

	[SerializeField]
	private UILabel Label_Title;

	[SerializeField]
	private UILabel Label_QuestTitle;

	[SerializeField]
	private UILabel Label_Message;

	private List<UIMonsterData> m_MonsterData;

	private string m_QuestTitle;

	private bool m_isDeckTemp;

	private bool m_isPartySet;

	private bool m_GuildWarDefenseParty;

	/// <summary>
	/// 1-based party number read from DeckNum, -1 when absent.
	/// </summary>
	private int m_EditedParty = -1;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		this.m_MonsterData = UIUtil.GetData<List<UIMonsterData>>(data, "MonsterData", null);
		this.m_QuestTitle = UIUtil.GetData<string>(data, "QuestTitle", null);
		this.m_EditedParty = UIUtil.GetData<int>(data, "DeckNum", -1);
		this.m_isDeckTemp = UIUtil.GetData<bool>(data, "IsDeckTemp", false);
		this.m_isPartySet = UIUtil.GetData<bool>(data, "IsPartySet", false);
		int data2 = UIUtil.GetData<int>(data, "SkinId", 0);
		int data3 = UIUtil.GetData<int>(data, "SkinMonsterId", 0);
		this.m_GuildWarDefenseParty = base.GetData<bool>("GuildWarDefenseParty", false);
		if (this.m_MonsterData != null)
		{
			int num = 0;
			// Monsters beyond the number of icon slots are dropped; an entry without data still
			// gets an icon widget, but no monster is set on it.
			foreach (UIMonsterData current in this.m_MonsterData)
			{
				if (this.m_monsterIcons.Count <= num)
				{
					break;
				}
				MonsterIconLight monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, this.m_monsterIcons[num].transform, true);
				if (current != null && current.data != null)
				{
					// Guild war icons keep each monster's own skin and unlock flags; otherwise the
					// SkinId skin goes only to the monster whose id equals SkinMonsterId, e.g.
					// SkinId 3 with SkinMonsterId 101 skins only monster 101.
					if (this.m_GuildWarDefenseParty)
					{
						monsterIconLight.SetMonster(current.data.MonsterId, false, current.data.UnlockKamone, current.data.ExUnlock, current.data.MonsterSkinId);
					}
					else if (data2 > 0)
					{
						if (current.data.MonsterId == data3)
						{
							monsterIconLight.SetMonster(current.data.MonsterId, false, false, false, data2);
						}
						else
						{
							monsterIconLight.SetMonster(current.data.MonsterId, false, false, false, 0);
						}
					}
					else
					{
						monsterIconLight.SetMonster(current.data.MonsterId, false, false, false, 0);
					}
				}
				num++;
			}
		}
		if (this.m_isPartySet)
		{
			UIUtil.SetActive(this.Label_QuestTitle.gameObject, false);
			UIUtil.SetText(this.Label_Title, UIManager.LocalizeTitleKey("PARTY_SET_TITLE", null));
			UIUtil.SetText(this.Label_Message, UIManager.LocalizeKey("PARTY_SET_TITLE", null));
		}
		else if (this.m_GuildWarDefenseParty)
		{
			UIUtil.SetActive(this.Label_QuestTitle.gameObject, false);
			UIUtil.SetText(this.Label_Title, UIManager.LocalizeTitleKey("GUILD_WAR_SET_DEFENSE_CONF", null));
			UIUtil.SetText(this.Label_Message, UIManager.LocalizeKey("GUILD_WAR_SET_DEFENSE_CONF", null));
		}
		else
		{
			this.Label_Title.text = UIManager.LocalizeTitleKey("CHAT_PARTY_POST_MESSAGE", null);
			if (this.Label_QuestTitle)
			{
				this.Label_QuestTitle.text = this.m_QuestTitle;
			}
		}
	}

	public override void OnBack()
	{
		base.OnBack();
		// Party-set mode asks the opener to refresh, both here and on No.
		if (this.m_isPartySet)
		{
			base.AddToReturnData("IsRefresh", true);
		}
		this.Hide();
	}

	public void OnClick_Yes()
	{
		// With a temporary deck the party is saved first and the screen change follows in Success;
		// otherwise the screen changes at once.
		if (this.m_isPartySet)
		{
			if (this.m_isDeckTemp)
			{
				this.UpdateParty();
			}
			else
			{
				this.GotoMonsterManage(false);
			}
		}
		else if (this.m_GuildWarDefenseParty)
		{
			this.AddToReturnData("SelectYES", true);
			// Calls the base OnBack directly, skipping this class's override with its IsRefresh
			// entry and Hide call.
			base.OnBack();
		}
		else
		{
			this.ChatPostParty();
		}
	}

	public void OnClick_No()
	{
		if (this.m_isPartySet)
		{
			base.AddToReturnData("IsRefresh", true);
		}
		else if (this.m_GuildWarDefenseParty)
		{
			this.AddToReturnData("SelectYES", false);
		}
		this.Hide();
	}

	private void ChatPostParty()
	{
		if (this.m_MonsterData != null)
		{
			List<int> list = new List<int>();
			// Empty slots are sent as 0 so positions stay aligned; the modal closes only when
			// SendGuildDeck returns true.
			for (int i = 0; i < this.m_MonsterData.Count; i++)
			{
				if (this.m_MonsterData[i] != null && this.m_MonsterData[i].data != null)
				{
					list.Add(this.m_MonsterData[i].data.MonsterId);
				}
				else
				{
					list.Add(0);
				}
			}
			bool flag = Singleton<ChatManager>.Instance.SendGuildDeck(list.ToArray(), this.m_QuestTitle);
			if (flag)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("Message", UIManager.LocalizeKey("CHAT_PARTY_POST_CONFIRM", null));
				UIManager.ShowModal("ModalMessage", dictionary, null, false);
				this.Hide();
			}
		}
	}

	private void UpdateParty()
	{
		APIAccessParameter aPIAccessParameter = new APIAccessParameter();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("m_nMonsterPartyDefaultNo", this.m_EditedParty);
		// The request covers every party up to the smaller of the held party count and DeckNumMax;
		// e.g. 3 held parties with a maximum of 5 give party numbers 1, 2, 3.
		int num = Mathf.Min(Singleton<MonsterManager>.Instance.monsterPartyList.Count, masterDataManager.Instance.userDataInfo.DeckNumMax);
		// With no parties, only the default party number is sent.
		if (num > 0)
		{
			int[] array = new int[num];
			int[][] array2 = new int[num][];
			List<int> list = new List<int>();
			for (int i = 0; i < this.m_MonsterData.Count; i++)
			{
				if (this.m_MonsterData[i] != null && this.m_MonsterData[i].data != null)
				{
					list.Add(this.m_MonsterData[i].data.UserMonsterId);
				}
				else
				{
					list.Add(0);
				}
			}
			for (int j = 0; j < num; j++)
			{
				array[j] = j + 1;
				array2[j] = new int[MonsterManager.MonsterPartyMemberMax];
				// Only the edited party (index DeckNum - 1) takes the new members from
				// m_MonsterData, which needs at least MonsterPartyMemberMax entries; other parties
				// are copied from MonsterManager, and slots left unset stay 0.
				if (j == this.m_EditedParty - 1)
				{
					for (int k = 0; k < MonsterManager.MonsterPartyMemberMax; k++)
					{
						array2[this.m_EditedParty - 1][k] = list[k];
					}
				}
				else
				{
					for (int l = 0; l < MonsterManager.MonsterPartyMemberMax; l++)
					{
						if (Singleton<MonsterManager>.Instance.monsterPartyList[j].monsterData != null)
						{
							if (Singleton<MonsterManager>.Instance.monsterPartyList[j].monsterData[l] != null)
							{
								array2[j][l] = Singleton<MonsterManager>.Instance.monsterPartyList[j].monsterData[l].data.UserMonsterId;
							}
							else
							{
								array2[j][l] = 0;
							}
						}
					}
				}
			}
			dictionary.Add("m_naMonsterPartyNos", array);
			dictionary.Add("m_naaMonsterIdsForPartys", array2);
		}
		aPIAccessParameter.m_parameterDictionary = dictionary;
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SET_PARTY_ALL, this, "Success", "Fail", aPIAccessParameter, false);
	}

	public void Success()
	{
		// LastUsedParty is zero-based, so DeckNum 2 stores 1.
		DataAgent.Instance.LastUsedParty = this.m_EditedParty - 1;
		this.GotoMonsterManage(true);
	}

	private void GotoMonsterManage(bool _isDeckTemp = false)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("IsDeckTemp", _isDeckTemp);
		dictionary.Add("IsPartySet", true);
		UIManager.ChangeScreen("ScreenMonsterManage", dictionary, null, false);
		this.AddToReturnData("IsRefresh", false);
		this.Hide();
	}

	public void Fail()
	{
		// The forced flag is raised only around the party reload, and the opener is then told to
		// refresh.
		MonsterManager.isForceUpdate = true;
		MonsterManager.UpdateMonsterParty();
		MonsterManager.isForceUpdate = false;
		this.AddToReturnData("IsRefresh", true);
		this.Hide();
	}
}
