/*
 * Fills one sheet of a login-bonus stamp card from a shared list of daily rewards, with one sheet
 * per "index" and goRewardItemList.Count days on each sheet. SetRewardList marks past days as
 * received, keeps today's slot and effect, and keeps the next day's effect and balloon.
 * ShowStampAnim and ShowNextRewardForcus use those kept objects afterwards, so they only act on
 * the sheet that holds those days. The slot lists are matched by position and must each have at
 * least as many entries as goRewardItemList.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// ログインボーナスのスタンプシートウィジェット
/// </summary>
public class WidgetStampSheet : UICommonWidget {

	#region member variable

	/// <summary>
	/// 報酬アイテムのGameObjectリスト
	/// </summary>
	[SerializeField] private List<GameObject> goRewardItemList;

	/// <summary>
	/// 数量のラベルリスト
	/// </summary>
	[SerializeField] private List<UILabel> lbNumList;

	/// <summary>
	/// 日付のラベルリスト
	/// </summary>
	[SerializeField] private List<UILabel> lbDateList;

	/// <summary>
	/// 受け取り済みアイコンのリスト
	/// </summary>
	[SerializeField] private List<GameObject> goReceivedIconList;

	/// <summary>
	/// 吹き出しgameObjectリスト
	/// </summary>
	[SerializeField] private List<GameObject> goBalloonNextList;

	/// <summary>
	/// アイテムをフォーカスするエフェクト
	/// </summary>
	[SerializeField] private List<GameObject> goItemEffectList;

	/// <summary>
	/// 1-based day number of today's bonus. SetRewardList converts it to a 0-based list index.
	/// </summary>
	int nowDayId;
	/// <summary>
	/// Sheet number; it picks which run of days this sheet shows.
	/// </summary>
	int index;
	List<StampBonus.StampData> stampDataList;
	System.Action afterStampAnimCB;
	/// <summary>
	/// Set only when today's day falls on this sheet; otherwise it stays null and the stamp
	/// animation skips this sheet.
	/// </summary>
	GameObject goTodayReward;
	GameObject goTodayEffect;
	/// <summary>
	/// Set only when the next day falls on this sheet.
	/// </summary>
	GameObject goNextEffect;
	GameObject goNextBalloon;

	#endregion

	#region public method

	/// <summary>
	/// Initialize the specified data and cb.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cb">Cb.</param>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		nowDayId = UIUtil.GetData<int>(data, "nowDayId", 0);
		index = UIUtil.GetData<int>(data, "index", 0);
		stampDataList = UIUtil.GetData<List<StampBonus.StampData>>(data, "stampDataList", null);
		afterStampAnimCB = UIUtil.GetData<System.Action>(data, "afterStampAnimCB", null);

		this.SetRewardList();

		// Without the flag, the BoxCollider on this object is disabled; the object must have one.
		if (!UIUtil.GetData<bool>(data, "isDraggable", false))
		{
			BoxCollider coll = this.gameObject.GetComponent<BoxCollider>();
			coll.enabled = false;
		}
	}

	#endregion

	#region private method

	/// <summary>
	/// 報酬リストのセット
	/// </summary>
	private void SetRewardList()
	{
		// Example: 7 slots, index 1 and nowDayId 10 show days 7..13. todayIndex 9 lands in slot 2,
		// slots 0 and 1 get the received stamp, and slot 3 is next.
		int firstListIndex = goRewardItemList.Count * index;
		int todayIndex = nowDayId - 1;

		UnityEngine.Texture receivedTex = AssetManager.GetGeneralIcon("BonusGet_Stamp");

		for (int i = 0; i < goRewardItemList.Count; i++)
		{
			int targetIndex = i + firstListIndex;

			// Slots past the end of the list are hidden, e.g. a last sheet with fewer days.
			if (stampDataList.Count <= targetIndex)
			{
				goRewardItemList[i].SetActive(false);
				continue;
			}

			// A day without rewards keeps its previous active state and labels.
			if (stampDataList[targetIndex].rewardList == null)
			{
				continue;
			}

			goRewardItemList[i].SetActive(true);

			// Only the first reward of each day is shown.
			DropItem dropItem = new DropItem((AssetData.CATEGORY)stampDataList[targetIndex].rewardList[0].cid,
				stampDataList[targetIndex].rewardList[0].value,
				string.Empty,
				DropItem.ITEM_STATE.NONE,
				0);

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("useBgFrame", false);
			param.Add("DropItem", dropItem);
			param.Add("IsUseText", false);

			Transform goTargetItem = goRewardItemList[i].transform.FindChild("itemBox");
			if(goTargetItem != null)
			{
				if(stampDataList[targetIndex].rewardList[0].cid == 1)
				{
					goTargetItem.transform.localScale = new Vector3(0.7f, 0.7f);
				}
				UIManager.LoadCommonWidget("DropItemObject", param, goTargetItem.transform, true);
			}
			
			// Days before today get the received icon.
			if (targetIndex < todayIndex)
			{
				goReceivedIconList[i].GetComponent<UITexture>().mainTexture = receivedTex;
				UIUtil.SetActive(goReceivedIconList[i], true);
			}
			else if (targetIndex == todayIndex)
			{
				goTodayEffect = goItemEffectList[i];
				goTodayReward = goRewardItemList[i];
				UIUtil.SetActive(goTodayEffect, true);
			}
			else if (targetIndex == (todayIndex + 1))
			{
				goNextEffect = goItemEffectList[i];
				goNextBalloon = goBalloonNextList[i];
			}
			UIUtil.SetText(lbNumList[i], string.Format("x{0:#,0}", stampDataList[targetIndex].rewardList[0].num));
			UIUtil.SetText(lbDateList[i], string.Format(UIManager.LocalizeKey("STAMP_SHEET_DAILY_FORMAT"), targetIndex + 1));
		}
	}

	/// <summary>
	/// スタンプ演出を表示するのコルーチン
	/// </summary>
	/// <returns>The stamp animation.</returns>
	public IEnumerator ShowStampAnim()
	{
		// Ends at once on sheets without today's slot; afterStampAnimCB is not handed on in that
		// case.
		if (goTodayReward == null)
		{
			// 条件を満たす場合は処理を抜ける
			yield break;
		}

		UnityEngine.Texture tex = AssetManager.GetGeneralIcon("BonusGet_Stamp");
		yield return new WaitForSeconds(0.2f);
		Dictionary<string, object> _param = new Dictionary<string, object>()
		{
			{"overrideDepth", 50},
			{"overrideSize", 150},
			{"overrideTexture", tex},
			{"callBack", afterStampAnimCB}
		};

		// The stamp effect gets afterStampAnimCB, so the caller's follow-up goes through that
		// widget.
		UIBase effect = UIManager.LoadCommonWidget("CalendarStampEffect", _param, goTodayReward.transform, true);

		// エフェクト処理中は非表示処理
		UIUtil.SetActive(goTodayEffect, false);
	}

	/// <summary>
	/// ログインシート最終受け取り済みかのチェック
	/// </summary>
	public void ShowNextRewardForcus(PopupStampInfo info)
	{
		if (goNextEffect == null || goNextBalloon == null)
		{
			// 条件を満たす場合は処理を抜ける
			return;
		}

		// Example with 7 slots: nowDayId 7 puts today in the last slot of sheet 0 and the next day
		// in slot 0 of sheet 1. On sheet 1, 7 % 7 == 0 and more than 7 days exist, so the info
		// scrolls with argument 1.
		if (stampDataList.Count > nowDayId && nowDayId % goRewardItemList.Count == 0)
		{
			// 最終アイテムまで受取済みの場合は次のシートへ
			info.OnTapScrollArrow(1);
		}

		UIUtil.SetActive(goNextEffect, true);
		UIUtil.SetActive(goNextBalloon, true);
	}

	#endregion
}
