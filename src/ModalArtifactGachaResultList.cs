/*
 * Shows the results of an artifact gacha draw as one widget per result, opening their balls one
 * after another. The static AnimationIndex tracks which result opens next, and each widget calls
 * NextAnimation when its own opening ends. After the last one, OnFinish shows the close and retry
 * buttons. Retry goes from the money check through a confirm popup to the buy API. Two flags block
 * Hide and screen changes while that flow runs: m_IsBtnLock covers the popups and m_IsApiLock
 * covers the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalArtifactGachaResultList : UIWindow
{
	public enum HIT_STATE
	{
		NORMAL,
		RARE,
		SUPER_RARE,
	}

	[SerializeField] private UILabel titl;
	[SerializeField] private List<GameObject> GachaResultPositionList;
	[SerializeField] private GameObject closeBtn;
	[SerializeField] private GameObject openBtn;
	[SerializeField] private GameObject retryBtn;
	[SerializeField] private List<GameObject> m_retryIconList;
	[SerializeField] private UILabel m_retryWordText;
	[SerializeField] private UILabel m_retryCostText;

	/// <summary>
	/// The value is static, so it is shared by every instance. Setting it to null makes the getter
	/// read 0 again.
	/// </summary>
	private static int? _AnimationIndex;
	private static int AnimationIndex
	{
		get {return _AnimationIndex ?? 0;}
		set {_AnimationIndex = value;}
	}
	 
	private bool m_IsBtnLock;
	private bool m_IsApiLock;
	private bool m_IsSkip;
	private bool m_IsFinish;
	private bool m_IsHitSpRare;
	private bool m_IsListPartsLock;

	private GameObject m_ssOverlay;

	private HIT_STATE m_hitState;
	private ArtifactGachaData m_artifactGachaData;
	private ArtifactGachaOverallData.PlayedData m_gachaPlayedData;
	private List<ArtifactGachaResultData> m_gachaResultList;
	private List<ListPartArtifactGachaResult> ResultList = new List<ListPartArtifactGachaResult>();
	private List<ArtifactMasterCache> m_gachaResultMasterList = new List<ArtifactMasterCache>();

	public bool IsListPartsLock
	{
		get {return m_IsListPartsLock;}
		set {m_IsListPartsLock = value;}

	}

	/// <summary>
	/// Example: with 3 results, the index reaches 3 after the third opening, which ends the
	/// sequence.
	/// </summary>
	private bool IsNoMoreAnimation { get { return AnimationIndex >= this.GachaResultList.Count;}}

	private List<ArtifactGachaResultData> GachaResultList
	{
		get
		{
			// The list is fetched from ArtifactManager on first use and cached for the life of
			// this window.
			if(m_gachaResultList == null)
			{
				m_gachaResultList = Singleton<ArtifactManager>.Instance.GetArtifactGachaResultDatas();
			}

			return m_gachaResultList;
		}
	}
		
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		AnimationIndex = 0;
		m_IsBtnLock	= false;
		m_IsApiLock	= false;
		m_IsSkip = false;
		m_IsListPartsLock = false;
		m_hitState = HIT_STATE.NORMAL;

		// 音を止める
		GameSoundManager.Instance.stopAllSE();
		m_gachaPlayedData  = Singleton< ArtifactManager >.Instance.GetArtifactGachaPlayedData();
		if( m_gachaPlayedData.IsValid() )
		{
			m_artifactGachaData = Singleton< ArtifactManager >.Instance.GetArtifactGachaDataByThemeId( m_gachaPlayedData.gachaPlayedThemeId );
		}
		SetUpAll();
		SetPlayHitSE();
		Singleton<ChatManager>.Instance.ShowOverlayChat( null, null );
	}
		
	public override void Hide()
	{
		if (m_IsBtnLock) 
		{
			return;
		}

		if (m_IsApiLock) 
		{
			return;
		}

		if (m_ssOverlay != null) 
		{
			UIManager.CloseOverlay ( "ScreenShotOverlay" );
			m_ssOverlay = null;
		}

		Singleton< ChatManager >.Instance.HideOverlayChat();
		base.Hide();
	}

	public override void OnBack ()
	{
		SetChildLock(false);
		m_IsBtnLock	= false;
		m_IsApiLock	= false;
		ChangeScreenTop();
	}
    
    public void ChangeScreenTop ()
	{
		if (m_IsBtnLock) 
		{
			return;
		}

		if (m_IsApiLock) 
		{
			return;
		}

		Hide ();
		var header = UIUtil.GetData<GachaHeader>( m_data, "GachaHeader");
		var dataSet = new Dictionary<string,object>();
		dataSet.Add("GachaHeaderId", header.GachaHeaderId );
		UIManager.ChangeScreen ( "ScreenGachaTop", dataSet );	
	}


	private void SetUpAll()
	{
		openBtn.SetActive(false);
		// Skip starts enabled. Widgets read its live value through the IsSkip delegate passed in
		// SetUpResult.
		m_IsSkip = true;

		SetUpMasterData();
		SetUpTitle();
		SetUpResultList();
		SetUpRetryButton();
	}

	private void SetUpMasterData()
	{
		for ( var i = 0; i < this.GachaResultList.Count && i < this.GachaResultPositionList.Count; i++ )
		{
			ArtifactGachaResultData result	= this.GachaResultList[i];
			ArtifactMasterCache master		= Singleton< ArtifactManager >.Instance.GetArtifactMaster( result.afterArtifactId );
			// Rarity 7 or more gives SUPER_RARE, and 5 or 6 gives RARE. The state only rises:
			// after a 7, a later 5 fails both tests.
			if ( m_hitState < HIT_STATE.SUPER_RARE && master.Rarity >= 7 )
			{
				m_hitState = HIT_STATE.SUPER_RARE;
			}
			else if ( m_hitState < HIT_STATE.RARE && master.Rarity >= 5 )
			{
				m_hitState = HIT_STATE.RARE;
			}

			m_gachaResultMasterList.Add( master );
		}
	}

	private void SetUpTitle()
	{
		titl.text = string.Format( UIManager.LocalizeKey( "ARTIFACT_GACHA_RESULT_TITLE" ) , this.GachaResultList.Count );
	}

	private void SetUpRetryButton()
	{
		if(retryBtn != null)
		{
			retryBtn.SetActive(false);
		}
	
		// PriceType is used directly as an index into the icon list.
		if( m_artifactGachaData != null && m_retryIconList[m_artifactGachaData.PriceType] != null )
		{	
			m_retryIconList[m_artifactGachaData.PriceType].SetActive(true);
		}
	
		if( m_retryCostText != null )
		{
			// With no gacha data the cost shows as 0.
			m_retryCostText.text = UIUtil.Format("{0:n0}", CalcNeedMoney( m_artifactGachaData ));
		}
	}

	private void SetUpResultList() 
	{
		// On a fresh start the widgets are created one per frame. Otherwise they are created at
		// once, with those before AnimationIndex already revealed.
		if (AnimationIndex == 0 && !m_IsFinish)
		{
			StartCoroutine(this.SetUpFallBall());
		}
		else
		{
			for (var i = 0; i < this.GachaResultList.Count && i < this.GachaResultPositionList.Count; i++) 
			{
				var status = AnimationIndex <= i ? ListPartArtifactGachaResult.Status.FallBall : ListPartArtifactGachaResult.Status.Revealed;
				if (m_IsFinish) 
				{
					status = ListPartArtifactGachaResult.Status.Revealed;
				}
				this.SetUpResult( i, status );
			}
			StartCoroutine(this.SetUpBallOpen());
		}
	}

	private IEnumerator SetUpFallBall()
	{
		for (var i = 0; i < this.GachaResultList.Count && i < this.GachaResultPositionList.Count; i++ ) 
		{
			this.SetUpResult(i, ListPartArtifactGachaResult.Status.FallBall);
			// Yields one frame between widgets so they appear in sequence.
			yield return 0;
		}

		StartCoroutine(this.SetUpBallOpen());
	}

	private IEnumerator SetUpBallOpen()
	{
		if (m_IsFinish) 
		{
			yield break;
		}

		// Starts the first opening. Each later one is started by NextAnimation.
		if (ResultList.Count > AnimationIndex) 
		{
			ResultList[AnimationIndex].BallOpen();
		}
	}

	private void SetUpResult(int index, ListPartArtifactGachaResult.Status status)
	{
		var pos		= this.GachaResultPositionList[index];

		var result	= this.GachaResultList[index];
		if (!result.IsValid) 
		{
			return;
		}

		var dataSet = new Dictionary<string, object>()
		{{"parent", this},
		 {"index", index},
		 {"result",result},
		 {"status",status},
		 {"IsSkip",new Func<bool>(() => {return m_IsSkip;})},
		 {"IsFinish", new Func<bool>(() => {return m_IsFinish;})},
		 {"GoToNext", new Action(this.NextAnimation)}
		};
		var widget = UIManager.LoadCommonWidget("ListPartArtifactGachaResult", dataSet, pos.transform);
		ResultList.Add((ListPartArtifactGachaResult)widget);
	}

	private void SetChildLock(bool _isLock)
	{
		for(int i = 0 ; i < ResultList.Count ; ++i)
		{
			ResultList[i].SetLock(_isLock);
		}
	}

	private void SetPlayHitSE()
	{
		if ( m_hitState == HIT_STATE.SUPER_RARE )
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CHAMPIONSHIP_WIN_SHINE,false,false,3);
		}
		else if( m_hitState == HIT_STATE.RARE )
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_START,false,false,3);
		}
	}

	#region 実行イベント
	public void OnAllOpen()
	{
		m_IsSkip = true;
		openBtn.SetActive(false);
	}

	private void OnFinish()
	{
		m_IsSkip = false;
		m_IsFinish = true;
		// Clears the shared index so the next result window starts from 0.
		_AnimationIndex = null;
		closeBtn.SetActive(true);
		openBtn.SetActive(false);

		// Retry appears only when a cost can be worked out, so a missing gacha gives 0 and no
		// button.
		if ( CalcNeedMoney(m_artifactGachaData) > 0 && retryBtn != null ) 
		{
			retryBtn.SetActive(true);
		}

		// The screenshot overlay is opened at most once, and only for RARE or better results when
		// screenshots are enabled.
		if (m_ssOverlay == null && masterDataManager.Instance.UseScreenShot && m_hitState >= HIT_STATE.RARE ) 
		{
			m_ssOverlay = UIManager.ShowOverlay ( "ScreenShotOverlay" );
		}
	}
	#endregion

	#region フレーム更新処理
	private void Update()
	{

	}
	#endregion

	#region 通常ガチャやり直し(ガチャ再生)
	public void OnPressGacha()
	{
		PopupArtifactGachaConfirm( m_artifactGachaData );
	}

	private void NextAnimation()
	{
		// Called by each widget through its GoToNext delegate.
		AnimationIndex++;
		if (this.IsNoMoreAnimation) 
		{
			this.OnFinish();
			return;
		}
		ResultList[AnimationIndex].BallOpen();
	}

	private int CalcNeedMoney( ArtifactGachaData _afGachaData )
	{
		if( _afGachaData == null )
		{
			return 0;
		}
		// The cost is the first entry of Counts times Price; for example 10 draws at 300 each
		// gives 3000.
		return _afGachaData.Counts[0] * _afGachaData.Price;
	}

	/// <summary>
	/// アーティファクトガチャ消費確認
	/// </summary>
	private void PopupArtifactGachaConfirm( ArtifactGachaData _afGachaData )
	{
		if (m_IsBtnLock) 
		{
			return;
		}
		// The lock is taken before the money check. If the check fails, the shop or message
		// callbacks release it through CommonCallBack.
		m_IsBtnLock = true;

		// ガチャ石、もしくは、マナが足りるかをチェック
		if( !CheckEnoughMoney(_afGachaData) )
		{
			return;
		}
		
		// Yesボタンを押された時
		System.Action okCb = ()=>
			{
				// Closes the screenshot overlay before buying so it does not stay over the next
				// draw.
				if (m_ssOverlay != null) 
				{
					UIManager.CloseOverlay ( "ScreenShotOverlay" );
					m_ssOverlay = null;
				}
				SetBuyApi(_afGachaData);
			};

		// Noボタンを押された時
		System.Action ngCb = ()=>
			{
				m_IsBtnLock = false;
			};

		Dictionary<string, object> dataSet = new Dictionary<string, object>();
		dataSet.Add("title"			, UIUtil.Format(UIManager.LocalizeKey("ARTIFACT_GACHA_CONFIRM_TITLE"), _afGachaData.Name) );
		dataSet.Add("description"	, _afGachaData.Description );
		dataSet.Add( "priceType"	, _afGachaData.PriceType );
		dataSet.Add( "needMoney"	, CalcNeedMoney( _afGachaData ) );
		dataSet.Add("okCb"			, okCb );
		dataSet.Add("ngCb"			, ngCb );
		UIManager.ShowModal("PopupArtifactGachaConfirm", dataSet);
	}

	/// <summary>
	/// 通常ガチャ購入API発信
	/// </summary>
	private void SetBuyApi( ArtifactGachaData _afGachaData )
	{
		if (m_IsApiLock) 
		{
			return;
		}
		// Widgets are locked and both flags stay set until SuccessBuy or FaildBuy runs.
		SetChildLock(true);
		m_IsApiLock	= true;

		APIAccessParameter param	= new APIAccessParameter();
		param.m_parameterDictionary =  new Dictionary<string, object>();
		param.m_parameterDictionary.Add( "gpThemeId"		, _afGachaData.ThemeId );
		// Sends the same draw count used for the cost, which is the first entry of Counts.
		param.m_parameterDictionary.Add( "gpPlayCnt"		, _afGachaData.Counts[0] );

		var header = UIUtil.GetData<GachaHeader>( m_data, "GachaHeader");
		if ( header != null ) 
		{
			param.m_gachaVer	= header.GachaVersion;
		}
		APIAgent.Instance.Access( APIAccessId.ID.AFGACHA_PLAY , this, "SuccessBuy" , "FaildBuy" , param, false );
	}

	/// <summary>
	/// アーティファクトガチャを引く為の通貨が足りるかのチェック
	/// </summary>
	/// <returns>足りるか足りないか</returns>
	private bool CheckEnoughMoney( ArtifactGachaData _afGachaData )
	{
		var needMoney = this.CalcNeedMoney( _afGachaData );
		var userMana = masterDataManager.Instance.userDataInfo.StarPiece;
		var userCrystal = masterDataManager.Instance.userDataInfo.Gamemoney;

		// Price type 1 checks StarPiece and price type 2 checks Gamemoney. Any other type logs an
		// error and blocks the draw.
		switch ( _afGachaData.PriceType )
		{
			case 1:

				if ( userMana < needMoney ) 
				{
					this.PopupCrystalShop( _afGachaData );
					return false;
				}
				break;

			case 2:

				if ( userCrystal < needMoney ) 
				{
					this.PopupManaShop( _afGachaData, userCrystal, userMana, needMoney );
					return false;
				}
				break;

			default:
				Debug.LogError( "CheckEnoughMoney not found priceType" );
				return false;
		}

		return true;
	}

	private void PopupCrystalShop( ArtifactGachaData _afGachaData )
	{
		var dataSet = new Dictionary<string, object>();
		dataSet.Add( "Title", UIManager.LocalizeKey( "ERROR_CRYSTAL" ) );
		dataSet.Add( "Message", UIManager.LocalizeKey( "QUEST_ITEM_EMPTY_GOTO_SHOP" ) );
		dataSet.Add( "Layout", ModalMessage.Layout.TWO_BUTTON );
		UIManager.ShowModal("ModalMessage", dataSet, (param) => {
			var response = (string)param[ "Response" ];
			if (response.Equals("success")) {
				int needCrystal = CalcNeedMoney(_afGachaData); 
				// The required amount is passed so the shop can open with it. Both closing paths
				// release the locks.
				ShopManager.OpenShop( PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, CommonCallBack, CommonCallBack, null, false, true, ShopManager.FromWhrere.NONE, needCrystal );
			} else {
				CommonCallBack();
			}
		} );
	}

	private void PopupManaShop( ArtifactGachaData _afGachaData, int _userMana, int _userCrystal, int _needMoney )
	{
		// After a successful purchase the confirm popup is reopened, so the money check runs
		// again.
		System.Action successCB = () => { this.PopupArtifactGachaConfirm(_afGachaData); };
		System.Action cancelCB = () => { this.CommonCallBack(); };

		var dataSet = new Dictionary<string, object>();
		dataSet.Add( "Title", UIManager.LocalizeKey( "REQUIRE_MANA_TITLE" ) );
		dataSet.Add( "Message", UIManager.LocalizeKey( "QUEST_ITEM_EMPTY_GOTO_SHOP" ) );
		dataSet.Add( "Layout", ModalMessage.Layout.TWO_BUTTON );
		UIManager.ShowModal( "ModalMessage", dataSet, (param) => 
			{
				if (param.ContainsKey("Response") && (string)param["Response"] == "success") 
				{
					int needMana = _needMoney;
					ShopManager.OpenShop( PopupShop.SHOP_LIST_TYPE.MANASHOP, false, successCB, cancelCB, null, false, false, ShopManager.FromWhrere.NONE, needMana );
				} 
				else 
				{
					cancelCB();
				}
			}
		);
	}
	#endregion

	#region APIの結果による処理
	private void SuccessBuy()
	{
		// The flag tells the caller to replay the gacha. The locks are cleared first because Hide
		// returns early while either is set.
		AddToReturnData("isRestart", true);
		SetChildLock(false);
		m_IsBtnLock	= false;
		m_IsApiLock	= false;
		Hide();
	}

	private void FaildBuy()
	{
		SetChildLock(false);
		m_IsBtnLock	= false;
		m_IsApiLock	= false;
		// The flags must be clear here, or ChangeScreenTop would return without leaving.
		ChangeScreenTop();
	}

	private void CommonCallBack()
	{
		m_IsBtnLock	= false;
		m_IsApiLock	= false;
	}
	#endregion
}
