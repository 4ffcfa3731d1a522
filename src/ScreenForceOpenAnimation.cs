// ==================================================================================
// 強制開放隠し強制アニメーション
// ==================================================================================
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the forced-open stage animation for one monster, then moves to the world map focused on
/// the given stage. Initialize sets up the data with the animator disabled, Update starts the
/// animation once the screen transition ends, and EndForceOpen leaves the screen.
/// </summary>
public class ScreenForceOpenAnimation : UIScreen
{
	/// <summary>
	/// The state moves from STOP to PLAYING once, in Update, and the shown code never sets it back.
	/// </summary>
	private enum ANIMATION_STATE
	{
		STOP,		// アニメーションしていない
		PLAYING,	// アニメーション中
	}

	// モンスター画像情報
	[Header( "For Monster Image" )]
	[SerializeField] private List<UITexture>	monsterTextures;

	// アニメーション
	[Header( "For Animation" )]
	[SerializeField] private Animator			m_animator;


	[SerializeField] private UILabel			m_bossName;

	// アニメーションの再生状態
	private ANIMATION_STATE m_animState;

	// アニメーションさせるモンスターのID
	private int m_monsterId = -1;
	// フォースオープン演出後に遷移するべきステージID
	private int m_worldStageId = -1;

	// 画面を表示した際に呼ばれます。
	void Awake()
	{
	}

	/// <summary>
	/// UIの参照情報を設定
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cb">Cb.</param>
	public override void Initialize( Dictionary <string, object> data, System.Action<Dictionary <string, object>> cb )
	{
		// With null data the method returns before base.Initialize; the IDs stay at -1 and the
		// animator is not fetched or disabled.
		if(data == null) { return; }
		m_monsterId			= UIUtil.GetData<int>(data, "monsterId", 		-1);
		m_worldStageId		= UIUtil.GetData<int>(data, "worldStageId", 	-1);

		//モンスター名取得
		WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData( m_worldStageId );
		if (m_bossName != null && worldStageMasterData != null) {
			m_bossName.text = worldStageMasterData.Name;
		}

		
		m_animState			= ANIMATION_STATE.STOP;

		// The serialized reference is replaced by the Animator on this object and disabled, so
		// nothing plays during the screen transition.
		m_animator			= this.gameObject.GetComponent<Animator>();
		m_animator.enabled	= false;

		SetupMainMonster();

		// BGMを消す
		GameSoundManager.Instance.setBgmNextVol( 0 );

		// この時点ではアニメータをstop状態にしておく
		base.Initialize( data, cb );

	}

	// アニメーション終了時にアニメーションから呼ばれる.
	public void EndForceOpen()
	{
		// 呼び出されたタイミングのサウンドを止める
		GameSoundManager.Instance.stopAllSE();

		// BGM音量を戻す
		GameSoundManager.Instance.setBgmNextVol( 1f );

		// 画面遷移のパラメータ作っといて
		Dictionary <string, object> param = new Dictionary<string, object>();
		// The world map receives a flag that forces the publicity popup and the stage ID to jump
		// to.
		param.Add( "ForcePublicityPopup", true );			// 宣伝を見させる為のフラグ
		param.Add( "JumpToLevel", m_worldStageId );			// ステージID
		UIManager.ChangeScreen( "ScreenWorldMap", param );
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// 停止中の時だけ処理
		if( m_animState != ANIMATION_STATE.STOP ){ return; }

		// アニメーション開始
		if( !UIManager.IsInTransition() )
		{
			// Enabling the animator here and switching to PLAYING means the animation and its
			// sound start only once, after the transition finishes.
			m_animator.enabled		= true;
			m_animState	= ANIMATION_STATE.PLAYING;

			// 強制開放SE開始
			PlaySE();
		}
	}


	// モンスター画像準備
	// アニメ中に表示されるキャラの準備をする.
	public void SetupMainMonster()
	{
		// Every texture in the list gets the same monster, so each one shows m_monsterId.
		for( int flg = 0; flg < monsterTextures.Count; flg++ )
		{
			MonsterManager.SetMonsterTexture( m_monsterId, monsterTextures[flg], null, true );
		}
	}


	/// <summary>
	/// Animatorが持ってるTrigger名をスクリプトから呼んでるだけ
	/// 画面をタッチ時にTrigger
	/// </summary>
	public void OnPress()
	{
		// Sets the animator's Press trigger; the animator decides what a tap does.
		m_animator.SetTrigger( "Press" );
	}

	//=========================

	// 演出でSE再生を仕込んでる場合の再生用
	public void PlaySE()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_STAGE_FORCE_OPEN, false, false, 3 );
	}

	/// <summary>
	/// 戻るボタンを押した時の処理
	/// </summary>
	public override void OnBack()
	{
		// 何もしない
	}
}
