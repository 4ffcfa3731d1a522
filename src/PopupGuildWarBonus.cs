/*
 * Shows which stages give attack or HP bonuses to each guild in a guild war, with one flag tab per
 * guild colour. BonusDic groups the bonus stages by owning guild colour the first time it is read.
 * Setup then refreshes the flag tabs and the scroll list for SelectedGuildColor. Setup is
 * registered on GuildWarManager.TcpListener so pushed updates redraw the window, and OnFinal
 * removes it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildWarBonus : UIWindow
{
	[SerializeField]
	private List<UITexture> GuildFlagList;
	[SerializeField]
	private List<GameObject> GuildSelectedList;
	[SerializeField]
	private List<UIButton> GuildButtonList;
	[SerializeField]
	private ScrollViewSystem ScrollView;
	[SerializeField]
	private UIPanel ScrollBarPanel;
	[SerializeField]
	private UILabel NoDataLabel;

	/// <summary>
	/// Starts at Red, but Initialize replaces it with the player's own guild colour.
	/// </summary>
	private GuildWarFlagColor SelectedGuildColor = GuildWarFlagColor.Red;
	private bool IsButtonPressed;

	private Dictionary<GuildWarFlagColor, List<GuildWarStageInfo>> _BonusDic;
	/// <summary>
	/// Built once and cached. Stages with neither bonus are dropped, and a colour gets a list only
	/// if it owns at least one bonus stage, so a missing key means that colour has no bonuses.
	/// </summary>
	private Dictionary<GuildWarFlagColor, List<GuildWarStageInfo>> BonusDic
	{
		get
		{
			if ( _BonusDic == null )
			{
				_BonusDic = new Dictionary<GuildWarFlagColor, List<GuildWarStageInfo>>();
				foreach ( var item in GuildWarManager.StageDic )
				{
					var stage = item.Value;
					if ( stage == null )
					{
						continue;
					}

					if ( stage.AttackBonus == 0 && stage.HpBonus == 0 )
					{
						continue;
					}

					var color = stage.OwnGuildFlagColor;
					if ( !_BonusDic.ContainsKey( color ) )
					{
						_BonusDic.Add( color, new List<GuildWarStageInfo>() );
					}
					_BonusDic[color].Add(stage);
				}
			}
			return _BonusDic;
		}
	}

	/// <summary>
	/// Flag textures come from the data passed to Initialize, under the key FlagDic.
	/// </summary>
	private Dictionary<GuildWarFlagColor,Texture> FlagDic { get { return GetData<Dictionary<GuildWarFlagColor,Texture>>( "FlagDic", null ); } }

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		SelectedGuildColor = GuildWarManager.MyGuild.FlagColor;
		Setup();
		GuildWarManager.TcpListener += Setup;
	}

	/// <summary>
	/// A positive id from the listener clears the cache so the grouping is rebuilt from current
	/// stage ownership; taps pass 0 and reuse the cache.
	/// </summary>
	private void Setup( int gummyId = 0 )
	{
		if (gummyId > 0)
		{
			_BonusDic = null;
		}

		for ( int button = 0; button < GuildFlagList.Count; ++button )
		{
			SetupGuild( button );
		}
		SetupScrollView();
	}

	private void SetupGuild( int index )
	{
		if ( index >= GuildFlagList.Count )
		{
			return;
		}
		if ( index >= GuildSelectedList.Count )
		{
			return;
		}
		if ( index >= GuildButtonList.Count )
		{
			return;
		}

		// Tab index maps to colour value index + 1.
		var color = (GuildWarFlagColor)( index + 1 );

		if ( GuildWarManager.GuildDic.ContainsKey( color ) )
		{
			var guild = GuildWarManager.GuildDic[color];
			// The selected colour shows its selected marker and hides its button; every other
			// present colour shows its button.
			UIUtil.SetActive( GuildSelectedList[index], color == SelectedGuildColor );
			UIUtil.SetActive( GuildButtonList[index], color != SelectedGuildColor );
			UIUtil.SetActive( GuildFlagList[index], true );
			if ( GuildFlagList[index] != null && FlagDic.ContainsKey( color ) )
			{
				GuildFlagList[index].mainTexture = FlagDic[color];
			}
		}
		else
		{
			UIUtil.SetActive( GuildFlagList[index], false );
			UIUtil.SetActive( GuildSelectedList[index], false );
			UIUtil.SetActive( GuildButtonList[index], false );
		}
	}

	private void SetupScrollView()
	{
		if ( ScrollView == null )
		{
			return;
		}

		// A colour with no bonus stages shows the no-data label in place of the list.
		var RewardList = BonusDic.ContainsKey(SelectedGuildColor) ? BonusDic[SelectedGuildColor] : null;
		if ( RewardList == null )
		{
			ScrollView.Clear();
			UIUtil.SetActive( ScrollView, false );
			UIUtil.SetActive( NoDataLabel, true );
			return;
		}
		UIUtil.SetActive( ScrollView, true );
		UIUtil.SetActive( NoDataLabel, false );

		ScrollView.Clear();
		ScrollView.Init();
		if ( ScrollView.ScrollView != null )
		{
			SetPanelDepthByParent( ScrollView.ScrollView.panel, 1 ); // +1
			SetPanelDepthByParent( ScrollBarPanel, 1 );
		}
		var dataList = new List<Dictionary<string, object>>();
		foreach(var stage in RewardList)
		{
			var dic = new Dictionary<string, object>()
			{
				{ "Stage", stage },
			};
			dataList.Add( dic );
		}
		// Each row receives its stage under the key Stage.
		ScrollView.SetData( "ListPartGuildWarBonus", dataList, null, true );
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
	/// Switching colour only redraws; the cached grouping is kept.
	/// </summary>
	private void OnTapGuild( GuildWarFlagColor flag )
	{
		SelectedGuildColor = flag;
		Setup();
	}

	public void OnTapHelp()
	{
		// IsButtonPressed blocks repeat taps until the help web window closes.
		if ( IsButtonPressed )
		{
			return;
		}

		IsButtonPressed = true;
		OpenHelp( delegate
		{
			IsButtonPressed = false;
		} );
	}

	private void OpenHelp( System.Action callback = null )
	{
		var dic = new Dictionary<string, object>
		{
			{ "url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_GUILD_WAR_BONUS) },
			{ "title", UIManager.LocalizeKey("GUILD_WAR_STAGE_BONUS", null) }
		};
		UIManager.ShowModal( "ModalWebWindow", dic, delegate ( Dictionary<string, object> x )
		{
			if ( callback != null )
			{
				callback();
			}
		}, false );
	}
}
