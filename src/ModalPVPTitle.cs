/*
 * Opening the window fires the "ShowTitle" animator trigger. The two player panels are exposed as
 * public fields and are filled outside this class. EndAnim clears the trigger, hides every monster
 * slot, drops monster and guild flag textures and materials for both sides, and closes the window.
 * Three private methods play sound effects and adjust channel pitch.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalPVPTitle : UIWindow
{

    #region SerializeField

	[SerializeField]
	Animator anim;

	[SerializeField]
	public GameObject user1UserName;

	[SerializeField]
	public GameObject user1WinNumber;

	[SerializeField]
	public GameObject user1Rank;

	[SerializeField]
	public GameObject user1CrownObject;

	[SerializeField]
	public GameObject user1GuildObject;

	[SerializeField]
	public GameObject user1GuildFlagObject;
	
	[SerializeField]
	public UISprite user1FrameSprite;

	[SerializeField]
	public UISprite user1TitleSprite;

	[SerializeField]
	public UISprite user1ClassIcon;

	[SerializeField]
	public UITexture user1EventTitleTexture;

	[SerializeField]
	public UITexture user1TitleSubTexture;

	[SerializeField]
	public UITexture user1TitleFreeTexture;

	[SerializeField]
	public UILabel user1TitleLabel;

	[SerializeField]
	public GameObject user2UserName;

	[SerializeField]
	public GameObject user2WinNumber;

	[SerializeField]
	public GameObject user2Rank;
	
	[SerializeField]
	public GameObject user2CrownObject;

	[SerializeField]
	public GameObject user2GuildObject;

	[SerializeField]
	public GameObject user2GuildFlagObject;
	
	[SerializeField]
	public UISprite user2FrameSprite;

	[SerializeField]
	public UISprite user2TitleSprite;

	[SerializeField]
	public UISprite user2ClassIcon;

	[SerializeField]
	public UITexture user2EventTitleTexture;

	[SerializeField]
	public UITexture user2TitleSubTexture;

	[SerializeField]
	public UITexture user2TitleFreeTexture;

	[SerializeField]
	public UILabel user2TitleLabel;

	[SerializeField]
	public GameObject ClassOverObject;

	[SerializeField]
	public GameObject[] user1Monsters = new GameObject[4];

	[SerializeField]
	public GameObject[] user2Monsters = new GameObject[4];

    #endregion
	
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) {
        base.Initialize(data, cb );
		PlayAnim();
	}

	public void PlayAnim() {
		// "ShowTitle" must match a trigger parameter name in the Animator controller.
		anim.SetTrigger ("ShowTitle");
	}

	public void EndAnim() {
		// Resetting the trigger stops it from remaining set and firing again after the window is
		// reused.
		anim.ResetTrigger("ShowTitle");
		// Loops over the actual array length, which the serialized data can change from the
		// default of 4. Each slot must carry a UITexture.
		for(int i = 0; i < user1Monsters.Length; i++)
		{
			user1Monsters[i].SetActive (false);
			// Clearing both the texture and the material drops the references held from the
			// previous match.
			user1Monsters[i].GetComponent<UITexture>().mainTexture = null;
			user1Monsters[i].GetComponent<UITexture>().material = null;
		}
		for(int i = 0; i < user2Monsters.Length; i++)
		{
			user2Monsters[i].SetActive (false);
			user2Monsters[i].GetComponent<UITexture>().mainTexture = null;
			user2Monsters[i].GetComponent<UITexture>().material = null;
		}
		user1GuildFlagObject.GetComponent<UITexture>().mainTexture = null;
		user1GuildFlagObject.GetComponent<UITexture>().material = null;
		user2GuildFlagObject.GetComponent<UITexture>().mainTexture = null;
		user2GuildFlagObject.GetComponent<UITexture>().material = null;
		Hide ();
	}

	private void SE_PlayerClash() {
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENCOUNT_BOSS);
	}

	private void SE_Sparks() {
		// playSE returns a channel id, which is used here to lower that effect's pitch to 0.75.
		int id = GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_AROUSAL_TREMBLE,true);
		GameSoundManager.Instance.SetChannelPitch(id, 0.75f);
	}

	private void SE_MoveMonster() {
		// Any looping effect, such as the one from SE_Sparks, is stopped before the move sound
		// starts.
		GameSoundManager.Instance.stopLoopSe();
		int id = GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE,false,true);
		// The move sound plays at double pitch on its returned channel.
		GameSoundManager.Instance.SetChannelPitch(id, 2.0f);
	}
    
}
