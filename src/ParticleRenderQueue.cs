/*
 * Sets the material render queue of particle renderers, either on every child ParticleSystem or
 * only on m_targetParticles, and applies the serialized value once in Start.
 */
using UnityEngine;

public class ParticleRenderQueue : MonoBehaviour {
	[SerializeField]
	int renderQueue = 0;
	[HideInInspector]
	public ParticleSystem[] m_targetParticles;
	[SerializeField]
	bool Shared = true;
	public bool m_isAllChildren = true;


	// Use this for initialization
	void Start () 
	{
		UpdateRenderQueue( renderQueue);
	}

	public void UpdateRenderQueue( int value, bool isRelative = false)
	{
		ParticleSystem[] particles = m_isAllChildren ? GetComponentsInChildren<ParticleSystem>(true) : m_targetParticles;
		if( particles == null)
			return;

		for (int i = 0; i < particles.Length; i++)
		{
			if( particles[i] == null || particles[i].renderer == null || particles[i].renderer.material == null)
				continue;

			// With isRelative set, value is an offset added to the instance material's current
			// queue; for example, 10 on a queue of 3000 gives 3010.
			int queue = value;
			if( isRelative)
				queue += particles[i].renderer.material.renderQueue;

			// Writing the shared material affects every renderer that uses it; the other branch
			// changes only this renderer's own material.
			if( Shared && particles[i].renderer.sharedMaterial != null)
				particles[i].renderer.sharedMaterial.renderQueue = queue;
			else
				particles[i].renderer.material.renderQueue = queue;
		}
	}
}
