/*
 * Plays a full-screen fade overlay. Initialize reads the fade type, color, optional delay and apex
 * callback from the data, hides every fade object and starts the Fade coroutine. The coroutine
 * waits out the delay, shows the chosen fade object tinted with the color and plays the fade-out
 * animation to its end. It then runs the apex callback while the screen is covered, waits one
 * frame plus 0.1 s and plays the fade-in. Finally it deactivates the window, resets it and reports
 * through the window callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OverlayUndergroundfade : UIWindow
{
public enum FADETYPE
	{
		NORMAL_FADE,
		TOP_BOTTOM_FADE,
	}
	
	[SerializeField]
	private GameObject m_normalFade;
	[SerializeField]
	private GameObject m_topBotFade;
	[SerializeField]
	private GameObject m_stencilFade;
	[SerializeField]
	private GameObject m_stencilFadeBg;
	
	private FADETYPE m_fadeType;
	private float m_delay;
	private System.Action m_apexAction;
	private Color m_color = Color.black;
	
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		
		m_fadeType = UIUtil.GetData<FADETYPE>(data, "fadeType", FADETYPE.NORMAL_FADE);
		m_apexAction = UIUtil.GetData<System.Action>(data, "apexAction");
		m_delay = UIUtil.GetData<float>(data, "delay", 0.0f);
		m_color = UIUtil.GetData<Color>(data, "color", Color.black);
		
		Reset();
		
		StartCoroutine(Fade());
	}
	
	/// <summary>
	/// Sets the alpha of all three animated objects to 0.01 rather than zero. The stencil objects
	/// are only hidden here, because Fade activates only the normal or top-bottom object.
	/// </summary>
	private void Reset()
	{
		m_normalFade.SetActive(false);
		m_topBotFade.SetActive(false);
		m_stencilFade.SetActive(false);
		m_stencilFadeBg.SetActive(false);
		
		m_normalFade.GetComponent<AnimatedAlpha>().alpha = 0.01f;
		m_topBotFade.GetComponent<AnimatedAlpha>().alpha = 0.01f;
		m_stencilFade.GetComponent<AnimatedAlpha>().alpha = 0.01f;
	}
	
	private IEnumerator Fade()
	{
		if(m_delay > 0.0f)
		{
			yield return new WaitForSeconds(m_delay);	
		}
		
		switch(m_fadeType)
		{
		case FADETYPE.NORMAL_FADE:
			m_normalFade.SetActive(true);
			m_normalFade.GetComponent<AnimatedAlpha>().alpha = 0.01f;
			m_normalFade.GetComponent<UITexture>().color = m_color;
			break;
		case FADETYPE.TOP_BOTTOM_FADE:
			m_topBotFade.SetActive(true);
			m_topBotFade.GetComponent<AnimatedAlpha>().alpha = 0.01f;
			m_topBotFade.GetComponent<UITexture>().color = m_color;
			break;
		}
		
		gameObject.animation.Play("Underground_FadeOut");
		// Waiting one frame lets the animation start before isPlaying is polled.
		yield return null;
		
		while(animation.isPlaying)
		{
			yield return null;
		}
		
		if(m_apexAction != null)
		{
			m_apexAction();	
		}
		
		yield return null;
		yield return new WaitForSeconds(0.1f);
		
		gameObject.animation.Play("Underground_FadeIn");
		yield return null;
		
		while(animation.isPlaying)
		{
			yield return null;
		}
		
		gameObject.SetActive(false);
		
		Reset();
		
		if(m_callback != null)
		{
			m_callback(m_returnData);
		}
	}
}
