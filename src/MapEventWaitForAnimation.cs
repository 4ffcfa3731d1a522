/*
 * Waits for an Animation component to stop playing, treating a missing animation as already
 * stopped. The callback runs from OnFinish, not at the moment the animation stops. SetInfo
 * supplies both.
 */
using UnityEngine;
using System;

public class MapEventWaitForAnimation : MapEvent
{
	private Animation m_animation;
	private Action m_callback;

	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEventWaitForAnimation- OnFinish");
		if(m_callback != null)
		{
			m_callback();
		}
	}
	
	public override void StartEvent()
	{
		if(m_state == EventState.READY)
		{
			Debug.Log("Starting MapEventWaitForAnimation!!");
			m_state = EventState.PLAYING;
		}
	}
	
	public override void OnUpdate()
	{
		if(m_state == EventState.PLAYING || m_state == EventState.FINISHED)
		{
			if(m_animation!=null){
				if(!m_animation.isPlaying)
				{
					m_state = EventState.FINISHED;
				}
			}else{
				// With no animation, the event finishes on its first update.
				m_state = EventState.FINISHED;
			}
		}
	}
	
	public override void Load(WorldMap world)
	{
		m_state = EventState.READY;
		m_world = world;
	}

	
	public void SetInfo(Animation clip, Action cb)
	{
		m_callback = cb;
		m_animation = clip;
	}
}
