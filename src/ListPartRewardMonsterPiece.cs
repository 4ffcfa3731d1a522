/*
 * Drives one reward slot on the result screen. ShowTresureBox sets up a closed box. Display then
 * plays one stage at a time and calls back when that stage ends, so the caller chains stages by
 * calling Display again from the callback. Stage animations run through PlayThen, which waits the
 * clip length and then runs the continuation, while SkipDisplay jumps straight to the final look.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// クエスト結果の報酬 1 つ。まず宝箱で落ち (ShowTresureBox)、順に開けて中身を見せる (Display)。
/// スキップのときは一度に開いた状態にする (SkipDisplay)。
/// </summary>
public class ListPartRewardMonsterPiece : MonoBehaviour
{
	/// <summary>Display で見せる段階</summary>
	public enum DisplayState
	{
		/// <summary>宝箱が動いて開き、中身のアイコンが出る</summary>
		TREASUREMOVE,
		/// <summary>中身 (アイコン・名前・数) を見せる</summary>
		ITEM,
		/// <summary>宝箱が開く</summary>
		TREASUREOPEN,
		/// <summary>中身の無い報酬 (魂運など): 宝箱を開けて文言だけ</summary>
		NONE,
	}

	[SerializeField] private GameObject m_treasureBox;
	[SerializeField] private Animation m_treasureAnimation;
	[SerializeField] private AnimationClip m_moveClip;
	[SerializeField] private AnimationClip m_openClip;
	[SerializeField] private UISprite m_rewardTypeSprite;
	[SerializeField] private GameObject m_itemRoot;
	[SerializeField] private UITexture m_itemIcon;
	[SerializeField] private UILabel m_itemName;
	[SerializeField] private UILabel m_itemNum;
	/// <summary>中身のアイコンの、宝箱の上の位置と並べたときの位置</summary>
	[SerializeField] private Transform m_iconOnBoxPosition;
	[SerializeField] private Transform m_iconListPosition;

	/// <summary>閉じた宝箱を出す (中身はまだ見せない)</summary>
	public void ShowTresureBox(ResultItem data)
	{
		UIUtil.SetActive(m_treasureBox, true);
		UIUtil.SetActive(m_itemRoot, false);
		SetRewardType(data);
	}

	/// <summary>
	/// state の段階を見せ、終わったら cb を呼ぶ。moveIcon なら中身のアイコンを並べたときの位置に、
	/// でなければ宝箱の上に置く。
	/// </summary>
	public void Display(DisplayState state, ResultItem data, Action cb, bool moveIcon)
	{
		// Refreshed on every stage, so the sprite matches data even if ShowTresureBox was not
		// called first.
		SetRewardType(data);
		switch (state)
		{
		case DisplayState.TREASUREMOVE:
			// The contents are placed only after the move clip finishes, so the icon never appears
			// before the box has moved.
			StartCoroutine(PlayThen(m_moveClip, () =>
			{
				SetItem(data, moveIcon);
				if (cb != null)
				{
					cb();
				}
			}));
			break;
		case DisplayState.TREASUREOPEN:
			StartCoroutine(PlayThen(m_openClip, cb));
			break;
		case DisplayState.NONE:
			StartCoroutine(PlayThen(m_openClip, () =>
			{
				UIUtil.SetActive(m_itemRoot, true);
				UIUtil.SetActive(m_itemIcon, false);
				UIUtil.SetText(m_itemName, string.IsNullOrEmpty(data.OverrideMessage) ? data.DisplayName : data.OverrideMessage);
				UIUtil.SetText(m_itemNum, string.Empty);
				if (cb != null)
				{
					cb();
				}
			}));
			break;
		default:
			// ITEM and any other value show the contents at once, with no animation.
			SetItem(data, moveIcon);
			if (cb != null)
			{
				cb();
			}
			break;
		}
	}

	/// <summary>演出なしで開いた状態にする</summary>
	public void SkipDisplay(ResultItem data, Action cb)
	{
		SetRewardType(data);
		UIUtil.SetActive(m_treasureBox, false);
		// Always uses the list position, since the box is hidden and there is nothing to sit on.
		SetItem(data, true);
		if (cb != null)
		{
			cb();
		}
	}

	/// <summary>宝箱を消す (中身だけ残す)</summary>
	public void SetTreasureBoxDisable()
	{
		UIUtil.SetActive(m_treasureBox, false);
	}

	private void SetRewardType(ResultItem data)
	{
		if (m_rewardTypeSprite == null || data == null)
		{
			return;
		}
		UIUtil.SetActive(m_rewardTypeSprite, ResultItem.SetRewardSprite(data.RewardType, m_rewardTypeSprite));
	}

	private void SetItem(ResultItem data, bool moveIcon)
	{
		if (data == null)
		{
			return;
		}
		UIUtil.SetActive(m_itemRoot, true);
		UIUtil.SetActive(m_itemIcon, true);
		if (m_itemIcon != null)
		{
			AssetData.SetAssetIcon(m_itemIcon, data.AssetCategory, data.AssetId, data.Num);
			// The icon is moved by world position to one of two anchors, and a missing anchor
			// leaves it where it is.
			Transform position = moveIcon ? m_iconListPosition : m_iconOnBoxPosition;
			if (position != null)
			{
				m_itemIcon.transform.position = position.position;
			}
		}
		UIUtil.SetText(m_itemName, string.IsNullOrEmpty(data.OverrideMessage) ? data.DisplayName : data.OverrideMessage);
		// A count of one or less shows no number, while 1500 shows as "x1,500" where commas group
		// digits.
		UIUtil.SetText(m_itemNum, data.Num > 1 ? "x" + data.Num.ToString("n0") : string.Empty);
	}

	private IEnumerator PlayThen(AnimationClip clip, Action then)
	{
		// With no animation or clip, the continuation runs at once inside StartCoroutine rather
		// than a frame later.
		if (m_treasureAnimation != null && clip != null)
		{
			m_treasureAnimation.Play(clip.name);
			yield return new WaitForSeconds(clip.length);
		}
		if (then != null)
		{
			then();
		}
	}
}
