/*
 * Holds the always visible header and footer and plays a queue of reward pop-ups.
 * CreateNewRewardAnimation only enqueues an entry. PlayPresentAnimations starts a single coroutine
 * that shows the front entry, waits REWARD_ANIMATION_TIME, dequeues it and repeats, keeping header
 * updates locked until the queue is empty. ClearAllAnimations empties the queue, stops the
 * coroutine and hides the pop-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面の上下に常に出ているヘッダーとフッターをまとめるウィンドウ。
/// プレゼントやミッション報酬を受け取ったときの「獲得」アニメーションを順番に流す。
/// </summary>
public class WindowIndicator : UIWindow
{
	/// <summary>獲得アニメーションの出どころ</summary>
	public enum PresentType
	{
		MISSION,
		PRESENT_BOX,
	}

	/// <summary>1 つの獲得アニメーションを見せる秒数</summary>
	private const float REWARD_ANIMATION_TIME = 1.5f;

	public Header header;
	public Footer footer;

	[SerializeField] private Color m_disableColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	[HeaderAttribute("Reward animation")]
	[SerializeField] private GameObject m_rewardRoot;
	[SerializeField] private UITexture m_rewardIcon;
	[SerializeField] private UILabel m_rewardLabel;
	[SerializeField] private GameObject m_presentBoxMark;
	[SerializeField] private GameObject m_missionMark;
	[SerializeField] private Animation m_rewardAnimation;

	private class RewardAnimation
	{
		public AssetData Asset;
		public PresentType Type;
	}

	private readonly Queue<RewardAnimation> m_rewardQueue = new Queue<RewardAnimation>();
	/// <summary>
	/// Set when the reward coroutine starts and cleared when it finishes or is stopped; while it is
	/// set, PlayPresentAnimations does not start another coroutine.
	/// </summary>
	private IEnumerator m_rewardCoroutine;

	/// <summary>開くときにヘッダーも開く (Header.Initialize が表示物を揃え、今のユーザー情報を出す)</summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (header != null)
		{
			header.Initialize(data, null);
		}
	}

	/// <summary>
	/// 画面のボタンをインジケーターの流儀で無効にする: 色を暗くし、押せなくする。
	/// </summary>
	public void DisableButton(Transform target, bool disable)
	{
		if (target == null)
		{
			return;
		}
		UISprite sprite = target.GetComponent<UISprite>();
		if (sprite != null)
		{
			// Re-enabling always resets the sprite to white, not to its earlier colour.
			sprite.color = disable ? m_disableColor : Color.white;
		}
		UIUtil.SetDisableButton(target.gameObject, disable);
	}

	/// <summary>獲得アニメーションを 1 つ積む (PlayPresentAnimations で流す)</summary>
	public void CreateNewRewardAnimation(AssetData asset, PresentType type)
	{
		if (asset == null)
		{
			return;
		}
		RewardAnimation anim = new RewardAnimation();
		anim.Asset = asset;
		anim.Type = type;
		m_rewardQueue.Enqueue(anim);
	}

	public int GetCurrentAnimationQueueCount()
	{
		return m_rewardQueue.Count;
	}

	/// <summary>積んだ獲得アニメーションを順に流す。流している間はヘッダーの更新を止める。</summary>
	public void PlayPresentAnimations()
	{
		// Entries queued while the coroutine runs are picked up by its loop, so calling this again
		// during playback does nothing.
		if (m_rewardCoroutine != null || m_rewardQueue.Count == 0 || !gameObject.activeInHierarchy)
		{
			return;
		}
		m_rewardCoroutine = PlayRewardAnimations();
		StartCoroutine(m_rewardCoroutine);
	}

	public void ClearAllAnimations()
	{
		m_rewardQueue.Clear();
		if (m_rewardCoroutine != null)
		{
			StopCoroutine(m_rewardCoroutine);
			m_rewardCoroutine = null;
		}
		UIUtil.SetActive(m_rewardRoot, false);
	}

	private IEnumerator PlayRewardAnimations()
	{
		if (header != null)
		{
			header.LockUpdate = true;
		}
		while (m_rewardQueue.Count > 0)
		{
			// Peek rather than Dequeue, so GetCurrentAnimationQueueCount still counts the entry
			// being shown until its time is up.
			RewardAnimation anim = m_rewardQueue.Peek();
			UIUtil.SetActive(m_rewardRoot, true);
			UIUtil.SetActive(m_presentBoxMark, anim.Type == PresentType.PRESENT_BOX);
			UIUtil.SetActive(m_missionMark, anim.Type == PresentType.MISSION);
			if (m_rewardIcon != null)
			{
				AssetData.SetAssetIcon(m_rewardIcon, anim.Asset.AssetCategoryId, anim.Asset.AssetValue, anim.Asset.AssetNum);
			}
			// Falls back to the asset's name and count when there is no description.
			UIUtil.SetText(m_rewardLabel, string.IsNullOrEmpty(anim.Asset.Description) ? anim.Asset.AssetNameAndNum : anim.Asset.Description);
			if (m_rewardAnimation != null)
			{
				// Stopping before playing restarts the clip from its start for every reward, even
				// while the previous one is still playing.
				m_rewardAnimation.Stop();
				m_rewardAnimation.Play();
			}
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
			yield return new WaitForSeconds(REWARD_ANIMATION_TIME);
			m_rewardQueue.Dequeue();
		}
		UIUtil.SetActive(m_rewardRoot, false);
		if (header != null)
		{
			header.LockUpdate = false;
		}
		m_rewardCoroutine = null;
	}
}
