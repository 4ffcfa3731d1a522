/*
 * Plays a stamp animation widget. Initialize reads an optional callback and depth, size and
 * texture overrides from the data dictionary, sets the default stamp texture, applies the
 * overrides and plays "CalendarStamp". When a callback was given, a coroutine waits until the
 * animation stops plus half a second, then calls it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CalendarStampEffect : UICommonWidget
{
	private Animation _anim;

	private Action m_parentCallBack;

	[SerializeField]
	private UITexture m_StampTex;

	private Texture overrideTexture;

	private int overrideDepth;

	private int overrideSize;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb = null)
	{
		base.Initialize(data, cb);
		this.m_parentCallBack = UIUtil.GetData<Action>(data, "callBack", null);
		this.overrideDepth = UIUtil.GetData<int>(data, "overrideDepth", 0);
		this.overrideSize = UIUtil.GetData<int>(data, "overrideSize", 0);
		this.overrideTexture = UIUtil.GetData<Texture>(data, "overrideTexture", null);
		AssetManager.PvP.SetTexture(this.m_StampTex, "Arena_Stamp", null);
		// Runs after the default texture is set, so an override texture replaces it.
		this.SetOverrideSetting();
		this._anim = base.GetComponent<Animation>();
		this._anim.enabled = true;
		this._anim.Play("CalendarStamp");
		if (this.m_parentCallBack != null)
		{
			base.StartCoroutine(this.checkAnimationEnd());
		}
	}

	private void SetOverrideSetting()
	{
		// A value of zero or less keeps the prefab's own depth or width.
		if (this.overrideDepth > 0)
		{
			this.m_StampTex.depth = this.overrideDepth;
		}
		if (this.overrideSize > 0)
		{
			this.m_StampTex.width = this.overrideSize;
		}
		if (this.overrideTexture != null)
		{
			this.m_StampTex.mainTexture = this.overrideTexture;
		}
	}

	private IEnumerator checkAnimationEnd()
	{
		// Checks once per frame until the animation is no longer playing.
		while (this._anim.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		this.m_parentCallBack();
		yield break;
	}

	public void PLAY_SE()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_OPEN, false, false, 3);
	}
}
