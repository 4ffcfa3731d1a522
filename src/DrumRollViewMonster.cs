/*
 * Drives a scrolling monster list for editing one party's members. Setup seeds the selection from
 * the saved party and builds the can't-select list. Begin then packs those arrays and the load
 * callback into PassingParameter and runs the base startup. Setup has to come first, because
 * SyncSelectedData replaces the CantSelectList array that Begin hands over. Taps arrive through
 * UpdateSelectList, which edits SelectedData and rebuilds the pooled rows when the selection state
 * changes. Update reloads whenever MonsterManager's sort behaviour changes, and
 * IsPartyDataGetDirty compares the edited selection with the saved party.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DrumRollViewMonster : DrumRollView
{
    /// <summary>
    /// In this mode the window stays open and a second tap on a selected monster clears its slot;
    /// with any other EditMode the first pick is written to the party and the window hides.
    /// </summary>
    private const int MultipleEditMode = 5;

    public int PartyNumber; //0...n
	public int EditMode;
    public WindowMonsterPartyEdit ParentWindow;
    public List<UIMonsterData> ExternalDataSource;
    public Dictionary<int, MonsterPowerUp> PowerUpDic;

    public bool FirstTime = true;
    /// <summary>
    /// A negative value skips the entry-limit sort in LoadMonsterData; zero or more is passed to
    /// SortMonsterListByEntryLimit.
    /// </summary>
    public int WorldStageId = -1; // 無視する

    /// <summary>
    /// True only while Update reloads after a sort change; RebuildDrumRow copies it into each row.
    /// </summary>
    bool IsForcedUpdate = false;

    /// <summary>
    /// Selection label ("EMPTY", "EXIST" or "FULL") captured before a tap, so UpdateSelectList can
    /// rebuild rows only when the label changes.
    /// </summary>
    string BeforeUpdateCondition = string.Empty;
    MonsterManager.MONSTER_SORT_BEHAVIOUR LastBehaviour;

    /// <summary>
    /// One flag per slot index, set by IsPartyDataGetDirty; with four entries, the selection is
    /// expected to have at most four slots.
    /// </summary>
    bool[] DirtyFlags = new bool[4];
    public bool HasBegan = false; // 外から参照するやつ

    /// <summary>
    /// Set by InitBeforeUpdateCondition when a tap starts from a partly filled selection, forcing
    /// one rebuild at the end of UpdateSelectList even if the label stays the same.
    /// </summary>
    bool ForceRebuild = false;

    protected override void Start()
    {
        // Records the sort behaviour in use so Update can detect a later change; base.Start is not
        // called here but from Begin, after LoadData is assigned.
        this.LastBehaviour = MonsterManager.CurrentBehaviour; // #setup1
    }

	public void Setup()
	{
		ResetSelectedData();

        // When the selectable count differs from the party size, only warnings are logged and no
        // party members are copied into the selection.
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
        // A fresh dictionary each call. The arrays are stored by reference, so rows see later
        // edits to SelectedData but not a CantSelectList array that is replaced after this point.
        PassingParameter = new Dictionary<string, object>();
        PassingParameter.Add("PartyNumber", PartyNumber);
		PassingParameter.Add("SelectedList", this.SelectedData);
        PassingParameter.Add("CantSelectList", this.CantSelectList);
        PassingParameter.Add("FirstTime", this.FirstTime);
        PassingParameter.Add("Mode", EditMode);
		PassingParameter.Add("UpdateMonsterData", false);
        PassingParameter.Add("Data", this.Data);
        PassingParameter.Add("PowerUpDic", this.PowerUpDic);
        PassingParameter.Add("WorldStageId", this.WorldStageId);

		// Assigned before base.Start so the loader is in place when the base startup runs.
		this.LoadData = LoadMonsterData;

            base.Start();


        // Refreshes the parent's selected icons once the list is built; skipped when no window is
        // attached.
        if (ParentWindow != null)
			ParentWindow.UpdateSelectedIcons(false);

        HasBegan = true;
    }

    public void SyncSelectedData()
    {
        // Copies saved party members into SelectedListItem by position; a null member leaves that
        // slot as it was, so party [A, null, C] fills slots 0 and 2.
        List<UIMonsterData> UserMonsterData = GetCurrentParty();
        if (UserMonsterData != null)
        {
            for (int i = 0; i < UserMonsterData.Count; ++i)
                if (UserMonsterData[i] != null)
                    SelectedListItem[i] = UserMonsterData[i];
        }

        // Monsters from GetExceptListAtPartyNo for this party become the can't-select list; a null
        // result gives an empty array.
        List<UIMonsterData> exceptMonsterData = Singleton<MonsterManager>.Instance.GetExceptListAtPartyNo(this.PartyNumber);
        List<object> dataList = new List<object>();
        if (exceptMonsterData != null)
        {
            foreach (UIMonsterData monster in exceptMonsterData)
            {
                dataList.Add(monster);
            }
        }
        CantSelectList = dataList.ToArray();
    }

    /// <summary>
    /// Returns the saved party's member list, or null when no party exists for PartyNumber.
    /// </summary>
    List<UIMonsterData> GetCurrentParty()
    {
        UIMonsterParty userParty = Singleton<MonsterManager>.Instance.GetPartyByNo(PartyNumber);
        if (userParty == null)
            return null;

        return userParty.monsterData;
    }

	void LoadMonsterData()
	{
		List<UIMonsterData> monsterData = null;

        // An external list is taken by reference, so the reordering below changes the caller's own
        // list unless SortMonsterListByEntryLimit returned a different one.
        if (this.ExternalDataSource != null)
        {
            monsterData = this.ExternalDataSource;
        }
        else
        {
            // Otherwise the manager's data is refreshed and the list for the current sort
            // behaviour is fetched.
            MonsterManager.UpdateMonsterData();
            monsterData = MonsterManager.GetMonsterDataList(MonsterManager.CurrentBehaviour);
        }

        if (this.WorldStageId >= 0)
            monsterData = MonsterManager.SortMonsterListByEntryLimit(monsterData, this.WorldStageId);

        // Stays 0 when no list is available.
        this.MaxData = 0;
        if (monsterData != null)
        {
            // Selected は先頭に寄せる
            if (this.SelectedListItem != null && this.SelectedListItem.Length > 0)
            {
                // Moves selected monsters to the front by UserMonsterId. With selection [A(7),
                // B(3)] and list [C(1), A(7), D(2), B(3)], ids 7 and 3 are removed, giving [C, D];
                // the selection is then inserted at 0, giving [A, B, C, D].
                var selectedMonsters = MonsterManager.CastToUIMonsterDataList(new List<object>(this.SelectedListItem));
                var _selectedUserMonsterIds = new List<int>();
                foreach(UIMonsterData _md in selectedMonsters)
                {
                    _selectedUserMonsterIds.Add(_md.data.UserMonsterId);
                }
                monsterData.RemoveAll(x => _selectedUserMonsterIds.Contains(x.data.UserMonsterId));
                monsterData.InsertRange(0, selectedMonsters);
            }

            
            // Appends to Data without clearing it; Update calls ResetData before reloading.
            foreach(UIMonsterData monster in monsterData)
            {
                this.Data.Add(monster);
            }
            
            this.MaxData = this.Data.Count;
        }

        // Replaced after loading so rows read the reordered data.
        this.PassingParameter["Data"] = MonsterManager.CastToUIMonsterDataList(this.Data);
	}

    protected override void Update()
    {
        // Ignores frames until Begin has built PassingParameter.
        if (HasBegan == false)
            return;

        base.Update();

        // A sort change triggers a full reload. The UpdateMonsterData flag is raised only for the
        // span of ResetData, LoadMonsterData and RebuildDrumRow. LastBehaviour then catches up, so
        // the reload runs once per change.
        if (this.LastBehaviour != MonsterManager.CurrentBehaviour) // #setup1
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
        // Pushes the current selection, the can't-select list and the forced-update flag into
        // every pooled row and re-creates its columns; null pool entries are skipped.
        foreach (GameObject absObj in this.m_PoolObject)
        {
            if (absObj == null)
                continue;
            
            DRVRowMonster rowMonster = absObj.GetComponent<DRVRowMonster>();

            rowMonster.UpdateSelectedList(this.SelectedData);
            rowMonster.UpdateCantSelectList(this.CantSelectList);
            rowMonster.IsForcedUpdate = this.IsForcedUpdate;

            rowMonster.InitColumns();// 文字更新だけなら不要

            // DRCMonsterの生成時に生成されたキャッシュなので初期化が必要
            DRVRowMonster.TempMonsterIconDict = new Dictionary<int, MonsterIcon>();
        }
    }

    public override void UpdateSelectList(object ListItem)
    {
        // Captures the selection label before this tap changes it.
        InitBeforeUpdateCondition();

        UIMonsterData wrapper = (UIMonsterData)ListItem;

        // 編集不可なら音を鳴らして終了
        if (wrapper.IconState == UIMonsterData.ICON_STATE.PARTY_SELECT_CANT_SELECT)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);
            return;
        }

        // Matching uses MonsterId, not UserMonsterId, so a different owned monster with the same
        // MonsterId counts as already selected.
        int listItemMonsterID = wrapper.data.MonsterId;

        #region Check If The Monster Already In The List
        // Index of the first selected slot holding the same MonsterId, or -1.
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

        // Already selected: the cancel sound plays, and only in MultipleEditMode is the slot
        // cleared; in other modes the selection is unchanged.
        if (multipleChoiceMonsterIndex >= 0)
        {
			UIMonsterData monster = (UIMonsterData)SelectedData[multipleChoiceMonsterIndex];
            int monsterID = monster.data.MonsterId;
            if (listItemMonsterID == monsterID)
            {
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);

				if (this.EditMode == DrumRollViewMonster.MultipleEditMode)
				{
					SelectedData[multipleChoiceMonsterIndex] = null;
					ParentWindow.UpdateSelectedIcons(true);
				}
            }
        }
        #endregion
        else
        {
			// A new pick goes into the first empty slot; if every slot is filled, the OK sound
			// plays but nothing is stored.
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);

            for (int index = 0; index < SelectedData.Length; ++index)
            {
                if (SelectedData[index] == null)
                {
                    SelectedData[index] = ListItem;
                    ParentWindow.UpdateSelectedIcons(true);
                    multipleChoiceMonsterIndex = index;

					// Outside MultipleEditMode, the pick is written to the party at that slot
					// index and the window closes right away.
					if (this.EditMode != DrumRollViewMonster.MultipleEditMode)
					{
						ParentWindow.UpdateParty(PartyNumber, multipleChoiceMonsterIndex);
						ParentWindow.Hide();
					}
                    break;
                }
            }
        }
		
        // FULL when IsSelectedListFull says so; otherwise IsDataExistInSelectedList chooses EXIST
        // or EMPTY. Example: with four slots and three filled, the label before is EXIST and
        // ForceRebuild is set; filling the fourth gives FULL, so rows rebuild for the change and
        // again for ForceRebuild.
        string currentCondition = string.Empty;

        if (IsSelectedListFull(SelectedData)) // Full?
            currentCondition = "FULL";
        else if (IsDataExistInSelectedList) // Exist?
            currentCondition = "EXIST";
        else
            currentCondition = "EMPTY";

        if (currentCondition.Equals(BeforeUpdateCondition) == false)
        {
            this.RebuildDrumRow();
            BeforeUpdateCondition = currentCondition;
        }

        // Consumes the flag set when the tap started from a partly filled selection.
        if (this.ForceRebuild)
        {
            this.ForceRebuild = false;
            this.RebuildDrumRow();
        }
    }

    void InitBeforeUpdateCondition()
    {
        // Zero items gives EMPTY, a count equal to SelectedData.Length gives FULL, and anything in
        // between gives EXIST plus a forced rebuild.
        int num = NumberOfItemInSelectedList();
        if (num == 0)
            BeforeUpdateCondition = "EMPTY";
        else if (num == SelectedData.Length)
            BeforeUpdateCondition = "FULL";
        else
        {
            BeforeUpdateCondition = "EXIST";
            this.ForceRebuild = true;
        }
    }

    /// <summary>
    /// Compares the selection with the saved party slot by slot using UserMonsterId, with -1 for
    /// empty; slots past the party list length are treated as empty.
    /// </summary>
    public bool IsPartyDataGetDirty()
    {
        // Saved party ids are collected first, with -1 standing for a null member.
        bool result = false;

        List<int> monsterIdFromParty = new List<int>();
        List<UIMonsterData> userMonsterData = GetCurrentParty();
        if (userMonsterData != null)
        {
            for (int i = 0; i < userMonsterData.Count; ++i)
                if (userMonsterData[i] != null)
                    monsterIdFromParty.Add(userMonsterData[i].data.UserMonsterId);
                else
                    monsterIdFromParty.Add(-1);
        }

        // Each differing slot sets its DirtyFlags entry; flags are only ever set to true here, so
        // they accumulate across calls.
        for (int i = 0; i < SelectedListItem.Length; ++i)
        {
            UIMonsterData monster = (UIMonsterData)SelectedListItem[i];
            int userMonsterId = monster != null ? monster.data.UserMonsterId : -1;
            if (userMonsterId != (i < monsterIdFromParty.Count ? monsterIdFromParty[i] : -1))
            {
                this.DirtyFlags[i] = true;
                result = true;
            }
        }

        return result;
    }

    public bool[] GetDirtyFlags()
    {
        // Returns the live array rather than a copy, so callers see later changes and any edits
        // they make reach this view.
        return this.DirtyFlags;
    }
}
