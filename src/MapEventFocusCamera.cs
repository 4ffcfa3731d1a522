/*
 * Tweens a camera's orthographic size from its value when SetCameraSize was called to a target
 * size, over a set time after an optional delay, then optionally runs a callback. SetCameraSize
 * must be called first, since it captures the camera, start size, duration and delay; StartEvent
 * only resets the timer. OnUpdate ends the tween early once the size is within 0.01 of the target
 * and the camera is within 0.005 of the inherited m_CameraNode in x and y. WaitForFinish(true)
 * keeps the event PLAYING after the tween, and OnFinish snaps the size to the target.
 */
using UnityEngine;
using System;

public class MapEventFocusCamera : MapEvent
{
	float TWEEN_TIME = 1.0f;
	private float m_targetCameraSize;
	private float m_originalSize;
	private Camera m_camera;
	private float m_timer;
	private float m_delay;
	private Vector2 m_workingVectorV2 = Vector2.zero;
	private Vector2 m_workingVectorV2Dest = Vector2.zero;
	private Action m_callback;
	private bool m_waitForFinish;
	private bool m_delayFinish;
	
	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEvent Move Camera- OnFinish");
		m_camera.orthographicSize = m_targetCameraSize;
	}

	public void WaitForFinish(bool f)
	{
		m_waitForFinish = f;
	}
	
	public override void StartEvent()
	{
		if(m_state == EventState.READY)
		{
			Debug.Log("Starting move camera event! target camera size = " + m_targetCameraSize);
			m_state = EventState.PLAYING;
			m_delayFinish = false;
			m_timer = 0.0f;
		}
	}
	
	public override void OnUpdate()
	{
		// The delay and timer advance on every call, whatever the state, and StartEvent resets
		// only the timer.
		m_delay -= Time.deltaTime;
		if(m_delay > 0)
		{
			return;
		}
		m_timer += Time.deltaTime;
		if(m_state == EventState.PLAYING || m_state == EventState.FINISHED)
		{
			// Lerp clamps its fraction. With original 5, target 3 and TWEEN_TIME 1, a timer of 0.5
			// gives size 4.
			m_camera.orthographicSize = Mathf.Lerp(m_originalSize, m_targetCameraSize, m_timer/TWEEN_TIME);
			if(m_CameraNode != null && (Mathf.Abs(m_camera.orthographicSize - m_targetCameraSize)) < 0.01)
			{
				m_workingVectorV2.Set(m_camera.transform.position.x, m_camera.transform.position.y);
				m_workingVectorV2Dest.Set(m_CameraNode.transform.position.x, m_CameraNode.transform.position.y);
				// Pushing the timer past TWEEN_TIME makes the block below finish the tween on this
				// same frame.
				if(Vector2.Distance(m_workingVectorV2, m_workingVectorV2Dest) < 0.005f)
					m_timer = TWEEN_TIME + 1;
			}
			if(m_timer >= TWEEN_TIME)
			{
				// The callback runs once. m_delayFinish keeps the state PLAYING for that frame and
				// is then cleared, so the next frame finishes unless m_waitForFinish is set.
				if(m_callback != null)
				{
					m_callback();
					m_callback = null;
					m_delayFinish = true;
				}
				if(!m_waitForFinish && !m_delayFinish)
				{
					m_state = EventState.FINISHED;
				}
				m_delayFinish = false;
			}
		}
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

	public void SetCameraSize(float targetSize, Camera cam, float timer = 1.0f, float delay = 0.0f)
	{
		m_targetCameraSize = targetSize;
		m_originalSize = cam.orthographicSize;
		m_camera = cam;
		TWEEN_TIME = timer;
		m_delay = delay;
	}
}
