/*
 * Runs the stage-clear reward list as a frame-driven state machine. Initialize takes the reward
 * items and the extra artifact and weapon lists from the data dictionary, resets the buttons and
 * mana labels, and sets m_rewardState to its first step. Update reads m_rewardState each frame,
 * starts one coroutine per phase and moves straight to the matching WAITING state so the coroutine
 * starts only once; each coroutine writes the next state when it finishes. The phases run in
 * order: drop one treasure row per item (LineResultItem), optionally show the monster gauge
 * (DrawMonsterGaugeMax), open each row (DrawResultItem), then show the closing buttons in END.
 * m_isSkip, set by OnSkip, is read by the coroutines at each item to switch to instant display.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ModalStageClearRewardList : UIWindow {
	private enum ITEM_REWARD_STATE {
		NONE = 0,
		ITEM_LINE_ANIMATION,
		ITEM_LINE_ANIMATION_WAITING,
		MONSTER_GAUGE_MAX_ANIMATION,
		MONSTER_GAUGE_MAX_ANIMATION_WAITING,
		ITEM_GET_ANIMATION,
		ITEM_GET_ANIMATION_WAITING,
		ITEM_COMPLETE_ANIMATION,
		ITEM_COMPLETE_ANIMATION_WAITING,
		END,
	}
	/// <summary>
	/// Passed as the iTween time argument, so it is the duration of each count-up in seconds rather
	/// than a per-frame rate.
	/// </summary>
	private const float COUNT_ANIMATION_RATE = 0.5f; // マナが加算される速度


	private Vector3 				m_ScrollPositionTarget;		// スクロール位置の目標値
	/// <summary>
	/// Scroll position captured in Initialize; scrolling back to it returns the list to its top.
	/// </summary>
	private Vector3					m_ScrollFirestPosition;
	/// <summary>
	/// Scroll target reached once every row has been dropped; after a skip, the list scrolls back
	/// here so the last rows stay in view.
	/// </summary>
	private Vector3					m_ScrollLastPosition;		
	/// <summary>
	/// Set on every ScrollToTarget call so the caller can attach onFinished to the spring it just
	/// started.
	/// </summary>
	private SpringPanel 			m_SpringPanel;
	private MultiPlayerBtnOverlay 	m_mpbOverlay;

	[SerializeField] private UIScrollView m_UIScrollView;	// スクロールビュー
	[SerializeField] private UIGrid m_UIGrid;				// アイテム用グリッド
	[SerializeField] private UIPanel m_UIPanel;				// メッセージウィンドウパネル
	[SerializeField] private BoxCollider m_scrollCollider = null;
	
	[SerializeField] private GameObject m_backButton = null;

	[SerializeField] private GameObject m_skipButton = null;
	[SerializeField] private GameObject m_twoButtons = null;
	[SerializeField] private UILabel m_totalManaLabel;
	[SerializeField] private UILabel m_getManaLabel;
	/// <summary>
	/// Kept in step with the label text by _setTotalMana and used as the start value of the final
	/// count-up.
	/// </summary>
	private int m_totalMana;
	/// <summary>
	/// Mana collected from GAME_MONEY items during the reveal; at the end it is counted down to
	/// zero while the total rises by the same amount.
	/// </summary>
	private int m_getMana;
	/// <summary>
	/// Index of the next unused entry in exRewardArtifacts; it advances by one after each
	/// artifact's animation modal closes.
	/// </summary>
	private int m_exDataIdx = 0;
	/// <summary>
	/// Same role as m_exDataIdx, for exRewardWeapons.
	/// </summary>
	private int m_exWeaponDataIdx = 0;
	[SerializeField] private ParticleSystem manaEffect;
	[SerializeField] private Transform getManaPosition;
	[SerializeField] private Transform totalManaPosition;
	[SerializeField] private GameObject SeasonalInfoButton;

	[SerializeField] private GameObject m_hukidashiEncounter = null;
	[SerializeField] private GameObject m_retryBtn;
	[SerializeField] private GameObject m_retryBtnDisabled;

	[SerializeField] private Transform m_bottomPos;
	[SerializeField] private Transform m_wrapObj;

	[SerializeField]
	private ModalStageClearRewardList.ITEM_REWARD_STATE m_rewardState = ITEM_REWARD_STATE.NONE;

	private List <ResultItem> m_itemsList = new List<ResultItem>();		// 報酬のアイテムリスト
	private List <ResultItem> m_preOrderdItemsList = new List<ResultItem>();
	/// <summary>
	/// Each row object is added at the same moment as its component in itemRewardList, so both
	/// lists share indices.
	/// </summary>
	private List <GameObject> itemObjList = new List<GameObject>();
	/// <summary>
	/// Filled one row per item, in m_itemsList order, by ShowTresureBox or SkipDisplay, so
	/// itemRewardList[i] is the row for m_itemsList[i] in DrawResultItem.
	/// </summary>
	private List <ListPartRewardMonsterPiece> itemRewardList = new List<ListPartRewardMonsterPiece>();
	/// <summary>
	/// Whole rows that fit in the panel, truncated; for example a panel height of 400 and a cell
	/// height of 100 give 4, and DrawResultItem pages forward by this many rows.
	/// </summary>
	private int m_itemListNum = -1; //一画面に示せるアイテム数
	private DungeonDropChunkData animChunkData; //モンスターを入手した際のアニメーション用のデータ
	/// <summary>
	/// Cleared by MonsterGetAnimationEnd; while true, ITEM_COMPLETE_ANIMATION_WAITING holds the
	/// state machine.
	/// </summary>
	private bool isPlayingPieceAnim = false; //モンスターを入手した際のアニメーション用のデータ

	[SerializeField]
	GameObject goBrnRareBoss;

	/// <summary>
	/// Set at the end of SetPanelDepths; the first state waits on it so rows are not created before
	/// the panel depths are adjusted.
	/// </summary>
	private bool isInitialized = false;
	private int m_MaxItemRowNum = 0;			// 取得アイテム最大行数
	private bool m_isSkip = false;
	/// <summary>
	/// Makes DrawMonsterGauge act only once, so the second Hide call, made from the gauge modal's
	/// callback, reaches base.Hide.
	/// </summary>
	private bool MonsterGaugeDrawn = false;
	/// <summary>
	/// Set when the slide help's action changes screen, so closing the help does not then open the
	/// level-select modal.
	/// </summary>
	private bool GoToTop = false;
	private Texture BannerTexture = null;
	
	private List<ExtraRewardArtifact> exRewardArtifacts = new List<ExtraRewardArtifact>();
	private List<ExtraRewardWeapon> exRewardWeapons = new List<ExtraRewardWeapon>();

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="data">初期化用データ</param>
	/// <param name="cb">終了時のコールバック関数</param>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{

		// The base call must run first, since later steps read m_data through UseAutoLoad and rely
		// on the base window setup.
		base.Initialize( data, cb );
		// Starting state; Update will not act on it until isInitialized becomes true.
		m_rewardState = ITEM_REWARD_STATE.ITEM_LINE_ANIMATION;

		// Each key is optional; a missing key leaves the field at its empty list, so an empty
		// reward set goes straight to completion.
		if (data.ContainsKey("itemList")) {
			m_preOrderdItemsList = (List<ResultItem>)data["itemList"];
		}

		if (data.ContainsKey("resultExRewardAfs")) {
			exRewardArtifacts = (List<ExtraRewardArtifact>)data["resultExRewardAfs"];
		}
		if (data.ContainsKey("resultExRewardWps")) {
			exRewardWeapons = (List<ExtraRewardWeapon>)data["resultExRewardWps"];
		}
		
		UIUtil.SetActive (SeasonalInfoButton, false);

		// Both fields now refer to the same list instance.
		m_itemsList = m_preOrderdItemsList;	// 表示するアイテムリストを決定後設定


		// The window cannot be closed by tapping outside until END turns this back on.
		CloseOnOutsideTouch = false;  //完了前には表示不可

		// スクロールの当たり判定OFF
		m_scrollCollider.enabled = false;

		// アイテム取得最大行数の決定
		if(m_MaxItemRowNum < m_itemsList.Count) {
			m_MaxItemRowNum = m_itemsList.Count;
		}
	
		//1画面が何行以上で、表示する報酬が何行以上なら、スクロールが走る。
		m_itemListNum = (int)(m_UIPanel.height / m_UIGrid.cellHeight);

		//滑らかスクロールの目標設定
		m_ScrollPositionTarget = m_UIScrollView.transform.localPosition;
		m_ScrollFirestPosition = m_ScrollPositionTarget;
		m_ScrollLastPosition = m_ScrollPositionTarget;


		// All closing buttons start hidden; END shows the ones that apply. Only the skip button is
		// visible during the reveal.
		m_backButton.SetActive(false);
		m_twoButtons.SetActive(false);
		m_retryBtn.SetActive(false);
		m_retryBtnDisabled.SetActive(false);
		m_skipButton.SetActive(true);
		m_isSkip = false;

		m_totalMana = 0;
		m_getMana = 0;
		m_exDataIdx = 0;
		// The total label starts from the mana held before this stage's rewards are added.
		int totalMana = Singleton<StageResultManager>.Instance.getPreMana();
		_setTotalMana(totalMana);

		// when Multi-play, hide 'privateMessenger' overlay
		GameObject overlay = UIManager.Internal.GetOverlay("MultiPlayerBtnOverlay");
		// The overlay is hidden for the whole reveal and shown again in END.
		if (overlay != null) {
			m_mpbOverlay = overlay.GetComponent<MultiPlayerBtnOverlay>();
			if (m_mpbOverlay != null) {
				m_mpbOverlay.SetActive(false);
			}
		}

		//depth調整
		StartCoroutine(SetPanelDepths());

		// When a retry button or retry message will be shown, m_wrapObj is pulled down so
		// m_bottomPos sits on the bottom edge of the camera view. Example: bottom marker at y -0.8
		// and viewport bottom at y -1.0 give yBalance 0.2, and the wrapper moves down by 0.2. A
		// marker already at or below the edge leaves the wrapper where it is.
		DungeonResultData resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;
		if (resultData != null && (resultData.ShowRetryOnReward || !string.IsNullOrEmpty(resultData.questRetryMsg))) {
			if (m_bottomPos && m_wrapObj) {
				var tapY = m_bottomPos.position.y;
				var bottomY = UIManager.Camera.ViewportToWorldPoint(Vector2.zero).y;
				var yBalance = tapY - bottomY;
				if (yBalance > 0) {
					Vector3 newPos = m_wrapObj.position;
					newPos.y -= yBalance;
					m_wrapObj.position = newPos;
				}
			}
		}
	}//func

	/// <summary>
	/// Sets the stored value and the label together; the format adds thousands separators, so 12345
	/// shows as 12,345.
	/// </summary>
	private void _setTotalMana(int mana) {
		m_totalMana = mana;
		m_totalManaLabel.text = string.Format("{0:#,##0}", mana);
	}
	private void _setGetMana(int mana) {
		m_getMana = mana;
		m_getManaLabel.text = string.Format("{0:#,##0}", mana);
	}
	/// <summary>
	/// The label tweens from the old value to the new one while m_getMana is raised at once, so
	/// later additions start from the correct total even if a tween is still running.
	/// </summary>
	private void _addGetMana(int mana) {
		manaEffect.transform.position = getManaPosition.position;
		// Turning the effect off and back on restarts it from its first frame each time mana is
		// added.
		manaEffect.gameObject.SetActive(false);
		
		// SE
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT);

		CountUpAnimation(m_getManaLabel, m_getMana, m_getMana+mana, COUNT_ANIMATION_RATE, delegate () {});
		m_getMana += mana;
		
		manaEffect.gameObject.SetActive(true);
		foreach (ParticleSystem ps in manaEffect.gameObject.GetComponentsInChildren<ParticleSystem>(true)) {
			ps.Play ();
		}
		manaEffect.Play();
	}

	/// <summary>
	/// NGUI may assign the widget's panel after the first frame, so the loop waits until it exists
	/// before raising depths; this window goes up by 3 and each child panel is then set relative to
	/// it.
	/// </summary>
	private IEnumerator SetPanelDepths()
	{
		UIWidget w = GetComponent<UIWidget>();
		while (w.panel == null) {
			yield return new WaitForEndOfFrame();
		}
		w.panel.depth += 3;
		foreach (var childPanel in transform.GetComponentsInChildren<UIPanel>(true)) {
			SetPanelDepthByParent(childPanel, childPanel.depth);
		}
		isInitialized = true;
	}

	/// <summary>
	/// 指定座標へ、滑らかスクロールイン
	/// </summary>
	private void ScrollToTarget(Vector3 _targetPosition)
	{
		// Starts a spring scroll with strength 10 toward the given local position; callers attach
		// onFinished right after, and their wait loops depend on that callback.
		m_SpringPanel = SpringPanel.Begin(m_UIScrollView.gameObject, _targetPosition, 10f);
	}

	/// <summary>
	/// Each active state starts its coroutine and moves to a WAITING state at once, so a coroutine
	/// is never started twice; the WAITING states do nothing, and the coroutine sets the next state
	/// itself.
	/// </summary>
	void Update() {
		switch( m_rewardState ) {
		case ITEM_REWARD_STATE.NONE:
			break;
		case ITEM_REWARD_STATE.ITEM_LINE_ANIMATION:
			if (!isInitialized) {
				break;	// 初期化が終了していなければ処理しない
			}
			// With no items, the line, gauge and open phases are skipped and the window goes
			// straight to the closing buttons.
			if (m_itemsList.Count > 0) {
				m_rewardState = ITEM_REWARD_STATE.ITEM_LINE_ANIMATION_WAITING;
				StartCoroutine(LineResultItem());
			} else {
				m_rewardState = ITEM_REWARD_STATE.ITEM_COMPLETE_ANIMATION;
			}
			break;

		case ITEM_REWARD_STATE.ITEM_LINE_ANIMATION_WAITING:

			break;

		case ITEM_REWARD_STATE.MONSTER_GAUGE_MAX_ANIMATION:
			m_rewardState = ITEM_REWARD_STATE.MONSTER_GAUGE_MAX_ANIMATION_WAITING;
			StartCoroutine(DrawMonsterGaugeMax());
			break;

		case ITEM_REWARD_STATE.MONSTER_GAUGE_MAX_ANIMATION_WAITING:

			break;

		case ITEM_REWARD_STATE.ITEM_GET_ANIMATION:
			m_rewardState = ITEM_REWARD_STATE.ITEM_GET_ANIMATION_WAITING;
			StartCoroutine(DrawResultItem());
			break;

		case ITEM_REWARD_STATE.ITEM_GET_ANIMATION_WAITING:
			break;

		case ITEM_REWARD_STATE.ITEM_COMPLETE_ANIMATION:
			m_rewardState = ITEM_REWARD_STATE.END;
			break;

		case ITEM_REWARD_STATE.ITEM_COMPLETE_ANIMATION_WAITING:
			// Waits for the piece animation flag to clear before the window may finish.
			if ( !isPlayingPieceAnim ) {
				m_rewardState = ITEM_REWARD_STATE.ITEM_COMPLETE_ANIMATION;
			}
			break;

		case ITEM_REWARD_STATE.END:
			// Runs once: the state is set to NONE at the end, so buttons and overlays are set up a
			// single time.
			DungeonResultData resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;

			CloseOnOutsideTouch = true;  //完了後には表示可

			// With no result data, only the back button is shown. With data, an encounter message
			// replaces the back button with the two-button set and a speech bubble.
			if (resultData == null) {
				m_backButton.SetActive(true);
			} else {
				if (string.IsNullOrEmpty(resultData.encounterMessage)) {
					m_backButton.SetActive(true);
					if (resultData.isGuerrillaFlg) {
						goBrnRareBoss.SetActive(true);
					}
				} else {
					m_twoButtons.SetActive(true);
					UIUtil.SetActive(m_hukidashiEncounter, true);
					UIUtil.SetText( m_hukidashiEncounter.transform.FindChild("text").gameObject, resultData.encounterMessage);
				}

				// A live retry button needs the retry flag, no active recording and no auto-load;
				// otherwise a retry message, if present, is shown on the disabled button.
				if (resultData.ShowRetryOnReward && !RecWrapper.Instance.IsLobiRec && !UseAutoLoad) {
					UIUtil.SetActive(m_retryBtn, true);
				} else if (!string.IsNullOrEmpty(resultData.questRetryMsg)) {
					UIUtil.SetActive(m_retryBtnDisabled, true);
					UIUtil.SetText( m_retryBtnDisabled.transform.FindChild("text").gameObject, resultData.questRetryMsg);
				}
			}

			m_skipButton.SetActive(false);

			if (m_mpbOverlay != null) {
				m_mpbOverlay.SetActive (true);
			}

			// The seasonal info button appears only when result data exists and its bonus flag is
			// set.
			UIUtil.SetActive (SeasonalInfoButton, resultData != null && resultData.BonusInfoFlg);
			
			m_rewardState = ITEM_REWARD_STATE.NONE;
			break;
		}
	}

	//アイテムを1つずつ表示
	private IEnumerator LineResultItem() {		
		bool isShowTresureBoxAnimEnd = false;
		bool isItemNumOver = false;
		Debug.Log( "start tresurebox animation!!!!!!" );
		foreach( ResultItem item in m_itemsList ) {
			
			// Once skip is pressed, the remaining rows are added without delay, sound or animated
			// scrolling; only the target position is updated.
			if (m_isSkip) {
				SkipDisplay(item);
				// Visible height is the panel height minus the soft-clip band at both edges.
				// Example: cell 100, 6 rows, panel 400, softness 20 give 600 > 360, so the target
				// y is 600 - 360 = 240, which shows the last row at the bottom.
				if( (m_UIGrid.cellHeight*itemRewardList.Count) > (m_UIPanel.height - m_UIPanel.clipSoftness.y*2) ) {
					m_ScrollPositionTarget = Vector3.up * (m_UIGrid.cellHeight*itemRewardList.Count - (m_UIPanel.height - m_UIPanel.clipSoftness.y*2));
				}
			} else {
				// Reset for each item, so only the most recently started scroll's onFinished can
				// end the wait after the loop.
				isShowTresureBoxAnimEnd = false;
				ShowTresureBox(item);
				
				//スクロール
				if( (m_UIGrid.cellHeight*itemRewardList.Count) > (m_UIPanel.height - m_UIPanel.clipSoftness.y*2) ) {
					if( !isItemNumOver ) {
						isItemNumOver = true;
					}
					m_ScrollPositionTarget = Vector3.up * (m_UIGrid.cellHeight*itemRewardList.Count - (m_UIPanel.height - m_UIPanel.clipSoftness.y*2));

					ScrollToTarget(m_ScrollPositionTarget);
					m_SpringPanel.onFinished = () => {
						isShowTresureBoxAnimEnd = true;
					};
				} else {
					isShowTresureBoxAnimEnd = true;
				}
				
				SE_TreasureDrop();
				yield return new WaitForSeconds( 0.1f );
			}
		}

		// Stored even when no scroll happened; in that case it still equals the start position.
		m_ScrollLastPosition = m_ScrollPositionTarget;

		if( !m_isSkip ) {
			// With no rows, no scroll ever finishes, so the flag is set here to avoid waiting
			// forever.
			if( itemRewardList.Count == 0 ) {
				isShowTresureBoxAnimEnd = true;
			}
			
			while( !isShowTresureBoxAnimEnd ) {
				yield return new WaitForEndOfFrame();
			}
			
			// If the list overflowed, it scrolls back to the top and waits, so the reveal begins
			// with the first row.
			if( isItemNumOver ) {
				isShowTresureBoxAnimEnd = false;
				ScrollToTarget(m_ScrollFirestPosition);
				m_SpringPanel.onFinished = () => {
					isShowTresureBoxAnimEnd = true;
				};
				m_ScrollPositionTarget = m_ScrollFirestPosition;
				while( !isShowTresureBoxAnimEnd ) {
					yield return new WaitForEndOfFrame();
				}
			}
		}


		m_rewardState = ITEM_REWARD_STATE.MONSTER_GAUGE_MAX_ANIMATION;
	}

	private IEnumerator DrawMonsterGaugeMax() {
		DungeonResultData resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;

		// The top-of-list gauge is optional; without the flag or the data, the coroutine moves
		// straight to the open phase.
		if (resultData == null || !resultData.ShowGaugeOnRewardTop) {
			m_rewardState = ITEM_REWARD_STATE.ITEM_GET_ANIMATION;
			yield break;
		}

		yield return new WaitForSeconds(0.3f);

		bool isAnimEnd = false;

		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("showButtons", false);
		args.Add("gaugePrize", resultData.gaugePrize);
		// No buttons are shown on this gauge; the modal's close callback lets the coroutine
		// continue.
		UIManager.ShowModalNoBgmFade("ModalStageClearMonsterGauge", args, (x) => {
			isAnimEnd = true;
		} );

		while( !isAnimEnd ) {
			yield return new WaitForEndOfFrame();
		}

		m_rewardState = ITEM_REWARD_STATE.ITEM_GET_ANIMATION;
	}

	/// <summary>
	/// Returns true only when it has opened the closing gauge modal, which then calls Hide again on
	/// close. Any later call returns false, so the window really hides the second time.
	/// </summary>
	private bool DrawMonsterGauge() {
		if (MonsterGaugeDrawn) {
			return false;
		}
		MonsterGaugeDrawn = true;
		DungeonResultData resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;
		if (resultData == null || !resultData.ShowGaugeOnRewardClose) {
			return false;
		}
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("showButtons", true);
		args.Add("gaugePrize", resultData.gaugePrize);
		// The modal receives a bool; only a flag value of exactly 1 counts as true.
		args.Add("questRetryFlg", resultData.questRetryFlg == 1);

		UIManager.ShowModalNoBgmFade("ModalStageClearMonsterGauge", args, (x) => {
			Hide();
		} );

		return true;
	}

	// リスト上にあるアイテムを１個ずつ表示
	private IEnumerator DrawResultItem() {
		
		int DisplayedItemNum = 0;
		UIBase modal = null;
		bool isAnimEnd = false;
		bool isTresureAnimEnd = false;
		bool isShowTresureBoxAnimEnd = false;
		bool isItemNumOver = false;

		//スクロールして大きさがオーバーしている時にもう1行増やす
		if( (m_UIGrid.cellHeight*itemRewardList.Count) > (m_UIPanel.height - m_UIPanel.clipSoftness.y*2) ) {
			if( !isItemNumOver ) {
				isItemNumOver = true;
			}
		}

		Debug.Log( "start item animation!!!!!!" );
		List<ResultItem> chunkList = new List<ResultItem>();
		for( int i = 0; i < m_itemsList.Count; i++ ) {
			// Skip path: mana is added at once, chunks are still gathered for the completion
			// check, and each row jumps to its final look.
			if( m_isSkip ) {
				if( m_itemsList[ i ].AssetCategory == AssetData.CATEGORY.GAME_MONEY ) {
					m_getMana += m_itemsList[ i ].Num;
					_setGetMana(m_getMana);
				}
				if( m_itemsList[ i ].AssetCategory == AssetData.CATEGORY.MONSTER_CHUNK ) {
					chunkList.Add( m_itemsList[ i ] );
				}
				itemRewardList[ i ].SkipDisplay( m_itemsList[ i ], (() => {
					isTresureAnimEnd = true;
				}) );
				//魂運はさっさとupdata処理済ませてしまう。
				if( m_itemsList[ i ].AssetCategory == AssetData.CATEGORY.NONE && m_itemsList[ i ].PrizeCategory == ResultItem.PRIZE_CATEGORY.SOUL_LUCK ) {
					while( !isTresureAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}
					itemRewardList[ i ].SetTreasureBoxDisable();
				}
			} else {
			
				isAnimEnd = false;
				isTresureAnimEnd = false;
				// True by default, so the wait below passes at once unless a page scroll is
				// started.
				isShowTresureBoxAnimEnd = true;

				//スクロールして大きさがオーバーしていたら、スクロールする
				if( m_UIPanel.height - m_UIPanel.clipSoftness.y*2 + m_ScrollPositionTarget.y < m_UIGrid.cellHeight*(DisplayedItemNum+1) ) {
					m_ScrollPositionTarget += Vector3.up * m_UIGrid.cellHeight * m_itemListNum;
					//最後まで行ったら戻す
					if( m_ScrollPositionTarget.y > m_UIGrid.cellHeight*(m_itemsList.Count) - (m_UIPanel.height - m_UIPanel.clipSoftness.y*2) ) {
						m_ScrollPositionTarget = Vector3.up * (m_UIGrid.cellHeight*(m_itemsList.Count) - (m_UIPanel.height - m_UIPanel.clipSoftness.y*2));
					}
					isShowTresureBoxAnimEnd = false;
					ScrollToTarget(m_ScrollPositionTarget);
					m_SpringPanel.onFinished = () => {
						isShowTresureBoxAnimEnd = true;
					};
				}

				while( !isShowTresureBoxAnimEnd ) {
					yield return new WaitForEndOfFrame();
				}

				UIWindow _MonsterShowModal = null;

				switch ( m_itemsList[ i ].AssetCategory ) {
				case AssetData.CATEGORY.STAR_PIECE:
				case AssetData.CATEGORY.TREASURE_EVENT:
				case AssetData.CATEGORY.ITEM:
				case AssetData.CATEGORY.MATERIAL:
				case AssetData.CATEGORY.SOUL_BERRY:
				case AssetData.CATEGORY.TITLE:
				case AssetData.CATEGORY.MONSTER_SKIN:
				case AssetData.CATEGORY.SKIN_MONSTER:
					// お宝を開けて、中身が出る
					itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.TREASUREMOVE, m_itemsList[ i ],( () => {
						isTresureAnimEnd = true;
					}), false); // 宝箱開ける前は、アイコン付けて、

					// お宝が移動するアニメーターが終了するまでWait
					while( !isTresureAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}
					
					// 詳細のモーダルが現れる
					m_skipButton.SetActive(false);

					// The callback reads i while the loop is still blocked on isAnimEnd, so it
					// sees this item's index and not a later one.
					modal = UIManager.ShowModalNoBgmFade( "ModalStageClearItemGet", null, ( x ) => {
						itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.ITEM, m_itemsList[ i ], null, true ); // モーダル閉じたら、アイコンの座標変更
						isAnimEnd = true;
					} );
					( (UIWindow)modal).GetComponent<ModalStageClearItemGet>().InitGetItem(m_itemsList[ i ]);
					// モーダルが閉じるまでWait
					while( !isAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}
					m_skipButton.SetActive(true);
					break;
				case AssetData.CATEGORY.TREASURE_CHEST:
					itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.TREASUREMOVE, m_itemsList[ i ], ( () => {
						isTresureAnimEnd = true;
					} )
												,false ); // 宝箱開ける前は、アイコン付けて、				
					// お宝が移動するアニメーターが終了するまでWait
					while( !isTresureAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}

					itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.ITEM, m_itemsList[ i ], null, true );
					break;
				case AssetData.CATEGORY.MONSTER:
					// お宝を開けて、中身が出る
					itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.TREASUREMOVE, m_itemsList[ i ],( () => {
						isTresureAnimEnd = true;
					}),false  ); // 宝箱開ける前は、アイコン付けて、

					//お宝がパカッて開くアニメーター終了
					while( !isTresureAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}
					
					// モンスター取得演出用
					int baseMonsterId = m_itemsList[ i ].AssetId;
					Dictionary<string,object> soulAnimParam = new Dictionary<string, object>();
					soulAnimParam.Add( "MonsterBaseId", baseMonsterId );
					soulAnimParam.Add( "ResultItem", m_itemsList[ i ] );
					soulAnimParam.Add( "SoulNum", m_itemsList[ i ].Num );
					soulAnimParam.Add("IsTreasure", true);
					soulAnimParam.Add("DefaultSounds", false);
					m_skipButton.SetActive(false);
					_MonsterShowModal = (UIWindow) UIManager.ShowModalNoBgmFade( "ModalMonsterGetAnimation", soulAnimParam, ( x ) => {
						itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.ITEM, m_itemsList[ i ], null, true ); // モーダル閉じたら、アイコンの座標変更
						isAnimEnd = true;
					} );
					// Lets the player close the monster-get animation by tapping outside it.
					_MonsterShowModal.CloseOnOutsideTouch = true;
						
					// モンスター取得演出modalが閉じるまでWait
					while( !isAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}
					m_skipButton.SetActive(true);
					break;

				case AssetData.CATEGORY.GAME_MONEY:
					itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.TREASUREOPEN, m_itemsList[ i ], ( () => {
						isTresureAnimEnd = true;
					} ),true ); // 宝箱開ける前は、アイコン付けて、

					//お宝がパカッて開くアニメーター終了
					while( !isTresureAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}
					// Box-open and mana pickup run one after the other, so the counter starts only
					// once the box has opened.
					_addGetMana(m_itemsList[i].Num);
					break;
				case AssetData.CATEGORY.MONSTER_CHUNK:
					itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.TREASUREOPEN, m_itemsList[ i ], ( () => {
						isTresureAnimEnd = true;
					} ),true ); // 宝箱開ける前は、アイコン付けて、

					// Added before the wait; chunk completion is shown once for all chunks after
					// the loop.
					chunkList.Add( m_itemsList[ i ] );

					//お宝がパカッて開くアニメーター終了
					while( !isTresureAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}
					break;

				//================================================================================
				//EXリワード:ドロップ用
				//================================================================================
				case AssetData.CATEGORY.ARTIFACT:	//孤影装備
					// Each ARTIFACT item needs its own entry in exRewardArtifacts, consumed in
					// order; if none is left, an error is logged and the loop moves to the next
					// item.
					if (m_exDataIdx >= exRewardArtifacts.Count) {
						Debug.LogError("artifact err. extra rewardlist count faild. idx=" + m_exDataIdx+ ", ex=" + exRewardArtifacts.Count + ""); 
						continue;
					}
					itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.TREASUREMOVE, m_itemsList[ i ], ( () => { isTresureAnimEnd = true;} ),false); // 宝箱開ける前は、アイコン付けて、
					//お宝がパカッて開くアニメーター終了
					while( !isTresureAnimEnd ) { yield return new WaitForEndOfFrame(); }
					
					m_skipButton.SetActive(false);
					//↓元の孤影装備出現処理
					modal = UIManager.ShowModalNoBgmFade( "ModalStageClearItemGet", null, ( x ) => {
						itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.ITEM, m_itemsList[ i ], null, true ); // モーダル閉じたら、アイコンの座標変更
						isAnimEnd = false;
						
						
						Dictionary<string,object> param = new Dictionary<string, object>();
						param.Add("extraRewardArtifact", exRewardArtifacts[m_exDataIdx]);
						param.Add("getNum",m_itemsList[i].Num);
						param.Add("getType", ModalArtifactGetAnimation.GET_TYPE.PRESENT);
						
						modal = UIManager.ShowModalNoBgmFade( "ModalArtifactGetAnimation", param,
						                                     ( y )=>{
							itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.ITEM,  m_itemsList[ i ], null, true ); // モーダル閉じたら、アイコンの座標変更
							m_exDataIdx++;//装備取得毎にカウントアップ
							isAnimEnd = true;
						});
					} );
					( (UIWindow)modal).GetComponent<ModalStageClearItemGet>().InitGetItem(m_itemsList[ i ]);
					
					// モーダルが閉じるまでWait
					while( !isAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}
					m_skipButton.SetActive(true);
					break;
				
				//================================================================================
				//EXリワード:ドロップ用
				//================================================================================
				case AssetData.CATEGORY.WEAPON://武器
					// Same consumption rule as artifacts, using exRewardWeapons and
					// m_exWeaponDataIdx.
					if (m_exWeaponDataIdx >= exRewardWeapons.Count) {
						Debug.LogError("weapon err. extra rewardlist count faild. idx=" + m_exWeaponDataIdx+ ", ex=" + exRewardWeapons.Count + ""); 
						continue;
					}
					itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.TREASUREMOVE, m_itemsList[ i ], ( () => { isTresureAnimEnd = true;} ),false); // 宝箱開ける前は、アイコン付けて、
					//お宝がパカッて開くアニメーター終了
					while( !isTresureAnimEnd ) { yield return new WaitForEndOfFrame(); }

					m_skipButton.SetActive(false);
					// Chained the same way as artifacts; the weapon index advances only after the
					// weapon animation modal closes.
					modal = UIManager.ShowModalNoBgmFade( "ModalStageClearItemGet", null, ( x ) => {
						itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.ITEM, m_itemsList[ i ], null, true ); // モーダル閉じたら、アイコンの座標変更
						isAnimEnd = false;


						Dictionary<string,object> param = new Dictionary<string, object>();
						param.Add("extraRewardWeapon", exRewardWeapons[m_exWeaponDataIdx]);
						param.Add("getNum",m_itemsList[i].Num);
						param.Add("getType", ModalWeaponGetAnimation.GET_TYPE.BATTLE);

						modal = UIManager.ShowModalNoBgmFade( "ModalWeaponGetAnimation", param,
						                                     ( y )=>{
							m_exWeaponDataIdx++;//装備取得毎にカウントアップ
							isAnimEnd = true;
						});
					});
					( (UIWindow)modal).GetComponent<ModalStageClearItemGet>().InitGetItem(m_itemsList[ i ]);

					// モーダルが閉じるまでWait
					while( !isAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}

					m_skipButton.SetActive(true);
					break;

				case AssetData.CATEGORY.NONE:
					// Only soul-luck rows are animated in this category; any other NONE row is
					// passed over with no display.
					if ( m_itemsList[ i ].AssetCategory == AssetData.CATEGORY.NONE && m_itemsList[ i ].PrizeCategory == ResultItem.PRIZE_CATEGORY.SOUL_LUCK ) {
						itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.NONE, m_itemsList[ i ], ( () => {
							isTresureAnimEnd = true;
						} ),true ); // 宝箱開ける前は、アイコン付けて、

						//お宝がパカッて開くアニメーター終了
						while( !isTresureAnimEnd ) {
							yield return new WaitForEndOfFrame();
						}
					}
					break;
				default:
					itemRewardList[ i ].Display( ListPartRewardMonsterPiece.DisplayState.TREASUREOPEN, m_itemsList[ i ], ( () => {
						isTresureAnimEnd = true;
					} ),true ); // 宝箱開ける前は、アイコン付けて、
					
					//お宝がパカッて開くアニメーター終了
					while( !isTresureAnimEnd ) {
						yield return new WaitForEndOfFrame();
					}
					break;
				}
			}
			// Refreshed after every item, so the total label follows any change to the stored
			// pre-stage mana during the reveal.
			_setTotalMana(Singleton<StageResultManager>.Instance.getPreMana());
			DisplayedItemNum++;
		}
		isAnimEnd = false;
		
		//すべてのDBUpdate処理終了
		/******************
		 * キャラチャンクコンプリート後の表示 *
		 *****************/
		if( chunkList.Count > 0 ) {
			Debug.LogWarning( "chunk list > 0" );
			// After a skip, the completion modal opens only if some monster is completed by the
			// gathered chunks. Consecutive chunks of the same monster are checked once: chunks
			// mapping to 101, 101 and 202 give checks for 101 and 202, and the search stops at the
			// first completion.
			bool doChunkAnimation = true;
			if ( m_isSkip ) {
				Debug.LogWarning( "chunk is skip" );
				doChunkAnimation = false;
				int baseMonsterId = 0;
				foreach (ResultItem chunk in chunkList) {
					if ( chunk.Num > 0 ) {
						int monsterId = masterDataManager.Instance.monsterChunkIdToMonsterId(chunk.AssetId);
						Debug.LogWarning( "chunk: " + chunk.AssetId + "  monster: " + monsterId );
						if( monsterId != baseMonsterId ) {
							baseMonsterId = monsterId;
							bool isComplete = Singleton<StageResultManager>.Instance.CompleteMonsterChunk(baseMonsterId, chunkList);
							Debug.LogWarning( "monster " + monsterId + " is complete? " + isComplete );
							if ( isComplete ) {
								doChunkAnimation = true;
								break;
							}
						}
					}
				}
			}
			
			
			if ( doChunkAnimation ) {
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("DefaultSounds", false);
				Debug.LogWarning( "gogogogo!! start get monster by chunk animation!!!!" );
				//↓start get monster by chunk animation
				UIBase modalMonsterPiece = UIManager.ShowModal( "ModalMonsterPiece", param, ( x ) => {
					isAnimEnd = true;
				} );
				( (UIWindow)modalMonsterPiece).GetComponent<ModalMonsterFragment>().Init( chunkList,null );

				( (UIWindow)modalMonsterPiece).GetComponent<ModalMonsterFragment>().SetAnimCallBack(() => {
					isAnimEnd = true;
				} );
				
				// モーダルが閉じるまでWait
				while( !isAnimEnd ) {
					yield return new WaitForEndOfFrame();
				}
				_setTotalMana(Singleton<StageResultManager>.Instance.getPreMana());
			}
		}
		// After a skip, the list stays at the bottom; otherwise it returns to the top before the
		// mana tally.
		if( m_isSkip ) {
			ScrollToTarget(m_ScrollLastPosition);
		} else {
			ScrollToTarget(m_ScrollFirestPosition);
		}

		yield return new WaitForSeconds( 0.6f );
		Debug.Log( "drop item animation END!!!!!!!" );

		isAnimEnd = false;
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT);
		// The gained mana counts down to 0 while the total counts up by the same amount, both over
		// COUNT_ANIMATION_RATE seconds. Either completion callback ends the wait.
		CountUpAnimation(m_getManaLabel, m_getMana, 0, COUNT_ANIMATION_RATE, delegate() {
			isAnimEnd = true;
		});
		CountUpAnimation(m_totalManaLabel, m_totalMana, m_totalMana+m_getMana, COUNT_ANIMATION_RATE, delegate() {
			isAnimEnd = true;
		});
		manaEffect.transform.position = totalManaPosition.position;
		manaEffect.gameObject.SetActive(false);
		manaEffect.gameObject.SetActive(true);
		var psList = manaEffect.gameObject.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem ps in psList) {
			ps.Play();
		}
		manaEffect.Play();
		
		while( !isAnimEnd ) {
			yield return new WaitForEndOfFrame();
		}

		// Manual scrolling is enabled only when the rows overflow the visible area.
		if( isItemNumOver ) {
			m_scrollCollider.enabled = true;
		}
		
		m_rewardState = ITEM_REWARD_STATE.ITEM_COMPLETE_ANIMATION;
	}

	private void MonsterGetAnimationEnd() {
		isPlayingPieceAnim = false;
	}

	/// <summary>
	/// May defer hiding to the closing gauge modal; see DrawMonsterGauge.
	/// </summary>
	public override void Hide() {
		if (DrawMonsterGauge()) {
		} else {
			base.Hide();
		}
	}

	public void OnClose() {
		Hide();
	}

	public void OnRetry() {
		if (QuestManager.Instance.OpenRetryConf()) {
			// When a retry confirmation opens, the window is moved far off screen instead of being
			// hidden.
			transform.localPosition = new Vector3(0, 10000, 0);
		} else {
			Hide();
		}
	}

	/// <summary>
	/// Blocks input for up to 30 s with a spinner. If the encounter event is not loaded yet, the
	/// information list is fetched first and the encounter API is called from its success handler;
	/// any failure only closes the blocker and spinner.
	/// </summary>
	public void OnEncounterBoss() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["Timer"] = 30f;
		UIManager.ShowOverlay("OverlayBlocker", data);
		UIManager.ShowOverlay("SpinnerBottomLeft");
		if (EventInfo == null) {
			// Callbacks are passed by method name, so renaming the handler methods breaks these
			// calls.
			APIAgent.Instance.Access(
				APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this, "OnInformationListApiSuccess",
				"OnInformationListApiFailed", null, false);
		} else {
			CallEncounterAPI();
		}
	}

	private void OnInformationListApiSuccess() {
		CallEncounterAPI();
	}
	private void OnInformationListApiFailed() {
		UIManager.CloseOverlay("OverlayBlocker");
		UIManager.CloseOverlay("SpinnerBottomLeft");
	}

	private void CallEncounterAPI() {
		APIAccessParameter param = new APIAccessParameter();
		APIAgent.Instance.Access(
			APIAccessId.ID.WORLD_ENCOUNTER_INFO, this, "OnEncounterApiSuccess", "OnEncounterApiFailed", param, false);
	}

	/// <summary>
	/// The blocker is closed before the null check, so it never stays on screen. A full chest shows
	/// the slide help first; otherwise the level-select modal opens directly.
	/// </summary>
	private void OnEncounterApiSuccess() {
		UIManager.CloseOverlay("OverlayBlocker");
		UIManager.CloseOverlay("SpinnerBottomLeft");
		if (EncounterInfo == null) {
			return;
		}
		if (EncounterInfo.AnyChestIsFull) {
			OpenEncounterSlideHelp();
		} else {
			OpenEncounterModal();
		}
	}

	private void OnEncounterApiFailed() {
		UIManager.CloseOverlay("OverlayBlocker");
		UIManager.CloseOverlay("SpinnerBottomLeft");
	}

	private void GoEncounterTop() {
		// GoToTop is set before the screen change so BackFromEncounterSlideHelp does not open a
		// second modal.
		EventInfo.RemoveBossAnimation();
		GoToTop = true;
		UIManager.ChangeScreen("ScreenEncounter");
	}

	private void OpenEncounterSlideHelp() {
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{"ParamList", CreateEncounterSlideParam()}
		};
		UIManager.ShowModal("PopupSlideHelp", param, (x) => {
			BackFromEncounterSlideHelp();
		});
	}

	/// <summary>
	/// Builds a single slide page whose action button moves to the encounter top screen.
	/// </summary>
	private List<Dictionary<string, object>> CreateEncounterSlideParam() {
		List<Dictionary<string, object>> paramList = new List<Dictionary<string, object>>();
		paramList.Add(new Dictionary<string, object>() {
			{"WidgetName", "WidgetTipsSlide"},
			{"Title", UIManager.LocalizeTitleKey("ENCOUNTER_TUTO_6")},
			{"Description", UIManager.LocalizeKey("ENCOUNTER_TUTO_6")},
			{"ImageFileName", "Tutorial_Encounter_06"},
			{"assetBundle", AssetManager.Encounter},
			{"CustomAction", new Action(() => {
				GoEncounterTop();
			})},
			{"CustomActionText", UIManager.LocalizeKey("RESULT_ENCOUNTER_BTN", "次元の扉\nトップへ")}
		});
		return paramList;
	}

	private void BackFromEncounterSlideHelp() {
		if (GoToTop) {
			return;
		}
		OpenEncounterModal();
	}

	private void OpenEncounterModal() {
		if (EncounterInfo == null) {
			// skip
			return;
		}

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("encounterInfo", EncounterInfo);
		param.Add("DirectEncounter", true);

		UIManager.ShowModal(
			"ModalEncounterLevelSelect", param, (x) => { });
	}

	private WorldQuestData WorldData {
		get {
			return masterDataManager.Instance.worldQuestData;
		}
	}

	/// <summary>
	/// Returns null when the world data or the encounter event is missing, and EncounterInfo passes
	/// that null on; callers check it before use.
	/// </summary>
	private TreasureEventInfo EventInfo {
		get {
			if (WorldData == null) {
				return null;
			}
			return WorldData.GetTreasureEventByType(global::EventData.EVENT_TYPE.ENCOUNTER);
		}
	}

	private EncounterInfo EncounterInfo {
		get {
			if (EventInfo == null) {
				return null;
			}
			return EventInfo.GetTopInfo<EncounterInfo>();
		}
	}

	private bool UseAutoLoad {
		get {
			// Read from the data dictionary given to Initialize under the "useAutoLoad" key.
			return UIUtil.GetData<bool>(m_data, "useAutoLoad");
		}
	}

	
	/// スキップボタン
	public void OnSkip () {
		// The coroutines read this flag at each item, so items already being shown finish
		// normally. The button is disabled so it cannot be pressed again.
		m_isSkip = true;
		UIUtil.SetDisableButtonWithLabel(m_skipButton, true);
	}
	
	/// <summary>
	/// Creates the row under the "GridMonsterPiece" object and adds it to both lists, keeping
	/// indices aligned with m_itemsList, then repositions the grid at once so height checks see the
	/// new row.
	/// </summary>
	private void SkipDisplay( ResultItem data ) {
		GameObject listParent = GameObject.Find("GridMonsterPiece");
		var itemObj = NGUITools.AddChild( listParent, Resources.Load<GameObject>("UIPrefabs/ListPartRewardMonsterPiece") );
		var itemObjcomp = itemObj.GetComponent<ListPartRewardMonsterPiece>();
		itemObjcomp.SkipDisplay ( data, null );
		itemRewardList.Add( itemObjcomp );
		itemObjList.Add(itemObj);
		listParent.GetComponent<UIGrid>().repositionNow = true;
		listParent.GetComponent<UIGrid>().Reposition();
	}
	
	private void ShowTresureBox( ResultItem data ) {
		GameObject listParent = GameObject.Find("GridMonsterPiece");
		var itemObj = NGUITools.AddChild( listParent, Resources.Load<GameObject>("UIPrefabs/ListPartRewardMonsterPiece") );
		var itemObjcomp = itemObj.GetComponent<ListPartRewardMonsterPiece>();
		itemObjcomp.ShowTresureBox( data );
		itemRewardList.Add( itemObjcomp );
		itemObjList.Add(itemObj);
		listParent.GetComponent<UIGrid>().repositionNow = true;
		listParent.GetComponent<UIGrid>().Reposition();
	}	
	
	private void SE_TreasureDrop () {
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_TREASURE_DROP);
	}


	/// <summary>
	/// Tweens a float from from to to over time seconds. Updates show Math.Ceiling of the value, so
	/// 10.2 displays as 11, and completion writes the exact to value before calling cb.
	/// </summary>
	private void CountUpAnimation(UILabel label, int from, int to, float time, Action cb = null)
	{
		iTween.ValueTo(gameObject, iTween.Hash (
			"name", "StageClear",
			"from", from,
			"to", to,
			"time", time, 
			"onupdate", new Action<float>((value) => {
				label.text = String.Format( "{0:#,##0}", Math.Ceiling(value));
			}), 
			"onupdatetarget", gameObject,
			"oncomplete", new Action<float>((value) => {
				label.text = String.Format( "{0:#,##0 }", to);
				if ( cb != null ) {
					cb();
				}
			}), 
			"oncompletetarget", gameObject
			));
	}

	// シーズナルボーナス情報ボタン
	public void OnTapSeasonalInfoButton()
	{
		// The banner texture is loaded on the first tap and reused after that.
		if (BannerTexture == null) {
			BannerTexture = AssetManager.GetEventBannerTexture("bnr_seasonal_list_event");
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("Banner", BannerTexture);
		data.Add("IsDisplayHelpButton", false);
		data.Add("IsNotArenaBonusMonster", true);
		DungeonResultData resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;
		WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(resultData.StageId);
		// Inside a tower event, the popup is told to hide its active-effect label.
		if(QuestManager.Instance.IsTowerEvent( worldStageMasterData )){ //塔中なら
			data.Add("ActiveEffectLabel", false);
		}
		UIManager.ShowModal("PopupSeasonalList", data);
	}
}
