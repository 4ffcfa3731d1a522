/*
 * Yes/no modal that also shows a friend-invite banner, hidden when invites are unavailable, whose
 * tap opens the invite popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ModalYesNo : UIWindow
{
    /// <summary>
    /// Indices that ButtonPressed receives.
    /// </summary>
    public enum B_INDEX
    {
        YES,
    }

    [SerializeField]
    private GameObject FriendBanner;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
        if (!masterDataManager.Instance.isFriendInviteAvailable())
        {
            FriendBanner.SetActive(false);
        }
        FriendBanner.GetComponent<UITexture>().mainTexture = AssetManager.LoadTexture("/Images/Event/Invite/bnr_FriendInvite");
    }
	public void ButtonPressed(int index)
	{
		// Index 0 returns "yes" and every other index returns "no", each with a placeholder
		// object, before the window hides.
		if(index == (int)B_INDEX.YES){
			AddToReturnData("yes", new object());
		}else{
			AddToReturnData("no", new object());
		}
		Hide();
	}

    public void OpenInvitePopup()
    {
        if (masterDataManager.Instance.isFriendInviteAvailable())
        {
            UIManager.ShowModal("PopupInvite");
        }
    }
}
