//-----------------------------------------------------------------
//          クラス      [       PopupOptionsGuild.cs	       ]
//-----------------------------------------------------------------
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// [ポップアップ共通] クラス
/// </summary>
public class PopupOptionsGuild : UIWindow
{
	// 処理系
	private const  int	VALUES_NUM	    = 2;	// 個数
	/// <summary>
	/// The slot for each key comes from GetIdxByDataId, not from its position here, so the switch
	/// there must give each key a distinct slot below VALUES_NUM that matches the order of the
	/// serialized label, check and sprite arrays.
	/// </summary>
	private static readonly ClientDataMgr.DATA_ID[] m_optionKeys = new ClientDataMgr.DATA_ID[] 
	{
		ClientDataMgr.DATA_ID.OTHER_GUILD_INVITE
		, ClientDataMgr.DATA_ID.PUSH_BROTHER_MULTI_CALL
	};
	/// <summary>
	/// Working 0/1 values that the toggle buttons edit; they reach ClientDataMgr only when the
	/// decide button is pressed.
	/// </summary>
	private int[] m_optionValues = new int[ VALUES_NUM ];
	/// <summary>
	/// Snapshot of the values read in Initialize, written back to ClientDataMgr if the save request
	/// fails.
	/// </summary>
	private int[] m_backupValues = new int[ VALUES_NUM ];


	private const string ON_SpriteName  = "Button_Square_Alt";
	private const string OFF_SpriteName = "Button_Square_Normal";
	
	// ヒエラルキーバインド
	[SerializeField] private GameObject	m_brotherCallSettingObj;
	
	/// <summary>
	/// These three arrays are indexed by the same slot as m_optionValues, so each must be assigned
	/// with at least VALUES_NUM entries in the inspector.
	/// </summary>
	[SerializeField] private UILabel[]		m_onoffLabels;
	[SerializeField] private GameObject[]	m_onChecks;
	[SerializeField] private UISprite[]		m_backSprites;
	
	// 表示文字列
	private string			m_labelOn;
	private string			m_labelOff;

