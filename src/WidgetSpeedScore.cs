/*
 * Shows one ranking reward row: reward amount, rank range, remaining count, whether it is greyed
 * out, and whether the "can receive" text is visible. Initialize passes its data to UpdateData.
 * OnUpdateData keeps the last RankingRewardData it received, so a later call without that key
 * redraws from the stored record.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class WidgetSpeedScore : UICommonWidget {

	RankingRewardData m_rewardData;
	[SerializeField] GameObject GO_REMAINING_NUM;
	[SerializeField] UILabel T_REWARD_NUM;
	[SerializeField] UILabel T_REWARD_CONDITION;
	[SerializeField] GameObject GO_REWARD_TXT;
	[SerializeField] UILabel T_REMAINING_NUM;
		
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		UpdateData (data,cb);
	}

	protected override void OnUpdateData (Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
	{
		base.OnUpdateData (data, callback);

		if (data != null && data.ContainsKey("RankingRewardData")) {
			m_rewardData = (RankingRewardData)data["RankingRewardData"];
		}
		//更新
		if (m_rewardData != null) {
			// "#,##0" adds thousands separators, e.g. 12345 becomes "12,345".
			T_REWARD_NUM.text = m_rewardData.num.ToString ("#,##0");
			T_REMAINING_NUM.text = m_rewardData.remainingNum.ToString ("#,##0");
			bool isLock = false;
			string form = UIManager.LocalizeKey("SPEED_SCORE_CONDITION", "{0}名〜{1}名報酬");
			T_REWARD_CONDITION.text = string.Format (form, m_rewardData.upper.ToString ("#,##0"),m_rewardData.lower.ToString("#,##0"));
		
			// A row with nothing left is greyed out, unless it has already been received; then it
			// stays at full alpha and the remaining count shows "-".
			isLock = m_rewardData.remainingNum == 0;
			//受け取ったらグレーアウトしなくていいので
			if (m_rewardData.IsGet == true){
				isLock = false;
				GO_REMAINING_NUM.SetActive (true);
				T_REMAINING_NUM.text = "-";
			}else{
				GO_REMAINING_NUM.SetActive (true);
			}
			SetGray (this.gameObject, isLock);

			//受け取れるなら人数の文字私姐
			if (m_rewardData.isGettable == true && m_rewardData.remainingNum > 0) {
				// The text needs both gettable status and at least one remaining.
				GO_REWARD_TXT.SetActive (true);		
			} else {
				GO_REWARD_TXT.SetActive (false);		
			}
		}
	}

	/// <summary>
	/// Requires a UIWidget on the object. Greyed rows use alpha 0.4, others 1.
	/// </summary>
	void SetGray(GameObject obj , bool flg)
	{
		if (flg == true) {
			obj.GetComponent<UIWidget> ().alpha = 0.4f;
		} else {
			obj.GetComponent<UIWidget> ().alpha = 1f;
		}
	}

}
