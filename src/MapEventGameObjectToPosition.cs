/*
 * Moves a Transform in a straight line from its position at SetTarget time to a target point, at a
 * given speed in units per second, then runs an optional callback. SetTarget must come before
 * updates, since it fixes the start point and distance. The event finishes when the object is
 * within 0.005 of the target in x and y.
 */
using UnityEngine;
using System;

public class MapEventGameObjectToPosition : MapEvent
{
	private float m_timer;
	private float m_distance;
	private Vector3 m_targetPosition;
	private Vector3 m_startPosition;
	private Transform m_Object;
	private Action m_callback;
	private float m_speed = 1.0f;
	
	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEvent Move object to position - OnFinish");
	}
	
	public override void StartEvent()
	{
		if(m_state == EventState.READY)
		{
			Debug.Log("Starting move object to position event!");
			m_timer = 0;
			m_state = EventState.PLAYING;
		}
	}
	
	public override void OnUpdate()
	{
		// timer / distance goes from 0 to 1, so 4 units at speed 2 take 2 seconds, and Lerp clamps
		// anything beyond 1. The timer also counts before StartEvent, which resets it.
		m_timer += (Time.deltaTime * m_speed);
		if(m_state == EventState.PLAYING)
		{
			m_Object.position = Vector3.Lerp(m_startPosition, m_targetPosition, m_timer/m_distance);
			if(Vector2.Distance(m_Object.position, m_targetPosition) < 0.005f)
			{
				// The snap sets the exact target, including the z that the Vector2 check ignores.
				// The callback runs once because the state leaves PLAYING here.
				m_Object.position = m_targetPosition;
				m_state = EventState.FINISHED;
				if(m_callback != null)
				{
					m_callback();
				}
			}
		}
	}

	public void SetTarget(Transform obj, Vector3 target, float speed)
	{
		m_Object = obj;
		m_targetPosition = target;
		m_startPosition = m_Object.position;
		m_speed = speed;
		m_distance = Vector3.Distance(m_startPosition, m_targetPosition);
	}
	
	public override void Load(WorldMap world)
	{
		m_state = EventState.READY;
		UseCameraSmoothing = true;
	}


	public void SetCallback(Action c)
	{
		m_callback = c;
	}
}
