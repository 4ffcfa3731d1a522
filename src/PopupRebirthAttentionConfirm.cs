/*
 * A confirmation popup: closing hides the window, and starting forwards to the
 * PopupRebirthQuestConfirm passed in the window data, which runs its life check and moves on to
 * the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupRebirthAttentionConfirm : UIWindow
{
    public PopupRebirthAttentionConfirm() { }

    PopupRebirthQuestConfirm _PopupRebirthQuestConfirm
    {
        get
        {
            return UIUtil.GetData<PopupRebirthQuestConfirm>(m_data, "PopupRebirthQuestConfirm");
        }
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
    }
    
    /// <summary>
    /// 戻る
    /// </summary>
    public void OnClose()
    {
        Hide();
    }
    
    
    
    /// <summary>
    /// クエスト開始
    /// </summary>
    public void OnQuestStart()
    {
		// When the window data held no PopupRebirthQuestConfirm, the start tap does nothing.
		if(_PopupRebirthQuestConfirm != null){
			_PopupRebirthQuestConfirm.LifeCheckAndGoToGame();
		}
        
    }
}
