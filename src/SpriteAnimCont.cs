/*
 * Fades a UIWidget's alpha in or out from Update after an optional delay, using a three-state
 * machine started by fadeInStart or fadeOutStart. A fade-in rises from 0 to the alpha field at
 * fadeSpeed per second; with a speed of 3 it reaches 1.0 in about a third of a second. A fade-out
 * falls to 0, then restores the widget to alpha and deactivates the object.
 */
using UnityEngine;

public class SpriteAnimCont : MonoBehaviour
{
	[SerializeField]
	private UIWidget uiWidget;
	
	[SerializeField]
	private float delay;
	private float delayCount;
	
	public enum _STATE
	{
		_NOMAL = 0,
		_FADEIN = 1,
		_FADEOUT = 2,
	}
	public _STATE state;
	
	[SerializeField]
	private int fadeSpeed = 3;
	
	[SerializeField]
	private float alpha = 1.0f;
	
	public float Delay{
		get{ return delay; }
		set{ delay = value; }
	}
	
	public float DelayCount{
		get{ return delayCount; }
	}

	public int FadeSpeed{
		get{ return fadeSpeed; }
		set{ fadeSpeed = value; }
	}

	
	public float Alpha{
		get{ return alpha; }
		set{ alpha = value; }
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (state)
		{
		case _STATE._NOMAL:
			break;
		case _STATE._FADEIN:
			if(delayCount <= 0) {
				
				uiWidget.alpha += Time.deltaTime * fadeSpeed;
				
				if(uiWidget.alpha >= alpha)
				{
					state = _STATE._NOMAL;
					delayCount = delay;
					uiWidget.alpha = alpha;
				}
			}
			break;
		case _STATE._FADEOUT:
			
			if(delayCount <= 0) {
				uiWidget.alpha -= Time.deltaTime * fadeSpeed;
				
				if(uiWidget.alpha <= 0.0f)
				{
					state = _STATE._NOMAL;
					delayCount = delay;
					uiWidget.alpha = alpha;
					gameObject.SetActive(false);
				}
			}
			break;
		}
		
		// The countdown runs every frame, and a fade only moves once delayCount has reached zero.
		if(delayCount < 0)
		{
			delayCount = 0;
		}else
		{
			delayCount -= Time.deltaTime;
		}
	}
	
	public void fadeInStart()
	{
		gameObject.SetActive(true);
		uiWidget.alpha = 0.0f;
		delayCount = delay;
		state = _STATE._FADEIN;
	}
	
	/// <summary>
	/// Without _reset, the fade-out starts from the widget's current alpha.
	/// </summary>
	public void fadeOutStart(bool _reset = false)
	{
		gameObject.SetActive(true);
		if(_reset){
			uiWidget.alpha = 1.0f;
		}
		delayCount = delay;
		state = _STATE._FADEOUT;
	}
	
	public void Reset()
	{
		state = _STATE._NOMAL;
		delayCount = delay;
		uiWidget.alpha = 1.0f;
	}
}
