/*
 * Base component for championship sub-screens. It stores the owning screen, reads shared
 * championship data from the data manager on each access, and runs show and hide transitions
 * through the IsDisplay Animator bool. Initialize stores the screen and then calls the subclass's
 * InitializeSubScreen. When a subclass calls InitializeFinish, the object is activated a frame
 * later only if it is the screen's current sub-screen. EnterSubScreen and LeaveSubScreen are
 * coroutines that spread their steps over frames, and the matching animation-end methods run the
 * After hooks and the stored one-shot callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ChampionshipSubScreenBase : MonoBehaviour, IChampionshipSubScreen
{
	public abstract ScreenChampionship.SubScreen SubScreen { get; }
	protected IScreenChampionship m_Screen { get; private set; }
	
	/// <summary>
	/// Each of these getters queries the data manager on every read and may return null if the data
	/// has not been stored.
	/// </summary>
	protected ChampionshipTopInfo TopInfo { get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipTopInfo>( APIAccessForChampionship.ManagementKey.TOP ); } }
	protected ChampionshipScheduleInfo ScheduleInfo { get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>( APIAccessForChampionship.ManagementKey.SCHEDULE ); } }
	protected ChampionshipScheduleRecord TodaySchedule { get { return ( ScheduleInfo != null ) ? ScheduleInfo.TodaySchedule : null; } }
	protected ChampionshipMatchStatus MatchStatus { get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipMatchStatus>( APIAccessForChampionship.ManagementKey.MATCH_STATUS ); } }
	protected ChampionshipCollaboInfo CollaboInfo
	{
		get
		{
			// Returns null unless the common info marks the championship as a collaboration.
			if( !Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsChampionshipCollabo ) { return null; }
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCollaboInfo>( EventData.EVENT_TYPE.COLLABO );
		}
	}



	[Header( "For SubScreen" )]
	[SerializeField] private Animator SwitchAnimator;

	private Action EnterCallback;
	private Action LeaveCallback;

	public virtual bool CanUpdate { get { return true; } }

	protected virtual GameObject SwitchObject { get { return this.gameObject; } }

	public void Initialize( IScreenChampionship screen, Dictionary<string,object> param )
	{
		m_Screen = screen;
		InitializeSubScreen( param );
	}

	protected abstract void InitializeSubScreen( Dictionary<string,object> param );

	protected void InitializeFinish()
	{
		StartCoroutine( InitializeActive() );
	}

	private IEnumerator InitializeActive()
	{
		yield return 0;
		SwitchObject.SetActive( m_Screen.CurrentSubScreen == SubScreen );
	}
	
	public IEnumerator EnterSubScreen( Action callback = null )
	{
		yield return 0;
		// Each call replaces the stored callback, so an earlier callback that has not fired yet is
		// dropped.
		EnterCallback = callback;

		// The object is activated before BeforeEnter, so the hook runs on an active hierarchy, and
		// the animator flag is set a frame after the hook.
		SwitchObject.SetActive( true );

		yield return 0;

		BeforeEnter();

		yield return 0;
		SwitchAnimator.SetBool( "IsDisplay", true );
	}

	public virtual void EnterAnimationEnd()
	{
		AfterEnter();
		// The callback is cleared after it fires, so each enter callback runs at most once.
		if( EnterCallback == null ) { return; }
		EnterCallback();
		EnterCallback = null;
	}

	public IEnumerator LeaveSubScreen( Action callback = null )
	{
		yield return 0;
		LeaveCallback = callback;

		yield return 0;
		BeforeLeave();

		yield return 0;
		SwitchAnimator.SetBool( "IsDisplay", false );
	}

	public virtual void LeaveAnimationEnd()
	{
		AfterLeave();
		if( LeaveCallback != null )
		{
			LeaveCallback();
			LeaveCallback = null;
		}
		// Deactivation waits one frame after AfterLeave and the callback, so both run while the
		// object is still active.
		StartCoroutine( WaitFrame( () => { SwitchObject.SetActive( false ); } ) );
	}

	protected virtual void BeforeEnter() { }

	protected virtual void AfterEnter() { }

	protected virtual void BeforeLeave() { }

	protected virtual void AfterLeave() { }

	private IEnumerator WaitFrame( Action action )
	{
		// A null action ends the coroutine immediately without waiting a frame.
		if( action == null ) { yield break; }
		yield return 0;
		action();
	}

	/// <summary>
	/// The explicit interface member exposes the component's GameObject through
	/// IChampionshipSubScreen.
	/// </summary>
	GameObject IChampionshipSubScreen.gameObject { get { return this.gameObject; } }
}
