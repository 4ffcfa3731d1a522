/*
 * Builds a monster aura from a size prefab, a color, a base level and an awaken level, then
 * offsets its core by a focus point. SetAura is the entry point: SetAuraSize stops every effect
 * and picks the MonsterAuraEffect that the later setters all write to, so it must run first. The
 * level setters switch emission per tier and start the chosen system when any tier is on.
 */
using UnityEngine;

public class MonsterAuraCombo : MonoBehaviour
{
	// MOJ型下位互換を維持する為、値を削除、追加することを禁じる

	// Size corresponds to prefab index.
	public enum AuraSize
	{
		Small,
		Med,
		Big
	}

	// Level refers to number of levels in the base of the monster aura.
	public enum AuraLevel
	{
		None,
		Normal,
		Strong,
		Stronger,
		Strongest
	}
	
	// Awaken level refers to number of levels in awakened part of the monster aura.
	public enum AwakenLevel
	{
		None,
		Hyper
	}

	public enum AuraColor
	{
		Red,
		Blue,
		Green,
		Yellow,
		Purple
	}

	public AuraSize currentSize;
	public AuraLevel currentLevel;
	public AwakenLevel currentAwakenLevel = AwakenLevel.None;
	public AuraColor currentColor;

	/// <summary>
	/// Multiplier on the -100..100 focus offset, giving local positions from -120 to 120.
	/// </summary>
	private const float scaler = 1.2f;

	[SerializeField]
	private MonsterAuraEffect[] monsterAuraEffectsBySize;

	[SerializeField]
	private Color[] awakenColors;
	[SerializeField]
	private Color[] colors;

	private	MonsterAuraEffect auraEffect;


	// Position using focus props.
	[SerializeField]
	private GameObject[] corePositioners;

	public int currentFocusX = 50;
	public int currentFocusY = 50;

	void Awake()
	{
		this.StopAllEffects();
	}

	public void SetAura(AuraSize auraSize, AuraLevel auraLevel, AwakenLevel awakenLevel, AuraColor auraColor, int focusX, int focusY)
	{
		this.SetAuraSize(auraSize);

		this.SetColor(auraColor);
		this.SetLevel(auraLevel);
		this.SetAwakenLevel(awakenLevel);

		this.SetFocus(focusX, focusY);
	}

	void StopAllEffects()
	{
		foreach (MonsterAuraEffect effect in this.monsterAuraEffectsBySize)
		{
			// Covers every size prefab, not just the current one, so switching size leaves no old
			// aura running.
			if (effect.particleSystem.isPlaying)
			{
				effect.particleSystem.Stop();
				effect.particleSystem.Clear();
			}
		}
	}

	void SetAuraSize(AuraSize auraSize)
	{
		this.StopAllEffects();

		this.currentSize = auraSize;

		// The AuraSize value is the index, so monsterAuraEffectsBySize must list Small, Med, Big
		// in that order.
		this.auraEffect = this.monsterAuraEffectsBySize[(int)this.currentSize];
	}

	void SetColor(AuraColor newAuraColor)
	{
		this.currentColor = newAuraColor;
		
		foreach(ParticleSystem particle in this.auraEffect.colorChangeEffects)
		{
			particle.startColor = this.colors[(int)newAuraColor];
		}
		
		Color awakenColor = this.awakenColors[(int)newAuraColor];
		
		// Writes exactly three entries, so awakenEffectsHyper needs at least three particle
		// systems.
		this.auraEffect.awakenEffectsHyper[0].startColor = awakenColor;
		this.auraEffect.awakenEffectsHyper[1].startColor = awakenColor;
		this.auraEffect.awakenEffectsHyper[2].startColor = awakenColor;
	}

	void SetLevel(AuraLevel newAuraLevel)
	{
		this.currentLevel = newAuraLevel;

		for (int currentIndex = 0; currentIndex < this.auraEffect.incrementalLevelEffects.Length; currentIndex++)
		{
			foreach (ParticleSystem particle in this.auraEffect.incrementalLevelEffects[currentIndex])
			{
				// Tier i emits only when i is below the level: Stronger (3) enables tiers 0 to 2
				// and mutes the last; None enables none.
				particle.enableEmission = (currentIndex < (int)(this.currentLevel));
			}
		}

		// At None nothing is played, though a system already running keeps running.
		if ((int)this.currentLevel > 0)
		{
			this.auraEffect.particleSystem.Play();
		}
	}

	void SetAwakenLevel(AwakenLevel newAwakenLevel)
	{
		this.currentAwakenLevel = newAwakenLevel;

		for (int currentIndex = 0; currentIndex < this.auraEffect.incrementalAwakenEffects.Length; currentIndex++)
		{
			foreach (ParticleSystem particle in this.auraEffect.incrementalAwakenEffects[currentIndex])
			{
				particle.enableEmission = (currentIndex < (int)(this.currentAwakenLevel));
			}
		}

		if ((int)this.currentAwakenLevel > 0)
		{
			this.auraEffect.particleSystem.Play();
		}
	}

	void SetFocus(int focusX, int focusY)
	{
		this.currentFocusX = focusX;
		this.currentFocusY = focusY;

		if (this.corePositioners.Length <= 0)
		{
			return;
		}

		// Maps focus 0..100 to -100..100: focus 75 gives 50, then 60 after the scaler; the default
		// 50 centres the core.
		float focusXFloat = (float)((focusX * 2) - 100);
		float focusYFloat = (float)((focusY * 2) - 100);

		foreach (GameObject positioner in this.corePositioners)
		{
			positioner.transform.localPosition = new Vector3(focusXFloat * scaler, focusYFloat * scaler, 0.0f);
		}
	}
}
