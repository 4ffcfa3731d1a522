/*
 * Plays a one-shot animation that moves the player's own row in a championship ranking list from
 * the previous rank to the current one. When it ends, it runs the "Callback" entry of the init
 * data and destroys itself. Initialize fills a ScrollViewSystem with one row per ranking entry.
 * SetAnimationData then finds the player's row and the row now holding the previous rank; any
 * failure jumps straight to ANIMATION_FINISHED. Update drives a state machine whose waiting states
 * are left only by coroutines, scroll-move callbacks, polling of the Animation component, or calls
 * to StateAnimationEnd. The LOCAL path slides rows inside the list, while the OVER path scrolls
 * the whole table over a looping background.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///
/// UIランキング.
///
/// </summary>
public class WidgetChampionshipRankingAnimation : UICommonWidget
{
	/// <summary>
	/// アニメーション状態;
	/// </summary>
	private enum ANIMATION_STATE
	{
		/// <summary>
		/// States mostly come in pairs: an action state runs its step once in Update and at once
		/// switches to its waiting state, which Update ignores or polls until a callback moves it
		/// on.
		/// </summary>
		NONE,                          //!< アニメーションされていない状態
		SETUP,                         //!< アニメーションを開始するための準備
		WATING_SETUP,                  //!< アニメーションの開始待ち
		MOVE_BEFORE_POSITION,          //!< デフになっていた位置に移動
		WAITIONG_MOVE_BEFORE_POSITION, //!< デフになっていた位置に移動待ち
		SELF_OUT,                      //!< 自分のいないランキング更新
		WAITING_SELF_OUT,              //!< 自分のいないランキング更新待ち
		MOVE_AFTER_POSITION,           //!< 本来の位置に戻す	
		WAITIONG_MOVE_AFTER_POSITION,  //!< 本来の位置に戻す待ち
		SELF_IN,                       //!< 自分を入れる
		WAITIING_SELF_IN,              //!< 自分を入れるのを待つ
		SET_OVERTAKE_ANIMATION,        //!< 追い抜きようのアニメーションをセットする
		OVER_CUT_IN,                   //!< 追い抜きのカットイン
		WAITING_OVER_CUT_IN,           //!< 追い抜きのカットインを待つ
		OVER_MOVE_AFTER_POSITION,      //!< 追い抜きようのポジションに移動
		WAITING_OVER_MOVE_AFTER_POSITION,//!< 追い抜きようのポジションに移動待ち
		OVER_SELF_IN,                  //!< 追い抜きで最後に挿入
		WAITING_OVER_SELF_IN,          //!< 追い抜きで最後に挿入待ち
		ANIMATION_FINISHED,            //!< アニメーション終了.
	}
	/// <summary>
	/// アニメーション状態
	/// </summary>
	private enum ANIMATION_TYPE
	{
		/// <summary>
		/// Set by SetAnimationType: OVER when no listed row carries the previous rank, so
		/// m_beforeIndex stays -1, and LOCAL otherwise.
		/// </summary>
		NONE,
		LOCAL,                         //!< 10位までのアニメーション
		OVER                           //!< 10位よりをまたぐアニメーション
	}

	/// <summary>
	/// スライドの時間.
	/// </summary>
	private const float MOVE_AFTER_POSITION_TIME = 1f;

	/// <summary>
	/// アニメーション前のオフセット;
	/// </summary>
	private const float SETUP_POSITION = 2000f;

	[SerializeField]
	private UIPanel framePanel = null;                   //!< フレームのパネル;

	[SerializeField]
	private GameObject goListViewObject = null;         //!< リストビュー;

	[SerializeField]
	private UILabel overtakeLabel = null;               //!< 追い抜き数表示用;

	[SerializeField]
	private UIPanel overtakePanel = null;              //!< 追い抜き数表示用のパネル;

	/// <summary>
	/// Parent under which SetOvertakeAnimation spawns a separate row showing the old rank when the
	/// player climbed from outside the listed rows.
	/// </summary>
	[SerializeField]
	private GameObject selfPosOnScrollAnim = null;      //!< スクロールアニメーションさせるときの自分の位置;

	/// <summary>
	/// Hidden by initUI and in OVER_SELF_IN, and shown and looped only on the OVER path;
	/// SetTableOvertakePosision shifts it opposite to the table scroll.
	/// </summary>
	[SerializeField]
	private UnityEngine.Animation m_scrollBgAnimation = null; 	//!< スクロールアニメーションのオブジェクト

	[SerializeField] GameObject[] cutinObjcts = null;   //!< オーバーテイクしたときのカットインオブジェクト;

	/// <summary>
	/// Restarted with the particle each time the counted-up integer changes in
	/// PlayOvertakeAnimation; both must be assigned for either to play.
	/// </summary>
	[SerializeField] TweenScale m_OvertakeNumScale = null; 			//!< スクロールさせるときに使うスケールのアニメーション

	[SerializeField] ParticleSystem m_OvertakeNumParticle = null;   //!< パーティクルのオブジェクト

	[SerializeField] UnityEngine.Animation m_getTopAnimation = null;       //!< 1位獲得カットイン

	private ScrollViewSystem m_ViewSystem = null;       //!< スクロールビュー;
	private ChampionshipRankingInfo m_rankinginfo = null;      //!< ランキングで必要な情報;
	private ChampionshipRankingData m_SelfRankingData = null;  //!< 自分のデータ

	/// <summary>
	/// Row height read from the player's row UIWidget; the scroll formulas assume every row shares
	/// this height.
	/// </summary>
	private float m_widgetSize = 0f;                    //!< Prefabのサイズ;

	private int m_beforeRank = 0;                       //!< 前回のランキング;

    private int m_afterRank = 0;                        //!< 現在のランキング;

    /// <summary>
    /// -1 means not found; SetAnimationType treats a -1 before index as the previous rank lying
    /// outside the listed rows.
    /// </summary>
    private int m_beforeIndex = -1;                     //!< 前回の要素;

    private int m_afterIndex = -1;                      //!< 現在の要素;

    /// <summary>
    /// The player's row's true local y, saved before the row is moved, so AnimateSlideInMyself can
    /// put it back.
    /// </summary>
    private float m_mySelfOriginalPos = 0f;              //!< 削除するときの現在の高さ;

    /// <summary>
    /// Last integer shown by the count-up; it starts at 0, so the first value 1 also triggers the
    /// pop effect.
    /// </summary>
    private int m_beforeOvertakeCount = 0;              //!< 前回の追い抜き数

    private ANIMATION_STATE m_animationstate = ANIMATION_STATE.NONE; //!< アニメーション状態.

    private ANIMATION_TYPE m_animationType = ANIMATION_TYPE.NONE; //!< アニメーション状態.

	/// <summary>
	/// 削除.
	/// </summary>
	public void DestroyAnimationWidget()
	{
		// Set before destroying so that Update, which Unity still runs until the deferred Destroy
		// takes effect, performs no further state action.
		m_animationstate = ANIMATION_STATE.NONE;
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="data">データ.</param>
	/// <param name="cb">コールバック</param>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// m_animation plays the overtake and cut-in clips and is polled by WAITING_OVER_CUT_IN.
		m_animation = this.gameObject.GetComponent<UnityEngine.Animation>();
		m_rankinginfo = UIUtil.GetData<ChampionshipRankingInfo>(data, "RankingInfo");
		m_beforeRank = UIUtil.GetData<int>(data , "LastRank");
		// Parks the widget at local y 2000 until a setup coroutine has positioned the rows and
		// reset y to 0.
		Util.SetLocalY(this.transform, WidgetChampionshipRankingAnimation.SETUP_POSITION);

		initUI();
		// Must follow initUI, which fetches and initialises the list view that SetRankingData
		// fills.
		SetRankingData();
	}
	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		switch (m_animationstate) {
		case ANIMATION_STATE.SETUP:
			if( m_animationType == ANIMATION_TYPE.LOCAL )
			{
				// Both coroutines yield before doing anything, so the WATING_SETUP assignment
				// below runs first and the coroutine's later state assignment wins.
				StartCoroutine(SetSlide());
			}else
			{
				//初期ポジションの設定
				StartCoroutine(SetSlideOvertake());
			}
			m_animationstate = ANIMATION_STATE.WATING_SETUP;
			break;
		case ANIMATION_STATE.MOVE_BEFORE_POSITION:
			SetBeforePosition();
			m_animationstate = ANIMATION_STATE.WAITIONG_MOVE_BEFORE_POSITION;
			break;
		case ANIMATION_STATE.SELF_OUT:
			bool selfout = true;
			AnimateSlideOutMyself( selfout );
			// A smaller rank number is better, so before > after means the player climbed; for
			// example, 8 to 3 counts up to 5 places.
			if( m_beforeRank > m_afterRank )
			{
                PlayOvertakeAnimation();
			}
			m_animationstate = ANIMATION_STATE.WAITING_SELF_OUT;
			break;
		case ANIMATION_STATE.MOVE_AFTER_POSITION:
			// The callback sets SELF_IN once the 0.5 s scroll completes; until then
			// WAITIONG_MOVE_AFTER_POSITION does nothing.
			SetAfterPosition( ()=>{m_animationstate = ANIMATION_STATE.SELF_IN;});
			AnimationToOriginalPosition();
			m_animationstate = ANIMATION_STATE.WAITIONG_MOVE_AFTER_POSITION;
			break;
		case ANIMATION_STATE.WAITIONG_MOVE_AFTER_POSITION://wait移動終了コールバック
			break;
		case ANIMATION_STATE.SELF_IN:
			bool selfin = true;
			AnimateSlideInMyself( selfin );
            // The first-place cut-in is played only on the LOCAL path.
            if( m_afterRank == 1 )
            {
                PlayGetTopAnimation();
            }
            m_animationstate = ANIMATION_STATE.WAITIING_SELF_IN;
			break;
		case ANIMATION_STATE.ANIMATION_FINISHED:
			// The optional completion callback runs whether the animation played or was skipped by
			// a failed setup.
			Action cb = UIUtil.GetData<Action>(m_data, "Callback");
			if(cb != null)
			{
				cb();
			}
			UnityEngine.Object.Destroy(this.gameObject);
			break;
		case ANIMATION_STATE.SET_OVERTAKE_ANIMATION:
			SetOvertakeAnimation();
			// A climb adds the cut-in and waits for it to finish; a drop goes straight to the
			// scroll.
			if( m_beforeRank > m_afterRank )
			{
				m_animationstate = ANIMATION_STATE.OVER_CUT_IN;
			}else
			{
				m_animationstate = ANIMATION_STATE.OVER_MOVE_AFTER_POSITION;
			}
			break;
		case ANIMATION_STATE.OVER_CUT_IN:
			PlayOvertakeCutInAnimation();
			m_animationstate = ANIMATION_STATE.WAITING_OVER_CUT_IN;
			break;
		case ANIMATION_STATE.WAITING_OVER_CUT_IN:
			// Polls the widget's own Animation component until the cut-in clip has stopped.
			if( m_animation.isPlaying )
			{
				break;
			}
			m_animationstate = ANIMATION_STATE.OVER_MOVE_AFTER_POSITION;
			break;
		case ANIMATION_STATE.OVER_MOVE_AFTER_POSITION:
			// Prepares the player's row with SetOutRightSidePosition before scrolling to its new
			// index and sliding it in.
			SetOutRightSideSelf();
			if( m_beforeRank > m_afterRank )
			{
				PlayOverOvertakeAnimation();
			}
			SetAfterPosition( ()=>{m_animationstate = ANIMATION_STATE.OVER_SELF_IN;} );
			m_animationstate = ANIMATION_STATE.WAITING_OVER_MOVE_AFTER_POSITION;
			break;
		case ANIMATION_STATE.OVER_SELF_IN:
			// The looping background is hidden as soon as the scroll arrives, before the player's
			// row slides in.
			TurnOffScrollAnimation();
			bool overin = true;
			AnimateSlideInMyself( overin );
			m_animationstate = ANIMATION_STATE.WAITING_OVER_SELF_IN;
			break;
		}
	}

	/// <summary>
	/// State用のアニメーション終了コールバック.
	/// </summary>
	public void StateAnimationEnd()
	{
		// Advances only the waiting states that end on a row's slide animation; a call in any
		// other state is ignored.
		switch (m_animationstate) {
		case ANIMATION_STATE.WAITING_SELF_OUT://wait自分アウトアニメーション終了;
			m_animationstate = ANIMATION_STATE.MOVE_AFTER_POSITION;
			break;
		case ANIMATION_STATE.WAITIING_SELF_IN://自分イン終了;
			// Clears the slide offsets on every row before finishing; the OVER path skips this
			// because it never sets them.
			SetListOriginalPosition();
			m_animationstate = ANIMATION_STATE.ANIMATION_FINISHED;
			break;
		case ANIMATION_STATE.WAITING_OVER_SELF_IN:
			m_animationstate = ANIMATION_STATE.ANIMATION_FINISHED;
			break;
		}
	}

	/// <summary>
	/// UIの初期化.
	/// </summary>
	private void initUI()
	{
		//リストビューの初期化.
		m_ViewSystem = goListViewObject.GetComponent<ScrollViewSystem>();
		// Init must run before SetRankingData passes rows to this view.
		m_ViewSystem.Init();

		//カットイン用オブジェクトを非表示.
		for(int i=0; i<cutinObjcts.Length; i++)
		{
			 if(cutinObjcts[i] != null){
				cutinObjcts[i].SetActive(false);
			} 
		}

		//枠のデプスを変更
		if(framePanel != null) SetPanelDepthByParent(framePanel, 2);

		//オブジェクトリストのデプスを変更
		if(m_ViewSystem.ScrollView != null) SetPanelDepthByParent(m_ViewSystem.ScrollView.panel, 3);

		//追い抜き数表示のデプスを変更
		if(overtakePanel != null) SetPanelDepthByParent(overtakePanel, 4);

		//スクロールアニメーションをオフにする
		TurnOffScrollAnimation();
	}
	/// <summary>
	/// アニメーション用のデータを保持をする.
	/// </summary>
	private bool SetAnimationData()
	{
		// Any false return sends the machine straight to ANIMATION_FINISHED; a previous rank of 0
		// or less leaves nothing to animate from.
		if(m_beforeRank <= 0 )
		{
			Debug.LogWarning("m_beforeRank is 0");
			return false;
		}
		//現在のランキングの位置を代入;
		for(int i=0; i<m_ViewSystem.ObjectList.Count; i++)
		{
			// Only the first row flagged as the player's is used.
			ListPartChampionshipRankng rankng = m_ViewSystem.ObjectList[i].MyGameObject.GetComponent<ListPartChampionshipRankng>();
			if(rankng.IsSelf())
			{
				// An unchanged rank is rejected here, before m_afterIndex is set.
				if(rankng.GetRank() == m_beforeRank)
				{
					Debug.LogWarning("現在のランクと過去のランクが同じ");
					return false;
				}
				m_afterRank = rankng.GetRank();
				m_afterIndex = i;
				break;
			}
		}
		//前回のランキングの位置を代入;
		for(int i=0; i<m_ViewSystem.ObjectList.Count; i++)
		{
			ListPartChampionshipRankng rankng = m_ViewSystem.ObjectList[i].MyGameObject.GetComponent<ListPartChampionshipRankng>();
			// For example, previous rank 25 in a list that stops at rank 10 finds no row and
			// leaves -1, which selects the OVER path.
			if(rankng.GetRank() == m_beforeRank)
			{
				m_beforeIndex = i;
				break;
			}
		}
		
		// This also covers the case where no row is flagged as the player's.
		if(m_afterIndex == -1)
		{
			Debug.LogWarning("現在のランクが見つからない");
			return false;
		}

		List<ChampionshipRankingData> rankingdate = m_rankinginfo.ChampionshipRankingDataList;
		for(int i=0; i<rankingdate.Count; i++)
		{
			// There is no break, so if several entries are flagged as self, the last one wins.
			if(rankingdate[i].self)
			{
				m_SelfRankingData = rankingdate[i];
			}
		}

		SetAnimationType();

		return true;
	}
	/// <summary>
	/// アニメーションのタイプを設定
	/// </summary>
    private void SetAnimationType()
	{
		if(m_beforeIndex == -1)
		{
			m_animationType = ANIMATION_TYPE.OVER;
		}else
		{
			m_animationType = ANIMATION_TYPE.LOCAL;
		}
	}
	/// <summary>
	/// ランキング情報の設定.
	/// </summary>
	void SetRankingData()
	{
		// Without ranking info, no rows are built and the widget finishes on its next Update.
		if(m_rankinginfo != null)
		{
			List<ChampionshipRankingData> rankingdate = m_rankinginfo.ChampionshipRankingDataList;

			List<Dictionary<string, object>> paramlist = new List<Dictionary<string, object>>();

			for (int i=0; i<rankingdate.Count; ++i)
			{
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("RankData", rankingdate[i]);
				// Each row receives this widget alongside its own ranking entry.
				param.Add("WidgetChampionshipRankingAnimation", this);
				paramlist.Add(param);
			}

			m_ViewSystem.SetData("ListPartChampionshipRankng", paramlist);

			// SetAnimationData reads the rows just created, so it must follow SetData.
			if( SetAnimationData() )
			{
				//アニメーション用の情報を送れたので、アニメーションに送る;
				m_animationstate = ANIMATION_STATE.SETUP;
			}else
			{
				m_animationstate = ANIMATION_STATE.ANIMATION_FINISHED;
			}
		}
		else
		{
			m_animationstate = ANIMATION_STATE.ANIMATION_FINISHED;
		}
	}
	/// <summary>
	/// 終了場所へのスライド;
	/// </summary>
	IEnumerator  SetSlide()
	{
        // Waits until the end of the frame so the list set up in Initialize is in place before row
        // positions are read and moved.
        yield return new WaitForEndOfFrame();
		AnimationSlidePosition();
		Util.SetLocalY(this.transform , 0f);
		m_animationstate = ANIMATION_STATE.MOVE_BEFORE_POSITION;
	}
	/// <summary>
	/// 自分のスライドアウト;
	/// </summary>
	/// <param name="_needwait">例外でつかう</param>
	private void AnimateSlideOutMyself(bool _needwait)
	{
		//自分のランキング更新
		for(int i=0; i<m_ViewSystem.ObjectList.Count; i++)
		{
			ListPartChampionshipRankng rankng = m_ViewSystem.ObjectList[i].MyGameObject.GetComponent<ListPartChampionshipRankng>();
			if(rankng.IsSelf())
			{
				rankng.PlayAnimationSlideOut(_needwait);
                break;
			}
		}
	}
	/// <summary>
	/// 自分のスライドイン;
	/// </summary>
	/// <param name="_needwait">If set to <c>true</c> アニメーション終了時にコールバックを送るかどうか.</param>
	private void AnimateSlideInMyself(bool _needwait)
	{
		//自分のランキング更新
		for(int i=0; i<m_ViewSystem.ObjectList.Count; i++)
		{
			ListPartChampionshipRankng rankng = m_ViewSystem.ObjectList[i].MyGameObject.GetComponent<ListPartChampionshipRankng>();
			if(rankng.IsSelf())
			{
				Util.SetLocalY(m_ViewSystem.ObjectList[i].MyGameObject.transform , m_mySelfOriginalPos);
				rankng.SetupRank(m_afterRank, true);
				rankng.PlayAnimationSlideIn(_needwait);
				break;
			}
		}
	}
	/// <summary>
	/// アニメーション終了場所へのポジション設定
	/// </summary>
	private void AnimationSlidePosition()
	{
		int newMaxIndex = 0;//新しい終了.
		int oldMaxIndex = 0;//古い終了

		// Picks the rows between the old and new slots, excluding the player's. Climbing from
		// index 5 to 2 covers rows 3 to 5, dropping from 2 to 5 covers rows 2 to 4, and the flag
		// gives the direction.
		if(m_afterIndex < m_beforeIndex)
		{
			newMaxIndex = m_afterIndex + 1;
			oldMaxIndex = m_beforeIndex + 1;
		}else
		{
			newMaxIndex = m_beforeIndex;
			oldMaxIndex = m_afterIndex;
		}
		for(int i=newMaxIndex; i<oldMaxIndex; i++)
		{	
			ListPartChampionshipRankng rankng = m_ViewSystem.ObjectList[i].MyGameObject.GetComponent<ListPartChampionshipRankng>();
			if(rankng != null)
			{
                rankng.SetSlidePosition( (m_afterIndex < m_beforeIndex) );
			}
		}

		// Saves the player's true y, then moves the row onto the old slot and relabels it with the
		// previous rank, so the list first shows the old standing.
		m_mySelfOriginalPos = m_ViewSystem.ObjectList[m_afterIndex].MyGameObject.transform.localPosition.y;

		ListPartChampionshipRankng rank = m_ViewSystem.ObjectList[m_afterIndex].MyGameObject.GetComponent<ListPartChampionshipRankng>();
		
		float height = m_ViewSystem.ObjectList[m_beforeIndex].MyGameObject.transform.localPosition.y;
		Util.SetLocalY(m_ViewSystem.ObjectList[m_afterIndex].MyGameObject.transform , height);
		if(rank != null)
		{
			rank.SetupRank(m_beforeRank , true);
		}
	}
	/// <summary>
	/// 元の位置へ戻す;
	/// </summary>
	private void SetListOriginalPosition()
	{
		for(int i=0; i<m_ViewSystem.ObjectList.Count; i++)
		{
			ListPartChampionshipRankng rankng = m_ViewSystem.ObjectList[i].MyGameObject.GetComponent<ListPartChampionshipRankng>();
			if(rankng != null)
			{
                rankng.ResetSlidePosition();
			}
		}
	}
	/// <summary>
	/// 元の位置までアニメーションさせる
	/// </summary>
	private void AnimationToOriginalPosition()
	{
		for(int i=0; i<m_ViewSystem.ObjectList.Count; i++)
		{
			ListPartChampionshipRankng rankng = m_ViewSystem.ObjectList[i].MyGameObject.GetComponent<ListPartChampionshipRankng>();
			if(rankng != null)
			{
				// Every row gets the same direction flag that AnimationSlidePosition used.
				rankng.SetSlidePositionAnimation( ( m_afterIndex < m_beforeIndex) );
			}
		}
	}
	/// <summary>
	/// 更新後の場所にスクロールをアニメーションさせる
	/// </summary>
	/// <param name="_cb">コールバック.</param>
	private void SetAfterPosition(Action _cb = null)
	{
		// Scrolls so the row at m_afterIndex is in view. For example, panel height 600, row height
		// 100 and index 3 give y = -300 + 300 - 100 = -100, while x and z keep their current
		// values.
		m_widgetSize = m_ViewSystem.ObjectList[m_afterIndex].MyGameObject.GetComponent<UIWidget>().height;
		Vector3 movepos = m_ViewSystem.transform.localPosition;
		movepos.y = ( m_ViewSystem.ScrollView.panel.height * -0.5f ) + ( m_widgetSize * m_afterIndex ) - m_widgetSize;
		m_ViewSystem.MoveToPositionSmooth( movepos , 0.5f , _cb , iTween.EaseType.easeOutSine);
	}
	/// <summary>
	/// デフになっていた場所に移動させる
	/// </summary>
	private void SetBeforePosition()
	{
		// Same formula as SetAfterPosition but with m_beforeIndex, over 0.3 s; its callback starts
		// SELF_OUT.
		m_widgetSize = m_ViewSystem.ObjectList[m_afterIndex].MyGameObject.GetComponent<UIWidget>().height;
		Vector3 movepos = m_ViewSystem.transform.localPosition;
		movepos.y = ( m_ViewSystem.ScrollView.panel.height * -0.5f ) + ( m_widgetSize * m_beforeIndex ) - m_widgetSize;
		m_ViewSystem.MoveToPositionSmooth( movepos , 0.3f , ()=>{m_animationstate = ANIMATION_STATE.SELF_OUT;} , iTween.EaseType.easeInOutCubic);
	}
	/// <summary>
	/// 順位の変更アニメーション
	/// </summary>
	private void PlayOvertakeAnimation()
	{
		if(m_animation != null)
		{
			// Counts from 1 to the number of places gained over MOVE_AFTER_POSITION_TIME; Ceiling
			// makes the shown number step up early, so 1.2 already shows 2.
			int result = m_beforeRank - m_afterRank;

			iTween.ValueTo( this.gameObject , iTween.Hash(
				"time"      , MOVE_AFTER_POSITION_TIME,
				"from"      , 1,
				"to"        , result,
				"onupdate"  , (System.Action<float>)((float value) =>
				{
					int number  = (int)Math.Ceiling(value);
					overtakeLabel.text = number.ToString();

                    if( m_OvertakeNumScale != null && m_OvertakeNumParticle != null )
                    {
						// The pop effect and sound fire only when the displayed integer changes,
						// not on every tween update.
						if( m_beforeOvertakeCount != number )
						{
	                        m_OvertakeNumScale.ResetToBeginning();
	                        m_OvertakeNumScale.PlayForward();
	                        m_OvertakeNumParticle.Play();
	                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_RESULT_KILL, false, true, 3);
						}
                    }
					m_beforeOvertakeCount = number;
				})
			));
			//上位からの順位の変更アニメーション
			m_animation.Play("PVPRankingOvertake1");
		}
	}
	/// <summary>
	/// トップ10以外のオーバーテイクアニメーションの為の初期ポジションセット
	/// </summary>
	private IEnumerator  SetSlideOvertake()
	{
		// Like SetSlide, it waits a frame, then sets the OVER start positions and hands over to
		// SET_OVERTAKE_ANIMATION.
		yield return new WaitForEndOfFrame();
		SetTableOvertakePosision();
		Util.SetLocalY(this.transform , 0f);
		m_animationstate = ANIMATION_STATE.SET_OVERTAKE_ANIMATION;
	}

	/// <summary>
	/// Used only on the OVER path, just before the scroll to the new index.
	/// </summary>
	private void SetOutRightSideSelf()
	{
		for(int i=0; i<m_ViewSystem.ObjectList.Count; i++)
		{
			ListPartChampionshipRankng rankng = m_ViewSystem.ObjectList[i].MyGameObject.GetComponent<ListPartChampionshipRankng>();
			if(rankng.IsSelf())
			{
				rankng.SetOutRightSidePosition();
				break;
			}
		}
	}

	/// <summary>
	/// テーブルのオーバーアニメーション用ポジション設定
	/// </summary>
	private void SetTableOvertakePosision()
	{
		m_widgetSize = m_ViewSystem.ObjectList[m_afterIndex].MyGameObject.GetComponent<UIWidget>().height;

		float height = 0;
		if(m_beforeRank > m_afterRank)
		{
			// Offsets the table by row height × row count, upward when climbing and downward when
			// dropping; 10 rows of 100 give ±1000, and the background moves by the opposite
			// amount.
			height = m_widgetSize * m_ViewSystem.ObjectList.Count;
		}else
		{
			height = -(m_widgetSize * m_ViewSystem.ObjectList.Count);
		}

		m_ViewSystem.ScrollView.MoveToPosition(Vector3.up* height);
		Util.SetLocalY(m_scrollBgAnimation.transform , -height);
	}
	/// <summary>
	///10位以下の順位アニメーションの為のアニメーション
	/// </summary>
	private void SetOvertakeAnimation()
	{
		m_mySelfOriginalPos = m_ViewSystem.ObjectList[m_afterIndex].MyGameObject.transform.localPosition.y;
		//下がるアニメーションだけ先に生成しておく
		if(m_beforeRank > m_afterRank)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			// This is the same entry object held in the ranking info list, so ChangeRank rewrites
			// that entry's rank to the previous one.
			ChampionshipRankingData data = m_SelfRankingData;
			data.ChangeRank(m_beforeRank);
			param.Add("RankData", data);
			param.Add("WidgetChampionshipRankingAnimation", this);
			// The extra row shows the old rank at selfPosOnScrollAnim while the table scrolls.
			UIManager.LoadCommonWidget("ListPartChampionshipRankng", param ,selfPosOnScrollAnim.transform, true);
		}
		if(m_scrollBgAnimation != null)
		{
			m_scrollBgAnimation.gameObject.SetActive(true);
			if(m_beforeRank > m_afterRank)
			{
				m_scrollBgAnimation.Play("PVPRankingScrollUP");
			}else
			{
				m_scrollBgAnimation.Play("PVPRankingScrollDown");
			}
			// Loops until TurnOffScrollAnimation hides it in OVER_SELF_IN.
			m_scrollBgAnimation.wrapMode = UnityEngine.WrapMode.Loop;
		}

	}
	/// <summary>
	/// オーバーテイク用のスクロールランキングのオフにする.
	/// </summary>
	private void TurnOffScrollAnimation()
	{
		if(m_scrollBgAnimation != null)
		{
			m_scrollBgAnimation.gameObject.SetActive(false);
		}	
	}
	/// <summary>
	/// オーバーテイク（カットイン）アニメーションの再生
	/// </summary>
	private void PlayOvertakeCutInAnimation()
	{
		if(m_animation != null)
		{
			m_animation.Play("PVPRankingOvertake3");
		}
	}
	/// <summary>
	/// オーバーテイクアニメーションの上位へジャッンプする時の再生.
	/// </summary>
	private void PlayOverOvertakeAnimation()
	{
		if(m_animation != null)
		{
			int result = m_beforeRank - m_afterRank;

			// Unlike the LOCAL count-up, this path uses the label's own interpolation from 1 to
			// the places gained over 1 s, with no pop effect or sound.
			overtakeLabel.InterpolateNumbers(1, result, 1f);

			m_animation.Play("PVPRankingOvertake2");
		}
	}

    /// <summary>
    /// 1位獲得カットインアニメーションの再生
    /// </summary>
    private void PlayGetTopAnimation()
    {
        if(m_getTopAnimation != null)
        {
            m_getTopAnimation.Play("PVPRankingOvertake4");
        }
    }

	/// <summary>
	/// オーバーテイク時のアニメーションで呼び出される音声
	/// </summary>
	public void PlayOvertakeCutInSound()
    {
        // These public, parameterless sound hooks are not called anywhere in this class.
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANKING_ANIMATION_OVERTAKE);

    }
    /// <summary>
    /// カウントアップ時のアニメーションで呼び出される音声
    /// </summary>
    public void PlayCountUpSound()
	{
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_SKILL_FEATURE);
	}
}
