/*
 * Every frame, sets the attached particle system's playback speed to the inverse of the frame time
 * counted in 60 fps frames.
 */
using UnityEngine;

public class ShurikenTimeSync : MonoBehaviour
{
	public void Awake()
	{
		if ( gameObject.particleSystem == null )
		{
			Debug.Log("--[TORTADOR] Shuriken Time Sync : Particle is NULL!!!");
		}
	}
	
	public void Update()
	{
		if ( gameObject.particleSystem == null )
		{
			return;
		}

		// At a deltaTime of 1/30 this gives 2, so the playback speed is 0.5 and the simulation
		// advances about 1/60 s per rendered frame.
		float lifetime = Time.deltaTime * 60;

		lifetime += 0.000001f; // prevent divided by zero!!

		gameObject.particleSystem.playbackSpeed = 1 / lifetime;
	}
}
