/*
 * Lists the guild war action log and shows each guild's name, points and flag, marking the
 * player's own guild. Setup fills the guild slots and rebuilds the log list. It runs when the
 * window opens and again on every GuildWarManager.TcpListener call until OnFinal removes it.
 * Tapping a guild slot opens that guild's profile.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using System;

/// <summary>
/// 20151124 行動履歴一覧
/// </summary>
public class PopupGuildWarLog : UIWindow
{
	[SerializeField]
	private List<GameObject> GuildParentList;
	[SerializeField]
	private List<UILabel> GuildNameLabelList;
	[SerializeField]
	private List<UILabel> GuildPointLabelList;
	[SerializeField]
	private List<GameObject> MyGuildObjList;
	[SerializeField]
	private List<UITexture> GuildFlagList;
	[SerializeField]
	private ScrollViewSystem ScrollView;
	[SerializeField]
	private UIPanel ScrollBarPanel;

	private bool IsButtonPressed;

	private List<GuildWarLogRecord> _LogList;
	/// <summary>
	/// Fetched from GuildWarManager on first read; SetupScrollView clears the cache each time, so
	/// every redraw shows the latest log.
	/// </summary>
	private List<GuildWarLogRecord> LogList
	{
		get
		{
			if ( _LogList == null )
			{
				// ログを取得
				_LogList = GuildWarManager.GetLogList();
			}
			return _LogList;
		}
	}
	private Dictionary<GuildWarFlagColor,Texture> FlagDic { get { return GetData<Dictionary<GuildWarFlagColor,Texture>>( "FlagDic", null ); } }

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		Setup();
		GuildWarManager.TcpListener += Setup;
	}

	private void Setup( int gummyId = 0 )
	{
		for ( int button = 0; button < GuildParentList.Count; ++button )
		{
			SetupGuild( button );
		}
		SetupScrollView();
	}

	/// <summary>
	/// Does nothing unless all five slot lists reach this index, so a slot missing from any list is
	/// left as it is.
	/// </summary>
	private void SetupGuild( int index )
	{
		if ( index >= GuildParentList.Count )
		{
			return;
		}
		if ( index >= GuildNameLabelList.Count )
		{
			return;
		}
		if ( index >= GuildPointLabelList.Count )
		{
			return;
		}
		if ( index >= MyGuildObjList.Count )
		{
			return;
		}
		if ( index >= GuildFlagList.Count )
		{
			return;
		}
		// Slot index maps to colour value index + 1, in the same order as the OnTapGuild handlers.
		var color = (GuildWarFlagColor)( index + 1 );

		if ( GuildWarManager.GuildDic.ContainsKey( color ) )
		{
			var guild = GuildWarManager.GuildDic[color];
			UIUtil.SetActive( GuildParentList[index], true );
			UIUtil.SetText( GuildNameLabelList[index], guild.GuildName );
			UIUtil.SetText( GuildPointLabelList[index], GuildWarManager.GetPoint( guild.GuildId ).ToString() );
			// Marks the slot whose guild id equals the player's guild id.
			UIUtil.SetActive( MyGuildObjList[index], guild.GuildId == masterDataManager.Instance.userDataInfo.GuildId );
			if ( GuildFlagList[index] != null && FlagDic.ContainsKey( color ) )
			{
				GuildFlagList[index].mainTexture = FlagDic[color];
			}
		}
		else
		{
			UIUtil.SetActive( GuildParentList[index], false );
		}
	}

	private void SetupScrollView()
	{
		if ( ScrollView == null )
		{
			return;
		}
		_LogList = null;

		// A null log hides the list; an empty one still shows it, with no rows.
		if ( LogList == null )
		{
			ScrollView.Clear();
			UIUtil.SetActive( ScrollView, false );
			return;
		}
		UIUtil.SetActive( ScrollView, true );

		ScrollView.Clear();
		ScrollView.Init();
		if ( ScrollView.ScrollView != null )
		{
			SetPanelDepthByParent( ScrollView.ScrollView.panel, 1 ); // +1
			SetPanelDepthByParent( ScrollBarPanel, 1 );
		}
		var dataList = new List<Dictionary<string, object>>();
		foreach(var log in LogList)
		{
			var dic = new Dictionary<string, object>()
			{
				{ "Log", log },
			};
			dataList.Add( dic );
		}
		ScrollView.SetData( "ListPartGuildWarLog", dataList, null, true );
	}

	public override void OnFinal()
	{
		base.OnFinal();
		GuildWarManager.TcpListener -= Setup;
	}

	public void OnTapGuild1()
	{
		OnTapGuild( GuildWarFlagColor.Red );
	}

	public void OnTapGuild2()
	{
		OnTapGuild( GuildWarFlagColor.Blue );
	}

	public void OnTapGuild3()
	{
		OnTapGuild( GuildWarFlagColor.Yellow );
	}

	public void OnTapGuild4()
	{
		OnTapGuild( GuildWarFlagColor.Green );
	}

	/// <summary>
	/// Slots with no guild in GuildDic ignore taps, and IsButtonPressed keeps a second profile from
	/// opening until the first one closes.
	/// </summary>
	private void OnTapGuild( GuildWarFlagColor color )
	{
		// ギルド情報がない場合処理をしない
		if ( !GuildWarManager.GuildDic.ContainsKey( color ) )
		{
			return;
		}

		if ( IsButtonPressed )
		{
			return;
		}

		IsButtonPressed = true;
		OpenGuildDetail( GuildWarManager.GuildDic[color].GuildId, () =>
		{
			IsButtonPressed = false;
		});
	}

	private void OpenGuildDetail(int guildId, System.Action callback = null)
	{
		var dic = new Dictionary<string, object>()
		{
			{"GuildId", guildId}
		};
		UIManager.ShowModal( "PopupGuildProfile", dic, delegate (Dictionary<string ,object> x )
		{
			if ( callback != null )
			{
				callback();
			}
		}, false);
	}
}
