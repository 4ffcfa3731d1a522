using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The mana well of the world map. Its grade rises with the wells the missions give
/// (SetToLevel); mana flows into it over time as the fountain master data gives for its grade
/// (per minute, up to a most), and a touch collects it into the player's mana. The collected mana
/// stays marked as added until the map save succeeds (ResetAddedMana) or fails
/// (ReturnAddedMana, which takes it back). In the tutorial a hand points at it until it is touched.
/// </summary>
public class MapObject_Glotama_ManaWell : MapObjectRequiredAction
{
	private const string WELL_ACTION_TAG = "Action:Mana_Well";
	private const string TUTORIAL_HAND = "TutorialHand";

	private int m_grade = 0;
	private int m_addedMana = 0;
	private bool m_waitingTutorialTouch = false;
	private GameObject m_tutorialHand;
	private Animation m_animation;

	public MapObject_Glotama_ManaWell(string[] data, WorldMap world) : base(data, world) { }

	public override GameObject CreateGameObject()
	{
		GameObject ret = base.CreateGameObject();
		m_animation = ret.GetComponent<Animation>();
		Transform hand = ret.transform.Find(TUTORIAL_HAND);
		if (hand != null)
		{
			m_tutorialHand = hand.gameObject;
			m_tutorialHand.SetActive(m_waitingTutorialTouch);
		}
		return ret;
	}

	public int GetWellGrade()
	{
		return m_grade;
	}

	/// <summary>
	/// Raises the well to the grade; the callback runs once its animation (if any) has played.
	/// </summary>
	public void SetToLevel(int level, Action onFinished = null)
	{
		m_grade = level;
		float wait = 0f;
		if (m_animation != null && m_animation.clip != null && m_animation.enabled)
		{
			m_animation.Play();
			wait = m_animation.clip.length;
		}
		if (m_world != null)
		{
			m_world.Coroutine(WaitLevelUp(wait, onFinished));
		}
		else if (onFinished != null)
		{
			onFinished();
		}
	}

	private IEnumerator WaitLevelUp(float wait, Action onFinished)
	{
		if (wait > 0f)
		{
			yield return new WaitForSeconds(wait);
		}
		if (onFinished != null)
		{
			onFinished();
		}
	}

	// チュートリアル: タップ待ちの手を出す
	public void TutorialManaTowerPretap()
	{
		m_waitingTutorialTouch = true;
		if (m_tutorialHand != null)
		{
			m_tutorialHand.SetActive(true);
		}
	}

	public bool HasTutorialHand()
	{
		return m_waitingTutorialTouch && m_tutorialHand != null && m_tutorialHand.activeSelf;
	}

	public bool GetWaitingTutorialTouch()
	{
		return m_waitingTutorialTouch;
	}

	/// <summary>
	/// The map saved: the collected mana is the player's for good.
	/// </summary>
	public void ResetAddedMana()
	{
		m_addedMana = 0;
	}

	/// <summary>
	/// The map save failed: the collected mana is taken back from the player.
	/// </summary>
	public void ReturnAddedMana()
	{
		masterDataManager.Instance.userDataInfo.Gamemoney -= m_addedMana;
		m_addedMana = 0;
	}

	protected override void OnTouch()
	{
		if (m_waitingTutorialTouch)
		{
			m_waitingTutorialTouch = false;
			if (m_tutorialHand != null)
			{
				m_tutorialHand.SetActive(false);
			}
			return;
		}
		if (GameManager.instance.GetManaWell != GameManager.GET_MANA_WELL.GET_MANA_WELL_AVAILABLE)
		{
			return;
		}
		CollectMana();
	}

	/// <summary>
	/// Takes the mana that flowed in since the well was last used (the well's used action keeps the
	/// time), adding the bonus campaign's rate while it runs.
	/// </summary>
	private void CollectMana()
	{
		WorldMapAction action = WorldMapDataManager.Instance.GetActionByTag(WELL_ACTION_TAG);
		FountainTable.FountainData fountain = MasterDataAssets.GetFountainData(m_grade);
		if (action == null || fountain == null)
		{
			return;
		}
		WorldMapUsedAction used = WorldMapDataManager.Instance.GetUsedActionInfo(m_uniqueID, action.ID);
		if (used == null)
		{
			return;
		}
		int minutes = (WorldMapStaticInterface.GetTimeNow() - used.GetLastUsedTime()) / 60;
		int mana = Mathf.Min(fountain.MaxFlow, minutes * fountain.FlowPerMinutes);
		ManaWellBonusEvent bonus = masterDataManager.Instance.manaWellBonusEvent;
		if (bonus != null && bonus.IsEventValidNow() && bonus.BonusRate > 0f)
		{
			mana += (int)(mana * bonus.BonusRate);
		}
		if (mana <= 0)
		{
			return;
		}
		masterDataManager.Instance.userDataInfo.Gamemoney += mana;
		m_addedMana += mana;
		// 使用記録（保存は背景で行われる）
		used.Use();
	}
}
