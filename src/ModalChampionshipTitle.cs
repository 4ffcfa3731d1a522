/*
 * Plays a championship title animation and clears its visuals afterwards. Initialize loads the
 * logo, and PlayAnim fires the animator's "ShowTitle" trigger with an integer round type. EndAnim
 * resets that trigger, then hides and strips the textures, materials and atlases of both users'
 * monster and crown objects and the collaboration texture before hiding the window. The private
 * SE_ methods play the clash, looping sparks and monster-move sound effects with pitch
 * adjustments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalChampionshipTitle : UIWindow
{
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		ChampionshipUtil.LoadLogo(this.logo, null);
	}

	/// <summary>
	/// _type goes straight to the animator's "RoundType" parameter, so the controller decides which
	/// variant plays.
	/// </summary>
	public void PlayAnim(int _type)
	{
		this.anim.SetTrigger("ShowTitle");
		this.anim.SetInteger("RoundType", _type);
	}

	/// <summary>
	/// Setting mainTexture and material to null drops the previous match's images, so a later
	/// showing starts blank. Both monster loops walk whatever array length the inspector assigned,
	/// and each element needs a UITexture component.
	/// </summary>
	public void EndAnim()
	{
		this.anim.ResetTrigger("ShowTitle");
		for (int i = 0; i < this.user1Monsters.Length; i++)
		{
			this.user1Monsters[i].SetActive(false);
			this.user1Monsters[i].GetComponent<UITexture>().mainTexture = null;
			this.user1Monsters[i].GetComponent<UITexture>().material = null;
		}
		this.user1CrownSprite.GetComponent<UISprite>().atlas = null;
		this.user1EventCrownTexture.GetComponent<UITexture>().mainTexture = null;
		this.user1CrownMonsterTexture.GetComponent<UITexture>().mainTexture = null;
		this.user1CrownMonsterTexture.GetComponent<UITexture>().material = null;
		this.user1CrownFreeTexture.GetComponent<UITexture>().mainTexture = null;
		this.user1CrownFreeTexture.GetComponent<UITexture>().material = null;
		for (int j = 0; j < this.user2Monsters.Length; j++)
		{
			this.user2Monsters[j].SetActive(false);
			this.user2Monsters[j].GetComponent<UITexture>().mainTexture = null;
			this.user2Monsters[j].GetComponent<UITexture>().material = null;
		}
		this.user2CrownSprite.GetComponent<UISprite>().atlas = null;
		this.user2EventCrownTexture.GetComponent<UITexture>().mainTexture = null;
		this.user2CrownMonsterTexture.GetComponent<UITexture>().mainTexture = null;
		this.user2CrownMonsterTexture.GetComponent<UITexture>().material = null;
		this.user2CrownFreeTexture.GetComponent<UITexture>().mainTexture = null;
		this.user2CrownFreeTexture.GetComponent<UITexture>().material = null;
		this.collaboMonsterTexture.SetActive(false);
		this.collaboMonsterTexture.GetComponent<UITexture>().mainTexture = null;
		this.collaboMonsterTexture.GetComponent<UITexture>().material = null;
		this.Hide();
	}

	/// <summary>
	/// Priority 3 is the same as the other two effects; the locals only name the arguments.
	/// </summary>
	private void SE_PlayerClash()
	{
		GameSoundManager instance = GameSoundManager.Instance;
		GameSoundManager._SOUND_SE sound_SE = GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENCOUNT_BOSS;
		bool loop = false;
		bool stopPrevSE = false;
		int priority = 3;
		instance.playSE(sound_SE, loop, stopPrevSE, priority);
	}

	private void SE_Sparks()
	{
		// The sparks sound loops; the channel number returned by playSE is used to lower its pitch
		// to 0.75.
		int num = GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_AROUSAL_TREMBLE, true, false, 3);
		GameSoundManager.Instance.SetChannelPitch(num, 0.75f);
	}

	private void SE_MoveMonster()
	{
		// Loop sounds are stopped first, then a one-shot plays with stopPrevSE true at pitch 2.
		GameSoundManager.Instance.stopLoopSe();
		int num = GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE, false, true, 3);
		GameSoundManager.Instance.SetChannelPitch(num, 2f);
	}

	[SerializeField]
	private Animator anim;

	[SerializeField]
	public GameObject logo;

	[SerializeField]
	public GameObject leagueTermDescription;

	[SerializeField]
	public GameObject userInfoRankNum;

	[SerializeField]
	public GameObject userInfoTerm;

	[SerializeField]
	public GameObject userInfoTermTitle;

	[SerializeField]
	public GameObject collaboMonsterTexture;

	[SerializeField]
	public GameObject user1UserName;

	[SerializeField]
	public GameObject user1WinNumber;

	[SerializeField]
	public GameObject user1CrownSprite;

	[SerializeField]
	public GameObject user1EventCrownTexture;

	[SerializeField]
	public GameObject user1CrownMonsterTexture;

	[SerializeField]
	public GameObject user1CrownFreeTexture;

	[SerializeField]
	public GameObject user1CrownLabel;

	[SerializeField]
	public UISprite user1FrameSprite;

	/// <summary>
	/// Four slots by default; EndAnim clears every slot present, so each one must be assigned.
	/// </summary>
	[SerializeField]
	public GameObject[] user1Monsters = new GameObject[4];

	[SerializeField]
	public GameObject user2UserName;

	[SerializeField]
	public GameObject user2WinNumber;

	[SerializeField]
	public GameObject user2CrownSprite;

	[SerializeField]
	public GameObject user2EventCrownTexture;

	[SerializeField]
	public GameObject user2CrownMonsterTexture;

	[SerializeField]
	public GameObject user2CrownFreeTexture;

	[SerializeField]
	public GameObject user2CrownLabel;

	[SerializeField]
	public UISprite user2FrameSprite;

	/// <summary>
	/// Mirrors user1Monsters for the second player and is cleared the same way.
	/// </summary>
	[SerializeField]
	public GameObject[] user2Monsters = new GameObject[4];
}
