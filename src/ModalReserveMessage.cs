/*
 * Shows a reservation message in one of two layouts, chosen by whether the data holds an "IsLimit"
 * key. The limit layout offers yes and no, with the no button disabled for two seconds, counted
 * down by Update. The normal layout offers a single button. OnEvent returns EventList as true and
 * closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalReserveMessage : UIWindow
{
	[SerializeField]
	private GameObject m_yesBtn;
	[SerializeField]
	private GameObject m_noBtn;
	[SerializeField]
	private GameObject m_singleBtn;
	[SerializeField]
	private GameObject m_titleNormal;
	[SerializeField]
	private GameObject m_titleLimit;
	[SerializeField]
	private UILabel m_num;
	[SerializeField]
	private UILabel m_stageInfoMessage;
	[SerializeField]
	private UILabel m_pushInfoMessage;
	private float m_lockCancelTimer;
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_yesBtn.SetActive(false);
		m_noBtn.SetActive(false);
		m_singleBtn.SetActive(false);
		// Only the key's presence matters; its value is never read.
		if (m_data.ContainsKey("IsLimit"))
		{
			m_yesBtn.SetActive(true);
			m_noBtn.SetActive(true);
			m_titleNormal.SetActive(false);
			m_titleLimit.SetActive(true);
			// In the normal layout this timer stays 0, so Update does nothing there.
			m_lockCancelTimer = 2f;
			UIButton component = m_noBtn.GetComponent<UIButton>();
			if (component != null)
			{
				component.enabled = false;
				m_noBtn.GetComponent<UISprite>().color = Color.grey;
				m_noBtn.GetComponent<UIPlayTween>().enabled = false;
			}
			m_stageInfoMessage.text = UIUtil.Format(UIManager.LocalizeKey("RESERVE_TEXT_FAILURE"), UIUtil.GetData<string>(m_data, "StageName"));
			m_pushInfoMessage.text = UIManager.LocalizeKey("RESERVE_LIMIT_TEXT");
			// The reserve count is wrapped in inline colour tags, so only the number takes the
			// first colour and any later text uses the second.
			m_num.text = "[FFA500]" + UIUtil.GetData<string>(m_data, "ReserveNum") + "[FFFFFF]";
		}
		else
		{
			m_singleBtn.SetActive(true);
			m_titleNormal.SetActive(true);
			m_titleLimit.SetActive(false);
			m_stageInfoMessage.text = UIUtil.Format(UIManager.LocalizeKey("RESERVE_TEXT"), UIUtil.GetData<string>(m_data, "StageName"));
			m_pushInfoMessage.text = UIManager.LocalizeKey("RESERVE_END_TEXT");
			m_num.text = UIUtil.GetData<string>(m_data, "ReserveNum");
		}
	}

	private void Update()
	{
		if (m_lockCancelTimer > 0f)
		{
			m_lockCancelTimer -= Time.deltaTime;
			// This runs once per countdown, because the timer is no longer positive afterwards and
			// Update skips it.
			if (m_lockCancelTimer <= 0f)
			{
				UIButton component = m_noBtn.GetComponent<UIButton>();
				if (component != null)
				{
					component.enabled = true;
					m_noBtn.GetComponent<UISprite>().color = Color.white;
					m_noBtn.GetComponent<UIPlayTween>().enabled = true;
				}
			}
		}
	}

	public void OnEvent()
	{
		AddToReturnData("EventList", true);
		Hide();
	}
}
