using UnityEngine;
using System;
using System.Collections.Generic;

//Common screen follows.
public class UIScreen : UIBase
{
	[SerializeField] public bool NoBlurOnThisScreen = false;						// Set true if don't want to blur for this screen
	
	public Dictionary<string,object> m_ScreenPassingParameters;
	public string m_PreviousScene = string.Empty;
	public string m_TransitionName = "Fade";
	
	public string GetPreviousScreen()
	{
		return m_PreviousScene;
	}
	
	public override void OnBack()
	{
		// When no previous scene is stored, this falls back to the previous screen tracked by
		// UIManager.
		if( !String.IsNullOrEmpty(m_PreviousScene) )
		{
			UIManager.ChangeScreen(m_PreviousScene,m_ScreenPassingParameters,m_TransitionName, false);
		}
		else
		{
			UIManager.ChangeScreen(UIManager.PreviousScreen(),m_ScreenPassingParameters,m_TransitionName, false);
		}
	}
	
	public override void AddToReturnData(string key, object retData)
	{
		if( m_ScreenPassingParameters == null )
			m_ScreenPassingParameters = new Dictionary<string,object>();
		
		// If a key is already present, the first value is kept and later ones are dropped.
		if( !m_ScreenPassingParameters.ContainsKey(key) )
			m_ScreenPassingParameters.Add(key,retData);
	}

	public virtual void OnScreenChange(Dictionary<string, object> passingParameters)
	{
		// Used when we're entering a NEW scene

		m_state = UIState.FINAL; // Reset the state to final in case we're reusing a screen
	}

	public virtual void StartTransition()
	{
		// This is used when a screen is entering a transition
	}

	/// <summary>
	/// This is sealed so screens cannot change how data is updated; it only forwards to the base.
	/// </summary>
	public sealed override void UpdateData(Dictionary<string, object> data = null, System.Action<Dictionary<string,object>> callback = null)
	{
		base.UpdateData(data, callback);
	}
}
