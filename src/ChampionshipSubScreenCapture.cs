/*
 * Capture sub-screen. On initialization it activates the decoration that matches today's round for
 * the player's league level. It then loads the capture widget under CapturePosition, passing
 * InitializeFinish under that key in the widget parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChampionshipSubScreenCapture : ChampionshipSubScreenBase
{
	[SerializeField] private List<GameObject> DecorationListRookie;
	[SerializeField] private List<GameObject> DecorationListVeteran;
	[SerializeField] private GameObject CapturePosition;
	private WidgetChampionshipCapture m_widget;

	private List<GameObject> DecorationList
	{
		get
		{
			// Each read of this property also deactivates the other league's decorations. League
			// types other than ROOKIE and VETERAN get null, so nothing is shown or hidden.
			switch ( masterDataManager.Instance.userDataInfo.LeagueLevelType )
			{
			case PvPInfomation.LeagueLevelType.ROOKIE:
				for ( int i = 0; i < DecorationListVeteran.Count; ++i )
				{
					UIUtil.SetActive( DecorationListVeteran [ i ], false );
				}
				return DecorationListRookie;
			case PvPInfomation.LeagueLevelType.VETERAN:
				for ( int i = 0; i < DecorationListRookie.Count; ++i )
				{
					UIUtil.SetActive( DecorationListRookie [ i ], false );
				}
				return DecorationListVeteran;
			default:
				return null;
			}
		}
	}

	public override ScreenChampionship.SubScreen SubScreen { get { return ScreenChampionship.SubScreen.CAPTURE; } }

	protected override void InitializeSubScreen( Dictionary<string,object> param )
	{
		Setup();
	}


	private void Setup()
	{
		SetupDecoration();
		SetupCaptureWidget();
	}
	private void SetupDecoration()
	{
		if( DecorationList == null ) { return; }
		if( TodaySchedule == null ) { return; }
		for( int i = 0; i < DecorationList.Count; ++i )
		{
			if( DecorationList[ i ] == null ) { continue; }
			// The decoration index corresponds to the round type's integer value, so only the
			// entry at that index stays active and all others are turned off.
			DecorationList[ i ].SetActive( i == (int)TodaySchedule.RoundType );
		}
	}

	private void SetupCaptureWidget()
	{
		// The widget is loaded only once; any later Setup call keeps the existing instance.
		if( m_widget == null )
		{
			var prm = new Dictionary<string,object>();
			prm.Add( "InitializeFinish", new Action( InitializeFinish ) );
			// Today's Date is passed as the decimal string of its Unix time; without a schedule
			// the key is left out.
			if( TodaySchedule != null ) { prm.Add( "targetUxTime", TodaySchedule.Date.ToString() ); }
			m_widget = (WidgetChampionshipCapture)UIManager.LoadCommonWidget( "UIPrefabs/WidgetChampionshipCapture", prm, CapturePosition.transform, true );
		}
	}

	/// <summary>
	/// These overrides only defer to the base behaviour.
	/// </summary>
	public override void EnterAnimationEnd()
	{
		base.EnterAnimationEnd();
	}

	public override void LeaveAnimationEnd()
	{
		base.LeaveAnimationEnd();
	}
}
