/*
 * Shows the guild war matchup. For each team slot i, it looks up the guild for flag color i+1 in
 * GuildWarManager.GuildDic, then fills in that slot's name, flag texture and own-guild marker. It
 * also stores the guild id in the slot button's trigger value, and tapping the button opens the
 * guild profile through OnTapDetail. The content stays hidden while it is being set up and is
 * revealed two frames later, just before the animation plays.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;
using System.Collections;
using System;


public class PopupGuildWarMatching : UIWindow
{
	#region Class values

	//インスぺクタに表示するGameOBJ
	[SerializeField]
	private GameObject WrapObj;

	[SerializeField] private UILabel[] TeamName;
	[SerializeField] private GameObject[] SelfLabel;
	[SerializeField] private GameObject[] Flags;
	[SerializeField] private GameObject[] TeamBtn;
	[SerializeField] private UILabel InfoText;

	#endregion
	// フラグ画像取得のためのdefine
	Dictionary<GuildWarFlagColor, Texture> FlagDic {
		get {return GetData<Dictionary<GuildWarFlagColor, Texture>>("FlagDic", null); }
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// かぶっちゃうからこっちはハイド
		for(int i = 0; i < SelfLabel.Length; i++) {
			UIUtil.SetActive(SelfLabel[i], false);
		}

		// Every marker is cleared first, so SetUI only has to switch on the slots whose guild id
		// matches the player's own.
		SetUI();
		UIUtil.SetActive(WrapObj, false);
		StartCoroutine(PlayAnimation());
	}
		
	IEnumerator PlayAnimation()
	{
		// WrapObj was hidden in Initialize; after two end-of-frame waits it is shown and the
		// Animation on this GameObject plays its default clip.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		UIUtil.SetActive(WrapObj, true);
		Animation anim = this.gameObject.GetComponent<Animation>();
		anim.Play();
	}

	void SetUI() {
		for(int i = 0; i < TeamName.Length; i++) {
			// Slots are offset by one: slot 0 reads enum value 1 and slot 1 reads 2. A color with
			// no data hides that slot's button and leaves its label and flag as they were.
			GuildWarFlagColor col = (GuildWarFlagColor)(i + 1);
			if(!GuildWarManager.GuildDic.ContainsKey(col)) {
				DebugEx.LogRed(col.ToString() + ":データなし");
				UIUtil.SetActive(TeamBtn[i], false);
				continue;
			}
			GuildWarMatchGuild guild = GuildWarManager.GuildDic[col];
			UIUtil.SetText(TeamName[i], guild.GuildName);
			UIUtil.UITexture_SetTexture(Flags[i], FlagDic[col]);
			if (guild.GuildId == masterDataManager.Instance.userDataInfo.GuildId) {
				UIUtil.SetActive(SelfLabel[i], true);
			}
			UIEventTrigger eve = TeamBtn[i].GetComponent<UIEventTrigger>();
			if(eve != null) {
				eve.TriggerValue = guild.GuildId;
			}
		}
		UIUtil.SetText(InfoText, GuildWarManager.EventInfo.MatchMessage);
	}

	public void OnTapDetail(int guildId) {
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("GuildId", guildId);
		UIManager.ShowModal("PopupGuildProfile", param);
	}

	public override void Hide()
	{
		base.Hide();

	}
}
