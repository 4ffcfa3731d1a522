/*
 * Shows one PvP event entry in the event list from the "WorldPvPEventInfo" entry: schedule,
 * description, banner, arena coin count and time left. Initialize looks up the event's map object
 * on the current world map before filling the labels, so MoveToArena can later move the camera
 * there. OpenWebView opens the news popup that matches the event's information id. Parent must be
 * set before MoveToArena runs, because it hides Parent at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListPartPvPEventItem : UICommonWidget
{
	[SerializeField] private UILabel Time;
	[SerializeField] private UILabel Description;
	[SerializeField] private UITexture BannerTexture;
	[SerializeField] private UILabel labelCoinNum;
	[SerializeField] private UILabel labelCoinTitle;
	[SerializeField] private UILabel m_timeLeft;

	private WorldPvPEventInfo Info;

	private WorldMap map;
	private MapObject m_EventStageObject;

	public PopupEventList Parent;

	public override void Initialize ( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb){
		base.Initialize( data, cb );
		Info = (WorldPvPEventInfo)data[ "WorldPvPEventInfo" ];
		InitMapCamera ();
		InitPvPEventListPart();
	}

	private void InitMapCamera(){
		map = WorldMapManager.GetNowWorldMap ();
		// With no current world map, m_EventStageObject stays null and MoveToArena returns at
		// once.
		if (map != null) {
			m_EventStageObject = map.GetAdventMapObject (Info.WorldPositionId);
		}
	}

	private void InitPvPEventListPart(){
		string openTime = ListPartTreasureEventItem.ConvertTimeStampToYMDHMS(Info.OpenTime.ToString());
		string closeTime = ListPartTreasureEventItem.ConvertTimeStampToYMDHMS(Info.CloseTime.ToString());
		Time.text = openTime+" ~ "+closeTime;
		Description.text = UIUtil.ReplaceLine(Info.Description);
		BannerTexture.mainTexture = AssetManager.LoadTexture( Info.BannerImagePath );
		// "{0:n0}" groups thousands without decimals.
		labelCoinNum.text = string.Format("{0:n0}",PvPSystem.Instance.PvPPlayerData.ArenaCoin);
		ItemTable.ItemData itemData = MasterDataAssets.GetItemData( 3 );
		labelCoinTitle.text = string.Format("{0}",itemData.Name);
		m_timeLeft.text = Info.DisplayTimeString();
	}

	public void MoveToArena(){
		if (map == null) {
			return;
		}
		// The arena flag is set before the camera move starts, and the touch on the stage object
		// is forced only in the completion callback, once the camera has arrived.
		Singleton<ChampionshipDataManager>.Instance.CommonInfo.SetForceGoToArenaOnce();
		map.MoveCameraToObject(m_EventStageObject, map.DefaultZoomToPercent(), () => {
			m_EventStageObject.ForceTouch();
		});
		Parent.Hide ();
	}
	public void OpenWebView(){
		// Linear search over the information list; the popup receives the matching index, not the
		// id, and when no item matches, nothing opens.
		for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++) {
			if (masterDataManager.Instance.userEtcData.informationListItems [i].InformationId
				== Info.InformationId) {
				Dictionary<string,object> data = new Dictionary<string, object> ();
				data.Add ("index",i);
				UIManager.ShowModal ("PopupNewsInfo", data);
				break;
			}
		}
	}
}
