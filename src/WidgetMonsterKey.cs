/*
 * Sets m_textureIcon to the icon of the monster given as "monsterId". Null data, a missing key or
 * an id of zero or less leaves the texture unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetMonsterKey : UICommonWidget{
	[SerializeField] private UITexture m_textureIcon;

	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object> > cb)
	{
		base.Initialize (data, cb);
		
		int monsterId = 0;
        if (data != null && data.ContainsKey("monsterId"))
        {
			monsterId = (int)data["monsterId"];
        }

		if (m_textureIcon != null && monsterId > 0) {
			MonsterManager.SetMonsterIconTexture (monsterId, m_textureIcon);
		}
	}
}
