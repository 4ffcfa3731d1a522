/*
 * Fills one row of a recycled scroll list with monster icons for party selection, reading all its
 * inputs from PassingParameter. CreateColumn builds one icon per column and, on the first pass in
 * an edit mode, writes monsters already in the stored party into the shared selected array at
 * their party slot. UpdateColumns rebinds each existing icon to the data at m_IndexToData plus its
 * column. SetDataByIndex then works out whether the icon is greyed, checked or blocked, and
 * reattaches its touch handlers when the monster shown changes. The static TempMonsterIconDict is
 * shared by every row of this class and carries icons across rebinds.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

// モンスターリスト用DRVRow
public class DRVRowMonster : DRVRow
{
    /// <summary>
    /// Array handed in through PassingParameter; entries are UIMonsterData or null and are matched
    /// by UserMonsterId. CreateColumn writes into it in place, so any caller holding the same array
    /// sees those writes.
    /// </summary>
    object[] SelectedList;
    object[] CantSelectList;
    /// <summary>
    /// Read from "Mode"; when it is -1, icons are never greyed and party members are not
    /// pre-selected.
    /// </summary>
    int EditMode;
    bool IsFirstTime;
    /// <summary>
    /// Taken from "Data" only while null, so later CreateColumn calls keep the first list;
    /// UpdateColumns is the only place that swaps it.
    /// </summary>
    List<UIMonsterData> UserMonsterDataList;
    /// <summary>
    /// Static, so it is shared by every DRVRowMonster. It maps a monster id to the icon that last
    /// showed it once that icon has moved on to another monster, and an entry is used up when that
    /// id is bound again.
    /// </summary>
    public static Dictionary<int, MonsterIcon> TempMonsterIconDict = new Dictionary<int, MonsterIcon>();
        // 強化状態
    Dictionary<int, MonsterPowerUp> PowerUpDic { get { return UIUtil.GetData<Dictionary<int, MonsterPowerUp>>(PassingParameter, "PowerUpDic", null); } }
    /// <summary>
    /// Falls back to 0 when no "WorldStageId" is passed.
    /// </summary>
    int WorldStageId { get { return UIUtil.GetData<int>(PassingParameter, "WorldStageId", 0); } }

    protected override void CreateColumn(int index)
    {
        // The unboxing casts need "PartyNumber", "Mode" and "FirstTime" to hold an int, an int and
        // a bool.
        int PartyNumber = (int)PassingParameter["PartyNumber"];
        EditMode = (int)PassingParameter["Mode"];
        IsFirstTime =  (bool)PassingParameter["FirstTime"];
        if (UserMonsterDataList == null)
        {
            UserMonsterDataList = (List<UIMonsterData>)PassingParameter["Data"];
        }
        if (SelectedList != null)
        {
            SelectedList = new object[4];
        }
        SelectedList = (object[])PassingParameter["SelectedList"];
        CantSelectList = UIUtil.GetData<object[]>(PassingParameter, "CantSelectList", null);
        GameObject NewIcon;

        UIMonsterData uimd = GetUIMonsterDataFromListIndex(index);

        int TempMonsterID = uimd.data.UserMonsterId;
        // At creation the greyed flag comes from the stored party (IsInit true), not from the
        // selection array.
        NewIcon = MonsterManager.LoadMonsterIconPrefab(TempMonsterID, EditMode != -1 && WillDisableSelection(uimd, true), PowerUpDic);
        UIUtil.RecursiveLayerChange(NewIcon.transform, UIManager.LayerNoBlur);

        if (EditMode != -1)
        {
            // Only on the first pass: a monster found in party slot 2 is written to
            // SelectedList[2], so the array mirrors the stored party before the user changes
            // anything.
            if (IsInsideEditParty(TempMonsterID, PartyNumber))
            {
                if (IsFirstTime)
                {
                    int MyIndex = IndexInParty(TempMonsterID, PartyNumber);
                    AddToSelectedList(uimd, MyIndex);
                }
            }

        }

        // Registering the icon in m_Childs is what lets UpdateColumns find and rebind it later.
        NGUITools.AddChildWithoutInstantiate(gameObject, NewIcon);
        m_Childs.Add(NewIcon);
    }

    void AddToSelectedList(UIMonsterData data, int Index)
    {
        SelectedList[Index] = data;
    }

    public void UpdateSelectedList(object[] selectedList)
    {
        // Only the reference is swapped; icons pick up the new selection on their next
        // SetDataByIndex call.
        SelectedList = selectedList;
    }

    public void UpdateCantSelectList(object[] cantSelectList)
    {
        CantSelectList = cantSelectList;
    }
    
    protected override void UpdateColumns()
    {
        // When "UpdateMonsterData" is true the data list is replaced; clearing the old list
        // empties it for any other holder too.
        if ((bool)PassingParameter["UpdateMonsterData"])
        {
            // The old list is cleared only when it is a different object from the new one.
            List<UIMonsterData> newData = (List<UIMonsterData>)PassingParameter["Data"];
            if (UserMonsterDataList != null && UserMonsterDataList != newData)
            {
                UserMonsterDataList.Clear();
            }
            UserMonsterDataList = newData;
        }
        if (m_Childs != null && m_Childs.Count > 0)
        {
            // Child i shows data index m_IndexToData + i and the loop stops at Column. With
            // m_IndexToData 8 and Column 4, the icons get entries 8 to 11 and any extra children
            // are left untouched.
            for (int i = 0; i < m_Childs.Count; i++)
            {
                if (i >= Column)
                {
                    return;
                }
                DRVColumn drvCol = m_Childs[i].GetComponent<MonsterIcon>();
                SetDataByIndex(m_IndexToData + i, drvCol);
            }
        }
    }

    protected override void SetDataByIndex(int index, DRVColumn drvcol, bool IsInit = false)
    {
        if (UserMonsterDataList != null)
        {
            UIMonsterData uimd = UserMonsterDataList[index];
            MonsterIcon Icon = (MonsterIcon)drvcol;

            UIMonsterData oldData = Icon.uimd;

            // A missing data object counts as id 0 on either side, so two empty slots compare as
            // the same monster.
            int OldId = (oldData.data != null) ? oldData.data.UserMonsterId : 0;
            int TempMonsterId = (uimd.data != null) ? uimd.data.UserMonsterId : 0;

            // 前回のモンスターデータと違うかどうか
            bool IsSameMonsterData;
            if (OldId == TempMonsterId)
            {
                IsSameMonsterData = true;
            }
            else
            {
                IsSameMonsterData = false;                
            }

            // Outside creation the greyed flag follows the current SelectedList, and Mode -1
            // overrides it to false.
            bool WillDisable = WillDisableSelection(uimd, false);
            uimd.IsDisable = (EditMode == -1) ? false : WillDisable;

            // SelectedListにモンスターが含まれているか
            if (IsInsideSelectedList(uimd, SelectedList))
            {
                //アイコンをチェックマーク状態に
                uimd.IconState = UIMonsterData.ICON_STATE.PARTY_SELECT_SELECTED;
            }
            else if (IsInsideSelectedList(uimd, CantSelectList))
            {
                // Reached only when the monster is not selected, so being selected takes
                // precedence over the cant-select list.
                uimd.IconState = UIMonsterData.ICON_STATE.PARTY_SELECT_CANT_SELECT;
            }
            else
            {
                uimd.IconState = UIMonsterData.ICON_STATE.PARTY_SELECT_NOT_SELECTED;
            }

            // 討伐中は入場制限アイコンを変更するため
            if (uimd.data != null)
            {
                // Recomputed on every bind because it depends on WorldStageId as well as on the
                // monster.
                uimd.EntryLimitType = QuestManager.Instance.CheckEntryLimitMonster(uimd.data.MonsterId, WorldStageId);
            }

            //DRVScrollWrapContent 使い回しバグ対応。アイコンは使いまわされていない＞＞使いまわされるのはデータのみ。ダミーデータなら、アイコン使い回しを回避。
            if (TempMonsterIconDict.ContainsKey(TempMonsterId))
            {
                // This id was parked by an earlier rebind. The icon still gets the new data, but
                // Icon.uimd.comMonsterIcon points to the parked icon, and the entry is removed so
                // each parked icon is handed out once.
                Icon.UpdateData(uimd, PowerUpDic);
                Icon.uimd.comMonsterIcon = TempMonsterIconDict[TempMonsterId];
                TempMonsterIconDict.Remove(TempMonsterId);
            }
            else
            {
                if (IsSameMonsterData)
                {
                    // 使い回された
                }
                else
                {
                    // When the row changes monsters, the icon that showed the old one is parked under
                    // its id; an existing entry is overwritten rather than added, so Add never throws
                    // on a duplicate key.
                    if (TempMonsterIconDict.ContainsKey(OldId))
                    {
                        TempMonsterIconDict[OldId] = Icon;
                    }
                    else
                    {
                        TempMonsterIconDict.Add(OldId, Icon);
                    }
                }

                // Without a parked entry, the data links back to the icon that now shows it.
                Icon.UpdateData(uimd, PowerUpDic);
                Icon.uimd.comMonsterIcon = Icon;
            }
            
            if (IsSameMonsterData)
            {
            }
            else
            {
                // Triggers are replaced only when the monster changes; with the same monster, the
                // existing ones keep the uimd bound when they were added. Unity defers Destroy to
                // the end of the frame, so the old components briefly exist alongside the new one.
                UIEventTrigger[] existingUITriggers = Icon.gameObject.GetComponents<UIEventTrigger>();
                for (int i = existingUITriggers.Length - 1; i >= 0; i--)
                {
                    if (existingUITriggers[i] != null)
                    {
                        // 使い回しバグのため。既存の削除。
                        UnityEngine.Object.Destroy(existingUITriggers[i]);
                    }
                }
                
                UIEventTrigger uiEventTrigger = Icon.gameObject.AddComponent<UIEventTrigger>();

                EventDelegate onPressed = new EventDelegate();
                // Handlers are bound by method name on the MonsterManager singleton. Press and
                // click receive uimd as their first parameter, while release gets none.
                onPressed.Set(Singleton<MonsterManager>.Instance, "_MonsterIconOnPress");
                onPressed.parameters[0] = new EventDelegate.Parameter(uimd);
                uiEventTrigger.onPress.Add(onPressed);

                EventDelegate func = new EventDelegate();
                func.Set(Singleton<MonsterManager>.Instance, "_MonsterIconOnClick");
                func.parameters[0] = new EventDelegate.Parameter(uimd);
                uiEventTrigger.onClick.Add(func);

                EventDelegate onReleased = new EventDelegate();
                onReleased.Set(Singleton<MonsterManager>.Instance, "_MonsterIconOnRelease");
                uiEventTrigger.onRelease.Add(onReleased);
            }
        }
    }

    UIMonsterData GetUIMonsterDataFromListIndex(int ListIndex)
    {
        // No bounds check is made; an index past the end of the list throws.
        return UserMonsterDataList[ListIndex];
    }
    
    bool IsInsideEditParty(int UserMonsterID, int PartyNumber)
    {
        // Looks up the stored party by number and matches by UserMonsterId, skipping empty slots.
        // A missing party or monster list counts as not in the party.
        UIMonsterParty uimp = Singleton<MonsterManager>.Instance.GetPartyByNo(PartyNumber);
        if (uimp == null || uimp.monsterData == null)
        {
            return false;
        }
        foreach (UIMonsterData item in uimp.monsterData)
        {
            if (item != null)
            {
                if (UserMonsterID == item.data.UserMonsterId)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the party slot holding the id, or 0 when the party or the id is missing.
    /// CreateColumn calls it only after IsInsideEditParty has found the id, so the fallback is not
    /// reached there.
    /// </summary>
    int IndexInParty(int UserMonsterID, int PartyNumber)
    {
        UIMonsterParty uimp = Singleton<MonsterManager>.Instance.GetPartyByNo(PartyNumber);

        if (uimp == null || uimp.monsterData == null)
        {
            return 0;
        }
        for (int i = 0; i < uimp.monsterData.Count; i++)
        {
            if (uimp.monsterData[i] != null)
            {
                if (UserMonsterID == uimp.monsterData[i].data.UserMonsterId)
                {
                    return i;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Counts entries with the same UserMonsterId and returns true for any count above zero. A null
    /// array gives false, and null entries are skipped.
    /// </summary>
    bool IsInsideSelectedList(object Item, object[] SelectedList)
    {
        if (SelectedList == null)
        {
            return false;
        }

        UIMonsterData Monster = (UIMonsterData)Item;
        int counter = 0;

        foreach (var item in SelectedList)
        {
            if (item != null)
            {
                UIMonsterData data = (UIMonsterData)item;
                if (Monster.data.UserMonsterId == data.data.UserMonsterId)
                {
                    ++counter;
                }
            }
        }

        if (counter > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 何らかの理由（すでにパーティ編成済みとか、回復効果持ちモンスターがいるからこのモンスターは選択不可にする、とか）でアイコンをグレーアウトするメソッド
    /// </summary>
    private bool WillDisableSelection(UIMonsterData uimd, bool IsInit)
    {
        // IsInit true checks the stored party and false checks the live SelectedList, so a monster
        // greyed at creation can become enabled once it is removed from the selection.
        int PartyNumber = (int)PassingParameter["PartyNumber"];
        
        bool Flag = false;
                
        bool InParty = false;
        if (IsInit)
        {
            InParty = IsInsideEditParty(uimd.data.UserMonsterId, PartyNumber);
        }
        else
        {
            InParty = IsInsideSelectedList(uimd, SelectedList);
        }
        
        Flag = InParty;

        return Flag;
    }
}
