/*
 * Shows the score result of a solo tower run. Initialize reads the score data for the cleared
 * floor count, fills one bonus row per score entry, and counts the total label up from zero. It
 * shows the best-score row only when a previous best exists and is beaten. Update counts down the
 * longest row tween time and switches to ANIMATION_END once it drops below zero. On the first tap,
 * OnSkip snaps every tween to its end and writes the final total; a tap in ANIMATION_END closes
 * the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupSoloTowerResult : UIWindow
{
	[SerializeField]
	private UILabel TXT_STAGE_NAME;

	[SerializeField]
	private UILabel TXT_TOTAL_SCORE;

	[SerializeField]
	private UILabel BEST_SCORE;

	[SerializeField]
	private UILabel DIFF_FROM_BEST_SCORE;

	[SerializeField]
	private GameObject GO_BEST_SCORE;

	[SerializeField]
	private GameObject GO_TOTAL_SCORE;

	[SerializeField]
	private List<GameObject> GO_BonusScoreList = new List<GameObject>();

	private enum ANIMATION_STATE
	{
		NONE,
		WAITING_TWEEN_ANIM,
		ANIMATION_END,
	}

	/// <summary>
	/// Length in seconds of the total-score count-up, passed to iTween as "time".
	/// </summary>
	private const float COUNT_ANIMATION_RATE = 0.5f;


	SoloTowerScoreData m_soloTowerScoreData;

	private ANIMATION_STATE		m_animationState;
	private float				m_animationTime;
	private int					m_bestScore;
	private int					m_totalScore;



    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
		base.Initialize(data, cb);
		InitScore();
	}

	private void InitScore()
	{
		// With no score data, the bonus rows keep their prefab state and OnSkip has no rows to
		// finish.
		m_soloTowerScoreData = masterDataManager.Instance.worldQuestData.soloTowerScoreData;
		if (m_soloTowerScoreData == null)
		{
			return;
		}

		for (int i = 0; i < GO_BonusScoreList.Count; ++i)
		{
			GO_BonusScoreList[i].SetActive(false);
		}

		m_totalScore = 0;

		BattleScoreData battleScoreData = m_soloTowerScoreData.getBattleScore(m_soloTowerScoreData.ClearFloorNum());
		// When no score exists for the cleared floor count, the rows stay hidden and the state
		// stays NONE.
		if (battleScoreData == null)
		{
			return;
		}

		TXT_STAGE_NAME.text = SoloTowerScoreData.GetStageName(m_soloTowerScoreData.ClearFloorNum());

		for (int i = 0; i < battleScoreData.ScoreDataList.Count; ++i)
		{
			// Example: with 5 entries and 3 rows, only 3 rows are shown, but the total adds all 5
			// scores.
			if (i >= GO_BonusScoreList.Count)
			{
				m_totalScore += battleScoreData.ScoreDataList[i].Score;
				continue;
			}
			GO_BonusScoreList[i].transform.FindChild("title").GetComponent<UILabel>().text = battleScoreData.ScoreDataList[i].ScoreTitle;
			GO_BonusScoreList[i].transform.FindChild("Value").GetComponent<UILabel>().text = String.Format("{0:#,##0}", battleScoreData.ScoreDataList[i].Score);
			PlayTween(GO_BonusScoreList[i]);
			// Keeps the longest delay plus duration among the played row tweens; the total-score
			// tween does not count toward it.
			m_animationTime = Mathf.Max(m_animationTime, GetAnimationDuration(GO_BonusScoreList[i]));

			m_totalScore += battleScoreData.ScoreDataList[i].Score;
		}


		m_bestScore = battleScoreData.BestScore;

		TXT_TOTAL_SCORE.text = String.Format("{0:#,##0}", 0);
		PlayTween(GO_TOTAL_SCORE);
		float animationTimeSetToLabel = GetAnimationDuration(GO_TOTAL_SCORE);
		CountUpAnimation(TXT_TOTAL_SCORE, 0, m_totalScore, animationTimeSetToLabel);

		// Example: total 12,000 and best 10,000 show "(+2,000)"; a best of 0 or a total that does
		// not exceed the best hides the row.
		if ((m_totalScore - m_bestScore) > 0 && m_bestScore > 0)
		{
			PlayTween(GO_BEST_SCORE);
			m_animationTime = Mathf.Max(m_animationTime, GetAnimationDuration(GO_BEST_SCORE));
			BEST_SCORE.text = String.Format("{0:#,##0}", m_bestScore);
			DIFF_FROM_BEST_SCORE.text = "(+" + String.Format("{0:#,##0}", m_totalScore - m_bestScore) + ")";
		}
		else
		{
			GO_BEST_SCORE.SetActive(false);
		}


		m_animationState = ANIMATION_STATE.WAITING_TWEEN_ANIM;
	}

	public void Update()
	{
		switch(m_animationState)
		{
		case ANIMATION_STATE.NONE:
			break;
		case ANIMATION_STATE.WAITING_TWEEN_ANIM:
			// The state changes only once the remaining time goes below zero, one frame after it
			// reaches exactly zero.
			if (m_animationTime < 0)
			{
				m_animationState = ANIMATION_STATE.ANIMATION_END;
			}
			else
			{
				m_animationTime -= Time.deltaTime;
			}
			break;
		case ANIMATION_STATE.ANIMATION_END:
			break;
		}
	}

	public void OnSkip()
	{
		if (m_animationState == ANIMATION_STATE.ANIMATION_END)
		{
			Hide();
			return;
		}
		// The data is fetched again to know how many rows were played; the same row-count limit as
		// in InitScore applies.
		BattleScoreData battleScoreData = m_soloTowerScoreData != null ? m_soloTowerScoreData.getBattleScore(m_soloTowerScoreData.ClearFloorNum()) : null;
		if (battleScoreData != null)
		{
			for (int i = 0; i < battleScoreData.ScoreDataList.Count; ++i)
			{
				if (i >= GO_BonusScoreList.Count)
				{
					continue;
				}
				EndTween(GO_BonusScoreList[i]);
			}
		}

		if ((m_totalScore - m_bestScore) > 0 && m_bestScore > 0)
		{
			EndTween(GO_BEST_SCORE);
		}
		EndTween(GO_TOTAL_SCORE);
		TXT_TOTAL_SCORE.text = String.Format("{0:#,##0}", m_totalScore);
		m_animationState = ANIMATION_STATE.ANIMATION_END;

	}

	private void EndTween(GameObject go)
	{
		UITweener[] tween = go.GetComponents<UITweener>();
		for (int i = 0; i < tween.Length; i++)
		{
			tween[i].ResetToEnd();
		}
	}

	private void PlayTween(GameObject go, bool isToActive = true)
	{
		if (isToActive)
		{
			go.SetActive(true);
		}
        UITweener[] tween = go.GetComponents<UITweener>();
        for (int i = 0; i < tween.Length; i++)
        {
            tween[i].ResetToBeginning();
            tween[i].Play();
        }
    }

	/// <summary>
	/// Example: tweens of 0.3 s plus 0.2 s delay and 0.4 s with no delay give 0.5; an object with
	/// no tweens gives 0.
	/// </summary>
	private float GetAnimationDuration(GameObject go)
	{
		float duration = 0;
		UITweener[] tween = go.GetComponents<UITweener>();
		for (int i = 0; i < tween.Length; ++i)
		{
			float tmp = 0;
			tmp += tween[i].duration;
			tmp += tween[i].delay;
			duration = Mathf.Max(tmp, duration);
		}

		return duration;
	}

	private IEnumerator playSE(float delay){
		yield return new WaitForSeconds(delay);
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT, false, true, 3);
	}

	/// <summary>
	/// The sound coroutine and the iTween count-up both wait the same delay, so the sound starts
	/// with the counting.
	/// </summary>
	private void CountUpAnimation(UILabel label, int from, int to, float delay, Action cb = null)
	{
		//SE再生
		StartCoroutine(playSE(delay));
		iTween.ValueTo(gameObject, iTween.Hash
		(
			// アニメーション
			"name", "StageClear",
			"from", from,
			"to", to,
			"delay", delay,
			"time", COUNT_ANIMATION_RATE,
			"onupdate", (Action<float>)((value) =>
			{
				// Rounding up makes the label show the target value as the tween reaches it.
				label.text = String.Format("{0:#,##0}", Math.Ceiling(value));
			}),
			"onupdatetarget", gameObject,
			"oncomplete",(Action<float>)((value) =>
			{
				// On completion the label is set to the exact target, and then the optional
				// callback runs.
				label.text = String.Format("{0:#,##0}", to);
				
				if (cb != null)
				{
					cb.Invoke();
				}
			}),
			"oncompletetarget", gameObject
		));
	}
}
