/*
 * Opens a web window for an information item and chooses which button row to show before the base
 * web window starts. Initialize takes m_url either from a fixed default, when no data is given, or
 * from the information list entry named by "index". The mission-list button closes every modal and
 * then opens the mission popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupWebBrotherDailyMission : ModalWebWindow
{
	[SerializeField]
	private GameObject m_webviewContainer;

	[SerializeField]
	private GameObject m_closeButton;

	[SerializeField]
	private GameObject m_missionAndCloseButton;

	private informationListItem m_infoItem;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		if (data == null)
		{
			data = new Dictionary<string, object>();
			m_url = "http://www.studio.example";
			data.Add("url", m_url);
		}
		else if (data.ContainsKey("index"))
		{
			// An index at or past the end of the information list leaves m_url unchanged.
			int num = (int)data["index"];
			if (masterDataManager.Instance.userEtcData.informationListItems.Length > num)
			{
				m_infoItem = masterDataManager.Instance.userEtcData.informationListItems[num];
				m_url = APIAgent.Instance.FixPath(m_infoItem.InfoViewPath);
			}
		}
		// Only the presence of this key matters; its value is never read.
		if (data.ContainsKey("ShowMissionListButton"))
		{
			m_closeButton.SetActive(false);
			m_missionAndCloseButton.SetActive(true);
		}
		else
		{
			m_closeButton.SetActive(true);
			m_missionAndCloseButton.SetActive(false);
		}
		// Runs only after m_url and the button row have been set above.
		base.Initialize(data, cb);
	}

	public void BackButton()
	{
		Hide();
	}

	public void OnTapMissionList()
	{
		GoMissionListWithHideAll();
	}

	private void GoMissionListWithHideAll()
	{
		// All modals are hidden first, this one included, so the mission popup opens on its own.
		UIManager.HideAllModals();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		UIManager.ShowModal("PopupMission", dictionary, null);
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}
}
