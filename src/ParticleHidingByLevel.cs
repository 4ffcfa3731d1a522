/*
 * Deactivates the GameObjects in one of four serialized particle lists, chosen by a level index.
 * An index past the end is clamped to the last list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleHidingByLevel : MonoBehaviour 
{
    [SerializeField]
    List<ParticleSystem> hideParticlesLevel1 = new List<ParticleSystem>();
    [SerializeField]
    List<ParticleSystem> hideParticlesLevel2 = new List<ParticleSystem>();
    [SerializeField]
    List<ParticleSystem> hideParticlesLevel3 = new List<ParticleSystem>();
    [SerializeField]
    List<ParticleSystem> hideParticlesLevel4 = new List<ParticleSystem>();

    public void Hide( int level = 0)
    {
        List<ParticleSystem>[] hideParticleArray = new List<ParticleSystem>[] {hideParticlesLevel1, hideParticlesLevel2, hideParticlesLevel3, hideParticlesLevel4 };
        // The level is a zero-based index, so level 0 hides hideParticlesLevel1 and level 5 is
        // clamped to 3, which hides hideParticlesLevel4.
        if (level >= hideParticleArray.Length)
	    {
	        level = hideParticleArray.Length -1;
	    }
        List<ParticleSystem> hideParticlesLevel = hideParticleArray[level];
        foreach (ParticleSystem particle in hideParticlesLevel)
        {
            if (particle == null)
                continue;
            // Turning off the whole GameObject also hides any child objects, not only the
            // emission.
            particle.gameObject.SetActive(false);
        }
    }
}
