/*
 * Inspector-set data for an opening animation: whether the camera zooms during entry, and which
 * sound effect plays.
 */
using UnityEngine;

public sealed class AnimationData : MonoBehaviour {
	#region SerializeField
	[SerializeField]
	public bool ZoomCameraWhileEntering = false;

	/*	オープンアニメで鳴らすseを決める	 */
	[SerializeField]
	public GameSoundManager._SOUND_SE OpenSe = GameSoundManager._SOUND_SE._SOUND_SE_NONE;

	#endregion
}
