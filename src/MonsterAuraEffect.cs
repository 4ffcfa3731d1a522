/*
 * Holds the particle systems of one aura prefab and, on Awake, gathers the per-tier arrays into
 * jagged arrays that MonsterAuraCombo indexes by level.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]

public class MonsterAuraEffect : MonoBehaviour
{
	public ParticleSystem[] levelEffectsNormal;
	public ParticleSystem[] levelEffectsStrong;
	public ParticleSystem[] levelEffectsStronger;
	public ParticleSystem[] levelEffectsStrongest;
	public ParticleSystem[][] incrementalLevelEffects;

	public ParticleSystem[] awakenEffectsHyper;
	public ParticleSystem[][] incrementalAwakenEffects;

	public ParticleSystem[] colorChangeEffects;

	void Awake()
	{
		// Order matters: entry i is switched on for any AuraLevel above i, so Normal must come
		// first.
		this.incrementalLevelEffects = new ParticleSystem[][]
		{
			this.levelEffectsNormal,
			this.levelEffectsStrong,
			this.levelEffectsStronger,
			this.levelEffectsStrongest
		};

		this.incrementalAwakenEffects = new ParticleSystem[][]
		{
			this.awakenEffectsHyper
		};
	}
}