	/// <summary>
	/// True from the moment But_Decide sends the request until SaveSuccess or SaveFail runs; while
	/// set, Hide and further decide presses are ignored.
	/// </summary>
	private bool			isLock;
	
    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
    {
		base.Initialize( data, cb );
		
		this.m_labelOn = UIManager.LocalizeKey("POPUP_OPTION_PUSH_ON", "ON") ;
		this.m_labelOff = UIManager.LocalizeKey("POPUP_OPTION_PUSH_OFF", "OFF") ;
		
		foreach ( ClientDataMgr.DATA_ID dataid in m_optionKeys )
		{
			// Each key loads its stored value into both the working and the backup slot, then
			// refreshes that row, so the display starts in step with ClientDataMgr.
			var idx 				= this.GetIdxByDataId(dataid);
			
			this.m_optionValues[ idx ] 	= ClientDataMgr.GetClientData( dataid );
			this.m_backupValues[ idx ]  = this.m_optionValues[ idx ];

			this.UpdateDisp( dataid );
		}
		
		// 無効になる処理がないのでこんなこと	
		if ( this.m_brotherCallSettingObj != null )
		{
			// The row for the second option is shown only when the guild control PUSH_MULTI_CALL
			// is enabled in master data; the null check lets layouts without that object skip this
			// step.
			this.m_brotherCallSettingObj.SetActive(
				masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.PUSH_MULTI_CALL)
				);
		}
    }
	
    private void UpdateDisp(ClientDataMgr.DATA_ID dataid) {
		
		int	 idx = this.GetIdxByDataId(dataid);
		// Any nonzero stored value counts as on, so a stored 2 shows the ON label, the check mark
		// and the ON sprite.
		bool  isOn = (this.m_optionValues[idx] == 0)? false : true;
		
		this.m_onoffLabels[idx].text = (isOn == true)? m_labelOn : m_labelOff;
		this.m_onChecks[idx].SetActive( isOn );
		this.m_backSprites[idx].spriteName = (isOn == true)? ON_SpriteName : OFF_SpriteName;
	}
	
	public override void Hide() {
		if ( this.isLock == true )
		{
			return;
		}
		
		base.Hide();
	}
	
	/**************************************************************/
	/* 各種セットとゲット
	/**************************************************************/
	//! クライアントキー設定
	private void SetClientFlagsByArray( int[] arints ) {
		
		if (arints == null)
		{
			return;
		}
		
		// Arrays that are empty or longer than VALUES_NUM are logged and ignored before any flag
		// is written.
		var maxKeyNum = arints.Length;
		if (
			maxKeyNum <= 0
			|| maxKeyNum > VALUES_NUM
	    )
		{
			UnityEngine.Debug.LogError("SetClientFlagsByArray illegular length="+maxKeyNum);
			return;
		}
		
		foreach ( 
			ClientDataMgr.DATA_ID dataid 
				in
				m_optionKeys 
			)
		{
			var idx 				= this.GetIdxByDataId(dataid);
			// The server request in But_Decide follows this call, so ClientDataMgr already holds
			// the new flags when it is sent.
			ClientDataMgr.SetClientFlag( dataid, (arints[idx] == 0)? false : true );
		}
	}
	
	//! テグルスイッチ
	private void ChangeToggle( ClientDataMgr.DATA_ID dataId ) {
		var idx 					= this.GetIdxByDataId(dataId);
		// Any nonzero value becomes 0 and 0 becomes 1, so a stored 2 turns off on the first tap.
		this.m_optionValues[ idx ]	= (this.m_optionValues[ idx ] != 0)? 0 : 1;
		
		this.UpdateDisp( dataId );
	}


	/**************************************************************
	/* コールバック系
	/**************************************************************/
	/**
	 * 決定ボタン
	 */
	public void But_Decide() {
		
		if (this.isLock == true)
		{
			return;
		}
		// Locking before the request means a second tap while it is pending sends nothing; only
		// the success or fail callback clears it.
		this.isLock = true;
		
		this.SetClientFlagsByArray( this.m_optionValues );
		// The success and fail handlers are passed by method name as strings, so renaming
		// SaveSuccess or SaveFail requires changing these arguments too.
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_SET_OPTION, this, "SaveSuccess", "SaveFail", null, false);
	}
	
	/**
	 * オープン・クローズ切替 ボタン
	 */
	public void But_OTHERGUILDINVITE() {
		this.ChangeToggle( ClientDataMgr.DATA_ID.OTHER_GUILD_INVITE );
	}
	public void But_BROTHERCALL() {
		this.ChangeToggle( ClientDataMgr.DATA_ID.PUSH_BROTHER_MULTI_CALL );
	}
	
	
	/**
	 * セーブ成功時の処理
	 */
	private void SaveSuccess()
	{
		// The lock is cleared first because Hide returns early while it is set.
		this.isLock = false;
		this.Hide();
	}
	
	/**
	 * セーブ失敗時の処理
	 */
	private void SaveFail()
	{
		this.isLock = false;
		// Only the ClientDataMgr flags go back to the backup; m_optionValues and the display keep
		// the edited state, and the window stays open.
		this.SetClientFlagsByArray( this.m_backupValues );
	}
	
	
	/**
	 * DataId から配列の Idx を得る
	 * 
	 * @return Idx
	 */
	private	int GetIdxByDataId (
			ClientDataMgr.DATA_ID	dataid
		)
	{
		// An unknown id logs an error and falls back to slot 0.
		int retIdx = 0;
		
		switch (dataid)
		{

		case ClientDataMgr.DATA_ID.OTHER_GUILD_INVITE:				retIdx = 0; break;
		case ClientDataMgr.DATA_ID.PUSH_BROTHER_MULTI_CALL:		  	retIdx = 1; break;

		default:
			UnityEngine.Debug.LogError("GetIdxByDataId illegular dataid="+ ((int) dataid));
			break;
		}
		
		return retIdx;
	}
	
	/*********************************************
	 * ログ出力系
	 *********************************************/
	[Conditional("DEBUG_PUSH_DIALOG")]
	private void _DebugLogPUSH(object message)
	{
		// Because of the Conditional attribute, calls to this method exist only in builds that
		// define DEBUG_PUSH_DIALOG.
		UnityEngine.Debug.Log("<color=yellow>"+ message +"</color>");
	}
}
