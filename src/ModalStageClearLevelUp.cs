/*
 * Shows a level-up modal that types out a localized rank-up message and plays a particle effect
 * above the background panel. Initialize reads the new level and calls ShowUI, which builds the
 * message and starts a per-character text animation along with a one-second tap lock. Update keeps
 * the particle render queue just above the background panel's draw calls and starts the effect on
 * its first pass. DialogTapped works in two steps: a tap during typing completes the text, and a
 * later tap closes the window once the lock has cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalStageClearLevelUp : UIWindow {

	//=============================================================
	const float WAIT_TAP_SEC = 1.0f;
	
	//=============================================================
	private int currentLevel = 0;

	/// <summary>
	/// Typing speed; a 50-character message runs for 50 × 0.01 = 0.5 seconds.
	/// </summary>
	private float secondsPerCharacter = 0.01f;

	//components path
	private UILabel comLvNum = null;
	private UILabel comMessage = null;
	private ParticleSystem levelupAnimation = null;
	private UIPanel lvNumPanel = null;
	private UIPanel bgPanel = null;

	//flags
	private bool isDuringTextAnimation = false;
	private bool isTextAnimationOver = false;
	private string message = null;
	private bool didChangedRenderQ = false; // flag to apply renderQ not only once

	private bool animationPlayed = false;

	/// <summary>
	/// Starts at -1 so the first Update always applies the render queue and plays the effect.
	/// </summary>
	private int lastq	= -1;

	/// <summary>
	/// Blocks closing until co_waitForTheTap clears it one second after typing begins.
	/// </summary>
	private bool m_lock = true;

	//=============================================================

	private void Awake()
	{
		bgPanel = transform.FindChild("Wrap/BGPanel").GetComponent<UIPanel>();

		comLvNum = transform.FindChild("Wrap/LevelNumPanel/LevelNum").GetComponent<UILabel>();
		comMessage = transform.FindChild("Wrap/BGPanel/Message").GetComponent<UILabel>();

		levelupAnimation = transform.FindChild("Wrap/QuestClearLevelUp").GetComponent<ParticleSystem>();


		lvNumPanel = comLvNum.parent.GetComponent<UIPanel>();

		// Depths 1 and 2 draw the level number panel above the background panel.
		SetPanelDepthByParent(bgPanel, 1);
		SetPanelDepthByParent(lvNumPanel, 2);
	}

    #region implemented abstract members of UIWindow

    public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
        m_lock = true;

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER);
        //get data
        currentLevel = (int)data["currentLevel"];
		ShowUI ();
	}

	public override void OnBack()
	{
	}

    #endregion

	// make a modal to show progress
	protected void ShowUI(){
		//showing current level
		comLvNum.text = currentLevel.ToString ();

		//message
		message = UIManager.LocalizeKey("STAGE_CLEAR_RANK_UP_MESSAGE1");
        message += System.Environment.NewLine;

        int staTotalMax = CalcUser.CalcStaminaMax(currentLevel);
        // This is the stamina gain for reaching this level; the second line is added only when the
        // gain is nonzero, and it shows the new total, not the gain.
        int staminaMax = staTotalMax - CalcUser.CalcStaminaMax(currentLevel - 1);
        if (staminaMax != 0)
        {
            string message2 = UIManager.LocalizeKey("STAGE_CLEAR_RANK_UP_MESSAGE2");
            message2 = string.Format(message2, staTotalMax);
            message += message2;
        }

        isDuringTextAnimation = true;
		ShowTextAnimation (comMessage, message);
	}

	private void ShowTextAnimation(UILabel label, string msg, Action cb = null)
	{
		// Tweens a character count from 0 to Length-1 and shows that prefix, so the last character
		// only appears when oncomplete sets the full text.
		iTween.ValueTo(gameObject,iTween.Hash(
			"name","TextAnimation",
			"from",0,
			"to",msg.Length - 1,
			"time",msg.Length * secondsPerCharacter,
			"onupdate",(Action<float>)((float value) => {
				label.text = msg.Substring(0, (int)value);
            }),
			"onupdatetarget",gameObject,
			"oncomplete",(Action<float>)((float value) => {
				isDuringTextAnimation = false;
				isTextAnimationOver = true;
				label.text = msg;
				if (cb != null) {
					cb();
				}
			}),
			"oncompletetarget",gameObject
		));
		// The tap lock starts with the typing, so a long message can still be running after the
		// lock has cleared.
		StartCoroutine(co_waitForTheTap());
	}

	IEnumerator co_waitForTheTap() {
		yield return new WaitForSeconds(WAIT_TAP_SEC);
		m_lock = false;
	}

	private void Update(){
		// The target queue depends on the panel's live draw-call count, so any change to it clears
		// the flag and the queue is applied again.
		if (lastq != (bgPanel.startingRenderQueue + bgPanel.drawCalls.Count + 1)) {
			didChangedRenderQ	= false;
		}
		if (didChangedRenderQ) {return;} //here for making it once
		didChangedRenderQ = true;
		
		int q	= bgPanel.startingRenderQueue + bgPanel.drawCalls.Count + 1;
		lastq	= q;
		//change renderQ for popping out on check level for emission animation
        levelupAnimation.GetComponent<ParticleRenderQueue>().UpdateRenderQueue (q);

		//play on instantiate animator with ready? animation
		if (!animationPlayed) {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP);
            levelupAnimation.Play ();
		}
		animationPlayed = true;
	}

	public void DialogTapped(){
		// The first tap during typing stops the tween by name and jumps straight to the full
		// message.
		if (isDuringTextAnimation) {
			iTween.StopByName (gameObject,"TextAnimation");
			isDuringTextAnimation = false;
			isTextAnimationOver = true;
			comMessage.text = message;
			return;
		}

		if (isTextAnimationOver&&!m_lock) {
			Hide ();
		}
	}

	public override void Hide()
	{
		// Turns the particle object off before the base hide so the effect does not linger.
		levelupAnimation.gameObject.SetActive (false);
		base.Hide ();
	}
}
