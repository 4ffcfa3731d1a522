/*
 * Animates the player's rank and experience gauge after a quest. init works backwards from the
 * already updated user experience to the value before the gain. The RankAnimation coroutine then
 * moves a float value from the before value to the after value one rank band at a time. At each
 * rank-up it opens a modal and waits for that modal's close callback. Show turns any total into a
 * rank, a gauge fill and the remaining experience, using the CalcUser.CalcExp thresholds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クエスト結果のプレイヤーのランクと経験値ゲージ。
/// init で今回の獲得経験値を受け取り、StartPlayerRankAnimation でゲージを獲得前から獲得後まで伸ばす。
/// ランクが上がるたびにランクアップのモーダル (ModalStageClearLevelUp) を出し、閉じるまで待つ。
/// 終わったら playerAnimationFinished が true になる。
/// </summary>
public class WidgetPlayerExpBar : MonoBehaviour
{
	/// <summary>ゲージが 1 ランク分伸びる秒数</summary>
	private const float GAUGE_TIME_PER_RANK = 1.0f;

	[SerializeField] private UILabel m_rankLabel;
	[SerializeField] private UIProgressBar m_expGauge;
	[SerializeField] private UILabel m_gainExpLabel;
	[SerializeField] private UILabel m_nextExpLabel;

	public bool playerAnimationFinished { get; private set; }

	private int m_beforeExp;
	private int m_afterExp;
	private bool m_skip;
	private bool m_levelUpOpen;

	/// <summary>獲得経験値を受け取り、獲得前の状態を出す (ユーザー情報は獲得後のもの)</summary>
	public void init(DungeonResultData resultData)
	{
		int gain = resultData == null ? 0 : Mathf.Max(0, resultData.TotalExp);
		m_afterExp = masterDataManager.Instance.userDataInfo.Exp;
		// Clamped at zero, so a gain larger than the stored total starts the bar from 0; for
		// example a total of 1200 and a gain of 300 start the bar at 900.
		m_beforeExp = Mathf.Max(0, m_afterExp - gain);
		m_skip = false;
		m_levelUpOpen = false;
		playerAnimationFinished = false;
		UIUtil.SetText(m_gainExpLabel, "+" + gain.ToString("n0"));
		Show(m_beforeExp);
	}

	public void StartPlayerRankAnimation()
	{
		// A coroutine cannot start on an inactive object, so the final state is shown at once and
		// the flag is set.
		if (!gameObject.activeInHierarchy)
		{
			Show(m_afterExp);
			playerAnimationFinished = true;
			return;
		}
		playerAnimationFinished = false;
		StartCoroutine(RankAnimation());
	}

	/// <summary>ゲージを獲得後まで一気に進める (ランクアップの表示は出す)</summary>
	public void skip()
	{
		m_skip = true;
	}

	private IEnumerator RankAnimation()
	{
		int level = LevelOf(m_beforeExp);
		float exp = m_beforeExp;
		while (exp < m_afterExp)
		{
			int levelExp = CalcUser.CalcExp(level);
			int nextExp = CalcUser.CalcExp(level + 1);
			if (nextExp <= levelExp)
			{
				// 最大ランク
				break;
			}
			float target = Mathf.Min(m_afterExp, nextExp);
			// One rank band fills in GAUGE_TIME_PER_RANK seconds: a band from 1000 to 1500 fills
			// at 500 exp per second, so a partial band takes proportionally less time.
			float speed = (nextExp - levelExp) / GAUGE_TIME_PER_RANK;
			while (exp < target)
			{
				exp = m_skip ? target : Mathf.Min(target, exp + speed * Time.deltaTime);
				Show((int)exp);
				yield return null;
			}
			// Only a completed band counts as a rank-up; when m_afterExp falls inside the band,
			// exp stops at a target below nextExp and the outer loop ends.
			if (exp >= nextExp)
			{
				level++;
				Show((int)exp);
				yield return StartCoroutine(ShowLevelUp(level));
			}
		}
		Show(m_afterExp);
		playerAnimationFinished = true;
	}

	private IEnumerator ShowLevelUp(int level)
	{
		m_levelUpOpen = true;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("currentLevel", level);
		UIManager.ShowModal("ModalStageClearLevelUp", data, x => { m_levelUpOpen = false; });
		while (m_levelUpOpen)
		{
			yield return null;
		}
	}

	/// <summary>累計経験値で届くランク</summary>
	private static int LevelOf(int exp)
	{
		int level = 1;
		// Stops at the first level whose threshold no longer rises, which is treated as the top
		// rank, so the loop cannot climb past the table.
		while (CalcUser.CalcExp(level + 1) > CalcUser.CalcExp(level) && CalcUser.CalcExp(level + 1) <= exp)
		{
			level++;
		}
		return level;
	}

	private void Show(int exp)
	{
		int level = LevelOf(exp);
		int levelExp = CalcUser.CalcExp(level);
		int nextExp = CalcUser.CalcExp(level + 1);
		UIUtil.SetText(m_rankLabel, level.ToString());
		if (m_expGauge != null)
		{
			// At the top rank the gauge is drawn full and the remaining-experience label shows a
			// dash.
			m_expGauge.value = nextExp > levelExp ? (float)(exp - levelExp) / (nextExp - levelExp) : 1f;
		}
		UIUtil.SetText(m_nextExpLabel, nextExp > levelExp ? (nextExp - exp).ToString("n0") : "-");
	}
}
