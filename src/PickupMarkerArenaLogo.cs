/*
 * Shows the logo for the current championship round, plus a detail panel with the league name and
 * either an entry message or a countdown. The round and the detail text come from user data when
 * it exists, and from schedule data otherwise. Start sets the logo once. Update refreshes the
 * detail every frame, so the countdown keeps ticking and switches to an end message once the close
 * time has passed.
 */
using UnityEngine;

/// <summary>
/// GuildArena ロゴと詳細表示
/// </summary>
public class PickupMarkerArenaLogo : MonoBehaviour
{
	[SerializeField]
	private GameObject m_FinalLogo;

	[SerializeField]
	private GameObject m_SemiFinalLogo;

	[SerializeField]
	private GameObject m_QualifyingLogo;

	[SerializeField]
	private GameObject m_DetailParent;

	[SerializeField]
	private UILabel m_LeagueName;

	[SerializeField]
	private UILabel m_TimeLabel;

	[SerializeField]
	private UILabel m_StatusLabel;

	string _EntryMessage;
	
	WorldChampionshipUserData UserData
	{
		get
		{
			return masterDataManager.Instance.worldQuestData.worldChampionshipUserData;
		}
	}

	WorldChampionshipScheduleData ScheduleData
	{
		get
		{
			return masterDataManager.Instance.worldQuestData.worldChampionshipScheduleData;
		}
	}

	PvPInfomation.RoundType RoundType
	{
		get
		{
			// User data wins over schedule data. With neither, the round falls back to QUALIFYING.
			if (UserData != null)
			{
				return UserData.RoundType;
			}
			if (ScheduleData != null)
			{
				return ScheduleData.RoundType;
			}
			return PvPInfomation.RoundType.QUALIFYING;
		}
	}

	string EntryMessage
	{
		get
		{
			// Cached after the first lookup, so the per-frame refresh does not localize the key
			// every time.
			if (_EntryMessage == null)
			{
				_EntryMessage = UIManager.LocalizeKey("LIST_PART_MISSION_TEAM_02");
			}
			return _EntryMessage;
		}
	}
	
	void Start()
	{
		SetupLogo();
		SetupDetail();
	}

	void Update()
	{
		SetupDetail();
	}

	void SetupLogo()
	{
		switch (RoundType)
		{
		case PvPInfomation.RoundType.QUALIFYING:
			UIUtil.SetActive(m_QualifyingLogo, true);
			UIUtil.SetActive(m_SemiFinalLogo, false);
			UIUtil.SetActive(m_FinalLogo, false);
			break;
		case PvPInfomation.RoundType.SEMIFINALS:
			UIUtil.SetActive(m_QualifyingLogo, false);
			UIUtil.SetActive(m_SemiFinalLogo, true);
			UIUtil.SetActive(m_FinalLogo, false);

			UIUtil.SetActive(m_DetailParent, false);
			break;
		case PvPInfomation.RoundType.FINAL:
			UIUtil.SetActive(m_QualifyingLogo, false);
			UIUtil.SetActive(m_SemiFinalLogo, false);
			UIUtil.SetActive(m_FinalLogo, true);

			UIUtil.SetActive(m_DetailParent, false);
			break;
		// Any other round value leaves all three logos as they are.
		default:
			break;
		}
	}

	void SetupDetail()
	{
		// With user data present, the status label always shows the entry message and the
		// countdown is hidden.
		if (UserData != null)
		{
			UIUtil.SetActive(m_DetailParent, true);
			UIUtil.SetText(m_LeagueName, UserData.LeagueName);

			UIUtil.SetActive(m_TimeLabel, false);
			UIUtil.SetActive(m_StatusLabel, true);
			UIUtil.SetLocalizeMessage(m_StatusLabel, EntryMessage);
		}
		else if (ScheduleData != null)
		{
			UIUtil.SetActive(m_DetailParent, true);
			UIUtil.SetText(m_LeagueName, ScheduleData.LeagueName);

			SetupTime();
		}
		else
		{
			UIUtil.SetActive(m_DetailParent, false);
		}
	}

	void SetupTime()
	{
		if (ScheduleData == null)
		{
			return;
		}

		// A remaining count of zero or more shows the HH:mm:ss countdown. Once it drops below
		// zero, the status label shows the end message instead.
		int remainingSec = UIUtil.CalcRemainingSec(ScheduleData.CloseTime);

		if (remainingSec >= 0)
		{
			UIUtil.SetActive(m_TimeLabel, true);
			UIUtil.SetActive(m_StatusLabel, false);
			UIUtil.SetText(m_TimeLabel, UIUtil.ConvertRemainingSecToFormatString(remainingSec, "HH:mm:ss"));
		}
		else
		{
			UIUtil.SetActive(m_TimeLabel, false);
			UIUtil.SetActive(m_StatusLabel, true);
			UIUtil.SetLocalizeMessage(m_StatusLabel, "GUILD_RAID_EVENT_END");
		}
	}
}
