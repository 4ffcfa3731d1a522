/*
 * Waits for a particle system to stop, treating a missing one as stopped, and runs a callback at
 * that moment. FinishParticle runs the callback at most once and sets particleDone. OnUpdate
 * checks that flag before the particle, so the state turns FINISHED on the update after the
 * callback.
 */
using UnityEngine;
using System;


public class MapEventWaitForParticle : MapEvent
{
	private ParticleSystem m_particle;
	private Action m_callback;
	private bool particleDone;

	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEventWaitForParticle- OnFinish");
	}
	
	public override void StartEvent()
	{
		if(m_state == EventState.READY)
		{
			Debug.Log("Starting MapEventWaitForParticlet!!");
			m_state = EventState.PLAYING;
			particleDone = false;
		}
	}
	
	public override void OnUpdate()
	{
		if(m_state == EventState.PLAYING || m_state == EventState.FINISHED)
		{
			if(particleDone)
			{
				m_state = EventState.FINISHED;
			}
			if(m_particle != null)
			{
				if(!m_particle.isPlaying)
				{
					FinishParticle();
				}
			}
			else
			{
				FinishParticle();
			}
		}
	}

	void FinishParticle ()
	{
		if(m_callback != null)
		{
			m_callback();
			// Clearing the callback keeps later frames, which call FinishParticle again, from
			// running it twice.
			m_callback = null;
		}
		particleDone = true;
	}
	
	public override void Load(WorldMap world)
	{
		m_state = EventState.READY;
		m_world = world;
	}


	public void SetInfo(Action c, ParticleSystem ps)
	{
		m_callback = c;
		m_particle = ps;
	}
}
