/*
 * Shows an event ranking score result as a modal driven by the ScoreState machine. Initialize
 * reads the score from masterDataManager's world quest data, builds one list part per score item
 * and a drop bonus part, and starts ShowScore, which counts scores and bonuses up while the state
 * is SCORE_ANIMATION. Each later call to Hide moves one state forward instead of closing. It skips
 * the running animation, then scrolls to the drop bonus part and starts ShowDropInfo, then skips
 * that and waits in WAIT, and finally, in FINISH, calls Finish. Finish opens the ranking list or
 * calls the result callback, then closes. The coroutines check m_scoreState before every step, so
 * when Hide changes the state they start nothing new. m_soundStarted lets every step share one
 * count-up loop sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スコア・ドロップ賞表示モーダル.
/// </summary>
public class ModalScoreDropBonus : UIWindow
{
	#region Serialize Value (Parameters)

	/// <summary>スコアアニメーション時間(s).</summary>
	[SerializeField]
	private const float m_scoreAnimationTime = 0.5f;
	
	/// <summary>スコアアニメーション開始の遅延時間(s).</summary>
	[SerializeField]
	private const float m_scoreAnimationStartDelay = 0.5f;
	
	/// <summary>スコアアニメーションとスコア文字の間の遅延時間(s).</summary>
	[SerializeField]
	private const float m_scoreSeperateDelay = 0.05f;

	/// <summary>ドロップ賞シーケンス中の上下の座標間隔.</summary>
	[Header("Parameters")]
	[SerializeField]
	private float m_dropBonusOffset;
	
	/// <summary>ドロップ賞シーケンス中の上下の移動量.</summary>
	[SerializeField]
	private float m_dropBonusScrollDistance;
	
	/// <summary>ドロップ賞シーケンス中の上下のアニメーション時間.</summary>
	[SerializeField]
	private float m_dropBonusInterpolateTime;

	/// <summary>ボーナスが始まる遅延(s) .</summary>
	[SerializeField]
	private float m_bonusStartDelay = 0.5f;
	
	/// <summary>ボーナススコアのアニメーションが始まる遅延(s) .</summary>
	[SerializeField]
	private float m_bonusCountUpStartDelay = 0.7f;
	
	/// <summary>トータルスコアが始まる遅延(s) .</summary>
	[SerializeField]
	private float m_totalScoreStartDelay = 1;
	
	#endregion

	#region Serialize Value (Objects)

	/// <summary>エリア名名称のLabel.</summary>
	[Header("Objects")]
	[SerializeField]
	private UILabel m_areaLabel = null;

	/// <summary>ステージ名称のLabel.</summary>
	[SerializeField]
	private UILabel m_stageLabel = null;

	/// <summary>スコア一覧テーブル.</summary>
	[SerializeField]
	private UITable m_table = null;
	
	/// <summary>座標移動用オブジェクト.</summary>
	[SerializeField]
	private GameObject m_moveObject = null;

	/// <summary>スコアパネル.</summary>
	[SerializeField]
	private UIPanel m_scorePanel = null;

	/// <summary>閉じるボタン.</summary>
	[SerializeField]
	private GameObject m_closeButton = null;
	
	#endregion

	#region Private Member Variable
		
	/// <summary>現在のスコア状態.</summary>
	[SerializeField]
	private ScoreState m_scoreState = ScoreState.LOADING;

	/// <summary>ランキングスコアの結果.</summary>
	private EventRankingScore m_resultScore = null;
	
	/// <summary>リザルト受け取り後コールバック.</summary>
	private System.Action	m_resultCallBack = null;

	/// <summary>ドロップ賞の表示部品.</summary>
	private ListPartScoreDropBonus m_dropInfoPart = null;

	/// <summary>スコア部品.</summary>
	private List<ListPartScore> m_listParts;
	
	/// <summary>Soundを再生したか.</summary>
	private bool m_soundStarted = false;

	/// <summary>スコア終了後データの待ち時間.</summary>
	private float m_waitTime = 0.0f;

	/// <summary>最後までアニメーションするフラグ.</summary>
	private bool m_waitAnima = true;

	#endregion

	#region Private Enum
	/// <summary>スコアの状態.</summary>
	private enum ScoreState
	{
		/// <summary>
		/// Hide ignores this state, so the modal cannot advance before ShowScore begins counting;
		/// with no world quest data Initialize jumps straight to FINISH instead.
		/// </summary>
		LOADING, 			//!< 初期ロード状態.
		SCORE_ANIMATION,	//!< スコアに関わるアニメーションが走っている状態.
		SCORE_FINISH,		//!< 入力スコアアニメーション完了.
		DROP_ANIMATION,		//!< ドロップ賞に関わるアニメーションが走っている状態.
		/// <summary>
		/// Entered only when Hide skips DROP_ANIMATION; while m_waitAnima is true further Hide
		/// calls are ignored.
		/// </summary>
		WAIT,				//!< ドロップ賞アニメーション完了待機中.
		FINISH,				//!< ドロップ賞アニメーション完了.
	};
	#endregion

	#region Public Method

	/// <summary>
	/// Reads optional "ResultCB", which must hold a System.Action, and "IsGameOver", where only the
	/// key's presence matters. m_waitTime is 0.3 s plus the scroll time, e.g. with
	/// m_dropBonusInterpolateTime 0.4 the WAIT phase lasts 0.7 s.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
        base.Initialize(data, cb);

		// ウェイト時間設定.
		m_waitTime = 0.3f + m_dropBonusInterpolateTime;

		// 初期は全て表示.
		m_waitAnima = true;
		
		// ウィンドウ登録時の深度を設定.
		SetPanelDepthByParent(m_scorePanel, 1);

		// スコア部品リストの初期化.
		m_listParts = new List<ListPartScore>();
		
		if (m_data != null && m_data.ContainsKey("ResultCB"))
		{
			m_resultCallBack = (System.Action) data["ResultCB"];
		}

		// 情報の取得.
		if (masterDataManager.Instance.worldQuestData != null)
		{
			// m_resultScore is used below without a null check, so eventRankingScore must be set
			// whenever worldQuestData is.
			m_resultScore = masterDataManager.Instance.worldQuestData.eventRankingScore;

			// 全滅した時にドロップ賞を獲得した表示を消す.
			if (m_data != null && m_data.ContainsKey("IsGameOver") && 
			    m_resultScore.DropBonus != null)
			{
				m_resultScore.DropBonus.getReward = false;
			}
			
			// ステージ情報の設定.
			m_areaLabel.text  = QuestManager.Instance.GetAreaName(m_resultScore.StageId);
			m_stageLabel.text = QuestManager.Instance.GetNormalQuestTitle(m_resultScore.StageId);
			// The state stays LOADING until the first delay in ShowScore has passed.
			StartCoroutine(ShowScore());
		}
		else
		{
			// 取得データがなければすぐにおわる.
			m_scoreState = ScoreState.FINISH;
		}
	}

	/// <summary>スコア表示アニメーションの起動.</summary>
	private IEnumerator ShowScore()
	{
		// リストパートの生成.
		int index = 1;
		// Numbering starts at 1 and names each part's GameObject; after the loop index is one past
		// the last item, and that number names the drop bonus part.
		foreach (ScoreItem item in m_resultScore.ScoreItems)
		{
			CreateScoreItem(item, index++);
		}
		
		// テーブルのリポジション.
		m_table.Reposition();
		
		yield return new WaitForEndOfFrame();

		// ドロップ賞スコア部品の生成.
		Dictionary<string, System.Object> args = new Dictionary<string, System.Object>();
		args.Add("EventRankingScore", m_resultScore);
		// The drop bonus part is parented to the table but placed by hand at y =
		// m_dropBonusOffset; its total score bonus stays hidden until Hide enters the drop phase.
		m_dropInfoPart = (ListPartScoreDropBonus) UIManager.LoadCommonWidget("ListPartScoreDropBonus", args, m_table.transform, true);
		m_dropInfoPart.gameObject.name = index.ToString();
		m_dropInfoPart.transform.localPosition = new Vector3(0.0f, m_dropBonusOffset, 0.0f);
		m_dropInfoPart.ToggleTotalScoreBonus(false);

		// スコアアニメーション開始のウェイト.
		yield return new WaitForSeconds(m_scoreAnimationStartDelay);

		// スコアのカウントアップ
		m_scoreState = ScoreState.SCORE_ANIMATION;
		// Parts count up one after another: each part whose StartScoreAnimation returns true costs
		// 0.5 s plus the 0.05 s separator, so three such parts take 1.65 s; parts returning false
		// add no wait.
		foreach(ListPartScore part in m_listParts)
		{
			if(m_scoreState == ScoreState.SCORE_ANIMATION && part.StartScoreAnimation(m_scoreAnimationTime))
			{
				if (part.NeedScoreCountSound()) PlayCountSoundIfNeeded();
				yield return new WaitForSeconds(m_scoreAnimationTime);
				StopCountSound();
				// Stops every sound effect between parts, not just the count loop.
				GameSoundManager.Instance.stopAllSE();
				yield return new WaitForSeconds(m_scoreSeperateDelay);
			}
		}
		
		// 演出サウンドを停止.
		StopCountSound();

		// ボーナスの演出.
		// ボーナスが一つでも存在していたら遅延をかける.
		// これにより部品がある場合にのみボーナス表示遅延が入る.
		foreach(ListPartScore part in m_listParts)
		{
			// One m_bonusStartDelay wait if any part has a bonus effect; break keeps it from
			// repeating per part.
			if(m_scoreState == ScoreState.SCORE_ANIMATION && part.HasBonusEffect())
			{
				yield return new WaitForSeconds(m_bonusStartDelay);
				break;
			}
		}
		
		// ボーナス演出の再生.
		foreach(ListPartScore part in m_listParts)
		{
			// Each part that plays a bonus effect adds m_bonusCountUpStartDelay before the next
			// one.
			if(m_scoreState == ScoreState.SCORE_ANIMATION && part.PlayBonusEffect(true))
			{
				yield return new WaitForSeconds(m_bonusCountUpStartDelay);
			}
		}
		
		bool usingBonusAnimation = false;
		foreach(ListPartScore part in m_listParts)
		{	
			// With true the bonus count-ups all start together and share one loop sound, which
			// PlayCountSoundIfNeeded starts only once.
			if(m_scoreState == ScoreState.SCORE_ANIMATION && part.StartScoreAnimation(m_scoreAnimationTime, true))
			{
				// NOTE: カウント音を止めないようにすべて演出が始まってから止める.
				PlayCountSoundIfNeeded();
				usingBonusAnimation = true;
			}
		}
		
		// 全部終わるまで待つ.
		if (usingBonusAnimation)
		{
			// A single wait covers all the simultaneous count-ups, since each runs for
			// m_scoreAnimationTime.
			yield return new WaitForSeconds(m_scoreAnimationTime);
		}
		StopCountSound();
		
		// 最終スコアのウェイト.
		yield return new WaitForSeconds(m_totalScoreStartDelay);
		
		// The drop bonus part reports its own total score duration; after waiting it out, the
		// final value is forced with SkipScoreAnimation.
		if(m_scoreState == ScoreState.SCORE_ANIMATION)
		{
			// トータルスコア表示アニメーーション.
			float totalScoreAnimTime = m_dropInfoPart.StartScoreAnimation();
			yield return new WaitForSeconds(totalScoreAnimTime);
			
			// アニメーション完了.
			m_dropInfoPart.SkipScoreAnimation();
		}
		
		// Only an unskipped run reaches SCORE_FINISH here; Hide sets the same state itself when it
		// skips.
		if(m_scoreState == ScoreState.SCORE_ANIMATION)
		{
			// ScoreFinish.
			GameSoundManager.Instance.stopLoopSe();
			
			// 次のシーケンスへ.
			m_scoreState = ScoreState.SCORE_FINISH;
		}
		
		yield break;
	}
	
	/// <summary>
	/// Starts the gauge sound at most once until StopCountSound clears m_soundStarted, so several
	/// callers share one sound.
	/// </summary>
	void PlayCountSoundIfNeeded()
	{
		if(!m_soundStarted)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true, false, GameDefine._SE_PRIORITY_TYPE._SE_PRIORITY_LOW);
			m_soundStarted = true;
		}
	}
	
	/// <summary>
	/// Clearing the flag lets the next PlayCountSoundIfNeeded play again.
	/// </summary>
	void StopCountSound()
	{
		GameSoundManager.Instance.stopLoopSe();
		m_soundStarted = false;
	}
	
	/// <summary>スコア部品生成.</summary>
	public void CreateScoreItem(ScoreItem item, int index)
	{
		string prefabName = null;
		// Window type S uses the small prefab; every other type uses ListpartScoreL.
		if(item.window == ScoreItem.WindowType.S)
		{
			prefabName = "ListpartScoreS";
		}
		else
		{
			prefabName = "ListpartScoreL";
		}
		
		Dictionary<string, System.Object> args = new Dictionary<string, System.Object>();
		args.Add("ScoreItem", item);
		ListPartScore listPart = (ListPartScore) UIManager.LoadCommonWidget(prefabName, args, m_table.transform, true);
		
		// Parts are kept in creation order, which ShowScore and Hide walk.
		listPart.gameObject.name = index.ToString();
		m_listParts.Add(listPart);
	}

	/// <summary>ドロップ賞の表示アニメーション.</summary>
	private IEnumerator ShowDropInfo()
	{
		// Started from the iTween completion callback in Hide; if the state has moved on by then,
		// nothing plays.
		if (m_scoreState != ScoreState.DROP_ANIMATION)
		{
			yield break;
		}

		// ドロップ賞スコアアニメーション
		if(m_scoreState == ScoreState.DROP_ANIMATION &&
		   m_dropInfoPart.StartScoreBonusAnimation(m_scoreAnimationTime))
		{
			PlayCountSoundIfNeeded();
			yield return new WaitForSeconds(m_scoreAnimationTime);
			StopCountSound();
			GameSoundManager.Instance.stopAllSE();
			yield return new WaitForSeconds(m_scoreSeperateDelay);
		}
		
		// オフセット移動.
		if(m_scoreState == ScoreState.DROP_ANIMATION)
		{
			// オフセット時間.
			yield return new WaitForSeconds(m_dropInfoPart.StartFriendBonusTween());
			// StartFriendBonusTween returns its tween time, which is waited out before the friend
			// bonus count-up.
			yield return new WaitForSeconds(m_scoreSeperateDelay);
		}
		
		// 味方ボーナスのスコアアニメーション.
		if(m_scoreState == ScoreState.DROP_ANIMATION &&
		   m_dropInfoPart.StartFriendBonusAnimation(m_scoreAnimationTime))
		{
			PlayCountSoundIfNeeded();
			yield return new WaitForSeconds(m_scoreAnimationTime);
			StopCountSound();
			GameSoundManager.Instance.stopAllSE();
			yield return new WaitForSeconds(m_scoreSeperateDelay);
		}
		
		// スコア部品にあるボーナスの合計スコアアニメーション.
		if(m_scoreState == ScoreState.DROP_ANIMATION && 
		   m_dropInfoPart.StartTotalBonusAnimation(m_scoreAnimationTime))
		{
			PlayCountSoundIfNeeded();
			yield return new WaitForSeconds(m_scoreAnimationTime);
			StopCountSound();
			GameSoundManager.Instance.stopAllSE();
			yield return new WaitForSeconds(m_scoreSeperateDelay);
		}
		
		// ドロップ賞最終スコアバンドアニメーション開始.
		if(m_scoreState == ScoreState.DROP_ANIMATION)
		{
			// バンドアニメーション時間が終了するまでウェイト.
			float wait = m_dropInfoPart.StartDropBonusBandAnimation();
			// The band animation reports its own duration; after it, SkipDropBonusBandAnimation
			// forces its end state.
			yield return new WaitForSeconds(wait);
			
			// アニメーション完了.
			m_dropInfoPart.SkipDropBonusBandAnimation();
			
			yield return new WaitForSeconds(m_scoreSeperateDelay);
		}
		
		// ドロップ賞バンドスコアアニメーション.
		if(m_scoreState == ScoreState.DROP_ANIMATION && 
		   m_dropInfoPart.StartDropBonusAnimation(m_scoreAnimationTime))
		{
			// The count sound keeps running here; it is stopped by the reward step when that has
			// an animation, or by the final step.
			PlayCountSoundIfNeeded();
			yield return new WaitForSeconds(m_scoreAnimationTime);
		}
		
		if(m_scoreState == ScoreState.DROP_ANIMATION)
		{
			// ドロップ賞アニメーションを開始して、アニメーションがあるなら. 
			// SEがあれば止って、アニメーションが終了するまでウェイト.
			float animTime = m_dropInfoPart.StartDropBonusRewardAnimation();
			// A time of zero or less means no reward animation, so no wait is added.
			if(animTime > 0)
			{
				GameSoundManager.Instance.stopLoopSe();
				yield return new WaitForSeconds(animTime);
			}
		}
		
		if(m_scoreState == ScoreState.DROP_ANIMATION)
		{
			// ScoreFinish.
			GameSoundManager.Instance.stopLoopSe();
			// An unskipped run goes straight to FINISH and never passes through WAIT.
			m_scoreState = ScoreState.FINISH;
		}
		yield break;
	}
	
	/// <summary>ドロップ賞の表示待機.</summary>
	private IEnumerator WaitDropInfo()
	{
		// 待機状態のときのみ.
		if (m_scoreState == ScoreState.WAIT)
		{
			// 時間待ち中ボタン止める.
			UIUtil.SetDisableButtonWithLabel(m_closeButton, true, true);
			
			// 待機時間中は最後までアニメーションする(待ち中にアニメーションの強制終了を許可しない).
			m_waitAnima = true;
			// During m_waitTime the close button is disabled and m_waitAnima blocks Hide from
			// leaving WAIT.
			yield return new WaitForSeconds(m_waitTime);
			m_waitAnima = false;

			// 時間待ち終了でボタン復活.
			UIUtil.SetDisableButtonWithLabel(m_closeButton, false, true);
			// The next Hide call now reaches Finish.
			m_scoreState = ScoreState.FINISH;
		}
	}
	
	/// <summary>ドロップ賞の表示終了.</summary>
	private void Finish()
	{
		// スコアが0のときはモーダルは開かない
		if(m_resultScore != null && m_resultScore.BestScore > 0)
		{
			// ランキングを開く.
			int stageId = 0;
			int eventType = 0;

			string title;

			bool isNormal = true;

			// Non-tower scores rank in the normal area by stage id with the quest title.
			int[] areaIds = {(int)QuestManager.AreaType.NORMAL};
			// Tower events rank by the tower event id in the event area with the tower title, and
			// pass isNormal false.
			if(m_resultScore.EventType == (int) EventData.EVENT_TYPE.TOWER)
			{
				stageId   = masterDataManager.Instance.worldQuestData.towerEventInfo.WorldTowerEventId;
				eventType = masterDataManager.Instance.worldQuestData.eventRankingScore.EventType;
				areaIds   = new int[]{((int) QuestManager.AreaType.EVENT)};
				title     = masterDataManager.Instance.worldQuestData.towerEventInfo.WorldTowerEventTitle;
				isNormal  = false;
			}
			else
			{
				title     = QuestManager.Instance.GetNormalQuestTitle(m_resultScore.StageId);
				stageId   = m_resultScore.StageId;
				eventType = masterDataManager.Instance.worldQuestData.eventRankingScore.EventType;
			}
			
			// With a positive BestScore the result callback runs only when the ranking list calls
			// finishCB; otherwise it runs at once. Either way base.Hide closes this modal right
			// after.
			System.Action<Dictionary<string, System.Object>> finishCB = delegate (Dictionary<string, System.Object> dict)
			{
				// リザルトCBがnullでない場合.
				if(m_resultCallBack != null)
				{
					m_resultCallBack();
				}
			};
			
			// ランキング画面の設定.
			RankingManager.Instance.SetupRequestData(stageId, eventType, areaIds, (int)ScreenRankingMenu.RankingRequestType.SCORE);
			
			// ランキング画面を開く.
			RankingManager.OpenRankingList((EventData.EVENT_TYPE) eventType, title, isNormal, finishCB);
		}
		else
		{
			// リザルトCBがnullでない場合.
			if(m_resultCallBack != null)
			{
				m_resultCallBack();
			}
		}

		// 画面を閉じる.
		base.Hide();
	}
	
	/// <summary>
	/// Works as the modal's advance action: each call moves one state forward, and the modal closes
	/// only through Finish, reached from FINISH or from SCORE_FINISH without a drop bonus.
	/// </summary>
	public override void Hide()
	{
        Debug.Log("Hide() m_scoreState = " + m_scoreState);

		switch(m_scoreState)
		{
		case ScoreState.LOADING:
			break;

		// Jumps every part to its final value including bonuses, plus the drop bonus total, and
		// moves to SCORE_FINISH so ShowScore starts nothing further.
		case ScoreState.SCORE_ANIMATION:
			// Animation Skip.
			foreach(ListPartScore listPart in m_listParts)
			{
				listPart.SkipScoreAnimation(true);
			}
			
			// 最後のスコアアニメーション.
			m_dropInfoPart.SkipScoreAnimation();
			GameSoundManager.Instance.stopLoopSe();
			
			// Finish.
			m_scoreState = ScoreState.SCORE_FINISH;
			break;
			
		// Shows the total bonus, scrolls m_moveObject to local y m_dropBonusScrollDistance over
		// m_dropBonusInterpolateTime, and starts ShowDropInfo on completion only if still in
		// DROP_ANIMATION.
		case ScoreState.SCORE_FINISH:
			// ドロップ賞の表示フェーズ移行.
			if(m_resultScore.DropBonus != null)
			{
				m_scoreState = ScoreState.DROP_ANIMATION;
				
				// ドロップ情報の表示.
				m_dropInfoPart.ToggleTotalScoreBonus(true);
				
				// ドロップ賞用のスコア部品へ移動開始
				iTween.MoveTo(m_moveObject, iTween.Hash(
					"name", "ModalScore",
					"y", m_dropBonusScrollDistance,
					"time", m_dropBonusInterpolateTime,
					"islocal", true,
					"oncomplete", (System.Action<float>) ((float value) =>
					{
						// 移動完了したら.
						if (m_scoreState == ScoreState.DROP_ANIMATION)
						{
							StartCoroutine(ShowDropInfo());
						}
					})
				     ));
			}
			else
			{
				// ドロップ賞がない場合はリザルト処理.
				Finish();
			}
			break;
			
		// Forces every drop bonus step to its end, then enters WAIT, whose coroutine holds off
		// further Hide calls for m_waitTime.
		case ScoreState.DROP_ANIMATION:
			// ドロップ賞の演出をスキップ.
			m_dropInfoPart.SkipDropBonusBandAnimation();
			m_dropInfoPart.SkipScoreBonusAnimation();
			m_dropInfoPart.SkipFriendBonusAnimation();
			m_dropInfoPart.SkipFriendBonusTween();
			m_dropInfoPart.SkipTotalBonusAnimation();
			m_dropInfoPart.SkipDropBonusAnimation();
			m_dropInfoPart.SkipDropBonusRewardAnimation();
			GameSoundManager.Instance.stopLoopSe();
			
			// ウェイト演出開始.
			m_scoreState = ScoreState.WAIT;
			StartCoroutine(WaitDropInfo());
			break;
			
		// Leaves WAIT only once m_waitAnima is false.
		case ScoreState.WAIT:
            Debug.Log("ScoreState.WAIT m_waitAnima = " + m_waitAnima);

			// 待機時間が終わるまでは反応しないように.
			if (!m_waitAnima)
			{
				// ウェイト演出を抜けて終了状態へ.
				m_scoreState = ScoreState.FINISH;				
			}
			break;
			
		case ScoreState.FINISH:
			// リザルト処理.
			Finish();
			break;
		}
	}
	#endregion
}
