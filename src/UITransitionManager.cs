/*
 * Runs one screen transition at a time through a small state machine. StartTransition activates a
 * pre-instantiated transition object and plays its first animation. Update, which the owner must
 * call each frame because this class is not a MonoBehaviour, raises OnApex when that animation
 * stops. ContinueTransition starts the second animation, and Update raises OnFinish once that
 * animation and any minimum wait are done. Setup must run first to fill the name-to-component
 * dictionary; when no transition matches, OnApex and OnFinish fire at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITransitionManager
{
	public enum TransitionState
	{
		NONE,
		ANIMATION1,
		APEX_WAIT,
		ANIMATION2,
	}
	
	private bool m_IsTransitioning;
	public bool IsTransitioning
	{
		get
		{
			return m_IsTransitioning;
		}
	}
	
	private GameObject[] m_transitions;
	private string m_transitionName;
	private TransitionState m_transitionState;
	private float m_endMinWaitTime;
	private bool m_startSecondFade;

	private Dictionary<string, UITransitionComponent> m_transitionDict = new Dictionary<string, UITransitionComponent>();

	public delegate void EventDelegate(Dictionary<string, object> dict);
	/// <summary>
	/// Each event starts with an empty delegate so it can be invoked without a null check;
	/// ResetDelegates puts them back in that state.
	/// </summary>
	public event EventDelegate OnStart = delegate(Dictionary<string, object> dict) {};		// Called when a transition starts
	public event EventDelegate OnApex = delegate(Dictionary<string, object> dict) {};		// This is when a transition's animation1 is done
	public event EventDelegate OnFinish = delegate(Dictionary<string, object> dict) {};		// When a transition is finished

	public TransitionState GetTransitionState()
	{
		return m_transitionState;
	}

	public void Reset()
	{
		m_transitionState = TransitionState.NONE;
		m_transitionName = null;
		m_IsTransitioning = false;
	}

	public void Setup(GameObject[] transitionList)
	{
		m_transitions = transitionList;
		if (m_transitions != null)
		{
			for (int i = 0; i < m_transitions.Length; ++i)
			{
				string name = m_transitions[i].name;
				// Each prefab in the array is replaced by its clone, and the clone gets the
				// prefab's name back because Instantiate appends a suffix; that name is the key
				// StartTransition looks up.
				m_transitions[i] = Object.Instantiate(m_transitions[i]);
				m_transitions[i].name = name;

				UIUtil.SetParent(m_transitions[i].transform, UIManager.Internal.Transitions, true);

				m_transitions[i].SetActive(false);

				// A later entry with the same name overwrites an earlier one here.
				m_transitionDict[name] = m_transitions[i].GetComponent<UITransitionComponent>();
			}
		}
	}

	public void StartTransition(string transitionName, Dictionary<string, object> passingParameters = null)
	{
		// Cleared on every call so a wait from an earlier transition doesn't carry over; only a
		// "minWaitTime" entry sets it again.
		m_endMinWaitTime = 0.0f;

		if( m_IsTransitioning )
		{
			Debug.LogWarning("[TransitionManager] Transition start called during mid-transition!");	// Safety purposes. Most likey only dev devices.
		}
		//Check if the file exists..	
		if( string.IsNullOrEmpty( transitionName ) )
		{
			m_transitionName = null;
			m_transitionState = TransitionState.NONE;
			return;
		}
		
		if (m_transitions == null || m_transitions.Length == 0)
		{
			m_transitionName = null;
			m_transitionState = TransitionState.NONE;
			//Directly go to the screen.
			OnApex(null);
			OnFinish(null);
		}
		else
		if( m_transitions.Length > 0 )
		{			
			m_transitionName = transitionName;
			
			// Activate the objects.
			if (m_transitionDict != null && m_transitionDict.ContainsKey(m_transitionName))
			{
				GameObject go = m_transitionDict[m_transitionName].gameObject;
				go.SetActive(true);

				m_IsTransitioning = true;
				
				OnStart(null);	// Start the transition
				
				if (passingParameters != null && passingParameters.ContainsKey("minWaitTime"))
				{
					// The value is unboxed straight to float, so it must be stored as a float and
					// not as a double or int.
					m_endMinWaitTime = (float)passingParameters["minWaitTime"];
				}

				m_transitionDict[m_transitionName].StartTransition(passingParameters);

				m_transitionState = TransitionState.ANIMATION1;
			}
			else
			{
				m_transitionName = null;
				m_transitionState = TransitionState.NONE;
				//Directly go to the screen.
				OnApex(null);
				OnFinish(null);
			}
		}
	}

	public void ContinueTransition()
	{
		if (m_transitionState == TransitionState.NONE)
		{
			return;
		}

		// Update consumes this flag in APEX_WAIT; if it is set during ANIMATION1, it stays set and
		// the state moves to ANIMATION2 on the first Update after the apex.
		m_startSecondFade = true;
		m_transitionDict[m_transitionName].ContinueTransition();
	}
	
	public void Update()
	{
		// The no-match paths in StartTransition leave m_IsTransitioning false, so Update does
		// nothing for them.
		if (m_transitionName == null || m_IsTransitioning == false)
		{
			return;
		}

		UITransitionComponent tc = m_transitionDict[m_transitionName];

		// Count how long we've waited
		countEndWaitTime ();

		switch(m_transitionState)
		{
		case TransitionState.ANIMATION1:
			if(tc.IsDone() == true)
			{
				m_transitionState = TransitionState.APEX_WAIT;
				OnApex(null);
			}
			break;
			
		case TransitionState.APEX_WAIT:
			if (m_startSecondFade == true)
			{
				m_transitionState = TransitionState.ANIMATION2;
				m_startSecondFade = false;
			}

			// Wait for user input, set by calling continue...
			break;
			
		case TransitionState.ANIMATION2:
			// With minWaitTime 2 and animations lasting 0.5 seconds in total, OnFinish still waits
			// until about 2 seconds of Update deltas have passed since the start.
			if(tc.IsDone() == true && checkEndWaitTime() == true)
			{
				tc.FinishTransition();

				GameObject go = tc.gameObject;
				go.SetActive(false);

				OnFinish(null);

				m_transitionState = TransitionState.NONE;
				m_IsTransitioning = false;
			}
			break;
			
		default:
		case TransitionState.NONE:

			break;
		}
	}
	
	// Count the time wait ended
	private void countEndWaitTime()
	{
		if (m_endMinWaitTime <= 0.0f)
		{
			return;
		}

		m_endMinWaitTime -= Time.deltaTime;
		// Clamping to zero lets checkEndWaitTime treat any overshoot as finished.
		if (m_endMinWaitTime < 0.0f)
		{
			m_endMinWaitTime = 0.0f;
		}
	}
	
	// Has min wait end elasped
	private bool checkEndWaitTime()
	{
		if (m_endMinWaitTime > 0.0f)
		{
			return false;
		}

		return true;
	}

	public void ResetDelegates()
	{
		OnStart = delegate(Dictionary<string, object> dict) {};
		OnApex = delegate(Dictionary<string, object> dict) {};
		OnFinish = delegate(Dictionary<string, object> dict) {};
	}
}
