/*
 * Plays a skill-unlock effect. StartAnimation stops both particle systems and then plays the flash
 * with the unlock sound, Shine plays the second effect, and End runs the callback from SetCallback
 * if one was set.
 */
using System;
using UnityEngine;

public class SkillUnlock : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem flashEffect;

	[SerializeField]
	private ParticleSystem shineEffect;

	private Action endCallback;

	public void SetCallback(Action callback)
	{
		endCallback = callback;
	}

	private void StartAnimation()
	{
		// Both systems are stopped before the flash, so an earlier shine does not keep emitting
		// into the new run.
		StopEffects();
		Flash();
	}

	private void Flash()
	{
		flashEffect.Play();
		SoundEffect();
	}

	private void Shine()
	{
		shineEffect.Play();
	}

	private void StopEffects()
	{
		flashEffect.Stop();
		shineEffect.Stop();
	}

	private void End()
	{
		if (endCallback != null)
		{
			endCallback();
		}
	}

	private void SoundEffect()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_NEW_SKILL_UNLOCK, false, false, 3);
	}
}
