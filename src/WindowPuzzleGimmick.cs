/*
 * A help window that shows a tutorial image with a localized title and body, and plays a sound
 * effect on Initialize. setInfo fills in the content and also decides how Hide behaves. In
 * gimmick-help mode, Hide first runs a closing animation in a coroutine, then clears the mode and
 * calls Hide again so the base hide runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowPuzzleGimmick : UIWindow
{
	[SerializeField]
	private UITexture imageTexture;
	[SerializeField]
	private UILabel titleText;
	[SerializeField]
	private UILabel bodyText;

	private bool m_isGimmickHelp;

	public override void Initialize(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> cb = null)
	{
		base.Initialize(data, cb);

		GameSoundManager.Instance.playSE(
				GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE
				, false
				, false
				, 3
				);
	}

	public void setInfo(string _file, string _key, bool _isGimmickHelp = false)
	{
		if(null != _file)
		{
			imageTexture.mainTexture = AssetManager.Tutorial.GetTexture(_file);
		}

		if(null != _key)
		{
			titleText.text = UIManager.LocalizeTitleKey(_key);
			bodyText.text = UIManager.LocalizeKey(_key);
		}

		m_isGimmickHelp = _isGimmickHelp;
	}

	public override void Hide ()
	{
		if(m_isGimmickHelp)
		{
			StartCoroutine(HideAnim());
		}
		else
		{
			base.Hide ();
		}
	}

	IEnumerator HideAnim()
	{
		Animation anim = this.GetComponent<Animation>();
		// If any animation is already playing, this request is dropped, so the window stays open.
		if(anim.isPlaying)
		{
			yield break;
		}

		anim.Play("GimmickHelpClose");

		yield return new WaitForEndOfFrame();

		while(anim.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}

		// The flag is cleared first; otherwise this Hide call would start the animation coroutine
		// again.
		m_isGimmickHelp = false;
		Hide ();
	}
}
