/*
 * Shows a popup where the player picks the training arena or the world championship. Initialize
 * reads championship availability and the arena tutorial state, then uses them to set the button
 * states, the lock icon, the hint balloon, the reward balloon and the two banners. The banners use
 * collaboration art when a championship collaboration is active, and league or default art
 * otherwise. While the tutorial is pending and the island has not just been opened, the close
 * button is disabled, a cursor points at it, and Hide does nothing. In that state the window stays
 * open until a button changes the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupArenaSelect : UIWindow {
	[SerializeField] private GameObject m_BattleArenaButtonObj;
	[SerializeField] private GameObject m_ChampionshipButtonObj;

	[SerializeField] private UITexture m_ChampionshipTex;
	[SerializeField] private UITexture m_BattleArenaTex;

	[SerializeField] private GameObject m_LockObj;

	[SerializeField] private GameObject m_HindBalloon;
	[SerializeField] private GameObject m_ArenaRewardBalloon;
	[SerializeField] private UITexture m_ArenaRewardTexture;
	[SerializeField] private GameObject m_BalloonTextClass;
	[SerializeField] private GameObject m_BalloonTextValid;

	[SerializeField] private GameObject m_CloseButton;

	private bool m_isTutorial ;
	private bool m_isOpenIsland ;

	/// <summary>
	/// Picks the banner from the user's league level. Any level other than ROOKIE or VETERAN yields
	/// an empty name, and that empty name is still passed to SetTexture.
	/// </summary>
	private string ChampionshipBannerName {
		get {
			switch( masterDataManager.Instance.userDataInfo.LeagueLevelType ) {
				case PvPInfomation.LeagueLevelType.ROOKIE:
					return "bnr_league_Rookie";
				case PvPInfomation.LeagueLevelType.VETERAN:
					return "bnr_league_Veteran";
				default:
					return string.Empty;
			}
		}
	}

	// -------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data"></param>
	/// <param name="cb"></param>
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) {
		base.Initialize( data, cb ) ;

		// This single flag drives the button disable, the lock icon, the balloon text and the grey
		// tint, so they always agree.
		var isEnabled = ChampionshipDataManager.Instance.CommonInfo.CanGoToChampionship ;
		m_isTutorial = PvPSystem.Instance.IsExistArenaTutorial() ;
		// 「ワールドチャンピオンシップへ」ボタン.
		UIUtil.SetDisableButton( m_ChampionshipButtonObj, !isEnabled ) ;

		// 「ワールドチャンピオンシップへ」鍵オブジェクト.
		UIUtil.SetActive( m_LockObj, !isEnabled ) ;

		SetBalloon(isEnabled);
		if (MissionManager.HasArenaMissionReward) {
			UIUtil.SetActive( m_ArenaRewardBalloon, true ) ;
			AssetManager.GeneralImages.SetTexture(m_ArenaRewardTexture, "Arena_Box_2");
		} else {
			UIUtil.SetActive( m_ArenaRewardBalloon, false ) ;
		}

		if (!isEnabled) {
			// Halves each colour channel to dim the locked banner. When the championship is
			// enabled the colour is left as it is.
			m_ChampionshipTex.color = new Color(0.5f, 0.5f, 0.5f);
		}

		m_isOpenIsland = UIUtil.GetData(data, "isOpenIsland", false); //アリーナ説明後,孤島の解放演出後の場合はセットしてもらっている
		// The same condition makes Hide return early, so the close button is disabled and the
		// popup cannot be dismissed in this state.
		if( m_isTutorial && !m_isOpenIsland ) {
			UIUtil.SetDisableButtonWithLabel( m_CloseButton, m_isTutorial, false, 0.6f, false ) ;
			ShowHand();
		}
		
		EventListItem vsBossEvent = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT) ;
		// The arena button is enabled only while the user data holds a PVP_BATTLE_ARENA_EVENT
		// entry.
		bool isEnableBattleArena = ( vsBossEvent != null ) ;
		UIUtil.SetDisableButtonWithLabel( m_BattleArenaButtonObj, !isEnableBattleArena, true, 0.6f, false ) ;

		if (ChampionshipDataManager.Instance.CommonInfo.IsChampionshipCollabo) {
			SetTextureForCollabo();
			SetTrainingTextureForCollabo();
		} else {
			SetTexture( m_ChampionshipTex, ChampionshipBannerName );
			SetTexture( m_BattleArenaTex, "bnr_training" );	// トレーニングに画像変更.
		}
	}
	
	// コラボ用のバナーの設定.
	private void SetTextureForCollabo() {
		var collaboInfo = ChampionshipDataManager.Instance.GetData<ChampionshipCollaboInfo>(EventData.EVENT_TYPE.COLLABO, null);
		// Falls back to the league banner when no collaboration info exists or its banner name is
		// empty.
		if (collaboInfo != null && !string.IsNullOrEmpty(collaboInfo.GetSelectBannerName)) {
			SetTexture( m_ChampionshipTex, collaboInfo.GetSelectBannerName );
		} else {	// コラボイベント中でないなら通常の画像設定.
			SetTexture( m_ChampionshipTex, ChampionshipBannerName );
		}
	}
	
	// コラボ用のトレーニング画像の設定.
	private void SetTrainingTextureForCollabo() {
		var eventListItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT);
		bool isError = false;
		if (eventListItem == null) {
			isError = true;
		}
		// Short-circuiting on isError keeps eventListItem from being dereferenced when it is null.
		if(isError || eventListItem.setting == null || eventListItem.setting.Count == 0 || !eventListItem.setting.ContainsKey("trainingSelectBnrPath")) {
			isError = true;
		}
		string texName = !isError && eventListItem.setting.ContainsKey("trainingSelectBnrPath") ? eventListItem.setting["trainingSelectBnrPath"] : string.Empty;
		// For example, a key that is present but holds an empty string still counts as an error,
		// so the default image is used.
		if (string.IsNullOrEmpty(texName)) {
			isError = true;
		}
		if (isError) {
			// 異常時はデフォ画像を設定.
			SetTexture(m_BattleArenaTex, "bnr_training");
			return;
		}
		
		SetTexture(m_BattleArenaTex, texName);
	}

	private void ShowHand() {
		//初回の場合は、^マークを出す
		var manager = UIManager.ShowOverlay( "TutorialOverlay" ).GetComponent<TutorialOverlayManager>();
		//閉じるの位置
		var buttonOffset = new Vector3( 128.0f, -210.0f, 0.0f );
		// The offset places the cursor over the close button.
		manager.ShowCursor( buttonOffset, 2 );
	}

	//災厄の孤島のようなバルーンを制御
	private void SetBalloon(bool _canChamp) {
		if (!ChampionshipDataManager.Instance.CommonInfo.IsEnableChampionship) {
			UIUtil.SetActive(m_HindBalloon, false);
			return;
		}
		var info = masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo;
		var isValid = info != null ? info.IsValid : false;

		UIUtil.SetActive(m_BalloonTextClass, !_canChamp);
		UIUtil.SetActive(m_BalloonTextValid, isValid && _canChamp);
		// && binds tighter than ||, so the balloon is shown exactly when one of the two text
		// objects above is active.
		UIUtil.SetActive(m_HindBalloon, !_canChamp || isValid && _canChamp);
	}

	public void SetTexture( UITexture uiTexture, string fileName )
	{
		// Skips unassigned textures so a missing inspector reference does not stop Initialize.
		if ( uiTexture == null ) {
			return;
		}
		
		AssetManager.GeneralImages.SetTexture( uiTexture, fileName ) ;
	}
	
	//! 対戦アリーナへ移動
	public void GoToBattleArena() {
		if (m_isTutorial) {
			// Closes the overlay that ShowHand opened before the screen changes.
			UIManager.CloseOverlay("TutorialOverlay");
		}

		UIManager.ChangeScreen( "ScreenArena", null, null, false);
	}

	//! チャンピオンシップへ移動
	public void GoToChampionship() {
		UIManager.ChangeScreen("ScreenChampionship", null, null, false);
	}

	public override void Hide() {
		// Keeps the popup open during the pending tutorial, matching the disabled close button.
		if(m_isTutorial && !m_isOpenIsland) {
			return;
		}

		base.Hide();
	}
}
