using UnityEngine;

/// <summary>
/// One player's row of the multiplayer team screen: the player it shows, the sub name, the
/// "choosing" wait mark, the host's attention mark and the kick button with its animation.
/// </summary>
public class PartyParent : MonoBehaviour
{
	// 共有パーティーの枠の並び
	public enum ElementIndex
	{
		ZERO,
		ONE,
		TWO,
		THREE,
	}

	[SerializeField] private UILabel m_subNameLabel;
	[SerializeField] private GameObject m_waitObject;
	[SerializeField] private UILabel m_waitLabel;
	[SerializeField] private GameObject m_attentionObject;
	[SerializeField] private GameObject m_kickButton;
	[SerializeField] private UITweener m_kickTween;

	// 表示中のプレイヤー（0: なし）
	public int UserID { get; set; }

	public string SubName
	{
		set { UIUtil.SetText(m_subNameLabel, value); }
	}

	public UILabel SubNameLabel
	{
		get { return m_subNameLabel; }
	}

	/// <summary>
	/// The "choosing" mark; it stays hidden while another window covers the screen.
	/// </summary>
	public void SetWaitActive(bool active, bool isShowOtherModal)
	{
		UIUtil.SetActive(m_waitObject, active && !isShowOtherModal);
	}

	public void UpdateWaitingLabel()
	{
		UIUtil.SetText(m_waitLabel, UIManager.LocalizeKey("MULTI_WAITING_SELECT"));
	}

	public void UpdateAttention(bool show)
	{
		UIUtil.SetActive(m_attentionObject, show);
	}

	public void SetKickButtonActive(bool active)
	{
		UIUtil.SetActive(m_kickButton, active);
	}

	/// <summary>
	/// Shows (forward) or hides (reverse) the kick button by its animation.
	/// </summary>
	public void Start_KickButtonAnimation(bool show)
	{
		if (m_kickTween == null)
		{
			SetKickButtonActive(show);
			return;
		}
		m_kickTween.Play(show);
	}

	public bool IsFinishedTweenAnimation
	{
		get { return m_kickTween == null || !m_kickTween.enabled; }
	}
}
