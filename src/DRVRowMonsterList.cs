/*
 * Fills one row of a recycled scroll list with plain monster icons for browsing, with no
 * selection, greying or party logic. CreateColumn loads and registers an icon per column.
 * UpdateColumns optionally swaps the data list and rebinds each icon to the entry at m_IndexToData
 * plus its column. SetDataByIndex sets the list icon state and reattaches touch handlers when the
 * shown monster changes. Its static TempMonsterIconDict is separate from DRVRowMonster's and is
 * shared by every row of this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRVRowMonsterList : DRVRow
{
    List<UIMonsterData> UserMonsterDataList;
    /// <summary>
    /// Static id-to-icon map: an icon that moves on to another monster is parked under the key of
    /// what it showed, and binding that key again takes the icon out.
    /// </summary>
    public static Dictionary<int, MonsterIcon> TempMonsterIconDict = new Dictionary<int, MonsterIcon>();
        // 強化状態
    Dictionary<int, MonsterPowerUp> PowerUpDic { get { return UIUtil.GetData<Dictionary<int, MonsterPowerUp>>(PassingParameter, "PowerUpDic", null); } }

    protected override void CreateColumn(int index)
    {   
        if (UserMonsterDataList == null)
        {
            UserMonsterDataList = (List<UIMonsterData>)PassingParameter["Data"];
        }
        
        GameObject NewIcon;

        UIMonsterData uimd = GetUIMonsterDataFromListIndex(index);

        int TempMonsterID = uimd.data.UserMonsterId;
        // Created without the greyed flag and without power-up data; SetDataByIndex passes
        // PowerUpDic on the next bind.
        NewIcon = MonsterManager.LoadMonsterIconPrefab(TempMonsterID, false, null);
        UIUtil.RecursiveLayerChange(NewIcon.transform, UIManager.LayerNoBlur);

        NGUITools.AddChildWithoutInstantiate(gameObject, NewIcon);
        m_Childs.Add(NewIcon);
    }
    
    protected override void UpdateColumns()
    {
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
            // Rebinds children in column order up to Column, with child i bound to entry
            // m_IndexToData + i.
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
        List<UIMonsterData> MonsterDataList = UserMonsterDataList;
        if (MonsterDataList != null)
        {
            UIMonsterData uimd = MonsterDataList[index];
            MonsterIcon Icon = (MonsterIcon)drvcol;
            UIMonsterData oldData = Icon.uimd;

            int TempMonsterId = uimd.data.UserMonsterId;
            int TempOldMonsterId = 0;
            
            // The old key is 10000 plus monsterMaterialId when that id is positive, and otherwise
            // the old UserMonsterId. For example, material id 3 gives key 10003, which is then
            // compared with and parked alongside plain user monster ids.
            if (oldData.monsterMaterialId > 0)
            {
                TempOldMonsterId = 10000 + oldData.monsterMaterialId;
            }
            else
            {
                TempOldMonsterId = oldData.data.UserMonsterId;
            }

            // 前回のモンスターデータと違うかどうか
            bool IsSameMonsterData;
            if (TempMonsterId == TempOldMonsterId)
            {
                IsSameMonsterData = true;
            }
            else
            {
                IsSameMonsterData = false;                
            }

            // Every icon here is enabled and in the MONSTER_LIST state, whatever any selection
            // holds.
            uimd.IsDisable = false;
            uimd.IconState = UIMonsterData.ICON_STATE.MONSTER_LIST;

            //DRVScrollWrapContent 使い回しバグ対応。アイコンは使いまわされていない＞＞使いまわされるのはデータのみ。ダミーデータなら、アイコン使い回しを回避。
            if (TempMonsterIconDict.ContainsKey(TempMonsterId))
            {
                // A parked icon for this id is linked into Icon.uimd.comMonsterIcon and its entry
                // is dropped, so each parked icon is handed out once.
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
                    if (TempMonsterIconDict.ContainsKey(TempOldMonsterId))
                    {
                        TempMonsterIconDict[TempOldMonsterId] = Icon;
                    }
                    else
                    {
                        TempMonsterIconDict.Add(TempOldMonsterId, Icon);
                    }
                }

                // Otherwise the data links back to the icon that now shows it.
                Icon.UpdateData(uimd, PowerUpDic);
                Icon.uimd.comMonsterIcon = Icon;
            }
            
            if (IsSameMonsterData)
            {
            }
            else
            {
                // Handlers are rebuilt only when the monster changed. Old UIEventTrigger
                // components are destroyed, and a fresh one binds press and click with uimd and
                // release without parameters.
                UIEventTrigger[] existingUITriggers = Icon.gameObject.GetComponents<UIEventTrigger>();
                for (int i = existingUITriggers.Length - 1; i >= 0; i--)
                {
                    if (existingUITriggers[i] != null)
                    {   
                        UnityEngine.Object.Destroy(existingUITriggers[i]);
                    }
                }
                
                UIEventTrigger uiEventTrigger = Icon.gameObject.AddComponent<UIEventTrigger>();

                EventDelegate onPressed = new EventDelegate();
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
}
