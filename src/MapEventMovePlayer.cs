/*
 * Moves the world-map avatar along a list of map objects and waits for it to stop. Load starts the
 * move itself through MoveTo, so SetPlayerAvatar and SetTravelPath must both be called before
 * Load. StartEvent only adjusts the world-map screen when the destination is a LEVEL. OnUpdate
 * finishes once the avatar is no longer MOVING, and OnFinish can force-touch the last object
 * before running the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapEventMovePlayer : MapEvent
{
	private const float TWEEN_TIME = 0.5f;
	private WorldMapAvatar m_player;
	private List<MapObject> m_travelPath;
	private MapObject m_lastObject;
	private bool m_touchLastObject;
	private Action m_callback;
	
	void Awake()
	{
		SortPriority = 4;
	}
	
	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEvent Move Player- OnFinish");
		// The last object is touched only after ForceTouchLastObject, and before the callback
		// runs.
		if(m_touchLastObject && m_lastObject != null)
		{
			m_lastObject.ForceTouch();
		}
		if(m_callback != null)
		{
			m_callback();
		}
	}
	
	public void SetCallback(Action a)
	{
		m_callback = a;
	}
	
	public void ForceTouchLastObject()
	{
		m_touchLastObject = true;
	}
	
	public override void StartEvent()
	{
		if(m_state == EventState.READY)
		{
			Debug.Log("Starting move player event!");
			if(UIManager.CurrentScreen().GetType() == typeof(ScreenWorldMap))
			{
				// MapObject's GetType returns a MapObjectType, not the runtime type. Only LEVEL
				// destinations pass their id to SetPopSlideUpper.
				if(m_lastObject != null && m_lastObject.GetType() == MapObject.MapObjectType.LEVEL)
				{
					ScreenWorldMap screen = (ScreenWorldMap)UIManager.CurrentScreen();
					screen.SetPopSlideUpper(m_lastObject.GetID());
				}
			}
			m_state = EventState.PLAYING;
		}
	}
	
	public override void OnUpdate()
	{
		if(m_state == EventState.PLAYING)
		{
			if(m_player.GetState() != WorldMapAvatar.AvatarState.MOVING)
			{
				m_state = EventState.FINISHED;
			}
		}
	}
	
	public override void Load(WorldMap world)
	{
		m_state = EventState.READY;
		
		UseCameraSmoothing = true;
		m_player.MoveTo(m_travelPath);
	}
	
	public void SetPlayerAvatar(WorldMapAvatar a)
	{
		m_player = a;
	}
	
	public void SetTravelPath(List<MapObject> path)
	{
		m_travelPath = path;
		// The last element becomes the destination; an empty list throws
		// ArgumentOutOfRangeException here.
		m_lastObject = m_travelPath[m_travelPath.Count - 1];
	}
}
