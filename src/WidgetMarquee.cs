/*
 * Scrolls marquee messages across a parent widget one message at a time, in an endless loop.
 * SetupMarquee binds the parent UIWidget and the data and sizes the background; until it succeeds,
 * ShowMarquee returns at once. ShowMarquee lays out the current message's text pieces as pooled
 * labels side by side in a holder. It then tweens the holder from off-screen right to a centred x,
 * holds it there, and tweens it off to the left. The second tween's completion calls ShowMarquee
 * again for the next message. Timings set through SetMarqueeTimings apply from the next
 * ShowMarquee call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WidgetMarquee : UICommonWidget
{
	//============================================================
	#region Constant variables
	private const float SPACER_WIDTH = 10.0f;
	#endregion //Constant variables

	//============================================================
	#region Inspector variables
	[Header("Objects")]
	[SerializeField] private GameObject m_messageHolder = default;
	[SerializeField] private UILabel m_baseLabel = default;
	[SerializeField] private UISprite m_background = default;

	[Header("Settings")]
	[SerializeField] private float m_marqueeStartDelay = 1.0f;
	[SerializeField] private float m_marqueeAnimationTime = 0.5f;
	[SerializeField] private float m_marqueeDisplayTime = 2.0f;
	#endregion //Inspector variables

	//============================================================
	#region Private/Protected variables
	private List<UILabel> m_labelPool = new List<UILabel>();

	private UIWidget m_attachWidget = null;
	private MarqueeData m_marqueeData = null;
	private int m_marqueeIndex = 0;
	#endregion //Private/Protected variables


	//============================================================
	#region Setup
	public void SetupMarquee(MarqueeData d)
	{
		// The parent must carry a UIWidget. Otherwise this logs an error and stores no data, so
		// ShowMarquee does nothing.
		m_attachWidget = transform.parent.GetComponent<UIWidget>();
		if (m_attachWidget == null)
		{
			Debug.LogError("No parent UIWidget for Marquee!");
			return;
		}

		m_marqueeData = d;

		// The background width sets both the start and the exit positions of the scroll.
		m_background.width = m_attachWidget.width;
		m_background.height = m_attachWidget.height;
	}

	public void SetMarqueeTimings(float startDelay, float animationTime, float displayTime)
	{
		m_marqueeStartDelay = startDelay;
		m_marqueeAnimationTime = animationTime;
		m_marqueeDisplayTime = displayTime;
	}

	public void ShowMarquee()
	{
		if (m_attachWidget == null)
		{
			return;
		}

		//If no marquee data exists, or there are no messages, we should hide everything and stop
		if (m_marqueeData == null || m_marqueeData.MarqueeMessages == null || m_marqueeData.MarqueeMessages.Length <= 0)
		{
			// With no messages the whole parent widget is hidden, and the loop ends because no
			// tween is queued to restart it.
			m_attachWidget.gameObject.SetActive(false);
			return;
		}

		m_attachWidget.gameObject.SetActive(true);
		// Start two background widths to the right, off screen.
		m_messageHolder.transform.localPosition = new Vector3(m_background.width * 2.0f, 0, 0);

		// Reset the index if the message array has shrunk since the last pass.
		if (m_marqueeIndex < 0 || m_marqueeIndex >= m_marqueeData.MarqueeMessages.Length)
		{
			m_marqueeIndex = 0;
		}

		//Hide all marquee labels
		foreach (UILabel l in m_labelPool)
		{
			l.gameObject.SetActive(false);
		}

		MarqueeMessage message = m_marqueeData.MarqueeMessages[m_marqueeIndex];

		float holderWidth = 0.0f;

		int labelPoolIndex = 0;
		foreach (MarqueeObject mo in message.MarqueeObjectList)
		{
			//If we don't have enough items in the pool, create one
			if (labelPoolIndex >= m_labelPool.Count)
			{
				GameObject newLabelGo = Instantiate(m_baseLabel.gameObject);
				UIUtil.SetParent(newLabelGo.transform, m_messageHolder.transform, true);
				m_labelPool.Add(newLabelGo.GetComponent<UILabel>());
			}

			UILabel labelToUse = m_labelPool[labelPoolIndex];
			labelToUse.gameObject.SetActive(true);
			labelToUse.text = mo.Text;
			labelToUse.transform.localPosition = new Vector3(holderWidth, 0, 0);

			// Labels are placed left to right with a 10-unit gap, e.g. widths 100 and 60 give
			// positions 0 and 110 and a holderWidth of 180.
			holderWidth += labelToUse.width + SPACER_WIDTH;

			// Update an iterator
			labelPoolIndex++;
		}

		m_marqueeIndex = (m_marqueeIndex + 1) % m_marqueeData.MarqueeMessages.Length;


		//Start the marquee process
		float targetWidth = Mathf.Clamp(holderWidth - SPACER_WIDTH, 0, m_background.width * 0.95f) * -0.5f;

		float delay = m_marqueeStartDelay;
		float time = m_marqueeAnimationTime;
		//Have the message move to the center
		iTween.MoveTo(m_messageHolder, iTween.Hash(
			"x", targetWidth,
			"islocal", true,
			"time", time,
			"delay", delay,
			"easetype", iTween.EaseType.linear
		));

		// The exit tween starts once the entry tween has ended plus the display time, e.g. 1 + 0.5
		// + 2 = 3.5 s. It moves the holder to -(background width + holderWidth) so all content
		// clears the left edge, and its oncomplete starts the next message.
		delay += time + m_marqueeDisplayTime;
		//Have the message move offscreen
		iTween.MoveTo(m_messageHolder, iTween.Hash(
			"x", -(m_background.width + holderWidth),
			"islocal", true,
			"time", time,
			"delay", delay,
			"easetype", iTween.EaseType.linear,
			"oncomplete", (System.Action<float>)((value) => { ShowMarquee(); return; })
		));
	}
	#endregion //Setup
}
