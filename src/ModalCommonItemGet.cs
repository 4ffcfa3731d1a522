/*
 * Shows a popup for an obtained item. An "itemData" entry fills the main title from a localization
 * key built from the item type, and also fills the name, description and texture. A separate
 * "itemTitle" entry overrides the name. A sound effect plays at the end in every case.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 任務報酬、アイテム獲得時のポップアップ
/// </summary>
public class ModalCommonItemGet: UIWindow
{
    //--------------------------------------------
	// UI参照Fieldデータ(SerializeField)
	//--------------------------------------------
    [SerializeField] private UILabel LabelMainTitle;
    [SerializeField] private UILabel LabelItemTitle;
    [SerializeField] private UILabel LabelSubMessage;
    [SerializeField] private UITexture textureItemImg;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

        string itemTitle = string.Empty;  //アイテム名

        if (data != null && data.ContainsKey("itemData"))
        {
            
            ItemTable.ItemData tmpItemData = (ItemTable.ItemData)data["itemData"];

            // The key is the fixed prefix with the item type's string form appended.
            LabelMainTitle.text = UIManager.LocalizeKey("ITEM_M_EFFECT_TITLE_" + tmpItemData.Type);
            
            itemTitle = tmpItemData.Name;

            LabelSubMessage.text = tmpItemData.Description;

            UserItemData.SetItemTexture(tmpItemData.ItemId, textureItemImg);
        }

        if (data != null && data.ContainsKey("itemTitle"))
        {
            // Checked after itemData so that it takes precedence over the item's own name.
            itemTitle = (string)data["itemTitle"];
        }

        // The label is left empty when neither key is present.
        this.LabelItemTitle.text = itemTitle;

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE);

    }
}
