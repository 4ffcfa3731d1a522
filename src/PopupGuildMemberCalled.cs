/*
 * Shows the popup a player sees when another player calls them to a stage or an event. It fills in
 * the caller's profile and then either the stage section or the event section. The caller data
 * comes from GuildManager: Initialize reuses it if it belongs to the same host user code,
 * otherwise it sends an API request. CB_RequestHostOK reads that data and fills the views.
 * CB_RequestHostFAIL retries once and then closes. While a request is pending, isWaitAPI makes the
 * buttons and Hide do nothing. Hide clears the caller data held in GuildManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildMemberCalled : UIWindow
{
	/// <summary>
	/// Key in the init dictionary that holds the host user code; if it is missing or empty, the
	/// popup closes at once.
	/// </summary>
	public const string INITKEY_USERCODE = "HostUserCode";

	[SerializeField][Header("ControlActive")]		GameObject m_userInfoRoot = null;
	[SerializeField]	GameObject m_noStage = null;
	[SerializeField]	GameObject m_stageRoot = null;
	[SerializeField]	GameObject m_eventRoot = null;
	[SerializeField]	GameObject m_normalStageRoot = null;
	[SerializeField]	GameObject m_ordealStageRoot = null;
	[SerializeField]	UILabel	m_windowTitle = null;
	[SerializeField]	GameObject[] m_difficultyBGs = null;
	[SerializeField]	UILabel	m_difficultyLabel = null;
	[SerializeField]	GameObject[] m_timerDisableBtns = null;

	[SerializeField][Header("EventObjects")]	UITexture m_eventImage = null;					// EVENT

	[SerializeField][Header("SetUserIcon")]		UITexture m_MonsterIcon = null;
	[SerializeField]							UISprite m_MonsterBorder = null;
	[SerializeField]							UISprite m_MonsterAwake = null;
	[SerializeField]							UISprite m_ArenaIcon = null;
    [SerializeField]							UISprite m_userNameFrame = null;
	[SerializeField]							UISprite m_titleSprite = null;
	[SerializeField]							UITexture m_titleEventTexture = null;
	[SerializeField]							UITexture m_titleSubTexture = null;
	[SerializeField]							UITexture m_titleFreeTexture = null;
	[SerializeField]							UILabel			m_titleLabel = null;
	[SerializeField][Header("SetUserText")]		UILabel m_NameValue = null;
	[SerializeField]							UILabel m_RankValue = null;

	// ORDEAL
	[SerializeField][Header("SetOrdealQuest")]	UILabel m_ordQuestNameLabel = null;
	[SerializeField]							UISprite m_ordMonsterAttributeSprite = null;
	[SerializeField]							UITexture m_ordMonsterIcon = null;
	[SerializeField]							UISprite m_ordMonsterBorder = null;

	// NORMAL
	[SerializeField][Header("SetNormalQuest")]	UILabel m_norQuestAreaNameLabel = null;
	[SerializeField]							UILabel m_norQuestNameLabel = null;
	[SerializeField]							UISprite m_norQuestAttributeSprite = null;

	/// <summary>
	/// GuildManager singleton; it holds the caller data that both the API result and this popup
	/// read.
	/// </summary>
	private GuildManager GM { get { return Singleton<GuildManager>.Instance; } }

	private string m_hostUserCode = string.Empty;


	/// <summary>
	/// True from sending the caller request until either callback runs; it blocks the buttons and
	/// Hide in the meantime.
	/// </summary>
	private bool isWaitAPI = false;
	/// <summary>
	/// Set while the hint modal is open, so button presses cannot open a second modal or accept
	/// meanwhile.
	/// </summary>
	private bool isLock = false;

	/// <summary>
	/// Stage id copied from the caller data in CB_RequestHostOK; it stays -1 until then.
	/// </summary>
	private int m_stageId = -1;
	/// <summary>
	/// Static, so one value is shared by every instance; a negative value means the constant has
	/// not been read yet.
	/// </summary>
	private static float s_disableButtonTimerSec = -1;

	/// <summary>
	/// Number of extra attempts allowed after a failure; starting at 1, the caller request is sent
	/// at most twice.
	/// </summary>
	private int m_retryAPIcnt = 1;		// リトライ回数１回

	private WorldStageMasterData m_worldStageData = null;


	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		// Defaults the response to cancel, so every close except accept reports cancel;
		// BtnAcceptJoin overwrites it with success.
		AddToReturnData("Response", "cancel");

        if(data != null && data.ContainsKey(INITKEY_USERCODE))
        {
            this.m_hostUserCode = (string)data [INITKEY_USERCODE];
        }


        // Nothing is pending yet, so isWaitAPI is false and this Hide goes through.
        if( string.IsNullOrEmpty( m_hostUserCode ))
		{
			Debug.LogError("HostUserCode is nullempty");
			Hide();
			return;
		}

		// All sections start hidden and are shown only once caller data has been applied.
		if( m_userInfoRoot!=null )	{	m_userInfoRoot.SetActive( false );}
		if( m_normalStageRoot!=null )	{	m_normalStageRoot.SetActive( false );}
		if( m_ordealStageRoot!=null )	{	m_ordealStageRoot.SetActive( false );}

		{
			// The buttons are disabled for the configured time from opening, whether the caller
			// data is already held or still loading.
			var waitSec = BROTHER_CALLED_POPUP_DISBUTTON_SEC();
			StartCoroutine( WaitDisableEnd(waitSec) );
			SetTimerDisableButtons(true);
		}


		// Held data is reused only when it belongs to the same host; a different or missing caller
		// triggers a fresh request.
		var bcData = this.GM.GetBrotherCallerData();
		if( null==bcData || m_hostUserCode!= bcData.UserCode )
		{
			DoAPIGetCaller();
		}
		else
		{
			// Called directly, taking the same path as the API success callback.
			CB_RequestHostOK();
		}
	}

	private void	DoAPIGetCaller()
	{
		UIManager.ShowOverlay("Spinner");
		this.isWaitAPI = true;
		// The host user code is passed to the request through GuildManager.requestUserCode before
		// the access call.
		this.GM.requestUserCode = m_hostUserCode;
		// The success and failure callbacks are given by method name and are invoked on this
		// object.
		APIAgent.Instance.Access(APIAccessId.ID.BROTHER_GET_MULTI_CALLER, this, "CB_RequestHostOK", "CB_RequestHostFAIL");
	}

	private IEnumerator WaitDisableEnd( float waitTime ){

		yield return new WaitForSeconds(waitTime);

		SetTimerDisableButtons(false);
	}
	private void	SetTimerDisableButtons( bool isDisable )
	{
		if( null==m_timerDisableBtns ){	return;	}

		int	len = m_timerDisableBtns.Length;
		for( int i=0; i<len; i++ )
		{
			if( null==m_timerDisableBtns[i] ){	continue;	}

			UIUtil.SetDisableButton( m_timerDisableBtns[i], isDisable);
		}
	}

	private float			BROTHER_CALLED_POPUP_DISBUTTON_SEC()
	{
		//	１度でも取得したら以降はそのまま使い回し
		if( 0<= s_disableButtonTimerSec ){	return s_disableButtonTimerSec;	}


		var constMaster	=	MasterDataAssets.GetConstantNumber("BROTHER_CALLED_POPUP_DISBUTTON_MSEC");
		// If the constant is missing, 2 seconds is used and cached the same way.
		if( null== constMaster ){	s_disableButtonTimerSec =2;	return s_disableButtonTimerSec;	}

		int	time_msec = constMaster.Value;

		// Converts milliseconds to seconds, e.g. 1500 becomes 1.5.
		s_disableButtonTimerSec = (float)time_msec/1000.0f;

		return s_disableButtonTimerSec;
	}

	public void	BtnShowAdventHint()
	{
		// Ignored while the caller request is pending or the hint modal is open.
		if( this.isWaitAPI || this.isLock )	return ;


		this.isLock = true;

		var initData = new Dictionary<string,object>();
		initData.Add("stageId", m_stageId);

		// isLock is cleared only when the hint modal closes.
		UIManager.ShowModal("PopupAdventBossCapture", initData, (result)=>
			{

				this.isLock = false;
			}
			, false);
	}
	public void	BtnAcceptJoin()
	{
		if( this.isWaitAPI || this.isLock )	return ;

		AddToReturnData("Response", "success");

		var bcData = this.GM.GetBrotherCallerData();
		if( null!=bcData )
		{
			// PushType is returned as well, so the receiver can tell a stage call from an event
			// call.
			AddToReturnData("PushType", bcData.PushType);
		}

		Hide();
	}

	//	BtnClose共通
	public override void Hide()
	{
		// A close request during a pending API call is dropped, so the popup cannot close before
		// its callback runs.
		if( this.isWaitAPI )	return ;


		this.GM.ClearBrotherCallerData();

		base.Hide();
	}

	//	CallerIDで呼んでくれた人の情報取得成功
	public void	CB_RequestHostOK()
	{
		UIManager.CloseOverlay("Spinner");
		this.isWaitAPI = false;

		var bcData	=	GM.GetBrotherCallerData();

		// isError starts true; only non-empty room data with a known push type and a successful
		// setter clears it.
		bool	isError = true;

		//	EmptyならここでOFF
		if( bcData != null )
		{
			isError = bcData.IsRoomDataEmpty;

			this.m_stageId	=	bcData.StageId;

			if( null != this.m_userInfoRoot )
			{
				monsterMasterData cMonsterMaster = masterDataManager.Instance.getMonsterMasterData( bcData.LeadMonsterId );
				MonsterManager.SetMonsterIconTexture( cMonsterMaster.MonsterId,	this.m_MonsterIcon,	bcData.LeadSkinId );
				// An awake lead monster gets a border in its attribute; a non-awake one passes 0.
				MonsterManager.SetMonsterBorderTexture( bcData.IsLeadMonsterAwake ? cMonsterMaster.Attribute : 0,	this.m_MonsterBorder,	this.m_MonsterAwake,	false );
				PvPUserClassInfo.SetupClassIcon( this.m_ArenaIcon,	bcData.ArenaClassId );
				this.m_NameValue.text = bcData.Nickname;
				this.m_RankValue.text = bcData.Level.ToString();

                this.m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(bcData.FrameId);
				UserTitle.SetupTitle( this.m_titleLabel, m_titleSprite, m_titleSubTexture, bcData.TitleId, false, m_titleEventTexture, m_titleFreeTexture );
			
				this.m_userInfoRoot.SetActive( true );
			}
		}

		//	EmptyじゃなかったらEventかステージ情報入れる
		if( false==isError )
		{
			// STAGE fills in the stage info, EVENT shows the event banner, and any other type
			// counts as an error.
			if( bcData.PushType == GuildManager.PUSH_TYPE.STAGE )
			{
				isError = !SetStageInfo();
			}
			else if( bcData.PushType == GuildManager.PUSH_TYPE.EVENT )
			{
				isError = !SetEventInfo(bcData.PushTypeValue);
			}
			else
			{
				isError =true;
			}
		}

		// On error, both stage sections are hidden and the no-stage object is shown; user info
		// that was already filled stays visible.
		if( isError )
		{
				if( null!= m_ordealStageRoot )	{	m_ordealStageRoot.SetActive( false );}
				if( null!= m_normalStageRoot )	{	m_normalStageRoot.SetActive( false );}

			if( null!=m_noStage )	{	m_noStage.SetActive(true);	}
		}
	}

	/// <summary>
	/// Switches to the event layout and always returns true. The banner name uses the event type
	/// padded to three digits, e.g. 7 gives BnrGuildEvent_007.
	/// </summary>
	private bool	SetEventInfo( int eventType )
	{
		if( null!=m_stageRoot ){	m_stageRoot.SetActive(false);	}
		if( null!=m_eventRoot ){	m_eventRoot.SetActive(true);	}

		m_windowTitle.text = UIManager.LocalizeKey("GUILD_RAID_CALLED_TITLE");

		if( null != m_eventImage )
		{
			m_eventImage.mainTexture = AssetManager.GetEventBannerTexture("BnrGuildEvent_"+eventType.ToString("D3"));
		}

		return true;
	}

	/// <summary>
	/// Switches to the stage layout and returns false only when the stage master data is missing.
	/// An ordeal stage shows difficulty, boss icon and boss attribute. Any other stage shows area
	/// name, stage name and an attribute taken from DataAgent.
	/// </summary>
	private bool	SetStageInfo()
	{
		if( null!=m_stageRoot ){	m_stageRoot.SetActive(true);	}
		if( null!=m_eventRoot ){	m_eventRoot.SetActive(false);	}

		m_worldStageData = masterDataManager.Instance.getWorldStageMasterData(this.m_stageId);
		if( null== m_worldStageData )
		{
			Debug.LogError("BCalled worldstagedata is null stageId:" + this.m_stageId );
			return false;
		}

		// Each branch fills and shows its section only if that section's root is assigned.
		if( m_worldStageData.Type == (int)ProtocolEnum.STAGE_TYPE.ORDEAL )
		{
			if( null != m_ordealStageRoot )
			{
				SetDifficulty( m_worldStageData.difficulty );

				if( null != m_ordQuestNameLabel )
				{
					m_ordQuestNameLabel.text = m_worldStageData.Name;
				}
				if( null != m_ordMonsterBorder )
				{
					// The ordeal boss icon always uses the Free attribute border with no awake
					// sprite.
					MonsterManager.SetMonsterBorderTexture( (int)ProtocolEnum.MONSTER_ATTRIBUTE.Free,	m_ordMonsterBorder, null, false);
				}
				if( null != m_ordMonsterIcon )
				{
					//	モンスター画像更新
					MonsterManager.SetMonsterIconTexture( m_worldStageData.bossMonsterID, m_ordMonsterIcon );
				}
				if( null != m_ordMonsterAttributeSprite )
				{
					//	モンスター属性
                    monsterMasterData cMonsterMaster = masterDataManager.Instance.getMonsterMasterData( m_worldStageData.bossMonsterID );
					if( null!=cMonsterMaster )
					{
						MonsterManager.SetAttributeSprite( cMonsterMaster.Attribute, m_ordMonsterAttributeSprite );
					}
				}

				m_ordealStageRoot.SetActive( true );
			}
		}
		else
		{
			if( null != m_normalStageRoot )
			{
				if( null != m_norQuestAreaNameLabel )
				{
					WorldAreaTable.WorldAreaData cData = MasterDataAssets.GetWorldArea( m_worldStageData.WorldAreaID );
					if( null != cData )
					{m_norQuestAreaNameLabel.text = cData.Name;}
				}
				if( null != m_norQuestNameLabel )
				{
					m_norQuestNameLabel.text = m_worldStageData.Name;
				}
				if( null != m_norQuestAttributeSprite )
				{
					//	モンスター属性
					int attr = DataAgent.Instance.GetAttr( m_stageId );
					MonsterManager.SetAttributeSprite( attr, m_norQuestAttributeSprite );

				}

				m_normalStageRoot.SetActive( true );
			}
		}


		return true;
	}

	/// <summary>
	/// On the first failure the count drops from 1 to 0 and the request is sent again; on the
	/// second failure the popup closes. isWaitAPI is cleared first, so that Hide is not ignored.
	/// </summary>
	public void	CB_RequestHostFAIL()
	{
		UIManager.CloseOverlay("Spinner");
		this.isWaitAPI = false;


		//	１回は疑って再かくにん
		if( m_retryAPIcnt <=0 ){	Hide();	return ;	}
		m_retryAPIcnt--;

		DoAPIGetCaller();
	}

	/// <summary>
	/// Needs at least three background objects. EASY selects index 0, HARD index 2, and any other
	/// value the normal entry at index 1. Only the selected background is active, and the label is
	/// upper-cased.
	/// </summary>
	void SetDifficulty(int difficulty)
	{
		string difficultyString = string.Empty;
		int len = 3;	// 配列のサイズ

		if( m_difficultyBGs.Length < len )
		{
			Debug.LogError( "m_difficultyBGs.Length error:" + m_difficultyBGs.Length );
			return;
		}

		int select;
		switch(difficulty)
		{
		case (int)ProtocolEnum.DUNGEON_DIFFICULTY.EASY:
			difficultyString = UIManager.LocalizeKey("LOBI_META_DIFF_01");
			select = 0;
			break;
		case (int)ProtocolEnum.DUNGEON_DIFFICULTY.HARD:
			difficultyString = UIManager.LocalizeKey("LOBI_META_DIFF_03");
			select = 2;
			break;
		default:
			difficultyString = UIManager.LocalizeKey("LOBI_META_DIFF_02");
			select = 1;
			break;
		}

		difficultyString = difficultyString.ToUpper();

		// 難易度をon/off
		for(int i = 0; i < len; ++i)
		{
			if( null != m_difficultyBGs[i] )
			{
				m_difficultyBGs[i].SetActive((i == select));
			}
		}

		// 難易度名をセット
		if( null != m_difficultyLabel )
		{
			m_difficultyLabel.text = difficultyString;
		}
	}

}
