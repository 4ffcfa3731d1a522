/*
 * Counts down the time set by SetTimer, then runs the callback once and finishes. With
 * SetLock(true) the callback still runs when the count reaches zero, but the event stays PLAYING
 * until SetLock(false); the next update then finishes it.
 */
using UnityEngine;
using System;

public class MapEventWaitForSeconds : MapEvent
{
	private float m_timer;
	private bool m_lock;
	private Action m_callback;

	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEventWaitForSeconds- OnFinish");
	}
	
	public override void StartEvent()
	{
		if(m_state == EventState.READY)
		{
			Debug.Log("Starting MapEventWaitForSeconds!!");
			m_state = EventState.PLAYING;
		}
	}
	
	public override void OnUpdate()
	{
		if(m_state == EventState.PLAYING || m_state == EventState.FINISHED)
		{
			if(m_timer > 0)
			{
				// The countdown and the callback happen on different frames: the callback runs on
				// the first update after the timer has reached zero or below.
				m_timer -= Time.deltaTime;
			}
			else if(m_lock)
			{
				if(m_callback != null)
				{
					m_callback();
					m_callback = null;
				}
			}
			else
			{
				if(m_callback != null)
				{
					m_callback();
					m_callback = null;
				}
				m_state = EventState.FINISHED;
			}
		}
	}
	
	public override void Load(WorldMap world)
	{
		m_state = EventState.READY;
		m_world = world;
	}
	
	public void SetTimer(float time, Action c)
	{
		m_callback = c;
		m_timer = time;
	}
	
	public void SetLock(bool lockstate)
	{
		m_lock = lockstate;
	}
}
