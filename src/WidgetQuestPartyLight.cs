/*
 * Shows one party's monsters as a row of icons that can slide sideways. Initialize gives it a
 * cubic-out local x-move tween and loads a MonsterIconLight under each non-null slot in
 * MonsterIconList. Either SetMonsters overload then walks the slots, showing a monster where the
 * party has one and an empty icon otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetQuestPartyLight : UICommonWidget
{


	[SerializeField]
	private List<GameObject> MonsterIconList;
	private List<MonsterIconLight> MonsterIconLightList;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// The container casts this Tween to AlviVoTweenMoveXTo, so it has to be set here
		// before any move.
		AlviVoTween tween = base.gameObject.GetComponent<AlviVoTween>();
		tween.Ease = new CpEaseCubicOut();

		// IsLocal makes the tween's End target a localPosition x, which is what the container's 0
		// and ±900 positions are.
		AlviVoTweenMoveXTo t = new AlviVoTweenMoveXTo();
		t.IsLocal = true;
		tween.Tween = t;

		this.MonsterIconLightList = new List<MonsterIconLight>();
		this.LoadWidgetIcons();
	}

	private void LoadWidgetIcons()
	{
		if (this.MonsterIconList != null)
		{
			for (int i = 0; i < this.MonsterIconList.Count; i++)
			{
				if (this.MonsterIconList[i] != null)
				{
					// Icons are added only for non-null slots, so MonsterIconLightList can be
					// shorter than MonsterIconList.
					GameObject Item = UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, null, true).gameObject;
					MonsterIconLight MonsterLight = Item.GetComponent<MonsterIconLight>();
					MonsterLight.SetupDefaultIcon(false);
					this.MonsterIconLightList.Add(MonsterLight);
					NGUITools.AddChildWithoutInstantiate(this.MonsterIconList[i], Item);

				}
			}
		}
	}

	public void SetMonsters(UIMonsterParty _partyData)
	{
		if (_partyData == null)
		{
			return;
		}
		for (int i = 0; i < this.MonsterIconList.Count; i++)
		{
			// Party entries past the list's end, null entries and entries without data all produce
			// the empty icon.
			if(_partyData.monsterData.Count > i && _partyData.monsterData[i] != null && _partyData.monsterData[i].data != null)
			{
				SetIconToObject(_partyData.monsterData[i].data, i, false);
			}
			else
			{
				SetIconToObject(null, i, true);
			}
		}
	}
	public void SetMonsters(List<userMonsterData> _partyData)
	{
		if (_partyData == null)
		{
			return;
		}
		for (int i = 0; i < this.MonsterIconList.Count; i++)
		{
			if(_partyData.Count > i && _partyData[i] != null)
			{
				SetIconToObject(_partyData[i], i, false);
			}
			else
			{
				SetIconToObject(null, i, true);
			}
		}
	}

	private void SetIconToObject(userMonsterData _monsterData, int _index, bool _isNullMonster)
	{
		// With slots [A, null, C], slot 2 finds one non-null slot before it and so uses icon 1.
		if (this.MonsterIconList != null && this.MonsterIconList.Count > _index && this.MonsterIconList[_index] != null)
		{
			// Null slots have no icon, so map the slot position to its icon by counting the
			// non-null slots before it.
			int iconIndex = 0;
			for (int i = 0; i < _index; i++)
			{
				if (this.MonsterIconList[i] != null)
				{
					iconIndex++;
				}
			}
			MonsterIconLight MonsterLight = MonsterIconLightList[iconIndex];
			if (_isNullMonster)
			{
				MonsterLight.SetupDefaultIcon(true);
			}
			else
			{
				MonsterLight.SetupMultiplayerMonster(_monsterData, true, null);
			}
			// Every update clears the selection mark, whether the icon is empty or filled.
			MonsterLight.SetSelectIcon(false);
		}
	}

}
