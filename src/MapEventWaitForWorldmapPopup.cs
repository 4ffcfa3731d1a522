/*
 * Runs an optional start action, then waits until the popup queue is empty before finishing. An
 * empty queue also calls SetReservedEventAnnouncement on the world quest data. A missing
 * PopupQueueManager ends the event without that call.
 */
using UnityEngine;
using System;

public class MapEventWaitForWorldmapPopup : MapEvent
{
	private Action m_startAction;

	void Awake()
	{
		SortPriority = 50;
	}
	
	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEventWaitForWorldmapPopup- OnFinish");
	}
	
	public override void StartEvent()
	{
		if(m_state == EventState.READY)
		{
			Debug.Log("Starting MapEventWaitForWorldmapPopup!!");
			if(m_startAction != null)
			{
				// Runs once inside StartEvent, before the queue is first checked.
				m_startAction();
			}

			m_state = EventState.PLAYING;
		}
	}
	
	public override void OnUpdate()
	{
		if(m_state == EventState.PLAYING)
		{
			if(PopupQueueManager.Instance == null)
			{
				m_state = EventState.FINISHED;
				return;
			}
			if(PopupQueueManager.Instance.GetQueueCount() <= 0)
			{
				m_state = EventState.FINISHED;
				// Event opened!
				masterDataManager.Instance.worldQuestData.SetReservedEventAnnouncement();
			}
		}
	}
	
	public void SetStartAction(Action a)
	{
		m_startAction = a;
	}
	
	public override void Load(WorldMap world)
	{
		m_state = EventState.READY;
		m_world = world;
	}
}
