using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Modal dialogs are parented to this. Doing this will:
// 1. Give the background a tween for that nice shady effect
// 2. Keeps the depth order organized
// 3. Give easy access to child modals via transform.GetChild
// You can animate this node as well using some tween component

public sealed class UIModalContainer : UIWindow
{
	public UIWindow m_modal;
	
	[SerializeField]
	private UISprite m_background;
	[SerializeField]
	private TweenAlpha m_bgAlpha;
	private UIPanel m_panel;

	// Flag used to turn off static widgets in case of responsiveness issues
	private bool m_canSetToStatic;

	// Set this to whatever you want to play a sound on show/hide of the modal
	// Useful if you don't want to use Modal.OnShowing/OnHiding for this
	public bool PlayDefaultSounds = true;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// The background stays hidden and fully transparent until UseBackground or
		// UseBackgroundDirect turns it on.
		m_background.enabled = false;
		m_background.color = new Color(1,1,1,0);

		m_panel = GetComponent<UIPanel>();
		var usePanelDepth = UIUtil.GetData(m_data, "UsePanelDepth", 0);
		if (usePanelDepth > 0)
		{
			m_panel.depth = usePanelDepth;
		}
		else
		{
			// Three above the next unused depth leaves room for the background panel, which sits
			// two below this panel.
			m_panel.depth = UIPanel.nextUnusedDepth + 3;
		}

		// A "DefaultSounds" entry overrides the serialized flag, and it is cast straight to bool.
		if ((m_data != null) && m_data.ContainsKey("DefaultSounds"))
		{
			PlayDefaultSounds = (bool)m_data["DefaultSounds"];
		}

		// The close sound is played from OnChildHiding under the same flag.
		if (PlayDefaultSounds)
		{
			UIBridgeCode.PlayDefaultOpenModalSound();
		}
	}

	// Why can't we use both? Because we can't seem to animate widget.enabled via tweens.
	// Attempts include UISprite/UIWidget. Couldn't get it to animate. So now we have both methods. 
	public void UseBackgroundDirect()
	{
		m_background.enabled = true;
		UIPanel p = m_background.transform.parent.gameObject.GetComponent<UIPanel>();
		if (p != null)
		{
			p.depth = m_panel.depth - 2;
		}
		// This jumps the alpha tween to its end so the dimming shows at once, with no fade.
		m_bgAlpha.ResetToEnd();
	}

	public void UseBackground()
	{
		m_background.enabled = true;
		UIPanel p = m_background.transform.parent.gameObject.GetComponent<UIPanel>();
		if (p != null)
		{
			p.depth = m_panel.depth - 2;
		}

		// Rewinding first makes the fade start from the beginning even when the tween has already
		// played.
		m_bgAlpha.ResetToBeginning();
		m_bgAlpha.PlayForward();
	}

	public void SetToStatic()
	{
		// Setting the flag before the coroutine starts lets RemoveStatic cancel it during the
		// three-frame wait.
		m_canSetToStatic = true;
		StartCoroutine(_SetToStatic());
	}

	public void RemoveStatic()
	{
		UIPanel p = GetComponent<UIPanel>();
		p.widgetsAreStatic = false;
		m_canSetToStatic = false;
	}

	// Let the widgets draw first so they don't look weird
	// Before it was just 1 frame and ended up if the modal took time
	// to update the flow layout (which happens on awake). So give it a shot, see how it goes!
	IEnumerator _SetToStatic()
	{
		// Three frames give the widgets and the flow layout time to settle before static freezes
		// them.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (m_canSetToStatic)
		{
			UIPanel panel = GetComponent<UIPanel>();
			panel.widgetsAreStatic = true;
		}
	}

	public override void OnChildHiding(UIBase child)
	{
		if (PlayDefaultSounds)
		{
			UIBridgeCode.PlayDefaultCloseModalSound();
		}
	}
	
	public override void OnChildHide(UIBase child)
	{
		// When the child modal has finished hiding, the container hides itself as well.
		Hide();
	}

	public override void Hide()
	{
		// It'll release once it's hidden
		base.Hide();
	}

	public void OnTouchEvent()
	{
		Debug.Log("OnTouchEvent");
		// We should mimic the backs.
		if (this.transform.childCount > 1)
		{
			// Find the top most one that isn't the background and attempt to close that modal or animation
			if (m_modal.CloseOnOutsideTouch == true && !m_modal.IsAnimationPlaying() && CloseOnOutsideTouch)
			{
				// Every child with a UIBase is hidden, not only the top one.
				for (int i = 0; i < this.transform.childCount; ++i)
				{
					UIBase modal = this.transform.GetChild(i).GetComponent<UIBase>();
					if (modal != null)
					{
						modal.Hide();
					}
				}
			}
		}
		else
		{
			// We're down to the background, so kill it
			Hide();
		}
	}
}
