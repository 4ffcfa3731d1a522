/*
 * Cycles a small marker through a queue of badge kinds, showing one badge group at a time. Callers
 * fill popList with the Set methods and then call StartPop, which shows the first entry and starts
 * the scale tween after a three-second coroutine delay. NextPop, invoked from outside this class,
 * restarts the tween and advances to the next entry, wrapping at the end. ShowPop turns on only
 * the objects for the chosen kind and turns off the rest. m_runningCoroutine stops overlapping
 * delays from stacking; pausing the application disables the tween, and resuming calls StartPop
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PickupMarker : MonoBehaviour {

	private enum POP_TYPE {
		PICKUP_HAND,		//自分で手に入れた
		PICKUP_CRYSTAL,		//転生石で手に入れた
		EVOVE,				//進化
		REBIRTH,			//転生
		KILLER,				//キラー
		NEW,				//New!
		RAREBOSS,			//レア図鑑適用モンスター
	}

	[SerializeField]
	private GameObject m_pickupObj;			
	[SerializeField]
	private GameObject m_pickupHand;
	[SerializeField]
	private GameObject m_pickupCrystal;
	[SerializeField]
	private GameObject m_evoveObj;
	[SerializeField]
	private GameObject m_rebirthObj;
	[SerializeField]
	private GameObject m_killerObj;
	[SerializeField]
	private GameObject m_newObj;
	[SerializeField]
	private GameObject m_rareBossObj;

	[SerializeField]
	private UITexture m_killerTexture;

	[SerializeField]
	private UITexture m_rebirthIconTexture;

	[SerializeField]
	private TweenScale			m_tweenScle;		

	/// <summary>
	/// Badges in the order the Set methods were called. Duplicates are kept, so calling a setter
	/// twice shows that badge twice per cycle.
	/// </summary>
	private List<POP_TYPE> popList = new List<POP_TYPE>();
	private int m_rebirthMonsterIconId = 0;
	private int m_killerMonsterIconId = 0;
	/// <summary>
	/// Index into popList of the badge on screen. NextPop advances it and wraps it back to 0.
	/// </summary>
	private int currentIndex = 0;
	/// <summary>
	/// True from the start of _waitDo until its end-of-frame step. A second _waitDo started in that
	/// window exits at once.
	/// </summary>
	private bool m_runningCoroutine = false;

	/// <summary>
	/// Only empties the queue. The stored icon ids and currentIndex keep their values.
	/// </summary>
	public void Clear()
	{
		popList.Clear();
	}

	public void SetPicupHand()
	{
		popList.Add(POP_TYPE.PICKUP_HAND);
	}

	public void SetPicupCrystal()
	{
		popList.Add(POP_TYPE.PICKUP_CRYSTAL);
	}

	public void SetPicupEvove()
	{
		popList.Add(POP_TYPE.EVOVE);
	}

	public void SetPicupRebirth( int _monsterId )
	{
		// Stored apart from the queue and read by ShowPop, so a later call changes the icon for
		// every queued REBIRTH entry.
		this.m_rebirthMonsterIconId = _monsterId;
		popList.Add(POP_TYPE.REBIRTH);
	}

	public void SetKiller(int[] _monsterCategoryIds)
	{
		// Null input adds nothing and leaves m_killerMonsterIconId unchanged.
		if (_monsterCategoryIds == null)
		{
			return;
		}

		// For each category id, the user's monster of that category is collected, and one match is
		// then picked at random. Example: ids {3,5} where only 5 has a monster give a one-element
		// list, Range(0,1) returns 0, and that monster becomes the icon.
		List<int> killerList = new List<int>();
		for (int i = 0; i < _monsterCategoryIds.Length; i++)
		{
			userMonsterData m = masterDataManager.Instance.userMonster.getMonsterByCategory(_monsterCategoryIds[i]);
			if (m != null)
			{
				killerList.Add(m.MonsterId);
			}
		}

		// モンスダマのキラーに種族が一致するモンスターがいればそれを使用
		int id = 0;
		if (killerList.Count > 0)
		{
			// The int overload of Random.Range excludes its upper bound, so the result is always a
			// valid index.
			id = UnityEngine.Random.Range(0, killerList.Count);
			m_killerMonsterIconId = killerList[id];
		}
		else
		{
			m_killerMonsterIconId = 0;
		}

		// With no match the id was reset to 0 above, so no KILLER entry is queued.
		if (m_killerMonsterIconId > 0)
		{
			popList.Add(POP_TYPE.KILLER);
		}
	}

	public void SetPickupNew()
	{
		popList.Add(POP_TYPE.NEW);
	}

	public void SetPickupRareboss()
	{
		popList.Add(POP_TYPE.RAREBOSS);
	}

	public void StartPop()
	{
		//シーン遷移中だと親が破棄されていることがあるので、必ずnullチェックを最初に
		if (this == null || gameObject == null)
		{
			return;
		}
		//がちゃの結果が存在しない場合は、表示進行用のスクリプトのオブジェクトが非アクティブになるので、戻る
		if (!gameObject.activeSelf)
		{
			return;
		}

		// popcount判定
		if (popList.Count == 0)
		{
			gameObject.SetActive(false);
			Debug.LogWarning("popList count is 0! at StartPop");
			return;
		}

		// Always shows popList[0], whatever currentIndex holds.
		gameObject.SetActive(true);
		ShowPop(popList[0]);


		// If a _waitDo is already pending, this call's coroutine exits at once and does not start
		// the tween itself.
		StartCoroutine(_waitDo(3f, () =>
		{
			m_tweenScle.enabled = true;
			m_tweenScle.ResetToBeginning();
			m_tweenScle.PlayForward();
		}));  
	}

	// ポーズ解除した時に止まるのを防ぐ
	private void OnApplicationPause(bool pauseStatus)
	{
		if( m_tweenScle == null )
		{
			return;
		}

		if (gameObject == null)
		{
			return;
		}
	
		// On pause the tween is disabled. On resume StartPop shows the first badge again and
		// schedules the tween.
		if (pauseStatus)
		{
            m_tweenScle.enabled = false;
		}
		else
		{
			StartPop();
		}
	}

	IEnumerator _waitDo(float _time, System.Action _func)
	{
		//原因不明でStartPopされたときに改めて実行されることがあるので、coroutineの多重呼び出しを防ぐ
		if (m_runningCoroutine)
		{
			yield break;
		}

		m_runningCoroutine = true;

		yield return new WaitForSeconds(_time);
		if (_func != null)
		{
			_func();
		}

		// After waiting one frame, the flag is cleared and the tween is checked. If the tween was
		// disabled in the meantime, for example by a pause, StartPop runs the whole sequence
		// again.
		yield return new WaitForEndOfFrame();
		m_runningCoroutine = false;

		//Tweenが無効だったらやり直す
		if (!m_tweenScle.enabled)
		{
			StartPop();
		}
	}

	//TweenScle等から呼び出される。次のpopを表示する。
	public void NextPop()
	{
		if (popList.Count == 0)
		{
			gameObject.SetActive(false);
			Debug.LogWarning("popList count is 0! at NextPop");
			return;
		}

		m_tweenScle.ResetToBeginning();
		m_tweenScle.PlayForward();


		// With one entry the tween is still restarted above, but the same badge stays on screen.
		if (popList.Count == 1)
		{
			//１個しかなければ何もしない。
			return;
		}

		++currentIndex;
		if (popList.Count <= currentIndex)
		{
			currentIndex = 0;
		}

		ShowPop(popList[currentIndex]);
	}

	private void ShowPop( POP_TYPE _type )
	{
		if (popList.Count == 0)
		{
			gameObject.SetActive(false);
			Debug.LogWarning("popList count is 0!");
			return;
		}

		//表示対象
		bool isPickUp = false;
		// Every flag starts false, so any object the switch does not select is hidden by the block
		// below.
		bool isPickHand = false;
		bool isPickCrystal = false;
		bool isEvove = false;
		bool isRebirth = false;
		bool isKiller = false;
		bool isNew = false;
		bool isRareboss = false;

		//イベント
		switch (_type)
		{
			//進化
			case POP_TYPE.EVOVE:
				isEvove = true;
				break;
			//手に入れた
			case POP_TYPE.PICKUP_CRYSTAL:
				isPickUp = true;
				isPickCrystal = true;
				break;
			//手に入れた
			case POP_TYPE.PICKUP_HAND:
				isPickUp = true;
				isPickHand = true;
				break;
			//転生
			case POP_TYPE.REBIRTH:
				isRebirth = true;
				if (m_rebirthMonsterIconId > 0)
				{
					m_rebirthIconTexture.gameObject.SetActive(true);
					MonsterManager.SetMonsterIconTexture(m_rebirthMonsterIconId, m_rebirthIconTexture);
				}
				else
				{
					m_rebirthIconTexture.gameObject.SetActive(false);
				}
				break;
			//キラー
			case POP_TYPE.KILLER:
				// If the killer id is 0, no flag is set and every badge object ends up hidden.
				if (m_killerMonsterIconId > 0)
				{
					isKiller = true;
					MonsterManager.SetMonsterIconTexture(m_killerMonsterIconId, m_killerTexture);
				}
				break;
			//new
			case POP_TYPE.NEW:
				isNew = true;
				break;
			//rareboss
			case POP_TYPE.RAREBOSS:
				isRareboss = true;
				break;
		}

		//表示したいものだけtrueの条件で全体表示
		UIUtil.SetActive(m_pickupObj, isPickUp);
		UIUtil.SetActive(m_pickupHand, isPickHand);
		UIUtil.SetActive(m_pickupCrystal, isPickCrystal);
		UIUtil.SetActive(m_evoveObj, isEvove);
		UIUtil.SetActive(m_rebirthObj, isRebirth);
		UIUtil.SetActive(m_killerObj, isKiller);
		UIUtil.SetActive(m_newObj, isNew);
		UIUtil.SetActive(m_rareBossObj, isRareboss);
	}
}
