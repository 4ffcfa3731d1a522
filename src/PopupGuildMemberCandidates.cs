/*
 * Shows the players from a dungeon result. Each user in the passed list is loaded as a
 * WidgetWithPlayer under the matching root object. The title is chosen by the guild view type.
 * Initialize reads the parameters, then calls Setup.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class PopupGuildMemberCandidates : UIWindow
{

	[SerializeField] UILabel 		m_titleLabel			= null;
	[SerializeField] GameObject[] 	m_rootWidgetMultiPlayerList = null;

	List<DungeonResultData.UserData>	m_userDataList		= null;

	// ギルドマルチのタイプ
	ModalStageClear.GUILD_VIEW_TYPE		m_viewType = ModalStageClear.GUILD_VIEW_TYPE.UNKNOWN;

	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		InterpretParam();

		Setup();
	}
	private void	InterpretParam()
	{
		m_userDataList	= UIUtil.GetData<List<DungeonResultData.UserData>>( m_data, "userDataList",	null );
		m_viewType = UIUtil.GetData<ModalStageClear.GUILD_VIEW_TYPE>(m_data, "ViewType", ModalStageClear.GUILD_VIEW_TYPE.UNKNOWN);

		// Initialize still calls Setup after this Hide; Setup returns early only on a null list.
		if( null == m_userDataList || m_userDataList.Count==0 )
		{
			Hide();	return;
		}
	}



	private void	Setup()
	{
		if( null == m_userDataList ){	return;	}

		int idx = 0;
		foreach( var li in m_userDataList )
		{
			var initData = new Dictionary<string, object>();
			initData.Add("UserData", li);
			// The i-th user goes under the i-th root, so the roots array needs at least as many
			// entries as there are users.
			UIManager.LoadCommonWidget("WidgetWithPlayer", initData,  m_rootWidgetMultiPlayerList[idx].transform);

			idx ++;
		}


		// UNKNOWN or any unlisted view type leaves the key empty when the title is localized.
		string messageKey = string.Empty;
		switch (m_viewType)
		{
			case ModalStageClear.GUILD_VIEW_TYPE.DEFAULT: messageKey = "QUEST_RESULT_PLAY_MEMBER_1"; break;
			case ModalStageClear.GUILD_VIEW_TYPE.INVITE: messageKey = "QUEST_RESULT_PLAY_MEMBER_2"; break;
			case ModalStageClear.GUILD_VIEW_TYPE.JOIN: messageKey = "QUEST_RESULT_PLAY_MEMBER_3"; break;
		}
		m_titleLabel.text = UIManager.LocalizeTitleKey( messageKey );
	}

	/// <summary>
	/// Calls to this method are compiled only when the DEBUG_GUILD_MEMBER_SEARCH_CANDIDATES symbol
	/// is defined.
	/// </summary>
	[Conditional("DEBUG_GUILD_MEMBER_SEARCH_CANDIDATES")]
	private void	_DebugLog(object message )
	{
		UnityEngine.Debug.Log("<color=#ad22e6ff>[PopupGuildMemberCandidates]" + message + "</color>" );
	}
}
