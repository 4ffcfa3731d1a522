/*
 * Button for one dungeon floor ability. Initialize stores the "AbilityData" entry and shows its
 * name and icon, and OnTap opens PopupAbilityHint with that same data, which is null if Initialize
 * received none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetAbilityButton : UICommonWidget
{
	[SerializeField]
	private UILabel L_ABILITY_NAME;

	[SerializeField]
	private UITexture TX_ABILITY_ICON;

	private DungeonFloorData.AbilityData m_abilityData;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data != null && data.ContainsKey("AbilityData"))
		{
			m_abilityData = (DungeonFloorData.AbilityData)data["AbilityData"];
			L_ABILITY_NAME.text = m_abilityData.name;
			MonsterManager.SetAbilityIconTexture(m_abilityData.iconId, TX_ABILITY_ICON);
		}
	}

	public void OnTap()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("AbilityData", m_abilityData);
		UIManager.ShowModal("PopupAbilityHint", dictionary);
	}
}
