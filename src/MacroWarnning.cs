/*
 * Flags a player who plays on without a break: SetStart begins a session, and each CheckMacroUser
 * call extends it or, after a long enough gap, restarts it. Once continuous play reaches the
 * limit, a one-button modal is shown and the stage id is logged; closing the modal restarts the
 * count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MacroWarnning : MonoBehaviour 
{
	private int m_playTimeDef = 0;
	private int m_checkInterval = 600;
	private DateTime m_startTime = new DateTime();
	private DateTime m_latestTime = new DateTime();
	
    public void SetStart()
	{
		// Runs only while the start time is still the default DateTime, so repeated calls keep the
		// first session; the limits, in seconds, come from master data only if it holds exactly
		// two values.
		if (m_startTime.CompareTo(new DateTime()) == 0)
		{
			if (masterDataManager.Instance.MacroPopVals != null &&
				masterDataManager.Instance.MacroPopVals.Length == 2)
			{
				m_playTimeDef   = masterDataManager.Instance.MacroPopVals[0];
				m_checkInterval = masterDataManager.Instance.MacroPopVals[1];
			}
			m_startTime  = UIUtil.LocalNowDateTime;
			m_latestTime = UIUtil.LocalNowDateTime;
		}
	}
	
	private void Clear()
	{
		m_startTime  = UIUtil.LocalNowDateTime;
		m_latestTime = UIUtil.LocalNowDateTime;
	}
	
	public bool CheckMacroUser(int stageId)
	{
		// A limit of zero, kept when master data gives none, turns the check off.
		if (m_playTimeDef <= 0)
		{
			return false;
		}
		if (IsShowWarnning())
		{
			PopWarnning();
			
			SendLog(stageId);
			
			return true;
		}
		return false;
	}
	
	private bool IsShowWarnning()
	{
		// With a 600-second interval, a check 700 seconds after the last one resets both times and
		// returns false; one 300 seconds after it extends the session.
		if ((UIUtil.LocalNowDateTime - m_latestTime).TotalSeconds >= m_checkInterval)
		{
			Clear();
			return false;
		}
		
		m_latestTime = UIUtil.LocalNowDateTime;
		if ((UIUtil.LocalNowDateTime - m_startTime).TotalSeconds >= m_playTimeDef)
		{
			return true;
		}
		return false;
	}
	
	private void PopWarnning()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("Title"  , UIManager.LocalizeTitleKey("MACRO_POP_TEXT", string.Empty));
        arg.Add("Message", UIManager.LocalizeKey     ("MACRO_POP_TEXT"));
        arg.Add("Layout" , ModalMessage.Layout.ONE_BUTTON);
		arg.Add("closeOutsideTouch", false);
        UIManager.ShowModal("ModalMessage", arg,
            (Dictionary<string, object> cb) =>
            {
                m_startTime  = UIUtil.LocalNowDateTime;
            });
	}
	
	private void SendLog(int stageId)
	{
		string detail = "stageId:" + stageId;
		
		UIUtil.reportGeneralLog(detail, UIUtil.GENERAL_LOG_TYPE.TYPE_MACRO_WARNNING);
	}
}
