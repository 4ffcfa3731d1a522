/*
 * Shows the soul gate information page in an embedded web view sized to a layout widget, with a
 * button that either closes it or moves the world map camera to the current event stage.
 * Initialize records the callback and options. If the world seed event info is not loaded yet, it
 * fetches that info behind a spinner, and the web view is built in either API callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 *	@class PopupSoulGateInfo
 */
public class PopupSoulGateInfo : ModalWebWindow
{
	[SerializeField]
	private UIWidget widgetMainContents;

	[SerializeField]
	private UISprite buttonSoulGate;

	[SerializeField]
	private UILabel buttonSoulGateText;

	[SerializeField]
	private UIWidget widgetWebviewSize;

	/// <summary>
	/// Kept so CreateWebview can pass it to the base initialization, which waits until the event
	/// info is handled.
	/// </summary>
	private Action<Dictionary<string, object>> callbackFunction;

	private bool m_modalhelp = false;

	private string m_urlParameter = string.Empty;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb) 
	{
		callbackFunction = cb;

		m_modalhelp = false;

		if(data != null){
			if(data.ContainsKey("ModalHelp")){
				m_modalhelp = true;
			}

			if (data.ContainsKey("ButtonClose")) {
				buttonSoulGate.spriteName = "Button_Square_Normal";
				buttonSoulGateText.text = UIManager.LocalizeKey("BATTLEMENU_BUTTON1");
			}
		}

		// Appended unchanged to the soul gate URL.
		m_urlParameter = UIUtil.GetData<string>(data , "UrlParameter" , string.Empty);

		if(masterDataManager.Instance.worldQuestData != null && masterDataManager.Instance.worldQuestData.worldSeedScheduleEventInfo != null){
			widgetMainContents.gameObject.SetActive(true);
			CreateWebview();
		}else{
			UIManager.ShowOverlay("Spinner");
			widgetMainContents.gameObject.SetActive(false);
			APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_DAILY_EVENT_INFO , this , "SuccessEventInfo" , "ErrorEventInfo" , null );
		}
	}

	private void SuccessEventInfo(){
		UIManager.CloseOverlay("Spinner");
		widgetMainContents.gameObject.SetActive(true);
		CreateWebview();
	}

	private void ErrorEventInfo(){
		UIManager.CloseOverlay("Spinner");
		widgetMainContents.gameObject.SetActive(true);
		// A failed fetch still opens the page, but with the gate button hidden.
		buttonSoulGate.gameObject.SetActive(false);
		CreateWebview();
	}

	private void CreateWebview(){
		Dictionary<string, object> d = new Dictionary<string, object>();

		string url = APIAgent.Instance.GetUrlForSoulgateInfo();

		url += m_urlParameter;

		d.Add("url", url);

		setWindowRect(new Rect(widgetWebviewSize.transform.localPosition.x, widgetWebviewSize.transform.localPosition.y, widgetWebviewSize.width, widgetWebviewSize.height));

		// base.Initialize runs here rather than at the start of Initialize, so the web window
		// starts with the final URL and rect.
		base.Initialize(d, callbackFunction);
	}

	public void TapToGate()
	{
		if(m_modalhelp){
			WindowClose();
		}else{
			AddToReturnData("TapToGate", true);

			MapObject eventStageObject = null;

			// The scheduled event is tried first; the general seed event is the fallback.
			eventStageObject = GetPosition(masterDataManager.Instance.worldQuestData.worldSeedScheduleEventInfo);

			if (eventStageObject == null) {
				eventStageObject = GetPosition(masterDataManager.Instance.worldQuestData.worldSeedEventInfo);
			}

			if (eventStageObject != null)
			{
				var world = WorldMapManager.GetNowWorldMap();

				// The stage is touched in the lambda handed to the camera move, not right away.
				world.MoveCameraToObject(eventStageObject, world.DefaultZoomToPercent(),
					()=> eventStageObject.ForceTouch());

				WindowClose();
			}else{
				WindowClose();
			}
		}
	}

	private MapObject GetPosition(Dictionary<int, WorldSeedEventInfo> seedInfo){
		var world = WorldMapManager.GetNowWorldMap();
		MapObject obj = null;

		if(seedInfo != null && seedInfo.Count > 0){
			foreach(var pair in seedInfo){
				// Only the first pair the dictionary enumeration yields is used.
				obj = world.GetAdventMapObject(pair.Value.WorldPositionId);
				break;
			}
		}

		return obj;
	}

	private void WindowClose(){
		// The web view is closed before the window is hidden.
		CloseWeb();
		base.Hide();
	}
}
