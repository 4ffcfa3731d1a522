/*
 * Forwards a sound effect request to the shared sound manager, skipping it when none exists.
 */
using UnityEngine;

public class AnimationFunctions : MonoBehaviour
{
	public void PlaySE(GameSoundManager._SOUND_SE _se)
	{
		if( GameSoundManager.Instance == null ) return;

		GameSoundManager.Instance.playSE(_se, false, true, 3);
	}
}
