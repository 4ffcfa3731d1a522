/*
 * Shows one world championship event in the event list: its open and close times, description,
 * banner, title, remaining time and seed text. The details button appears only when the event's
 * InformationId is found in the user's information list. OnInfomationWebView opens the news popup
 * at that list position. OnMoveToArena moves the world map camera to the event's stage object,
 * touches it on arrival and hides the parent popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartChampionshipEvent : UICommonWidget
{
	[SerializeField] private UILabel m_time = null;
	[SerializeField] private UILabel m_description = null;
	[SerializeField] private UITexture m_bannerTexture = null;
	[SerializeField] private UILabel m_title = null;
	[SerializeField] private GameObject m_details = null;
	[SerializeField] private UILabel m_timeLeft = null;
	[SerializeField] private UILabel m_SeedText = null;

	private WorldChampionshipEventInfo m_info = null;
	public PopupEventList Parent = null;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_info = UIUtil.GetData<WorldChampionshipEventInfo>(data, "WorldChampionshipEventInfo", null);
		// Without event info every label keeps its prefab content, and both tap handlers read
		// m_info, so they need it set.
		if (m_info != null)
		{
			// Both timestamps are converted to text through their string form and joined with " ~
			// ".
			var _start = ListPartTreasureEventItem.ConvertTimeStampToYMDHMS(m_info.OpenTime.ToString());
			var _end = ListPartTreasureEventItem.ConvertTimeStampToYMDHMS(m_info.CloseTime.ToString());
			m_time.text = _start + " ~ " + _end;
			m_description.text = UIUtil.ReplaceLine(m_info.Description);
			m_bannerTexture.mainTexture = AssetManager.LoadTexture(m_info.AssetbundlePath, 1, 1, TextureFormat.RGBA4444, false);
			m_title.text = m_info.SubDescription;
			m_timeLeft.text = m_info.DisplayTimeString();
			m_SeedText.text = m_info.SubName;

			var _found = false;
			// Linear search by InformationId; the same lookup is repeated in OnInfomationWebView.
			for (var _i = 0; _i < masterDataManager.Instance.userEtcData.informationListItems.Length; _i++)
			{
				if (masterDataManager.Instance.userEtcData.informationListItems[_i].InformationId == m_info.InformationId)
				{
					_found = true;
					break;
				}
			}
			m_details.SetActive(_found);
		}
	}

	public void OnMoveToArena()
	{
		var _worldMap = WorldMapManager.GetNowWorldMap();
		MapObject _eventStageObject = null;
		if (_worldMap != null)
		{
			_eventStageObject = _worldMap.GetAdventMapObject(m_info.WorldPositionId);
		}
		// Without a current world map the method returns before hiding Parent, so the popup stays
		// open.
		if (_worldMap == null) return;
		// ForceTouch runs in the camera completion callback, so the stage is touched only after
		// the move ends.
		_worldMap.MoveCameraToObject(_eventStageObject, _worldMap.DefaultZoomToPercent(), () => { _eventStageObject.ForceTouch(); });
		Parent.Hide();
	}

	public void OnInfomationWebView()
	{
		for (int _i = 0; _i < masterDataManager.Instance.userEtcData.informationListItems.Length; _i++)
		{
			if (masterDataManager.Instance.userEtcData.informationListItems[_i].InformationId == m_info.InformationId)
			{
				Dictionary<string, object> _dic = new Dictionary<string, object>();
				// Passes the position in informationListItems, not the InformationId, so the popup
				// relies on the same list order.
				_dic.Add("index", _i);
				UIManager.ShowModal("PopupNewsInfo", _dic);
				break;
			}
		}
	}
}
