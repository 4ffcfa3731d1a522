/*
 * Shows a dungeon result popup that reveals each score entry in turn, counts the total up, and
 * then shows a best-score badge and a speed-clear reward if they apply, before enabling the next
 * button. Initialize reads the score data and hides every element. Update then runs one state of
 * the state machine each frame. A state that starts a tween moves to WAITING_TWEEN_ANIM and stores
 * where to resume in m_animationStateCB. OnSkip acts only during that wait: it snaps the tweens to
 * their end and resumes at once. Number labels count up through iTween, with a delayed sound
 * effect.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PopupSoloTowerScore : UIWindow {

	[SerializeField]
	private UILabel L_SCORE;

	[SerializeField]
	private GameObject GO_BEST_SCORE;

	[SerializeField]
	private GameObject GO_TOTAL_SCORE;

	[SerializeField]
	private GameObject GO_SPEED_BONUS_GET;

	[SerializeField]
	private GameObject GO_NEXT_BUTTON;
	[SerializeField]
	private List<GameObject> GO_BonusScoreList = new List<GameObject>();

	/// <summary>
	/// Index into m_scoreDataList of the entry being revealed. It is shared with the
	/// GO_BonusScoreList rows at the same position.
	/// </summary>
	private int currentBonusIndex;

	/// <summary>
	/// Length in seconds of each numeric count-up. The count-up starts after the tween delay.
	/// </summary>
	private const float COUNT_ANIMATION_RATE = 0.5f;
	private ANIMATION_STATE m_animationState;
	/// <summary>
	/// State to enter once WAITING_TWEEN_ANIM runs out or is skipped. Every state that starts a
	/// wait sets it.
	/// </summary>
	private ANIMATION_STATE m_animationStateCB;
	List<ScoreData> m_scoreDataList;
	float m_animationTime;
	int m_bestScore;
	int m_totalScore;
	GameObject m_targetTweenObj;

	private enum ANIMATION_STATE : int {
		NONE,
		WAITING_TWEEN_ANIM,
		BONUS_ANIMATION_START,
		BONUS_ANIMATION_END,
		BEST_SCORE_ANIMATION,
		TOTAL_ANIMATION,
		SPEED_BONUS_ANIMATION,
		ANIMATION_END,
	}
	/// <summary>
	/// Resets the reveal index and state before InitScore sets the first real state, so no earlier
	/// run's progress carries over.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb){
		base.Initialize(data, cb);
		currentBonusIndex = 0;
		m_animationState = ANIMATION_STATE.NONE;
		InitScore();
	}

	private void InitScore(){
		m_bestScore = 0;
		// The best score stays 0 when no solo-tower record exists, so any positive total counts as
		// a new best.
		if(masterDataManager.Instance.worldQuestData.soloTowerScoreData != null){
			m_bestScore = masterDataManager.Instance.worldQuestData.soloTowerScoreData.GetBestScore();
		}
		m_scoreDataList = masterDataManager.Instance.worldQuestData.dungeonResultData.scoreDataList;
		GO_BEST_SCORE.SetActive(false);
		// Hides every element here; the state machine turns each one on as it is revealed.
		for(int i = 0; i < GO_BonusScoreList.Count;i++){
			GO_BonusScoreList[i].SetActive(false);
		}
		GO_NEXT_BUTTON.SetActive(false);
		GO_TOTAL_SCORE.SetActive(false);
		GO_SPEED_BONUS_GET.SetActive(false);

		m_totalScore = 0;
		// The total covers every score entry, but only the first GO_BonusScoreList.Count entries
		// get a row. Extra entries still add to the total.
		for(int i = 0; i < m_scoreDataList.Count ; i++){
			m_totalScore += m_scoreDataList[i].Score;
			if(i >= GO_BonusScoreList.Count) continue;
			GO_BonusScoreList[i].transform.FindChild("title").GetComponent<UILabel>().text = m_scoreDataList[i].ScoreTitle;
			GO_BonusScoreList[i].transform.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0:#,##0}", 0);
		}
		L_SCORE.text = string.Format("{0:#,##0}", 0);

		// Setting this state is what lets Update begin the sequence; before it, Update does
		// nothing in NONE.
		m_animationState = ANIMATION_STATE.BONUS_ANIMATION_START;
	}

	public void Update(){
		switch(m_animationState){
		case ANIMATION_STATE.NONE:
			break;
		case ANIMATION_STATE.BONUS_ANIMATION_START:
			// Once every entry has been visited, moves on to the total. An empty list goes
			// straight there.
			if(currentBonusIndex >= m_scoreDataList.Count){
				m_animationState = ANIMATION_STATE.TOTAL_ANIMATION;
			}else{
				// An entry without a row skips the tween and count-up. It still passes through the
				// wait and BONUS_ANIMATION_END, which advances the index.
				if(currentBonusIndex < GO_BonusScoreList.Count){
					m_targetTweenObj = GO_BonusScoreList[currentBonusIndex];
					m_animationTime = GetAnimationDuration(m_targetTweenObj);
					UILabel label = GO_BonusScoreList[currentBonusIndex].transform.FindChild("Value").GetComponent<UILabel>();
					PlayTween(m_targetTweenObj, true);
					CountUpAnimation(label, 0, m_scoreDataList[currentBonusIndex].Score, m_animationTime);
				}
				m_animationState = ANIMATION_STATE.WAITING_TWEEN_ANIM;
				m_animationStateCB = ANIMATION_STATE.BONUS_ANIMATION_END;
			}
			break;
		case ANIMATION_STATE.WAITING_TWEEN_ANIM:
			// Counts down by frame time until the value goes negative. For example, 0.5 s at about
			// 0.0167 s per frame takes roughly 31 frames, plus one more frame to switch state.
			if(m_animationTime < 0f){
				m_animationState = m_animationStateCB;
			}else{
				m_animationTime -= Time.deltaTime;
			}
			break;
		// Advances to the next entry and loops back to the start state, giving one wait per entry.
		case ANIMATION_STATE.BONUS_ANIMATION_END:
			m_animationState = ANIMATION_STATE.BONUS_ANIMATION_START;
			currentBonusIndex++;
			break;
		case ANIMATION_STATE.TOTAL_ANIMATION:
			m_targetTweenObj = GO_TOTAL_SCORE;
			PlayTween(m_targetTweenObj, true);	
			m_animationTime = GetAnimationDuration(m_targetTweenObj);
			// The count-up delay equals the tween length, so the total starts counting only after
			// the panel's tweens would finish.
			CountUpAnimation(L_SCORE, 0, m_totalScore, m_animationTime);
			m_animationState = ANIMATION_STATE.WAITING_TWEEN_ANIM;
			m_animationStateCB = ANIMATION_STATE.BEST_SCORE_ANIMATION;
			break;
		case ANIMATION_STATE.BEST_SCORE_ANIMATION:
			// Shown only when the total is strictly higher; a total equal to the best skips the
			// badge.
			if(m_bestScore < m_totalScore){
				m_targetTweenObj = GO_BEST_SCORE;
				PlayTween(m_targetTweenObj, true);	
				m_animationTime = GetAnimationDuration(m_targetTweenObj);
				m_animationState = ANIMATION_STATE.WAITING_TWEEN_ANIM;
				m_animationStateCB = ANIMATION_STATE.SPEED_BONUS_ANIMATION;
			}else{
				m_animationState = ANIMATION_STATE.SPEED_BONUS_ANIMATION;
			}
			break;
		case ANIMATION_STATE.SPEED_BONUS_ANIMATION:
			if(HasSpeedClearReward()){
				m_targetTweenObj = GO_SPEED_BONUS_GET;
				PlayTween(m_targetTweenObj, true);
				m_animationTime = GetAnimationDuration(m_targetTweenObj);
				m_animationState = ANIMATION_STATE.WAITING_TWEEN_ANIM;
				m_animationStateCB = ANIMATION_STATE.ANIMATION_END;
			}else{
				m_animationState = ANIMATION_STATE.ANIMATION_END;
			}
			break;
		// The final label write makes the total correct even if the count-up has not completed,
		// for example after skips.
		case ANIMATION_STATE.ANIMATION_END:
			GO_NEXT_BUTTON.SetActive(true);
			L_SCORE.text = string.Format("{0:#,##0}", m_totalScore);
			m_animationState = ANIMATION_STATE.NONE;
			break;
		}
	}

	/// <summary>
	/// In every state except the wait, skipping does nothing; those states each last a single
	/// frame.
	/// </summary>
	public void OnSkip(){
		switch(m_animationState){
		case ANIMATION_STATE.NONE:
			break;
		case ANIMATION_STATE.BONUS_ANIMATION_START:
			break;
		case ANIMATION_STATE.WAITING_TWEEN_ANIM:
			// Only the UITweener components are snapped to their end. A count-up already started
			// by iTween keeps running and writes its final value when done.
			EndTween(m_targetTweenObj);
			m_animationState = m_animationStateCB;
			break;
		case ANIMATION_STATE.BONUS_ANIMATION_END:
			break;
		case ANIMATION_STATE.TOTAL_ANIMATION:
			break;
		case ANIMATION_STATE.BEST_SCORE_ANIMATION:
			break;
		case ANIMATION_STATE.SPEED_BONUS_ANIMATION:
			break;
		case ANIMATION_STATE.ANIMATION_END:
			break;
		}
	}

	/// <summary>
	/// True if any reward in the result's RewardList is a speed-clear reward with a count above
	/// zero.
	/// </summary>
	private bool HasSpeedClearReward(){
		DungeonResultData data = masterDataManager.Instance.worldQuestData.dungeonResultData;

		foreach(DungeonRewardData reward in data.RewardList){
			ResultItem resultItem = new ResultItem(reward);
			if ((resultItem.RewardType == ResultItem.REWARD_TYPE.REWARD_SPEED_CLEAR) && (resultItem.Num>0)) {
				return true;
			}
		}
		return false;
	}

	private void EndTween(GameObject go){
		UITweener[] tweens = go.GetComponents<UITweener>();
		for(int i = 0; i < tweens.Length ;i++){
			tweens[i].ResetToEnd();
		}
	}
	/// <summary>
	/// Restarts every tweener on the object from its beginning, after activating it when isToActive
	/// is set.
	/// </summary>
	private void PlayTween(GameObject go, bool isToActive = true){
		if(isToActive){
			go.SetActive(true);
		}
		UITweener[] tweens = go.GetComponents<UITweener>();
		for(int i = 0; i < tweens.Length ;i++){
			tweens[i].ResetToBeginning();
			tweens[i].Play();
		}
	}

	/// <summary>
	/// Returns the longest duration plus delay among the object's tweeners, or 0 if it has none.
	/// For example, tweens of (0.3 s, 0.2 s delay) and (0.4 s, no delay) give 0.5.
	/// </summary>
	private float GetAnimationDuration(GameObject go){
		float result = 0f;
		UITweener[] tweens = go.GetComponents<UITweener>();
		for(int i = 0; i < tweens.Length ;i++){
			float t = 0;
			t += tweens[i].duration;
			t += tweens[i].delay;
			result = Mathf.Max(t, result);
		}
		return result;
	}

	/// <summary>
	/// Plays the count sound after the given delay, so it lines up with the start of the delayed
	/// count-up.
	/// </summary>
	IEnumerator playSE(float delay){
		yield return new WaitForSeconds (delay);
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT, false, true, 3);
	}

	/// <summary>
	/// Animates the label from "from" to "to" over COUNT_ANIMATION_RATE seconds after "delay". Each
	/// update rounds up with Math.Ceiling, so 12.3 shows as "13" and 12345 as "12,345". On
	/// completion it writes the exact target value and then calls cb, if given.
	/// </summary>
	private void CountUpAnimation(UILabel label, int from, int to, float delay, Action cb = null){
		StartCoroutine (playSE (delay));
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", "StageClear", 
			"from", from, "to", to, "delay", delay, "time", COUNT_ANIMATION_RATE, 
			"onupdate", (Action<float>)((float value) => { label.text = string.Format("{0:#,##0}", Math.Ceiling(value)); }), "onupdatetarget", gameObject,
			"oncomplete", (Action<float>)((float value) => { label.text = string.Format("{0:#,##0}", to);
				if (cb != null) {
					cb();
				}
			}), "oncompletetarget", gameObject ));
	}
}
