/*
 * Shows a sideways-swiping carousel of monster parties using three pooled slot widgets. One slot
 * sits centred, one is parked 900 units to the right with the next party, and one is parked to the
 * left with the previous party. Initialize builds the slots once and chooses the party lists, and
 * UpdateQuestParty fills the slots and stores the index-change callback. MoveParty tweens the
 * current slot out and a neighbour in. The two tween completions then run finish, which moves the
 * slot left on the wrong side to the far side and loads it with the new neighbour's party.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WidgetQuestPartyContainerLight : UICommonWidget, IAlviVoTweenListener
{
	public class QuestPartyLightSetting
	{

	}

	private const float PARTYSIZE = 900f;

	public float TweenTime = 0.4f;

	private Action<int> CBOnIndexChange = null;

	private List<GameObject> MonsterPartyList = null;

	private DIRECTION TempDirection;

	private int TweenCount = 0;
	private int PartyMax = 0;
	private int CurrentIndex = 0;
	[System.NonSerialized]
	private int m_partyIdxByGrp = 0;

	public enum DIRECTION
	{
		LEFT = -1,
		RIGHT = 1
	}

	private bool IsCached = false;

	private int VisibleItem = 3;
	private List<List<userMonsterData>> m_partyData;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// IsCached keeps repeated Initialize calls from creating three more slot widgets.
		if (!IsCached)
		{
			this.BuildQuestParty(data);
		}

		if (data.ContainsKey("isMyParty") && (bool)data["isMyParty"] == true)
		{
			m_partyData = MonsterManager.MonsterPartyListConverToList();
		}

		// When both keys are supplied, PartyData wins because it is assigned last.
		if (data.ContainsKey("PartyData") && data["PartyData"] is List<List<userMonsterData>>)
		{
			m_partyData = data["PartyData"] as List<List<userMonsterData>>;
		}

	}

	public void ChangeParent(GameObject Parent)
	{
		NGUITools.AddChildWithoutInstantiate(Parent, this.gameObject);
		if (MonsterPartyList != null)
		{
			// Switching each slot off and on again makes Unity re-run their OnDisable/OnEnable
			// under the new parent.
			foreach (GameObject go in MonsterPartyList)
			{
				go.SetActive(false);
				go.SetActive(true);
			}
		}
	}

	public void UpdateQuestParty(Action<int> CallBack)
	{
		// Needs BuildQuestParty to have run, since it indexes MonsterPartyList, and it restarts at
		// the group's first party.
		this.CurrentIndex = 0;
		m_partyIdxByGrp = 0;

		if (m_partyData != null)
		{
			this.PartyMax = m_partyData.Count;
		}

		// Wraparound uses the per-group deck count from user data, which must be above zero for
		// the modulo steps to work.
		this.PartyMax = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;

		for (int i = 0; i < VisibleItem; i++)
		{

			int idx = GetTotalPartyIdx(i);
			this.UpdateParty(idx, MonsterPartyList[i]);
			this.ResetPosition(MonsterPartyList[i], i);
		}
		// The callback is stored after filling, so it is not called here, only by later MoveParty
		// calls.
		this.CBOnIndexChange = CallBack;
	}

	//この画面が始めに開かれた時
	public void BuildQuestParty(Dictionary<string, object> data)
	{
		int lastUsedIdx = DataAgent.Instance.LastUsedParty;
		// The carousel starts on the last used party, converted from a total index to a
		// group-relative one.
		m_partyIdxByGrp = userData.ConvertTotalPartyIdxToByGrp(lastUsedIdx);
		PartyMax = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
		MonsterPartyList = new List<GameObject>();
		for (int i = 0; i < VisibleItem; i++)
		{
			UIBase ui = UIManager.LoadCommonWidget("WidgetQuestPartyLight", null, null, true);
			GameObject go = NGUITools.AddChildWithoutInstantiate(this.gameObject, ui.gameObject);
			ResetPosition(go, i);
			MonsterPartyList.Add(go);
		}
		IsCached = true;
	}

	/// <summary>
	/// Maps slot 0 to the current party, slot 1 to the next and slot 2 to the previous, with
	/// wraparound. With PartyMax 5 and current 0, slot 1 gets 1 and slot 2 gets (0+4)%5 = 4, before
	/// conversion to a total index.
	/// </summary>
	private int GetTotalPartyIdx(int i)
	{
		int p = 0;
		if (i == 0)	//前
		{
			p = m_partyIdxByGrp;
		}
		else if (i < VisibleItem - 1)	//横
		{
			p = Mathf.Abs((m_partyIdxByGrp + 1) % PartyMax);
		}
		else	//後
		{
			p = Mathf.Abs((m_partyIdxByGrp + (PartyMax - 1)) % PartyMax);
		}

		p = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(p);

		// An index that m_partyData cannot hold falls back to party 0.
		if ((m_partyData == null) || p >= m_partyData.Count )
		{
			p = 0;
		}

		return p;
	}

	public void MoveParty(DIRECTION direction)
	{
		// TweenCount is non-zero while a move is running, so calls made during a move are ignored.
		if (this.TweenCount == 0)
		{
			TweenCount++;
			switch (direction)
			{
				case DIRECTION.LEFT:
					TempDirection = DIRECTION.LEFT;
					// LEFT shows the next party: from slot 0, slot 1 slides in and the group index
					// goes from 4 to 0 when PartyMax is 5.
					int Next = Mathf.Abs((this.CurrentIndex + 1) % this.VisibleItem);
					m_partyIdxByGrp = Mathf.Abs((m_partyIdxByGrp + 1) % this.PartyMax);
					Move(Next, DIRECTION.LEFT);
					break;
				case DIRECTION.RIGHT:
					TempDirection = DIRECTION.RIGHT;
					int Back = Mathf.Abs((this.CurrentIndex + (VisibleItem - 1)) % this.VisibleItem);
					m_partyIdxByGrp = Mathf.Abs((m_partyIdxByGrp + (PartyMax - 1)) % this.PartyMax);
					Move(Back, DIRECTION.RIGHT);
					break;
			}

			// The callback gets the new total index as soon as the move starts, not when the
			// tweens end.
			if (this.CBOnIndexChange != null)
			{
				this.CBOnIndexChange(masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(m_partyIdxByGrp));
			}
		}
	}

	private void Move(int NextOrBack, DIRECTION direction)
	{
		GameObject CurrentObj = this.MonsterPartyList[Mathf.Abs(this.CurrentIndex)];
		GameObject NewObj = this.MonsterPartyList[NextOrBack];

		Vector3 CurrentPos = CurrentObj.transform.localPosition;
		Vector3 NewPos = NewObj.transform.localPosition;

		// The container's own x offset is folded into both slots and then zeroed, so they keep
		// their on-screen place while tweening in local space.
		float oldPos = this.transform.localPosition.x;

		Util.SetX(this.transform, 0f);

		CurrentPos.x += oldPos;
		NewPos.x += oldPos;

		CurrentObj.transform.localPosition = CurrentPos;
		NewObj.transform.localPosition = NewPos;

		// The outgoing slot ends at direction × 900, which is -900 for LEFT and +900 for RIGHT,
		// and the incoming slot ends at 0.
		AlviVoTween tweenCurrent = CurrentObj.GetComponent<AlviVoTween>();
		tweenCurrent.Listener = this;
		((AlviVoTweenMoveXTo)tweenCurrent.Tween).End = (int)direction * PARTYSIZE;

		tweenCurrent.DurationTime = this.TweenTime;
		tweenCurrent.Play();

		AlviVoTween tweenNew = NewObj.GetComponent<AlviVoTween>();
		tweenNew.Listener = this;
		((AlviVoTweenMoveXTo)tweenNew.Tween).End = 0;
		tweenNew.DurationTime = this.TweenTime;
		tweenNew.Play();

		this.CurrentIndex = NextOrBack;

	}

	public void OnTweenStart(AlviVoTween context)
	{

	}

	public void OnTweenUpdate(float value, AlviVoTween context)
	{

	}

	public void OnTweenComplete(AlviVoTween context)
	{

		this.finish();
	}

	public void OnTweenPause(AlviVoTween context)
	{

	}


	/// <summary>
	/// MoveParty sets TweenCount to 1 and each of the two completions adds one, so 3 % 3 resets it
	/// to 0 to unlock moves and recycle a slot.
	/// </summary>
	private void finish()
	{
		TweenCount++;
		TweenCount %= 3;
		if (TweenCount < 1)
		{
			int Next = Mathf.Abs((this.CurrentIndex + 1) % this.VisibleItem);
			int Back = Mathf.Abs((this.CurrentIndex + (VisibleItem - 1)) % this.VisibleItem);

			if (TempDirection == DIRECTION.LEFT)
			{
				// After a LEFT move, the old current slot and the old left slot share -900, so the
				// slot after the new current is sent to +900 with the next party.
				this.MonsterPartyList[Next].transform.localPosition = new Vector3(900f, 0f, 0f);

				int totalIdx = Mathf.Abs((m_partyIdxByGrp + 1) % this.PartyMax);
				totalIdx = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(totalIdx);
				this.UpdateParty(totalIdx, this.MonsterPartyList[Next]);
			}
			else
			{
				// After a RIGHT move, the slot before the new current is sent to -900 with the
				// previous party.
				this.MonsterPartyList[Back].transform.localPosition = new Vector3(-900f, 0f, 0f);

				int totalIdx = Mathf.Abs((m_partyIdxByGrp + (PartyMax - 1)) % this.PartyMax);
				totalIdx = masterDataManager.Instance.userDataInfo.ConvertPartyIdxByGrpToTotal(totalIdx);
				this.UpdateParty(totalIdx, this.MonsterPartyList[Back]);
			}


		}
	}

	private void ResetPosition(GameObject go, int Index)
	{

		Transform NowTransform = go.transform;

		// Index 0 is centred, 1 is on the right (next party) and 2 is on the left (previous
		// party), matching GetTotalPartyIdx.
		switch (Index)
		{
			case 0:
				Util.SetLocalX(NowTransform, 0f);
				break;
			case 1:
				Util.SetLocalX(NowTransform, PARTYSIZE);
				break;
			case 2:
				Util.SetLocalX(NowTransform, -900f);
				break;
			default:
				break;
		}
	}

	private void UpdateParty(int _totalPartyIdx, GameObject go)
	{
		// Without party data, the slot keeps whatever monsters it already shows.
		if (m_partyData == null)
		{
			return;
		}
		WidgetQuestPartyLight partywidget = go.GetComponent<WidgetQuestPartyLight>();
		partywidget.SetMonsters(m_partyData[_totalPartyIdx]);
	}
}
