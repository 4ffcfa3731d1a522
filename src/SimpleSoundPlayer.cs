/*
 * Plays the given sound effect through GameSoundManager with fixed call arguments.
 */
using UnityEngine;

public class SimpleSoundPlayer : MonoBehaviour {

	public void PlaySound(GameSoundManager._SOUND_SE se) {
		GameSoundManager.Instance.playSE(se, false, false, 3);
	}
}
