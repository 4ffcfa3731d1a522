/*
 * Hosts the battle as a UI screen. On entry it saves the battle camera's clear flags and depth,
 * then sets it to clear only depth and draw just above the UI camera. On exit it restores them and
 * leaves any chat room named by MultiRoomId. Back presses go to the battle's own menu handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScreenBattle : UIScreen {

	public GameObject m_battleMainObject;

	private battleMain m_battleMain;

	private CameraClearFlags m_savedClearFlags;
	private float m_savedDepth;
	private bool m_cameraSaved;
	
	//---------------------------------
	// 初期化
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize(data, cb);

		if(UIManager.BattleCamera != null) {
			m_savedClearFlags = UIManager.BattleCamera.clearFlags;
			m_savedDepth = UIManager.BattleCamera.depth;
			m_cameraSaved = true;
			UIManager.BattleCamera.clearFlags = CameraClearFlags.Depth;
			// For example, a UI camera depth of 5 gives the battle camera depth 6, so it renders
			// after the UI.
			UIManager.BattleCamera.depth = UIManager.Camera.depth + 1.0f;
		}

		m_battleMain = m_battleMainObject.GetComponent<battleMain>();
	}

	public override void OnFinal()
	{
		UIManager.controlCacheBeforeChangeScreen();

		// The camera settings from before the battle are restored on exit.
		if(UIManager.BattleCamera != null && m_cameraSaved) {
			UIManager.BattleCamera.clearFlags = m_savedClearFlags;
			UIManager.BattleCamera.depth = m_savedDepth;
			m_cameraSaved = false;
		}

		//chat prevnext
		if (!string.IsNullOrEmpty(Singleton<ChatManager>.Instance.MultiRoomId)) {
			Singleton<ChatManager>.Instance.LeaveMultiRoom(null);
		}

		base.OnFinal();
	}

	public override void OnScreenChange(Dictionary<string, object> passingParameters)
	{
		// A screen change only marks the state as FINAL.
		m_state = UIBase.UIState.FINAL;
	}

	public override void OnBack() {
		if(m_battleMain != null) {
			m_battleMain.onBackMenuButton();
		}
	}
}
