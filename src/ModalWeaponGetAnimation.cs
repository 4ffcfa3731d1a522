/*
 * Plays a modal sequence for acquiring a weapon: it reads the before and after soul counts from
 * the supplied reward data, fills in the weapon images, soul gauges and texts, and drives an
 * Animator through get, soul-up and information stages. Initialize works out the counts and then
 * either jumps straight to the information step or the overflow item list for gacha and battle
 * sources, or sets up the UI and enables the animator. Taps and the public animCb methods move
 * animState from GET through SOULUP to INFO. isLock makes the information step run only once and
 * silences later sounds and taps. Each path ends in Hide, reached through the weapon information
 * modal, the optional overflow item list, or directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalWeaponGetAnimation : UIWindow {
	public enum GET_TYPE {
		PRESENT = 0,
		GACHA,
		EXCHANGE,
		BATTLE,		// バトル終了時
		TRADE,
	}
	/// <summary>
	/// Used both as the delay before taps are accepted and as the spacing in seconds between
	/// successive soul gauge effects in animCbStartSoulEffectAnim.
	/// </summary>
	private const float WAIT_CANTAP_SEC = 0.3f;

	[SerializeField]
	private UITexture				weaponImage;
	[SerializeField]
	private UITexture				afterWeaponImage;
	[SerializeField]
	private UITexture[]				weaponSubObj;
	[SerializeField]
	private GameObject[]			soulGaugeObj;
	[SerializeField]
	private GameObject				soulMaxTextObj;
	[SerializeField]
	private GameObject				soulMaxEffectObj;
	[SerializeField]
	private UILabel					weaponNameText;
	[SerializeField]
	private UILabel					messageText;
	[SerializeField]
	private UILabel					getText;
	[SerializeField]
	private Animator				m_animator;
	[SerializeField]
	private ParticleSystem[]				parcileList;
	[SerializeField]
    private GameObject GoToButton = null;
    [SerializeField]
    private UILabel buttonText = null;

	[SerializeField]
	private UILabel					lbBottomMsg;
	//--------------------------------
	private					GET_TYPE				m_getType;
	/// <summary>
	/// Soul count after acquisition; gauge indices below it end up lit.
	/// </summary>
	private					int						m_afterWeaponId;
	private					int						m_afterWeaponSoul;
	private					int						m_beforeWeaponSoul;			// 召喚直前の神格
	private	bool			m_isHideInfo;			// 情報を表示しない
	private	string			m_weaponTitleFirst = string.Empty;
	private	string			m_weaponTitle = string.Empty;

	private	List<AssetData>	m_overSoulAssetList = null;
	/// <summary>
	/// Number of gauges lit before the soul-up effect starts. It equals m_beforeWeaponSoul, except
	/// on a first get, where it is 1.
	/// </summary>
	private int				m_beforeWeaponSoulDisp;	// 魂ゲージ表示用
	/// <summary>
	/// Soul difference after minus before, shown as the count in getText.
	/// </summary>
	private int				m_getCnt;
	/// <summary>
	/// Number of gauges that light up during the soul-up animation, and the number of sub images
	/// shown.
	/// </summary>
	private int				m_soulUpCnt;
	private	bool			m_isSoulMax;				// 神格最大でゲット
	private	bool			m_isNEW;					// 見た目も新キャラ扱いか

	public enum ANIM_STATE
	{
		GET = 0,
		SOULUP,
		INFO,
	}

	ANIM_STATE animState = ANIM_STATE.GET;

	/// <summary>
	/// Stays false until co_waitForTheTap has waited WAIT_CANTAP_SEC after Initialize.
	/// </summary>
	bool canTap;
	/// <summary>
	/// Set by animCbPopupWeaponInformation. From then on, taps, sounds and repeat calls to that
	/// method are ignored.
	/// </summary>
	bool isLock;

	/*=========================================================================*/
	// public
	/*=========================================================================*/
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize(data, cb);
		// The animator stays disabled with every flag cleared until InitAnimation enables it, so
		// no transition runs on the early-return paths or before the UI is filled.
		m_animator = gameObject.GetComponent<Animator>();
		m_animator.enabled = false;
		m_animator.SetBool( "IsGetTap", false );
		m_animator.SetBool( "IsSkip", false );
		m_animator.SetBool( "IsSoulMax", false );
		m_animator.SetBool( "IsSoulAnimSkip", false );
		m_animator.SetBool( "IsSoulEffectEnd", false );

		canTap = false;
		isLock = false;

		// If a key is missing, the type falls back to PRESENT and the information step is shown.
		m_getType			= UIUtil.GetData<GET_TYPE>(data, "getType", GET_TYPE.PRESENT);
		m_isHideInfo		= UIUtil.GetData<bool>(data, "isHideInfo", false);

		ExtraRewardWeapon extraRewardWeapon = UIUtil.GetData<ExtraRewardWeapon>(data, "extraRewardWeapon", null);

        if( data.ContainsKey("BottomMsg") ){
            UIUtil.SetActive( lbBottomMsg, true );
            UIUtil.SetText( lbBottomMsg, ( string )data["BottomMsg"] );
        }

		if( extraRewardWeapon == null )
		{
			Debug.LogError("ExtraRewardWeapon data is null");
		}
		else
		{
			m_afterWeaponId		= extraRewardWeapon.afterWeaponId;
			m_afterWeaponSoul	= extraRewardWeapon.afterWeaponSoul;
			m_beforeWeaponSoul	= extraRewardWeapon.beforeWeaponSoul;
			// actionType 1 marks a new weapon, and 3 or 4 marks a get at maximum soul. Any other
			// value sets neither flag.
			if( extraRewardWeapon.actionType == 1 )
			{
				m_isNEW = true;
			}
			if( extraRewardWeapon.actionType == 3 || extraRewardWeapon.actionType == 4)
			{
				m_isSoulMax = true;
			}
			// Only a non-empty list is stored, so the field stays null when there are no overflow
			// items.
			if( extraRewardWeapon.SoulOverItems != null && extraRewardWeapon.SoulOverItems.Count > 0 )
			{
				m_overSoulAssetList = extraRewardWeapon.SoulOverItems;
			}
		}

		// Both the first growth entry and the entry for the after-soul count must exist. The first
		// supplies the name used in getText and the second the name shown as the title. If either
		// is missing, the window hides before anything animates.
		WeaponGrowthMasterCache wpnGrowthMasterFirst = WeaponManager.Instance.GetWeaponGrowthMasterFirst( m_afterWeaponId );
		if( wpnGrowthMasterFirst == null )
		{
			Debug.LogError("weapon master first data is null. afterWeaponId = " + m_afterWeaponId );
			Hide();
			return;
		}
		
		WeaponGrowthMasterCache wpnGrowthMaster = WeaponManager.Instance.GetWeaponGrowthMaster( m_afterWeaponId, m_afterWeaponSoul );
		if( wpnGrowthMaster == null )
		{
			Debug.LogError("weapon master data is null. afterWeaponId = " + m_afterWeaponId );
			Hide();
			return;
		}

		m_weaponTitleFirst = wpnGrowthMasterFirst.WpnName;
		m_weaponTitle = wpnGrowthMaster.WpnName;

		m_beforeWeaponSoulDisp = m_beforeWeaponSoul;
		// Example: before 0 and after 3 give m_getCnt 3. The adjustment below then makes
		// m_soulUpCnt 2 and m_beforeWeaponSoulDisp 1, so gauge 0 starts lit and gauges 1 and 2
		// animate.
		m_getCnt	= (m_afterWeaponSoul - m_beforeWeaponSoul);
		m_soulUpCnt	= m_getCnt;

		// ゲット時は魂1は最初から光っている
		if( m_beforeWeaponSoul == 0 )
		{
			m_soulUpCnt = (m_getCnt-1);
			m_beforeWeaponSoulDisp = 1;
		}

		animState = ANIM_STATE.GET;

		// ここに来る前に演出はあるので、再度演出は行わない
		if( m_getType == GET_TYPE.GACHA || m_getType == GET_TYPE.BATTLE )
		{
			// A new weapon goes straight to the information step. Any other weapon starts in
			// SOULUP with IsGetTap already set, which passes the get stage.
			if( m_isNEW == true )
			{
				animState = ANIM_STATE.INFO;
				animCbPopupWeaponInformation();
				return;
			}
			else
			{
				animState = ANIM_STATE.SOULUP;
				m_animator.SetBool( "IsGetTap", true );

				// 魂上昇がない場合
				if( m_soulUpCnt == 0 && m_isNEW == false )
				{
					// バトル画面で魂アップのみのとき
					if (this.GetData<bool>("SkipItemList", false) == false)
					{
						// Nothing is animated here. If the overflow list is null, ShowRewardItem
						// just hides the window.
						ShowSoulOverItemsPopup();
					}
					else
					{
						Hide();
					}
					return;
				}
			}
		}

		// On the normal path, the UI is filled and the image load requested before the animator is
		// enabled; then the sound plays and the tap delay starts.
		InitUICommon();
		InitAnimation();
		PlaySeWeaponGet();

		// The coroutine is started by its name string, so renaming co_waitForTheTap means updating
		// this string too.
		StartCoroutine("co_waitForTheTap");
	}

	IEnumerator co_waitForTheTap()
	{
		yield return new WaitForSeconds(WAIT_CANTAP_SEC);
		canTap = true;
	}

	void Update()
	{
	}

	// ---------------------------------------------
	///
	/// SE再生
	/// 
	// ---------------------------------------------
	public void PlaySeWeaponGet()
	{
		// TRADE has no case and plays no sound.
		switch( m_getType )
		{
		case GET_TYPE.PRESENT:
		case GET_TYPE.BATTLE:
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_RESULT_TREASURE_LIST, false, false, 3 );
			break;
		case GET_TYPE.GACHA:
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET, false, false, 3 );
			break;
		case GET_TYPE.EXCHANGE:
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PVP_ITEM_EXCHANGE, false, false, 3 );
			break;
		}
	}


	// ---------------------------------------------
	///
	/// 魂アップアニメ演出へ飛ばす
	/// 
	// ---------------------------------------------
	public void animCbSkipToWeaponSoulAnim(int _num)
	{
		// IsSoulAnimSkip is set only once _num reaches m_soulUpCnt. With m_soulUpCnt 2, calls with
		// 0 and 1 do nothing and a call with 2 sets it.
		if (_num < m_soulUpCnt)
		{
			return;
		}

		m_animator.SetBool("IsSoulAnimSkip", true);
	}

	// ---------------------------------------------
	///
	/// 魂演出のSE再生
	/// 
	// ---------------------------------------------
	public void animCbPlaySe(GameSoundManager._SOUND_SE _se)
	{
		if(isLock)
		{
			return;
		}

		GameSoundManager.Instance.playSE(_se, false, false, 3);
	}

	// ---------------------------------------------
	///
	/// 神獣情報のモーダル表示
	/// 
	// ---------------------------------------------
	public void animCbPopupWeaponInformation()
	{
		// Both DialogTapped and the direct path in Initialize can reach this method, so the lock
		// keeps the information modal from opening twice.
		if(isLock)
		{
			return;
		}
		isLock = true;

		m_animator.SetBool( "IsSkip", false );

		for (int i = 0; i < parcileList.Length; i++ )
		{
			parcileList[i].Stop();
		}

		if( m_isHideInfo == false )
		{
			UserWeaponData userWeaponData = WeaponManager.Instance.GetUserWeaponDataByMasterId( m_afterWeaponId );
			// The growth data for the before-soul count, passed together with ForceDispSoul set to
			// the after count, lets the information modal show both soul values.
			WeaponGrowthMasterCache wpnGrowthMaster = WeaponManager.Instance.GetWeaponGrowthMaster( m_afterWeaponId, m_beforeWeaponSoul );

			if( userWeaponData != null )
			{
				Dictionary<string, object> args = new Dictionary<string, object>();
				args.Add( "userWeaponData", userWeaponData );
				args.Add( "beforeWpnGrowthMaster", wpnGrowthMaster );
				args.Add( "ForceDispSoul", m_afterWeaponSoul );
                args.Add("isGachaResult", true);
				if( m_getType == GET_TYPE.BATTLE )
				{
					args["BattleResult"] = true;
				}
				else if( m_getType == GET_TYPE.EXCHANGE )
				{
					args["IsAfterExchange"] = true;
				}

				// When the information modal closes, the overflow list opens only if it has items
				// and SkipItemList is not set; otherwise the window hides.
				UIManager.ShowModal( "ModalWeaponInformation", args, (ret) =>{
					if( m_overSoulAssetList != null && m_overSoulAssetList.Count > 0 && this.GetData<bool>("SkipItemList", false) == false )
					{
						ShowSoulOverItemsPopup();
					}
					else
					{
						Hide();
					}
				}, false );
				UIUtil.SetActive( soulMaxEffectObj, false );
			}
			else
			{
				// Without user weapon data, the window hides without showing any popup.
				Hide();
			}
		}
		else if( m_overSoulAssetList != null && m_overSoulAssetList.Count > 0 && this.GetData<bool>("SkipItemList", false) == false )
		{
			ShowSoulOverItemsPopup();
		}
		else
		{
			Hide();
		}
	}

	// ---------------------------------------------
	///
	/// 魂アップ時のゲージ点灯(演出なしでボタン入力もできるタイミングで呼ぶ)
	/// 
	// ---------------------------------------------
	public void animCbSoulUpGaugeActive()
	{
		// Sets the gauges straight to their final state with no effects: indices below
		// m_afterWeaponSoul are on and all others are off.
		for( int idx=0; idx<soulGaugeObj.Length; ++idx )
		{
			if( soulGaugeObj[idx] == null ){
				continue;
			}
			if( idx < m_afterWeaponSoul ){
				soulGaugeObj[idx].gameObject.SetActive( true );
			} else {
				soulGaugeObj[idx].gameObject.SetActive( false );
			}
		}
	}

	// ---------------------------------------------
	///
	/// 魂アップ時のエフェクトアニメ開始
	/// 
	// ---------------------------------------------
	public void animCbStartSoulEffectAnim()
	{
		// Example with m_beforeWeaponSoulDisp 1 and m_afterWeaponSoul 3: index 1 lights at 0 s,
		// index 2 at 0.3 s, and the end flag is set at 0.6 s. If no gauge is in range, count stays
		// 0 and the end flag follows after 0.3 s.
		int count = 0;
		float waitTime = 0;
		float effectFrameCount = WAIT_CANTAP_SEC;
		for (int i = 0; i < soulGaugeObj.Length; ++i)
		{
			if (soulGaugeObj[i] == null)
			{
				continue;
			}
			if (i < m_beforeWeaponSoulDisp)
			{
				continue;
			}
			if (i >= m_afterWeaponSoul)
			{
				continue;
			}
			count = i - m_beforeWeaponSoulDisp;
			waitTime = effectFrameCount * (count);
			StartCoroutine(StartSoulEffectAnim(waitTime, i));
		}
		// count holds the offset of the last gauge started because the loop runs in ascending
		// order, so the end flag comes one interval after the last effect.
		waitTime = effectFrameCount * (count + 1);
		StartCoroutine(SetSoulEffectAnimEnd(waitTime));
	}

	private IEnumerator StartSoulEffectAnim(float _time, int _soulIdx)
	{
		yield return new WaitForSeconds(_time);
		// FindChild expects a child named EffectGauge under each gauge object.
		if (soulGaugeObj.Length > _soulIdx)
		{
			soulGaugeObj[_soulIdx].gameObject.SetActive(true);
			soulGaugeObj[_soulIdx].transform.FindChild("EffectGauge").gameObject.SetActive(true);
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_UP, false, false, 3);
		}
	}

	private IEnumerator SetSoulEffectAnimEnd(float _time)
	{
		yield return new WaitForSeconds(_time);

		m_animator.SetBool("IsSoulEffectEnd", true);
	}

	//タップイベント
	public void DialogTapped()
	{
		// Taps are ignored during the initial delay and after the information step has locked the
		// window.
		if (!canTap)
		{
			return;
		}

		if (isLock)
		{
			return;
		}

		// INFO has no case, so further taps do nothing.
		switch (animState)
		{
			case ANIM_STATE.GET:

				// A new weapon, or a get with nothing to light, goes straight to the information
				// step.
				if ((m_isNEW == true || m_soulUpCnt == 0) )
				{
					// 1回でタップしたら魂上昇演出をスキップする
					animCbPopupWeaponInformation();

					animState = ANIM_STATE.INFO;
				}
				else
				{
					m_animator.SetBool("IsGetTap", true);
					animState = ANIM_STATE.SOULUP;
				}
				break;
			case ANIM_STATE.SOULUP:

				// This only asks the animator to skip. The information popup itself still comes
				// through animCbPopupWeaponInformation.
				m_animator.SetBool("IsSkip", true);

				animState = ANIM_STATE.INFO;
				break;
		}
	}

	public void OnTapGoTo() {
        // Changes screen first and then hides this window.
        UIManager.ChangeScreen("ScreenMonsterManage", null, null, false);
		Hide();
    }
	public override void Hide()
	{
		base.Hide();
	}

	private void LoadWeaponImage()
	{
		// 全部読み込み済みかチェック
		if( AssetManager.IsWeaponTextureExist( m_afterWeaponId, m_beforeWeaponSoul ) == true && 
			AssetManager.IsWeaponTextureExist( m_afterWeaponId, m_afterWeaponSoul ) == true )
		{
			AssetManager.SetWeaponTexture( m_afterWeaponId, weaponImage, true, m_beforeWeaponSoul );
			AssetManager.SetWeaponTexture( m_afterWeaponId, afterWeaponImage, true, m_afterWeaponSoul );
		}
		else
		{
			// 神格あり分をすべてリクエスト
			APIAccessParameter param = new APIAccessParameter();
			param.m_parameterDictionary = new Dictionary<string, object>();
			param.m_parameterDictionary.Add("abWpnId", m_afterWeaponId);

			APIAgent.Instance.Access(APIAccessId.ID.WEAPON_ASSETBUNDLE, this, "AssetReqSuccess", "AssetReqFail", param, false );
		}
	}

	private void AssetReqSuccess()
	{
		AssetManager.SetWeaponTexture( m_afterWeaponId, weaponImage, true, m_beforeWeaponSoul );
		AssetManager.SetWeaponTexture( m_afterWeaponId, afterWeaponImage, true, m_afterWeaponSoul );
	}

	private void AssetReqFail()
	{
	}

	/*=========================================================================*/
	/// UI初期化
	/// 出現時のアニメーション前に初期化
	/*=========================================================================*/
	void InitUICommon()
	{
		//神格前の画像ロード
		LoadWeaponImage();
		// Only the before-soul image starts visible.
		weaponImage.gameObject.SetActive(true);
		afterWeaponImage.gameObject.SetActive(false);

		// 神獣魂表示初期化
		for (int idx = 0; idx < weaponSubObj.Length; ++idx)
		{
			if (weaponSubObj[idx] == null)
			{
				continue;
			}
			// One sub image is shown per soul-up, each using the soul 1 texture of the weapon.
			if (idx < m_soulUpCnt)
			{
				AssetManager.SetWeaponTexture(m_afterWeaponId, weaponSubObj[idx], true, 1);
				weaponSubObj[idx].gameObject.SetActive(true);
			}
			else
			{
				weaponSubObj[idx].gameObject.SetActive(false);
			}
		}

		weaponNameText.text = m_weaponTitle;
		// getText shows the first name with the count when m_getCnt is positive, and the name
		// alone otherwise.
		if (m_getCnt > 0)
		{
			getText.text = string.Format(UIManager.LocalizeKey("RESULT_GET_BODY", "{0}x{1}個"), m_weaponTitleFirst, m_getCnt);
		}
		else
		{
			getText.text = m_weaponTitleFirst;
		}
		messageText.text = UIManager.LocalizeKey("WEAPON_SOUL_UP_TEXT");

        // The button flag is read from m_data, which holds the data passed to Initialize through
        // the base class.
        if (UIUtil.GetData<bool>(m_data, "enableButton", false))
        {
            UIUtil.SetActive(GoToButton, true);
            buttonText.text = UIManager.LocalizeKey("TRAINING_MONSTER");
        }
        else
        {
            UIUtil.SetActive(GoToButton, false);
        }

		// Gauges below m_beforeWeaponSoulDisp start lit, so on a first get gauge 0 is already on.
		for( int idx=0; idx<soulGaugeObj.Length; ++idx )
		{
			if( soulGaugeObj[idx] == null ){
				continue;
			}
			if( idx < m_beforeWeaponSoulDisp ){
				soulGaugeObj[idx].gameObject.SetActive( true );
			} else {
				soulGaugeObj[idx].gameObject.SetActive( false );
			}
		}

		//神格最大でゲット
		soulMaxTextObj.SetActive(m_isSoulMax);
		soulMaxEffectObj.SetActive(m_isSoulMax);
	}

	/*=========================================================================*/
	/// アニメーション初期化
	/// 出現時のアニメーション前に初期化
	/*=========================================================================*/
	void InitAnimation()
	{
		m_animator.SetBool( "IsSkip", false );
		// IsSoulMax mirrors m_isSoulMax, which also controls soulMaxTextObj and soulMaxEffectObj.
		m_animator.SetBool( "IsSoulMax", m_isSoulMax );
		m_animator.SetBool( "IsSoulAnimSkip", false );
		m_animator.enabled = true;
	}

	//--------------------------------
	// 報酬オーバーアイテム表示
	//--------------------------------
	void ShowSoulOverItemsPopup()
	{
		StartCoroutine(ShowRewardItem());
	}

	/// <summary>
	/// A null list hides the window at once. Otherwise the prize modal opens and the loop polls
	/// each frame until its close callback sets the flag, so Hide runs only after that modal has
	/// closed.
	/// </summary>
	IEnumerator ShowRewardItem()
	{
		// 何もなければ終了
		if (m_overSoulAssetList == null)
		{
			Hide();
			yield break;
		}

		//--------------------------------
		// 入手アイテム一覧表示
		//--------------------------------
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("DataList", m_overSoulAssetList);
		args.Add("DispType", ModalPrizeOverview.DISP_TYPE.SHORT_SIMPLE_WPN);

		bool _isRewardListPopEnd = false;
		UIManager.ShowModalNoBgmFade("ModalPrizeOverview", args, (ret) =>
		{
			//報酬一覧ポップアップが閉じたら
			_isRewardListPopEnd = true;
		}, false);

		while (!_isRewardListPopEnd)
		{
			yield return new WaitForEndOfFrame();
		}

		Hide();
	}

}
