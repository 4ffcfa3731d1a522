/*
 * Shows one reward chest target. Initialize fills in the chest texture and the count and star
 * labels from the data and hides GetObject. Two public calls then play a scale pop on the whole
 * widget through the ChangeScale coroutine.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class WidgetEncounterTargetChest : UICommonWidget {
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		Setup();
	}

	#region DATAGETTER
	BattleEncounterInfo.RewardInfo RewardInfo { get { return GetData("RewardInfo", default(BattleEncounterInfo.RewardInfo)); } }
	Func<int, Texture> GetChestTexture { get { return GetData("GetChestTexture", (Func<int, Texture>)null); } }
	#endregion //DATAGETTER

	#region  UIPARTS
	[SerializeField]
	UITexture ChestTexture;

	[SerializeField]
	UILabel ChestCountLabel;

	[SerializeField]
	UILabel StarCountLabel;

	[SerializeField]
	GameObject GetObject;
	#endregion //UIPARTS

	#region  SETUP
	void Setup()
	{
		if (ChestTexture != null && GetChestTexture != null) {
			// A missing reward entry gives the default struct with type 0 and zero counts.
			ChestTexture.mainTexture = GetChestTexture(RewardInfo.rewardType);
		}

		UIUtil.SetText(ChestCountLabel, "x" + RewardInfo.num.ToString());

		UIUtil.SetText(StarCountLabel, RewardInfo.point.ToString());

		UIUtil.SetActive(GetObject, false);
	}
	#endregion //SETUP

	public void PlayCurrentTarget()
	{
		// Pops from 0.8 to 1 over 0.2 s, then shows GetObject.
		StartCoroutine(ChangeScale(0.8f, 1f, 0.2f, () => {
			UIUtil.SetActive(GetObject, true);
		}));
	}

	public void PlayBeforeTarget()
	{
		// Pops up to 1 and, once there, starts a second coroutine that shrinks the widget back to
		// 0.8.
		StartCoroutine(ChangeScale(0.8f, 1f, 0.2f, () => {
			StartCoroutine(ChangeScale(1f, 0.8f, 0.2f, null));
		}));
	}

	/// <summary>
	/// Yields before the first step, so scaling starts on the next frame. Progress is timer over
	/// waitTime, clamped to 1; the loop ends on the frame it reaches 1, and then the callback runs.
	/// Only x and y change.
	/// </summary>
	IEnumerator ChangeScale(float startScale, float endScale, float waitTime, Action callback = null)
	{
		float timer = 0f;
		float progress = 0f;
		var scale = this.transform.localScale;
		do {
			yield return 0;
			timer += Time.deltaTime;
			progress = Mathf.Clamp01(timer / waitTime);

			scale.x = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, startScale, endScale, progress);
			scale.y = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, startScale, endScale, progress);
			this.transform.localScale = scale;

		} while(progress < 1f);

		if (callback != null) {
			callback();
		}
	}
}
