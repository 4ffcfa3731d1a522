/*
 * Shows next and previous buttons that run the actions passed in data under "next" and "pre"; a
 * button whose action is missing is hidden at Initialize, and a tap on it does nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartNextPrevious : UICommonWidget 
{

	[SerializeField]
	private GameObject m_NextObj;
	[SerializeField]
	private GameObject m_PreviousObj;

	private Action m_NextCallBack;
	private Action m_PreviousCallBack;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		m_NextCallBack = UIUtil.GetData<Action>( data, "next", null );
		m_PreviousCallBack = UIUtil.GetData<Action>( data, "pre", null );

		// Only hides buttons; one that is already inactive is not shown again here.
		if( m_NextCallBack == null )
		{
			UIUtil.SetActive( m_NextObj, false );
		}
		if( m_PreviousCallBack == null )
		{
			UIUtil.SetActive( m_PreviousObj, false );
		}
	}

	public void OnTapNext()
	{
		if( m_NextCallBack != null )
		{
			m_NextCallBack();
		}
	}
	public void OnTapPrevious()
	{
		if( m_PreviousCallBack != null )
		{
			m_PreviousCallBack();
		}
	}
}
