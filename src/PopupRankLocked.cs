using System.Collections.Generic;
using UnityEngine;

/** 
*@FileName:     PopupRankLocked.cs 
*@Description:  When user clicks on a rank button (i.e. rank 2), locked popup is displayed informing player requirements
*/  
public class PopupRankLocked : UIWindow{

	[SerializeField] private UILabel popupText;

	public PopupRankLocked()
	{

	}

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if(data != null && data.ContainsKey("RequiredRank"))
		{
			// The localized text should have placeholders {0} for the required rank and {1} for
			// the player's level; if the key is missing, the text is left unchanged.
			popupText.text = string.Format(UIManager.LocalizeKey("RANK_LOCKED_MESSAGE", null), data["RequiredRank"], masterDataManager.Instance.userDataInfo.Lv);
		}
	}
}
