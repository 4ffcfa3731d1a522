/*
 * Drives a scrolling monster list tied to one party, with the same Setup-then-Begin order and tap
 * handling as DrumRollViewMonster but simpler state. The selection is seeded straight from
 * MonsterManager's party list. There is no can't-select list and no entry-limit or selected-first
 * ordering. Row rebuilds after a tap follow only a FULL/EMPTY label. Update reloads when the sort
 * behaviour changes, and IsPartyDataGetDirty reports whether the selection differs from the saved
 * party.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DrumRollViewMonsterList : DrumRollView
{
    private const int MultipleEditMode = 5;

    public int PartyNumber;//0...n
	public int EditMode;
    public WindowMonsterPartyEdit ParentWindow;

    /// <summary>
    /// True only while Update reloads after a sort change; rows receive it in RebuildDrumRow.
    /// </summary>
    bool IsForcedUpdate = false;

    public List<UIMonsterData> ExternalDataSource;
    
    /// <summary>
    /// Label captured before a tap. Unlike in DrumRollViewMonster it only ever holds EMPTY or FULL,
    /// and a tap that starts partly filled keeps whatever label was stored last.
    /// </summary>
    string BeforeUpdateCondition = string.Empty;
    MonsterManager.MONSTER_SORT_BEHAVIOUR LastBehaviour;

    public bool HasBegan = false;

    protected override void Start()
    {
        // Records the current sort behaviour; base.Start runs from Begin instead.
        this.LastBehaviour = MonsterManager.CurrentBehaviour;
    }

    public void Setup()
    {
        ResetSelectedData();

        // A mismatch between the selectable count and the party size only logs warnings and leaves
        // the selection as reset.
        if (this.MaxSelectCount != MonsterManager.MonsterPartyMemberMax)
        {
            Debug.LogWarning("[WARNING]: Selectable Amount is not same to max member is party!");
            Debug.LogWarning("[WARNING]: Negelect This If Current MonsterList Is For Non-Editing!");
        }
        else
            SyncSelectedData();
    }
    
    public void Begin()
    {
        // The selection array and Data go in by reference; the Data entry is replaced with a cast
        // list after loading.
        PassingParameter = new Dictionary<string, object>();
        PassingParameter.Add("PartyNumber", PartyNumber);
        PassingParameter.Add("UpdateMonsterData", false);
		PassingParameter.Add("SelectedList", this.SelectedData);
        PassingParameter.Add("Mode", EditMode);
        PassingParameter.Add("Data", Data);

        this.LoadData = LoadMonsterData;

        base.Start();


        if (ParentWindow != null)
            ParentWindow.UpdateSelectedIcons(false);

        HasBegan = true;
    }
    
    void SyncSelectedData()
    {
        // Copies non-null members of party PartyNumber into SelectedListItem by position; a
        // missing party list, party or member list leaves the selection untouched.
        if (Singleton<MonsterManager>.Instance.monsterPartyList != null)
        {
            UIMonsterParty Party = Singleton<MonsterManager>.Instance.monsterPartyList[PartyNumber];

            if (Party != null)
            {
                var monsterData = Party.monsterData;

                if (monsterData != null)
                {
                    for (int i = 0; i < monsterData.Count; ++i)
                    {
                        if (monsterData[i] != null)
                            this.SelectedListItem[i] = monsterData[i];
                    }
                }
            }
        }
    }

    void LoadMonsterData()
    {
        // The manager data is refreshed and the sorted list fetched on every load, even when
        // ExternalDataSource is used instead.
        MonsterManager.UpdateMonsterData();
        var monsterData = MonsterManager.GetMonsterDataList(MonsterManager.CurrentBehaviour);
        // ExternalDataSource wins when set, and MaxData counts the entries appended; when neither
        // source is available, MaxData keeps its previous value.
        if (this.ExternalDataSource != null)
        {
            this.MaxData = 0;

            for (int i = 0; i < ExternalDataSource.Count; ++i)
            {
                Data.Add(ExternalDataSource[i]);
                ++MaxData;
            }
        }
        else if (monsterData != null)
        {
            this.MaxData = 0;
            foreach (UIMonsterData monster in monsterData)
            {
                Data.Add(monster);
                ++MaxData;
            }
        }

        // Pass It As Value
        this.PassingParameter["Data"] = MonsterManager.CastToUIMonsterDataList(Data);
    }

    protected override void Update()
    {
        base.Update();

        // Same reload sequence as DrumRollViewMonster. UpdateMonsterData is true only while data
        // is reset, reloaded and rows rebuilt, then LastBehaviour catches up so this runs once per
        // change.
        if (this.LastBehaviour != MonsterManager.CurrentBehaviour)
        {
            this.IsForcedUpdate = true;
            this.PassingParameter["UpdateMonsterData"] = true; // 内部でスクロールする操作を行っているため更新フラグの設定
            this.ResetData();
            this.LoadMonsterData();
            this.RebuildDrumRow();
            this.LastBehaviour = MonsterManager.CurrentBehaviour;
            this.PassingParameter["UpdateMonsterData"] = false;
            this.IsForcedUpdate = false;
        }
    }

    // 内部から呼ぶ用
    public override void RebuildDrumRow()
    {
        // Rows only get the forced flag and a column rebuild; the selection is not pushed into
        // them here.
        foreach (GameObject absObj in this.m_PoolObject)
        {
            DRVRowMonsterList rowMonster = absObj.GetComponent<DRVRowMonsterList>();

            rowMonster.IsForcedUpdate = this.IsForcedUpdate;
            rowMonster.InitColumns();// 文字更新だけなら不要
        }
    }

    public override void UpdateSelectList(object ListItem)
    {
        // Captures the label before the tap changes the selection.
        InitBeforeUpdateCondition();

        UIMonsterData wrapper = (UIMonsterData)ListItem;

        // Matching by MonsterId means another owned monster with the same MonsterId counts as
        // already selected; no can't-select check runs before this.
        int listItemMonsterID = wrapper.data.MonsterId;

        #region Check If The Monster Already In The List
        int multipleChoiceMonsterIndex = -1;
        for (int index = 0; index < SelectedData.Length; ++index)
        {
            UIMonsterData monster = (UIMonsterData)SelectedData[index];

            if (monster == null) continue;

            int monsterID = monster.data.MonsterId;

            if (listItemMonsterID == monsterID)
            {
                multipleChoiceMonsterIndex = index;
                break;
            }
        }

        // Already selected: the cancel sound plays, and only MultipleEditMode clears the slot.
        if (multipleChoiceMonsterIndex >= 0)
        {
			UIMonsterData monster = (UIMonsterData)SelectedData[multipleChoiceMonsterIndex];
            int monsterID = monster.data.MonsterId;
            if (listItemMonsterID == monsterID)
            {
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);

				if (this.EditMode == DrumRollViewMonsterList.MultipleEditMode)
				{
					SelectedData[multipleChoiceMonsterIndex] = null;
					ParentWindow.UpdateSelectedIcons(false);
				}
            }
        }
        #endregion
        else
        {
			// A new pick fills the first empty slot, and with no empty slot the OK sound plays and
			// nothing changes. Outside MultipleEditMode the party is updated at that slot and the
			// window hides.
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);

            for (int index = 0; index < SelectedData.Length; ++index)
            {
                if (SelectedData[index] == null)
                {
                    SelectedData[index] = ListItem;
                    ParentWindow.UpdateSelectedIcons(false);
                    multipleChoiceMonsterIndex = index;

					if (this.EditMode != DrumRollViewMonsterList.MultipleEditMode)
					{
						ParentWindow.UpdateParty(PartyNumber, multipleChoiceMonsterIndex);
						ParentWindow.Hide();
					}
                    break;
                }
            }
        }

        // Any selection that isn't full counts as EMPTY, so rows rebuild only when the list
        // becomes full or stops being full. Example: with five slots and a stored label of EMPTY,
        // a third pick gives EMPTY and no rebuild, while the fifth gives FULL and rebuilds.
        string currentCondition = IsSelectedListFull(SelectedData) ? "FULL" : "EMPTY";

        if (currentCondition.Equals(BeforeUpdateCondition) == false)
        {
            this.RebuildDrumRow();
            BeforeUpdateCondition = currentCondition;
        }
    }

    void InitBeforeUpdateCondition()
    {
        // Partly filled selections leave BeforeUpdateCondition unchanged, including its initial
        // empty string, so the first such tap always rebuilds rows.
        if (NumberOfItemInSelectedList() == 0)
            BeforeUpdateCondition = "EMPTY";
        else if (NumberOfItemInSelectedList() == SelectedData.Length)
            BeforeUpdateCondition = "FULL";
    }

	/// <summary>
	/// Party slots are compared by UserMonsterId, with -1 for empty; slots past the party list
	/// length are treated as empty.
	/// </summary>
	public bool IsPartyDataGetDirty()
	{
		// Unlike DrumRollViewMonster, this records no per-slot flags; it only reports whether any
		// slot differs.
		bool result = false;

		var monsterIdFromParty = new List<int>();
		if (Singleton<MonsterManager>.Instance.monsterPartyList != null)
		{
			UIMonsterParty Party = Singleton<MonsterManager>.Instance.monsterPartyList[PartyNumber];

			if (Party != null)
			{
				var monsterData = Party.monsterData;

				if (monsterData != null)
				{
					for (int i = 0; i < monsterData.Count; ++i)
					{
						if (monsterData[i] != null)
							monsterIdFromParty.Add(monsterData[i].data.UserMonsterId);
						else
							monsterIdFromParty.Add(-1);
					}
				}
			}
		}

		for (int i = 0; i < SelectedListItem.Length; ++i)
		{
			UIMonsterData monster = (UIMonsterData)SelectedListItem[i];
			int userMonsterId = monster != null ? monster.data.UserMonsterId : -1;
			if (userMonsterId != (i < monsterIdFromParty.Count ? monsterIdFromParty[i] : -1))
			{
				result = true;
			}
		}

		return result;
	}
}
