/*
 * Fires the ShowTitle trigger when initialized, and EndAnim resets that trigger. The private SE_
 * methods play sound effects. SE_Sparks plays one at 0.75 pitch on the channel that playSE
 * returns, and SE_MoveMonster calls stopLoopSe before playing another at pitch 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalRumbleTitle : UIWindow
{
	[SerializeField]
	private Animator anim;
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		PlayAnim();
	}

	public void PlayAnim()
	{
		anim.SetTrigger("ShowTitle");
	}

	public void EndAnim()
	{
		anim.ResetTrigger("ShowTitle");
	}

	private void SE_PlayerClash()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENCOUNT_BOSS, false, false, 3);
	}

	private void SE_Sparks()
	{
		int num = GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_AROUSAL_TREMBLE, true, false, 3);
		GameSoundManager.Instance.SetChannelPitch(num, 0.75f);
	}

	private void SE_MoveMonster()
	{
		GameSoundManager.Instance.stopLoopSe();
		int num = GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE, false, true, 3);
		GameSoundManager.Instance.SetChannelPitch(num, 2f);
	}
}
