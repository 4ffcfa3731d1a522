/*
 * Waits until the screen transition has ended, then runs a loop of modals. The result list opens
 * first. When it closes with an AnimType key, a weapon or monster get animation plays, and closing
 * that animation reopens the list with IsFirstOpen false. When the list closes without the key,
 * the loop ends: the screen changes to the gacha top, or the tutorial retry popup opens.
 * Initialize gathers the capsule objects and resets the one-shot flag that Update reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ガチャマシンの画面。マシンの中のカプセル (GachaBall) を持ち、取り出し口 (GachaFallout) に落ちたものを外す。
/// 結果のモーダルは閉じるときに "AnimType" で次の演出の種類を返す。
/// 画面遷移が終わると結果一覧 (ModalGachaResultList) を開き、獲得演出を挟んで続きを開き直し、一覧を閉じたらガチャトップへ戻る (チュートリアルではその引き直しか終わりの選択へ)。
/// </summary>
public class ScreenGachaMachineMain : UIScreen
{
	/// <summary>結果のモーダルから戻ったときの演出</summary>
	public enum AnimType
	{
		New,
		Set,
	}

	/// <summary>カプセルを入れておく場所</summary>
	[SerializeField] private Transform m_ballRoot;

	/// <summary>
	/// Filled in Initialize. The true argument also collects capsules that are inactive.
	/// </summary>
	private readonly List<GachaBall> m_balls = new List<GachaBall>();

	/// <summary>結果一覧を開いたか</summary>
	private bool m_isResultShown = false;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_balls.Clear();
		// Falls back to the screen's own transform when no root is assigned.
		Transform root = m_ballRoot != null ? m_ballRoot : transform;
		m_balls.AddRange(root.GetComponentsInChildren<GachaBall>(true));
		// Reset so that every Initialize opens the result list once more.
		m_isResultShown = false;
	}

	void Update()
	{
		// 画面遷移が終わってから結果を表示する
		if (!m_isResultShown && !UIManager.IsInTransition())
		{
			// Set before the call, so later frames do not open the list a second time.
			m_isResultShown = true;
			ShowResultList(true);
		}
	}

	/// <summary>結果一覧を開く (開き直しは前回の続きから)</summary>
	private void ShowResultList(bool isFirstOpen)
	{
		// Works on a copy, so the keys added below do not change the screen's own m_data; an empty
		// dictionary is used when m_data is null.
		Dictionary<string, object> param = m_data != null ? new Dictionary<string, object>(m_data) : new Dictionary<string, object>();
		if (!param.ContainsKey("playNum"))
		{
			// Only filled when the caller gave none. For example, 10 stored results give playNum
			// 10.
			param.Add("playNum", masterDataManager.Instance.gachaData.m_gachaResultList.Count);
		}
		param["gachaList"] = UIUtil.GetData<GachaList>(m_data, "GachaList", null);
		param["IsFirstOpen"] = isFirstOpen;
		UIManager.ShowModal("ModalGachaResultList", param, OnResultListClose);
	}

	private void OnResultListClose(Dictionary<string, object> x)
	{
		// 獲得演出を見せてから一覧の続きへ
		if (x != null && x.ContainsKey("AnimType"))
		{
			// Any AnimType value takes this branch; the value itself is never read. The modal has
			// to send GachaResult, AddSoul and MaxSoul as well, because the casts here expect
			// them.
			GachaResult result = (GachaResult)x["GachaResult"];
			ExtraRewardWeapon weapon = null;
			if (result.m_hitAssetCategory == AssetData.CATEGORY.WEAPON && result.m_hitExtraRewardOverall != null)
			{
				// NextWeapon may still give null; the code then falls through to the monster
				// animation.
				weapon = result.m_hitExtraRewardOverall.NextWeapon();
			}
			Dictionary<string, object> args = new Dictionary<string, object>();
			if (weapon != null)
			{
				args.Add("extraRewardWeapon", weapon);
				args.Add("getType", ModalWeaponGetAnimation.GET_TYPE.GACHA);
				// Both animations close straight back into ShowResultList(false), which is what
				// keeps the loop going.
				UIManager.ShowModalNoBgmFade("ModalWeaponGetAnimation", args, (y) => { ShowResultList(false); });
				return;
			}
			args.Add("MonsterBaseId", result.m_hitMonsterId);
			args.Add("SoulNum", (int)x["AddSoul"]);
			args.Add("MaxSoul", (int)x["MaxSoul"]);
			args.Add("IsGacha", true);
			args.Add("UseBlur", false);
			args.Add("DefaultSounds", false);
			UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation", args, (y) => { ShowResultList(false); });
			return;
		}

		// チュートリアルのガチャは、一覧を閉じたら引き直すか終えるかを選ぶ (PopupTutorialGachaRetry)
		if (masterDataManager.Instance.tutorialData.IsTutorial)
		{
			List<GachaResult> results = masterDataManager.Instance.gachaData.m_gachaResultList;
			Dictionary<string, object> retry = new Dictionary<string, object>();
			retry.Add("LastMonsterId", results[results.Count - 1].m_hitMonsterId);
			// No close callback is given, so what happens after the tutorial popup is up to that
			// popup.
			UIManager.ShowModal("PopupTutorialGachaRetry", retry);
			return;
		}
		// 一覧を閉じたらガチャトップへ戻る
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (m_data != null && m_data.ContainsKey("GachaHeaderId"))
		{
			// GachaHeaderId is passed through only when this screen was opened with it.
			data.Add("GachaHeaderId", m_data["GachaHeaderId"]);
		}
		UIManager.ChangeScreen("ScreenGachaTop", data);
	}

	/// <summary>取り出し口に落ちたカプセルを外す (オブジェクトは GachaFallout が消す)</summary>
	public void RemoveBall(GachaBall ball)
	{
		// Removing a ball that is not in the list does nothing.
		m_balls.Remove(ball);
	}
}
