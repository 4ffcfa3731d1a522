/*
 * Waits until a world map exists with a non-negative root scale factor, then scales start size,
 * start speed and gravity of every child particle system once and disables itself.
 */
using UnityEngine;

public class ParticelScaleForWorldMap : MonoBehaviour {

	void Update ()
	{
		if (WorldMapDataManager.Instance == null) return;

		WorldMap map = WorldMapManager.GetNowWorldMap ();
		if (map == null) return;

		ParticleSystem[] particles = this.GetComponentsInChildren<ParticleSystem> ();
		if (map.RootLocalScaleFactor < 0) {
			return;
		} 
		float scale = map.GetRootScaleForParticles();
		for ( int i = 0; i < particles.Length; ++i ) {
			particles[i].startSize *= scale;		
			particles[i].startSpeed *= scale;
			particles[i].gravityModifier *= scale;
		}
		this.enabled = false;
	}
}
