/*
 * A button overlay that opens the "PopupGuildMemberCandidates" modal, passing the user list and
 * the view type. Initialize hides the button and SetData shows it. While the modal is open,
 * m_isLock and the hidden button block repeat taps, and the modal's close callback reverses both.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPlayerBtnOverlay : UIWindow {

	[SerializeField]
	private GameObject m_buttonObj = null;

	[SerializeField]
	private UILabel m_btnTextLabel = null;

	private List<DungeonResultData.UserData> m_userDataList = null;

	private bool m_isLock = false;

	private ModalStageClear.GUILD_VIEW_TYPE m_viewType = ModalStageClear.GUILD_VIEW_TYPE.NONE;

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		m_isLock = false;

		m_buttonObj.SetActive( false );
	}


	public void SetData( List<DungeonResultData.UserData> data )
	{
		m_userDataList = data;

		m_buttonObj.SetActive (true);
	}

	/// <summary>
	/// 表示タイプセット
	/// </summary>
	public void SetViewType( ModalStageClear.GUILD_VIEW_TYPE _vtype )
	{
		// A view type without a case, such as NONE, leaves the key empty, and the empty key is
		// still sent to LocalizeKey.
		string convKey = string.Empty;

		switch( _vtype )
		{
		case ModalStageClear.GUILD_VIEW_TYPE.DEFAULT:
			convKey = "QUEST_RESULT_PLAY_MEMBER_1";
			break;

		case ModalStageClear.GUILD_VIEW_TYPE.INVITE:
			convKey = "QUEST_RESULT_PLAY_MEMBER_2";
			break;

		case ModalStageClear.GUILD_VIEW_TYPE.JOIN:
			convKey = "QUEST_RESULT_PLAY_MEMBER_3";
			break;
		}

		m_viewType = _vtype;
		m_btnTextLabel.text = UIManager.LocalizeKey( convKey, null );
	}


	public void OnTapButton()
	{
		// The tap is ignored while the modal is open, when the list is null or empty, or before a
		// real view type has been set.
		if( m_isLock )
		{
			return;
		}

		if( m_userDataList == null || m_userDataList.Count == 0 )
		{
			return;
		}

		if( m_viewType == ModalStageClear.GUILD_VIEW_TYPE.NONE )
		{
			return;
		}

		m_isLock = true;
		m_buttonObj.SetActive (false);

		var data = new Dictionary<string, object>();
		data.Add ("ViewType", m_viewType);
		data.Add ("userDataList", m_userDataList );

		UIManager.ShowModal("PopupGuildMemberCandidates", data, (result) => {
			// Runs on any modal result and restores the button and the lock together.
			m_buttonObj.SetActive (true);
			m_isLock = false;
		}, false);
	}

	public void SetActive( bool _isActive )
	{
		m_buttonObj.SetActive (_isActive);
	}

	public void SetGray( bool _isGray )
	{
		UIUtil.SetDisableButtonWithLabel (m_buttonObj, _isGray, false, 0.6f, false);
	}
}
