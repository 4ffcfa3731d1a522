/*
 * Shows a single drop entry. Initialize reads IconID, ItemName and IsMonster from the data, and
 * SetDisplayItem draws a monster icon or an evolution material icon and sets the name label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
 * ドロップ情報表示用クラス
 */
public class PopupQuestDrop : UIWindow
{
    [SerializeField]
    private UITexture Icon;
    [SerializeField]
    private UILabel DropItemName;
    
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        
        if (data != null)
        {
            // Each cast throws if its key is missing or holds another type; null data skips the
            // display entirely.
            int ItemIconID = (int)data["IconID"];
            string ItemName = (string)data["ItemName"];
            bool IsMonster = (bool)data["IsMonster"];
            
            //アイテム情報セット
            SetDisplayItem(ItemIconID, ItemName, IsMonster);
        }
    }
    
    /*
     * アイテムデータをセット
     */ 
    private void SetDisplayItem(int ID, string Name, bool Monster)
    {
        // The flag chooses which icon loader is used for the same ID.
        if (Monster)
        {
            MonsterManager.SetMonsterIconTexture(ID, Icon);
        }
        else
        {
            MonsterManager.SetEvolutionMaterialIconTexture(ID, Icon);
        }
        
        //アイテム名メッセージをセット
        DropItemName.text = Name;
    }
}
