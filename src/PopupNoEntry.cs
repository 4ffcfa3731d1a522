/*
 * Shows a blocked-entry message filled in with the area and stage from the caller's data, picking
 * the text by flags, with later checks overriding earlier ones. When the shared
 * popupNoEntryEtcParam in quest data holds a material id or mission marker and the message is a
 * challenge hint, it switches to a two-button layout whose return and challenge actions are built
 * here. It then clears that shared parameter so the layout applies once. With LockMap it takes
 * control of the current world map and releases it on close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupNoEntry : UIWindow
{
	[SerializeField]
	private UILabel popupText;
	[SerializeField]
	private UILabel m_btnPopupText;
	[SerializeField]
	private GameObject	m_defaultObject;
	[SerializeField]
	private GameObject 	m_btnObject;
	[SerializeField]
	private GameObject 	m_effectObj;

	private bool m_needEfect;
	private Action m_returnAction;
	private Action m_challengeAction;
	/// <summary>
	/// IgnoreCallback clears this; OnFinal then skips base.OnFinal and only marks the window
	/// closed.
	/// </summary>
	private bool DoCallback = true;
	private WorldMap m_map;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		string area = string.Empty;
		string stage = string.Empty;
		m_needEfect = false;

		string tmpMessage = popupText.text;
		Dictionary<string, object> etcPram = new Dictionary<string, object>();

		if(data != null)
		{
			if(data.ContainsKey("Area"))
			{
				area = (string)data["Area"];
			}
			if(data.ContainsKey("Stage"))
			{
				stage = (string)data["Stage"];
			}
			if(data.ContainsKey("IgnoreCallback"))
			{
				DoCallback = false;
			}

			// Precedence follows order: UseText beats HintChallenge, which beats HintTarget, which
			// beats isPiece or NormalQuest. With none of these, the label's existing text is used.
			if (data.ContainsKey("isPiece")) {
				tmpMessage = UIManager.LocalizeKey ("MONSTER_PIECE_LOCATION_MESSAGE");
			} else if (data.ContainsKey("NormalQuest")) {
				tmpMessage = UIManager.LocalizeKey ("MATERIAL_LOCATION_MESSAGE");
			}


			if(data.ContainsKey("HintTarget")) {//地図画面に表示される目標メッセージ専用
				tmpMessage = UIManager.LocalizeKey("NO_ENTRY_HINT_TARGET");
			}

			if(data.ContainsKey("HintChallenge")) {//挑戦メッセージ専用
				tmpMessage = UIManager.LocalizeKey("NO_ENTRY_HINT_CHALLENGE");
			}

			if(data.ContainsKey("FlashEfect"))	// 点滅演出
			{
				m_needEfect = true;
			}
			if(data.ContainsKey("UseText")) {
				tmpMessage = (string)data["UseText"];
			}
			// The map is locked only if a screen is current and a world map is found; otherwise
			// m_map stays null and OnFinal skips the unlock.
			if(m_data.ContainsKey("LockMap")) {
				if (UIManager.CurrentScreen() != null) {
					m_map = WorldMapManager.GetNowWorldMap();
				}
				if (m_map != null) {
					m_map.ForceMapControl(true);	
				}
			}

			etcPram = masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam;
			if(etcPram != null) {
				if(etcPram.ContainsKey("materialId") && data.ContainsKey("HintChallenge")) {
					m_defaultObject.SetActive(false);
					m_btnObject.SetActive(true);
					m_returnAction = () => {
						Dictionary<string, object> eviData = new Dictionary<string, object>();
						// These are unboxing and list casts: materialId must be a boxed int and
						// StageData a List<UserStageData>.
						eviData.Add("materialId", (int)etcPram["materialId"]);
						if(etcPram.ContainsKey("StageData")){
							eviData.Add("StageData", (List<UserStageData>)etcPram["StageData"]);
						}
						UIManager.ShowModal("PopupEvolveInfoDetail", eviData);
						Hide();
						return ;
					};
					m_challengeAction = () => {
						if(data.ContainsKey("MapObject")) {
							MapObject mapObj = (MapObject)data["MapObject"];
							mapObj.ForceTouch();
						}
						Hide();
						return;
					};
					masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam = null;
				}else if(etcPram.ContainsKey("FromMission") && data.ContainsKey("HintChallenge")) {
					m_defaultObject.SetActive(false);
					m_btnObject.SetActive(true);
					m_returnAction = () => {
						WorldMap map = WorldMapManager.GetNowWorldMap();
						Hide();

						if(map != null) {
							map.MoveCameraToPlayer();
						}
						return;
					};

					m_challengeAction = () => {
						if(data.ContainsKey("MapObject")) {
							MapObject mapObj = (MapObject)data["MapObject"];
							mapObj.ForceTouch();
						}
						Hide();
						return;
					};
					masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam = null;
				}
			}
		}
		// Both labels get the same text, with {0} as the area and {1} as the stage; each is an
		// empty string when missing.
		popupText.text = string.Format(tmpMessage, area, stage);
		m_btnPopupText.text = string.Format (tmpMessage, area, stage);

		if(m_needEfect)
		{
			m_effectObj.SetActive(true);
		}
	}

	public override void OnFinal ()
	{
		if(m_data.ContainsKey("LockMap")) {
			if(m_map != null) {
				m_map.ForceMapControl(false);
			}
		}

		if(DoCallback)
		{
			base.OnFinal ();
		}
		else
		{
			m_state = UIBase.UIState.CLOSED;
		}
	}

	/// <summary>
	/// Does nothing unless Initialize built the two-button layout; OnChallenge follows the same
	/// rule.
	/// </summary>
	public void OnReturn()
	{
		if(m_returnAction != null) {
			m_returnAction();
		}
	}

	public void OnChallenge()
	{
		if(m_challengeAction != null) {
			m_challengeAction();
		}
	}
}
