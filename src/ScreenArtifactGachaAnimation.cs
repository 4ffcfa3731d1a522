/*
 * Runs the artifact gacha opening screen. Once no screen transition is running, Update enables the
 * Animator and effect. A state field then moves from INIT through PLAYING, EFFECTFIX, BOXOPEN and
 * POPUPGET to END as taps and the public StartTreasureBoxOpen, PopupGetAnimation and EndAnimation
 * calls arrive. Init reads the played data to pick one of three box-effect Animator flags and to
 * show herald character effects, loading textures only on the first play. Each gacha result is
 * shown in turn through ModalArtifactGetAnimation, whose close callback either loops the Animator
 * to the next result or ends it. EndAnimation then opens a result-list modal for several results,
 * which can restart the sequence, or returns to ScreenGachaTop for a single one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenArtifactGachaAnimation : UIScreen
{
	//=========================================================================
	// プライベート
	//=========================================================================

	//-------------------------------------------------------------------------
	// アニメーション用
	//-------------------------------------------------------------------------

	// Animator
	[SerializeField, Header("### For Animation")]
	private Animator			m_animator						= null;

	// アニメーション終了時に止めるエフェクト
	[SerializeField]
	private GameObject			m_effect;

	// Result表示ボタン
	[SerializeField, Header("### For Button")]
	private GameObject			m_resultButton;

	// 宝箱のテクスチャ
	[SerializeField, Header("### For Box")]
	private UITexture[]			m_boxTextures					= null;

	// 背景色のテクスチャ
	[SerializeField, Header("### For BackGround")]
	private UITexture[]			m_bgTextures					= null;

	// レアリティエフェクトのテクスチャ
	[SerializeField, Header("### For Rarity Effect Monster")]
	private GameObject[]		m_rareEffMonTextures		= null;

	// キャラクタ出現エフェクト（ティンカーベル）
	[SerializeField, Header("### For FireflyEffect")]
	private GameObject			m_tinkerbellObject;

	// アニメーション
	private enum ANIMATION_STATE
	{
		/// <summary>
		/// The states follow the order of one play: INIT until Update starts the Animator, PLAYING
		/// while waiting for a tap, EFFECTFIX after the tap, BOXOPEN once StartTreasureBoxOpen
		/// runs, POPUPGET while the get modal is open, and END after EndAnimation; the modal's
		/// close callback returns to PLAYING when results remain.
		/// </summary>
		INIT		= 0,	// 初期化
		PLAYING		= 1,	// プレイ中
		EFFECTFIX	= 2,	// エフェクト確定
		BOXOPEN		= 3,	// 開封
		POPUPGET		= 4,	// 獲得ポップ
		END				= 5,	// エンド
	}
	private ANIMATION_STATE	m_animState			= ANIMATION_STATE.INIT;

	// プレイ回数
	private int				m_playCnt				= 0;

	// ティンカーベル出現したか
	private bool			m_isTinkerbell			= false;

	//-------------------------------------------------------------------------
	// 抽選結果の情報
	//-------------------------------------------------------------------------

	// Box View Type
	int m_boxViewType							= 0;

	// リザルト表示Index
	private int				m_resultIndex			= 0;

	// Gacha結果データ
	private List<ArtifactGachaResultData>	m_gachaResultList;
	/// <summary>
	/// Loaded from ArtifactManager on first access and then cached, so every later read on this
	/// screen, including after a restart, sees the same list.
	/// </summary>
	private List<ArtifactGachaResultData>	GachaResultList {
		get {
			if(m_gachaResultList == null)
			{
				m_gachaResultList = ArtifactManager.Instance.GetArtifactGachaResultDatas();
			}
			return m_gachaResultList;
		}
	}

	//=========================================================================
	// 初期化
	//=========================================================================

	// Awake関数
	void Awake()
	{

	}

	//=========================================================================
	// 更新
	//=========================================================================

	void Update()
	{
		//---------------------------------------------------------------------
		// アニメーションスタート
		//---------------------------------------------------------------------
		if(m_animState == ANIMATION_STATE.INIT&&
			UIManager.IsInTransition()==false)
		{
			// Switching to PLAYING stops later frames from calling StartAnimation again, so it
			// runs once per INIT; waiting for the transition keeps the Animator off while the
			// screen is still changing.
			StartAnimation();
			m_animState = ANIMATION_STATE.PLAYING;
		}
	}

	//=========================================================================
	// 初期データ
	//=========================================================================
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// プレイ回数をリセット
		m_playCnt = 0;

		// Defaults to 0 when the data holds no boxViewType; SetBoxTexture passes this value to
		// AssetManager for every box slot.
		m_boxViewType = UIUtil.GetData<int>(data, "boxViewType", 0);

		// 表示再開
		m_animator.SetBool("isRestart", false);

		// Resetting m_playCnt first makes Init count this as play 1, so background and box
		// textures load; a restart from the result list calls Init without this reset.
		Init();
	}

	// 初期化
	void Init()
	{
		// 表示開始フラグ
		m_animator.SetBool("isTap", false);
		// Every flag is cleared here, and SetStateBoxEffect then sets exactly one of isNormal,
		// isGood and isSuper.
		m_animator.SetBool("isNormal", false);
		m_animator.SetBool("isGood", false);
		m_animator.SetBool("isSuper", false);
		m_animator.SetBool("isLoop", false);
		m_animator.SetBool("isEnd", false);

		// アニメーション
		m_animState		= ANIMATION_STATE.INIT;

		// Animator
		m_animator		= this.gameObject.GetComponent<Animator>();
		// Init leaves the Animator and effect off and the state at INIT, and Update turns them
		// back on through StartAnimation, which is how a restart replays from the beginning.
		m_animator.enabled = false;
		m_effect.SetActive(false);

		// With zero or one result, the result button's sprite, label and collider are disabled so
		// it can't be seen or tapped; EndAnimation also returns straight to ScreenGachaTop in that
		// case.
		if (GachaResultList.Count <= 1)
		{
			m_resultButton.GetComponent<UISprite>().enabled = false;
			m_resultButton.collider.enabled = false;
			m_resultButton.GetComponentInChildren<UILabel>().enabled = false;
		}

		// リザルト表示
		m_resultIndex = 0;

		// ティンカーベル出現したか
		m_isTinkerbell = false;

		// プレイ回数に+1
		++m_playCnt;

		// 初期化
		SetBgTexture();
		// The two texture setters do nothing from the second play on, while the two effect setters
		// rerun on every play because they reset Animator flags and GameObjects changed by the
		// previous play.
		SetBoxTexture();
		SetStateBoxEffect();
		SetStateRarityEffect();
	}

	//背景
	void SetBgTexture()
	{
		//2回目以降は何もしない
		if (m_playCnt >= 2) return;

		// IDの順番
		int[] bgIds = { 1, 2, 3, 2, 3, 4, 4 };
		// bgIds maps each texture slot to a background id by index: slot 0 gets id 1, slot 3 gets
		// id 2 and slot 6 gets id 4, so m_bgTextures can hold at most seven slots; a null load
		// leaves that slot's texture as it was.
		for (int i = 0; i < m_bgTextures.Length; ++i)
		{
			int id = bgIds[i];

			// AssetManagerを用い取得
			Texture texture = AssetManager.GetArtifactGachaBgTexture(id);
			if (texture != null)
			{
				// ロード結果をセット
				m_bgTextures[i].mainTexture = texture;
			}
		}
	}

	// 取得した宝箱ID先
	void SetBoxTexture()
	{
		//2回目以降は何もしない
		if (m_playCnt >= 2) return;

		// 再生データを取得
		ArtifactGachaOverallData.PlayedData playdata
			= ArtifactManager.Instance.GetArtifactGachaPlayedData();
		// 有効データチェック
		if (!playdata.IsValid()) return;

		// テクスチャを取得してセットする
		for (int i = 0; i < m_boxTextures.Length; ++i)
		{
			// 1基底で格納されているためごまかし
			int type = i + 1;

			// Slot index i becomes type i + 1, so slot 0 asks for type 1; the played data is only
			// checked for validity here and is not otherwise read.
			AssetManager.SetArtifactBoxTexture(m_boxViewType, type, m_boxTextures[i]);
		}
	}

	// エフェクト
	void SetStateBoxEffect()
	{
		// 再生データを取得
		ArtifactGachaOverallData.PlayedData playdata
			= ArtifactManager.Instance.GetArtifactGachaPlayedData();

		// 設定
		bool isNormal = false;
		bool isGood = false;
		bool isSuper = false;
		if (playdata.IsValid())
		{
			// effect 0 selects Normal, 2 selects Good and 1 selects Super; any other value, or
			// invalid played data, falls through to the Normal default below.
			if (playdata.effect == 0) isNormal = true;
			else if (playdata.effect == 2) isGood = true;
			else if (playdata.effect == 1) isSuper = true;
		}
		// 未取得だったらNormalを表示する
		if (isNormal == false &&
			isGood == false && 
			isSuper == false)
		{
			isNormal = true;
		}

		m_animator.SetBool("isNormal", isNormal);
		m_animator.SetBool("isGood", isGood);
		m_animator.SetBool("isSuper", isSuper);
	}

	// レアリティエフェクト（モンスター）
	void SetStateRarityEffect()
	{
		// GameObjectの初期化
		m_rareEffMonTextures[0].SetActive(false);
		// The three herald objects and the Tinkerbell object start hidden so a restart drops those
		// of the previous play; each herald flag is then checked separately, so several can show
		// at once.
		m_rareEffMonTextures[1].SetActive(false);
		m_rareEffMonTextures[2].SetActive(false);
		if(m_tinkerbellObject != null)
		{
			// ティンカーベル
			m_tinkerbellObject.SetActive(false);
		}

		// 再生データを取得
		ArtifactGachaOverallData.PlayedData playdata
			= ArtifactManager.Instance.GetArtifactGachaPlayedData();

		// 設定
		if (playdata.IsValid())
		{
			// BORG
			if (playdata.IsEnableHerald(ArtifactGachaOverallData.PlayedData.HERALD_BF.BORG))
			{
				// BORG uses slot 1, child Character2 and character texture 2; the texture is
				// requested only while mainTexture is null, so it loads once per object and is
				// reused on restart.
				m_rareEffMonTextures[1].SetActive(true);
				UITexture characterTmp
					= m_rareEffMonTextures[1].transform.FindChild("Character2").gameObject.GetComponent<UITexture>();

				if(characterTmp.mainTexture==null) AssetManager.SetArtifactGachaCharaTexture(2, characterTmp);
			}
			// CROSS1
			if (playdata.IsEnableHerald(ArtifactGachaOverallData.PlayedData.HERALD_BF.CROSS1))
			{
				// CROSS1 uses slot 0, child Character1 and character texture 1, and it alone shows
				// the Tinkerbell object and sets m_isTinkerbell, which gates PlaySE_CharaMove.
				m_rareEffMonTextures[0].SetActive(true);
				UITexture characterTmp
					= m_rareEffMonTextures[0].transform.FindChild("Character1").gameObject.GetComponent<UITexture>();

				if(characterTmp.mainTexture==null) AssetManager.SetArtifactGachaCharaTexture(1, characterTmp);

				// ティンカーベル
				if(m_tinkerbellObject != null)
				{
					m_tinkerbellObject.SetActive(true);
				}

				// ティンカーベル出現した
				m_isTinkerbell = true;
			}
			// CROSS2
			if (playdata.IsEnableHerald(ArtifactGachaOverallData.PlayedData.HERALD_BF.CROSS2))
			{
				// CROSS2 uses slot 2, child Character3 and character texture 3.
				m_rareEffMonTextures[2].SetActive(true);
				UITexture characterTmp
					= m_rareEffMonTextures[2].transform.FindChild("Character3").gameObject.GetComponent<UITexture>();

				if(characterTmp.mainTexture==null) AssetManager.SetArtifactGachaCharaTexture(3, characterTmp);
			}
		}
	}

	//=========================================================================
	// リクエスト
	//=========================================================================
	private void PopupSkipGetAnimation()
	{
		// A tap skip only works while a box is opening; moving to POPUPGET before the modal shows
		// makes further taps and the single-result skip button do nothing until the modal's
		// callback changes the state.
		if (m_animState != ANIMATION_STATE.BOXOPEN) return;

		m_animState = ANIMATION_STATE.POPUPGET;
		_PopupGetAnimation(true);
	}

	//=========================================================================
	// イベント（animation）
	//=========================================================================
	private void BoxForceSetActive(bool _enabled)
	{
		// Switches only the UITexture rendering of each box; StartInit shows them and EndAnimation
		// hides them.
		for (int i = 0; i < m_boxTextures.Length; ++i)
		{
			m_boxTextures[i].enabled = _enabled;
		}
	}

	//=========================================================================
	// イベント（animation）
	//=========================================================================
	private void _PopupGetAnimation(bool _isSkip)
	{
		//---------------------------------------------------------------------
		// 変換データが無いときは何もせずに終了
		//---------------------------------------------------------------------
		if (GachaResultList.Count == 0 || m_resultIndex >= GachaResultList.Count)
		{
			// With no result left to show, isEnd lets the Animator move to its end while
			// m_animState stays POPUPGET.
			m_animator.SetBool("isEnd", true);
			return;
		}

		//---------------------------------------------------------------------
		// 結果データの取得
		//---------------------------------------------------------------------
		// 結果データを取得
		ArtifactGachaResultData _resultdata
			= GachaResultList[m_resultIndex];

		// 変換データのResultIdが無効な場合は何もしない
		if (!_resultdata.IsValid)
		{
			// An invalid result is not shown; m_resultIndex moves on to the next entry, or the
			// animator ends when none is left.
			m_resultIndex++;
			if (m_resultIndex >= GachaResultList.Count)
			{
				m_animator.SetBool("isEnd", true);
			}
			else
			{
				m_animator.SetBool("isLoop", true);
				m_animState = ANIMATION_STATE.PLAYING;
			}
			return;
		}

		//---------------------------------------------------------------------
		// 開封演出モーダルの設定
		//---------------------------------------------------------------------
		var args = new Dictionary<string, object>();
		// The modal receives the level and experience progress before and after, so it can show
		// the change for this one result.
		args.Add("afterArtifactId", _resultdata.afterArtifactId);
		args.Add("afterArtifactLv", _resultdata.afterArtifactLv);
		args.Add("afterArtifactExpProg", _resultdata.afterArtifactExpProg);
		args.Add("beforeArtifactLv", _resultdata.beforeArtifactLv);
		args.Add("beforeArtifactExpProg", _resultdata.beforeArtifactExpProg);
		if (_isSkip)
		{
			// GACHA_SKIP marks a popup reached by a tap skip, and GACHA one reached through
			// PopupGetAnimation.
			args.Add("getType", ModalArtifactGetAnimation.GET_TYPE.GACHA_SKIP);
		}
		else
		{
			args.Add("getType", ModalArtifactGetAnimation.GET_TYPE.GACHA);
		}

		//開封モーダルを表示
		UIManager.ShowModalNoBgmFade(
			"ModalArtifactGetAnimation",
			args,
			(cb) => {
				// 次のニンギョを表示
				m_resultIndex++;

				// 終了判定
				if (m_resultIndex >= GachaResultList.Count)
				{
					// When the index passes the end with several results, the Animator ends and
					// EndAnimation later opens the result list; with one result the screen returns
					// straight to ScreenGachaTop, passing GachaHeaderId only when the screen data
					// held a GachaHeader.
					if (GachaResultList.Count > 1)
					{
						// アニメーションの終了フラグをセット
						m_animator.SetBool("isEnd", true);
					}
					else
					{
						// 宝箱開封が一つならば、そのまま元の画面に戻る
						var gachaHeader = UIUtil.GetData<GachaHeader>(m_data, "GachaHeader", null);
						var data = new Dictionary<string, object>();
						if (gachaHeader != null) data.Add("GachaHeaderId", gachaHeader.GachaHeaderId);
						UIManager.ChangeScreen("ScreenGachaTop", data);
					}
				}
				else
				{
					// まだループさせる
					m_animator.SetBool("isLoop", true);
					// isLoop together with PLAYING lets the Animator go round again and a tap
					// start the next box, whose result is at the new m_resultIndex.
					m_animState = ANIMATION_STATE.PLAYING;
				}
			},
			false
		);
	}

    ///
    /// アニメーションスタート
    ///
    private void StartAnimation()
    {
        m_animator.enabled = true;
        m_effect.SetActive(true);
    }

    ///
    /// 宝箱の飛んでくるアニメーション開始
    ///
    public void StartInit()
    {
		BoxForceSetActive(true);
    }

    ///
    /// アニメーションループ再生中に動かす
    ///
    public void StartTreasureBoxOpen()
    {
		// Ignored after END and while a get modal is open, so the current result's popup can't
		// open twice; the tap, loop and end flags are cleared so the previous cycle's transitions
		// don't carry into this opening.
		if (m_animState == ANIMATION_STATE.END || m_animState == ANIMATION_STATE.POPUPGET) return;
		
		m_animator.SetBool("isTap", false);
		m_animator.SetBool("isLoop", false);
		m_animator.SetBool("isEnd", false);

		m_animState = ANIMATION_STATE.BOXOPEN;
    }

    /// 獲得ポップアップ表示
    public void PopupGetAnimation()
    {
		// Only the first call while in BOXOPEN shows the modal, because the state moves to
		// POPUPGET before the call and repeats are dropped.
		if (m_animState != ANIMATION_STATE.BOXOPEN) return;

		m_animState = ANIMATION_STATE.POPUPGET;
		_PopupGetAnimation(false);
    }

    ///
    /// アニメーション終了
    ///
    public void EndAnimation()
    {
		// Hides the boxes and stops the effect, the Animator and all sound effects, then sets END
		// so the skip button and StartTreasureBoxOpen ignore later calls.
		BoxForceSetActive(false);
        
        m_effect.SetActive(false);
        m_animator.enabled = false;

        GameSoundManager.Instance.stopAllSE();

		m_animState = ANIMATION_STATE.END;

		//次のリザルト画面の表示
		//リザルトが複数の場合はモーダルを開く。
		if (GachaResultList.Count > 1)
		{
			// The result-list modal receives this screen's own data; if its callback returns
			// isRestart true, the Animator is enabled with isRestart set and Init resets the
			// result index, state and effects, while m_playCnt reaches 2 or more so the textures
			// already set are kept.
			UIManager.ShowModalNoBgmFade("ModalArtifactGachaResultList", m_data,
				(cd) =>
				{
					//リスタートフラグがあった場合は、初めからアニメーションをやり直す
					if (cd.ContainsKey("isRestart") && (bool)cd["isRestart"])
					{
						//----------------------------------
						//　最初から再生する
						//----------------------------------
						// 表示開始フラグ
						m_animator.enabled = true;
						m_animator.SetBool("isRestart", true);
						Init();
						return;
					}

				}, false);
		}
		else
		{
			// 宝箱開封が一つならば、そのまま元の画面に戻る
			var gachaHeader = UIUtil.GetData<GachaHeader>(m_data, "GachaHeader", null);
			var data = new Dictionary<string, object>();
			if (gachaHeader != null) data.Add("GachaHeaderId", gachaHeader.GachaHeaderId);
			UIManager.ChangeScreen("ScreenGachaTop", data);
		}
    }

	///
	/// サウンド処理 ※Animatorから操作している
	///

	// 再生X2くらい
	public void PlaySE_Door()
	{
		// Each PlaySE method plays one fixed sound effect; EndAnimation stops them all through
		// stopAllSE.
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_CRANK);//再生
	}

	// 再生
	public void PlaySE_Door2()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_STOP);//再生
	}

	// 再生
	public void PlaySE_BoxJump()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_TREASURE_DROP);//再生
	}

	// 通常
	public void PlaySE_BoxFlash_Normal()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_GLOW);//再生
	}
	// よし
	public void PlaySE_BoxFlash_Good()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENEMY_BUFF_HEAL);//再生
	}
	// 超
	public void PlaySE_BoxFlash_Super()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_FLASH);//再生
	}

	// 宝箱開封させる
	public void PlaySE_BoxOpen()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PIECE_FIT);//再生
	}

	// カード評価画面出現時
	public void PlaySE_CardJump()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);//再生
	}

	// ティンカーベル光源移動時
	public void PlaySE_CharaMove()
	{
		if(m_isTinkerbell)
		{
			// Plays only when the CROSS1 herald appeared in this play, since Init resets
			// m_isTinkerbell on every play.
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE);//再生
		}
	}

    ///
    /// 画面を押下によるスキップ
	/// ループ中は結果表示ポップアップまでスキップ
	/// 宝箱開封中はアニメーション飛ばして獲得ポップ表示
	/// 
    ///
	public void OnPress()
    {
        // In PLAYING, a tap sets isTap and moves to EFFECTFIX, so further taps do nothing until
        // StartTreasureBoxOpen moves the state to BOXOPEN; isRestart is cleared so a replay begun
        // from the result list doesn't hold that flag. In BOXOPEN, a tap jumps to the popup as a
        // skip.
        if (m_animState == ANIMATION_STATE.PLAYING)
        {
	        //タップフラグの有効化
			m_animator.SetBool("isTap", true);
			m_animator.SetBool("isRestart", false);

		    //開始フラグの結果反映には1フレーム必要のため、ここで1F処理を止める
			m_animState = ANIMATION_STATE.EFFECTFIX;
		}
		else if(m_animState == ANIMATION_STATE.BOXOPEN)
		{
			PopupSkipGetAnimation();
		}
    }

    ///
    /// スキップボタン
    ///
    public void OnPressSkipButton()
    {
        // With several results, the skip button ends the whole sequence and opens the result list
        // unless it has already ended. With one, it forces BOXOPEN and shows the get popup at
        // once; after END, StartTreasureBoxOpen returns early, so PopupGetAnimation also does
        // nothing.
        if (GachaResultList.Count > 1)
        {
            // 複数結果表示の場合
            if (m_animState == ANIMATION_STATE.END) return;
            EndAnimation();
        }
        else
        {
            // 1つの結果表示の場合
            if (m_animState == ANIMATION_STATE.POPUPGET) return;
            StartTreasureBoxOpen();
            PopupGetAnimation();
        }
    }

    ///
    /// バックキー押下
    ///
    public override void OnBack()
    {

    }
}
