/*
 * Fills in the player's arena header (leader icon, name, frame, title, win count, rank), then
 * requests the battle history from the server. A spinner is shown until the request finishes. On
 * success, Wait either shows an empty-history notice or waits for the window's opening animation
 * before adding the scrolling list. On failure the window closes. Hide also closes the spinner, so
 * closing early does not leave it on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalArenaHistory : UIWindow
{
	[SerializeField]
	GameObject monsterIcon;
	[SerializeField]
	GameObject monsterBorder;
	[SerializeField]
	GameObject monsterAwaken;
	[SerializeField]
	UISprite monsterAttribute;
	[SerializeField]
	UISprite monsterSubAttribute;
	[SerializeField]
	UILabel userName;
	[SerializeField]
	UISprite userNameFrame;
	[SerializeField]
	private UISprite m_userMainTitleTexture;
	[SerializeField]
	private UITexture m_userEventTitleTexture = null;
	[SerializeField]
	private UITexture m_userSubTitleTexture = null;
	[SerializeField]
	private UITexture m_userFreeTitleTexture = null;
	[SerializeField]
	private UILabel m_userTitleLabel;
	[SerializeField]
	UILabel userWinning;
	[SerializeField]
	UISprite userRankInsignia;
	[SerializeField]
	UILabel DisplayPeriod;
	[SerializeField]
	GameObject nonHistroyObject;
	[SerializeField]
	GameObject goListViewObject;

	public int m_nPvpType{ get; private set;}
	public bool m_isLock{ get; set;}

	// 初期化
	public override void Initialize( Dictionary<string,object> _param , System.Action<Dictionary<string,object>> _cb )
	{
		base.Initialize(_param , _cb);
		PvPUserData pud = PvPSystem.Instance.PvPPlayerData;
		// グループ情報設置
		MonsterManager.SetupLeaderIcon( monsterIcon ,monsterBorder, monsterAwaken , null ,null, null );
		// 名 前
		userName.text = masterDataManager.Instance.userDataInfo.Name;
		// 名前フレーム
		userNameFrame.spriteName = UserFrame.GetNameFrameSprite( masterDataManager.Instance.userDataInfo.FrameId );
		// タイトル
		UserTitle.SetupTitle( m_userTitleLabel, m_userMainTitleTexture, m_userSubTitleTexture ,masterDataManager.Instance.userDataInfo.TitleId , false , m_userEventTitleTexture , m_userFreeTitleTexture );
		// 勝 利
		userWinning.text 		=  string.Format( UIManager.LocalizeKey( "PVP_WIN_COUNT" ), pud.BattleInfo.TotalWinCnt.ToString( "n0" ) ); ;
		// ランク
		pud.ClassInfo.SetupOwnClassIcon( userRankInsignia );

		nonHistroyObject.SetActive( false );
		UIUtil.SetText( DisplayPeriod , PvPSystem.Instance.HistoryPeriod );
		UIManager.ShowOverlay( "Spinner" );

		// "Type" must hold a boxed int, since any other boxed type throws on this unbox; when it
		// is absent, type 1 is used.
		if( _param != null && _param.ContainsKey( "Type" ) )
		{
			m_nPvpType = (int)_param[ "Type" ];
		}
		else
		{
			m_nPvpType = 1;
		}
		// 選択音再生
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK,false,false,3);

		APIAccessParameter param = new APIAccessParameter();
		param.m_nPvpType = m_nPvpType;
		// Wait and cb_ListFAIL are passed to the API agent by their names as strings.
		APIAgent.Instance.Access( APIAccessId.ID.ARENA_USER_BATTLE_HISTORY , this , "Wait" , "cb_ListFAIL" , param , false );
	}
	// 待機
	void Wait()
	{
		// The history list is read from PvPSystem, where the request has filled it before this
		// runs.
		if (PvPSystem.Instance.PvPHistoryList.Count > 0) {
			StartCoroutine (WaitForAnimation ());
		} else {
			UIManager.CloseOverlay ("Spinner");
			nonHistroyObject.SetActive (true);
		}
	}

	/// <summary>
	/// Waits two frames so the window's state is set up, then waits for its animation to stop
	/// before building the list.
	/// </summary>
	IEnumerator WaitForAnimation()
	{	
		// １フレーム待つ
		yield return new WaitForEndOfFrame ();
		// さらに１フレーム待って情報の初期化をまってもらう
		yield return new WaitForEndOfFrame ();
		while (IsAnimationPlaying ()) {	// アニメーション中は何もしない
			yield return new WaitForEndOfFrame ();
		}
		cb_ListOK ();
	}
	// リスト取得成功
	void cb_ListOK()
	{
		GameObject drum = NGUITools.AddChild (gameObject, goListViewObject);
		DrumRollViewArenaHistory win = drum.GetComponent<DrumRollViewArenaHistory> ();
		win.baseUIWindow = this;
		// The list's panel is placed by depth relative to this window, with an offset of 1.
		SetPanelDepthByParent( win.Panel , 1 );

		UIManager.CloseOverlay( "Spinner" );
	}
	// リスト取得失敗
	void cb_ListFAIL()
	{
		UIManager.CloseOverlay( "Spinner" );
		Hide();
	}
	/** ウインドウを閉じる **/
	public override void Hide( )
	{
		UIManager.CloseOverlay( "Spinner" );
		base.Hide( );
	}
}
