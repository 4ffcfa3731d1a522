/*
 * Shows who called the user to join and which stage they are in, with Join and drop-hint buttons.
 * Initialize needs a host user code in the data and logs and closes without one. It disables the
 * listed buttons for a period read from master data. It uses the manager's cached caller data when
 * that data belongs to the host, and otherwise requests it, retrying once on failure.
 * CB_RequestHostOK fills the user panel and picks the ordeal, normal or no-stage view from the
 * caller's room data and the stage master entry. Hide clears the manager's caller data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBrotherCalled : UIWindow 
{
	public const string INITKEY_USERCODE = "HostUserCode";

	[SerializeField] [Header("ControlActive")] private GameObject m_userInfoRoot = null;
	[SerializeField] private GameObject m_noStage = null;
	[SerializeField] private GameObject m_stageRoot = null;							//なしor通常orレイドを管理
	[SerializeField] private GameObject m_normalStageRoot = null;					//通常表示の親
	[SerializeField] private GameObject m_ordealStageRoot = null;					//レイド表示の親
	/// <summary>
	/// SetDifficulty needs at least three entries here, and activates one of them by its mapping of
	/// the difficulty.
	/// </summary>
	[SerializeField] private GameObject[] m_difficultyBGs = null;					// 0:easy,1:normal,2:hard
	[SerializeField] private UILabel m_difficultyLabel = null;
	/// <summary>
	/// Disabled while the start-up timer runs; null entries are skipped.
	/// </summary>
	[SerializeField] private GameObject[] m_timerDisableBtns = null;				//ポップアップのボタンコントロール

	//userinfoエリア
	[SerializeField] [Header("SetUserIcon")] private UITexture m_MonsterIcon = null;		// モンスター画像
	[SerializeField] private UISprite m_MonsterBorder = null;						// モンスターのボーダー
	[SerializeField] private UISprite m_MonsterAwake = null;						// モンスターの覚醒表示
	[SerializeField] private UISprite m_ArenaIcon = null;							// アリーナアイコン
	[SerializeField] private UISprite m_userNameFrame = null;						// ユーザー名のフレーム
	[SerializeField] private UISprite m_titleSprite = null;							// OldTitle用
	//組み合わせタイトル
	[SerializeField] private UITexture m_titleSubTexture = null;					// 称号2段目
	[SerializeField] private UILabel m_titleLabel = null;							// 1段目 & TitleのOldTitleの時


	[SerializeField] [Header("SetUserText")] private UILabel m_NameValue = null;			// ユーザー名
	[SerializeField] private UILabel m_RankValue = null;							// ランク値

	
	//レイド
	[SerializeField] [Header("SetOrdealQuest")] private UILabel m_ordQuestNameLabel = null;			// クエスト名
	[SerializeField] private UISprite m_ordMonsterAttributeSprite = null;			// 属性
	[SerializeField] private UITexture m_ordMonsterIcon = null;						// モンスター画像
	[SerializeField] private UISprite m_ordMonsterBorder = null;					// ボーダー

	//通常
	[SerializeField] [Header("SetNormalQuest")] private UILabel m_norQuestAreaNameLabel = null;		// クエスト名
	[SerializeField] private UILabel m_norQuestNameLabel = null;					// クエスト名
	[SerializeField] private UISprite m_norQuestAttributeSprite = null;				// 属性



	#region const member
	
	private BrotherManager BM{ get{ return Singleton<BrotherManager>.Instance; } }
	
	#endregion

	// Member
	private bool isWaitAPI = false;
	/// <summary>
	/// Set while the drop-hint modal is open, so neither button acts until that modal returns.
	/// </summary>
	private bool isLock = false;

	private string m_hostUserCode = string.Empty;									// 外部から設定されるはず

	///////////////////////////////////////////////////////////////////////
	private WorldStageMasterData m_worldStageData;									//通信結果

	/// <summary>
	/// Stays -1 until caller data supplies a stage.
	/// </summary>
	private int m_stageId = -1;														// 指定時は探さない
	/// <summary>
	/// Retries left after a failed caller request; the starting value allows one retry.
	/// </summary>
	private int m_retryAPIcnt = 1;

	/// <summary>
	/// Button-lock time in seconds, cached once for every instance; -1 means it has not been loaded
	/// yet.
	/// </summary>
	private static float s_disableButtonTimerSec = -1f;


	/////////////////////////////////////////////////////////////////////////

	// Ctor

	public PopupBrotherCalled()
	{
		
	}

	// Unityコールバック
	
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		// ポップアップをセットアップ
		base.Initialize(data, cb);

		// Default result; only BtnAcceptJoin replaces it.
		AddToReturnData("Response", "cancel");


		if( data != null )
		{
			//直接指定も受け付けるが
			if( data.ContainsKey( INITKEY_USERCODE ) )
			{
				m_hostUserCode = (string)data[INITKEY_USERCODE];
			}
		}

		if( string.IsNullOrEmpty( m_hostUserCode ) )
		{
			Debug.LogError( "HostUserCode is nullempty" );
			// isWaitAPI is still false at this point, so Hide proceeds and clears the manager's
			// caller data.
			Hide ();
			return;
		}

		//表示ルートニューを非表示で起動
		if( m_userInfoRoot != null )
		{
			// These sections stay hidden until CB_RequestHostOK fills them, so a failed request
			// leaves them hidden.
			m_userInfoRoot.SetActive( false );
		}
		if( m_normalStageRoot != null )
		{
			m_normalStageRoot.SetActive( false );
		}
		if( m_ordealStageRoot != null )
		{
			m_ordealStageRoot.SetActive( false );
		}

		//SetTimerDisableButtonsを解除
		float waitTimer = BROTHER_CALLED_POPUP_DISBUTTON_SEC();
		// The buttons are disabled now and re-enabled by the coroutine after the timer,
		// independently of the API request.
		StartCoroutine( WaitDisableEnd( waitTimer ) );
		SetTimerDisableButtons( true );



		//キャッシュデータがなければ取ってくる(ワールドマップ、フレンド画面から直接飛んでくる。通常はキャッシュ済み)
		BrotherCallerData bcd = BM.GetBrotherCallerData();

		// Cached data for a different host counts as missing.
		if( bcd == null || !m_hostUserCode.Equals( bcd.UserCode ) ) //APIには時間がないからなければ取ってくる
		{
			//UI通信中
			DoAPIGetCaller();
		}
		else
		{
			// Calling the success handler directly lets the cached path share the same display
			// code as the API path.
			CB_RequestHostOK(); //API呼出待機をスキップ
		}

	}


	/// <summary>
	/// API通信
	/// </summary>
	private void DoAPIGetCaller()
	{
		// Shown before each request, including the retry, and closed in both callbacks.
		UIManager.ShowOverlay("Spinner", null, null);

		//キャッシュデータがなればAPI要求
		isWaitAPI = true;

		// The host code reaches the request through the manager rather than as a request
		// parameter.
		BM.requestUserCode = m_hostUserCode;
		APIAgent.Instance.Access( APIAccessId.ID.BROTHER_GET_MULTI_CALLER, this, "CB_RequestHostOK", "CB_RequestHostFAIL");

	}


	private IEnumerator WaitDisableEnd(float waitTime)
	{
		yield return new WaitForSeconds( waitTime );
		
		SetTimerDisableButtons( false );
	}

	private void SetTimerDisableButtons(bool isDisable)
	{
		if( m_timerDisableBtns == null )
		{
			return;
		}

		for( int i = 0, iMax = m_timerDisableBtns.Length; i < iMax; ++i )
		{
			//ボタンを直接指定する場合があるから
			if(m_timerDisableBtns[i] == null )
			{
				continue;
			}
			
			UIUtil.SetDisableButton( m_timerDisableBtns[i], isDisable );
		}
	}

	private float BROTHER_CALLED_POPUP_DISBUTTON_SEC()
	{
		// After the first read the cached value is returned, so later master data changes are not
		// picked up.
		if ( s_disableButtonTimerSec >= 0.0f )
		{
			return s_disableButtonTimerSec;
		}
		
		ConstantNumberTable.ConstantNumberData constantNumberData =
			MasterDataAssets.GetConstantNumber( "BROTHER_CALLED_POPUP_DISBUTTON_MSEC" );
		
		if ( constantNumberData == null )
		{
			// Without a master entry the lock time is 2 seconds.
			s_disableButtonTimerSec = 2;
			return s_disableButtonTimerSec;
		}
		
		int valueMSec = constantNumberData.Value;
		// The master value is in milliseconds; for example, 1500 gives 1.5 seconds.
		s_disableButtonTimerSec = valueMSec / 1000f;
		
		return s_disableButtonTimerSec;
	}
	/// <summary>
	/// ドロップ表示へ移動
	/// </summary>
	public void BtnShowAdventHint()
	{
		if( isWaitAPI || isLock )
		{
			return;
		}
		// Set before opening the modal and cleared only in that modal's result callback.
		isLock = true;

		Dictionary<string,object> data = new Dictionary<string,object>();
		// This is still -1 if caller data was never loaded.
		data.Add( "stageId", m_stageId );

		UIManager.ShowModal("PopupAdventBossCapture", data
		                    , (Dictionary<string,object> result) =>
		                    {
			isLock = false;
		}, false);
	}


	/// <summary>
	/// 合流先へ飛んで戻る
	/// </summary>
	public void BtnAcceptJoin()
	{
		if( isWaitAPI || isLock )
		{
			return;
		}

		// Overwrites the default "cancel"; Hide then closes the popup and clears the caller data.
		AddToReturnData("Response", "success");
		Hide();
	}

	/// <summary>
	/// 遷移後消される為対応
	/// </summary>
	override public void Hide()
	{
		// Refusing while a request is pending keeps the caller data and the named callbacks in
		// place.
		if( isWaitAPI )
		{
			return;
		}

		// Cleared on every close, so the next opening for the same host requests the data again.
		BM.ClearBrotherCallerData();

		base.Hide ();	
	}



	#region 個別IO関数
	
	// BrotherCallerDataがあるなら合流リクエストが押された。BrotherManagerに残ってて
	public void CB_RequestHostOK()
	{
		UIManager.CloseOverlay("Spinner");
		// Cleared early so a later Hide is not blocked.
		isWaitAPI = false;

		//キャッシュデータ消された可能性があるから入れ直して、
		BrotherCallerData callerData = BM.GetBrotherCallerData();



		//STAGE存在かフレンドかを確認
		bool isStageEmpty = true;
		// Without caller data the stage counts as empty and the user panel stays hidden.
		if( callerData != null )
		{
			isStageEmpty = callerData.IsRoomDataEmpty;
			m_stageId = callerData.StageId;

			//--------------
			// ユーザー情報表示
			if( m_userInfoRoot != null )
			{

				monsterMasterData mMaster = masterDataManager.Instance.getMonsterMasterData( callerData.LeadMonsterId );
				
				MonsterManager.SetMonsterIconTexture( mMaster.MonsterId, m_MonsterIcon, 0 );
				// The border uses the monster's attribute only when the lead monster is awake;
				// otherwise 0 is passed.
				MonsterManager.SetMonsterBorderTexture( callerData.IsLeadMonsterAwake ? mMaster.Attribute : 0, m_MonsterBorder, m_MonsterAwake, false );
				
				//--------------
				// ユーザー情報の表示
				PvPUserClassInfo.SetupClassIcon( m_ArenaIcon, callerData.ArenaClassId );
				
				m_NameValue.text = callerData.Nickname;		// ユーザー名
				m_RankValue.text = callerData.Level.ToString();				// ランク値

				m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite( callerData.FrameId );
				
				UserTitle.SetupTitle( m_titleLabel, m_titleSprite, m_titleSubTexture, callerData.TitleId, false, null, null );


				//ルートの表示
				m_userInfoRoot.SetActive( true );
			}

		}




		//通常の指定
		if( !isStageEmpty )
		{
			// ステージマスターデータ取得
			m_worldStageData = masterDataManager.Instance.getWorldStageMasterData(m_stageId);
			
			//レイド判定
			if( m_worldStageData == null )
			{
				
				// A stage ID with no master entry falls back to the no-stage view.
				Debug.LogError( "BCalled worldstagedata is null stageId:" + m_stageId );
				
				isStageEmpty = true;
				
			}
			else if( m_worldStageData.Type == 2 )
			{
				
				//--------------
				// ステージ名の方は先に入れておく
				if( m_ordealStageRoot != null )
				{
					
					// 難易度
					SetDifficulty( m_worldStageData.difficulty );
					
					
					// ステージ名
					if( m_ordQuestNameLabel != null )
					{
						m_ordQuestNameLabel.text = m_worldStageData.Name;
					}
					
					
					// モンスターボーダー
					if( m_ordMonsterBorder != null )
					{
						// The ordeal border is always drawn with attribute 0.
						MonsterManager.SetMonsterBorderTexture(0, m_ordMonsterBorder);
					}
					
					
					// モンスター画像
					if( m_ordMonsterIcon != null )
					{
						MonsterManager.SetMonsterIconTexture( m_worldStageData.bossMonsterID, m_ordMonsterIcon );
					}
					
					
					// ステージ情報（画像以外）描画ON ※上の処理を先に行うこと
					if( m_ordMonsterAttributeSprite != null )
					{
						// The attribute comes from the boss monster's master data and is left
						// unset if that data is missing.
						monsterMasterData mmData = masterDataManager.Instance.getMonsterMasterData( m_worldStageData.bossMonsterID );
						if( mmData != null )
						{
							MonsterManager.SetAttributeSprite( mmData.Attribute, m_ordMonsterAttributeSprite );
						}
					}
					
					
					// Shown only after its labels and icons are set. Any stage type other than 2
					// goes to the normal section instead.
					m_ordealStageRoot.SetActive( true );
				}
				
			}
			else
			{
				
				//--------------
				// ステージ名の方は先に入れておく
				if( m_normalStageRoot != null )
				{
					
					// クエスト名(エリア)
					if( m_norQuestAreaNameLabel != null )
					{
						WorldAreaTable.WorldAreaData    WADdata = MasterDataAssets.GetWorldArea(m_worldStageData.WorldAreaID);
						if( WADdata != null )
						{
							m_norQuestAreaNameLabel.text = WADdata.Name;
						}
					}
					
					
					// クエスト名
					if( m_norQuestNameLabel != null )
					{
						m_norQuestNameLabel.text = m_worldStageData.Name;
					}
					
					
					// 属性
					if( m_norQuestAttributeSprite != null )
					{
						// The normal view takes its attribute from DataAgent by stage ID rather
						// than from a monster.
						int attribute = DataAgent.Instance.GetAttr( m_stageId );
						MonsterManager.SetAttributeSprite( attribute, m_norQuestAttributeSprite );
					}
					
					m_normalStageRoot.SetActive( true );
				}
				
			}

		}

		//上記判定後
		if( isStageEmpty )
		{
			//STAGE表示からは削る
			if( m_ordealStageRoot != null )
			{
				// Reached for empty room data, missing caller data or a missing stage master
				// entry; both stage sections are hidden and the no-stage marker is shown.
				m_ordealStageRoot.SetActive( false );
			}
			if( m_normalStageRoot != null )
			{
				m_normalStageRoot.SetActive( false );
			}
			if( m_noStage != null )
			{
				m_noStage.SetActive( true );//なし表示を出す
			}
		}
	}


	public void CB_RequestHostFAIL()
	{
		UIManager.CloseOverlay("Spinner");
		isWaitAPI = false;

		// With the starting count of 1, the first failure retries once and a second failure closes
		// the popup.
		if( m_retryAPIcnt <= 0 )
		{
			// isWaitAPI was cleared above, so Hide is not blocked.
			Hide ();
			return;
		}

		m_retryAPIcnt--;

		DoAPIGetCaller();
	}



	/// <summary>
	/// 難易度表示を更新
	/// </summary>
	/// <param name="difficulty">難易度</param>
	private void SetDifficulty( int difficulty )
	{
		string diffString = string.Empty;

		// Only the first three background entries are used.
		int bgLength = 3; //0～2


		if( m_difficultyBGs.Length < bgLength )
		{
			Debug.LogError( "m_difficultyBGs.Length error:" + m_difficultyBGs.Length );
			return;
		}


		int bgIndex;
		// A difficulty of 1 maps to index 0 and 3 maps to index 2; 2 or any other value maps to
		// index 1 with the middle label.
		switch ( difficulty )
		{
		case 1:
			diffString = UIManager.LocalizeKey( "LOBI_META_DIFF_01" );
			bgIndex = 0;
			break;
			
		case 3:
			diffString = UIManager.LocalizeKey( "LOBI_META_DIFF_03" );
			bgIndex = 2;
			break;
			
		case 2:
		default:
			diffString = UIManager.LocalizeKey( "LOBI_META_DIFF_02" );
			bgIndex = 1;
			break;
		}
		// The localized text is shown upper-cased.
		diffString = diffString.ToUpper();

		for ( int i = 0; i < bgLength; ++i )
		{
			if( m_difficultyBGs[i] == null ) continue;

			// Exactly one of the three backgrounds is left active.
			m_difficultyBGs[i].SetActive( i == bgIndex );
		}

		if( m_difficultyLabel != null )
		{
			m_difficultyLabel.text = diffString;
		}

	}

	#endregion
}
