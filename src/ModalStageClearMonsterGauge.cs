/*
 * Shows how much a monster gauge filled after a stage and animates it from its previous value to
 * its new one. Initialize builds the monster icon, sets the labels and both progress bars to the
 * starting fill, and picks which buttons appear. GaugeAnimStart moves the number and the second
 * bar toward the result. Either SkipAnim, or Update once the window's animation stops, calls
 * AnimToEnd, which sets the final values and sets AnimEnd so later start or skip calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalStageClearMonsterGauge : UIWindow
{
    [HeaderAttribute("MonsterGauge")]
    [SerializeField]    private UILabel m_plusNumLabel;
    [SerializeField]    private UILabel m_maxNumLabel;
    [SerializeField]    private UILabel m_currentNumLabel;
    [SerializeField]    private UILabel m_remainCntMsgLabel;
    [SerializeField]    private Transform m_dropIconPos;
    [SerializeField]	private UIProgressBar m_progressBarBefore;
    [SerializeField]	private UIProgressBar m_progressBarAfter;
    [SerializeField]    private GameObject m_buttonsObj;
    [SerializeField]    private GameObject m_buttonClose;
    [SerializeField]    private GameObject m_buttonRetry;
    [SerializeField]    private GameObject m_skipButton;

    /// <summary>
    /// Set only by AnimToEnd; it makes GaugeAnimStart, SkipAnim and Update's finishing step run no
    /// more than once.
    /// </summary>
    private bool AnimEnd;
    private DropItemObject m_dropItemObj;
    private bool m_showButtons;
    private GaugePrize m_gaugePrize;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {


        base.Initialize(data, cb);
        // Defaults to false, which hides both buttons and lets an outside touch close the window.
        m_showButtons = UIUtil.GetData<bool>(data, "showButtons", false);
        m_gaugePrize = UIUtil.GetData<GaugePrize>(data, "gaugePrize");
        var isRetryQuest = UIUtil.GetData<bool>(data, "questRetryFlg");

        if(m_gaugePrize==null){
            //Debug
            m_gaugePrize = new GaugePrize();
            m_gaugePrize.monsterId = 3;
            m_gaugePrize.max = 5;
            m_gaugePrize.before = 2;
            m_gaugePrize.after = 3;
        }

        var monsterItemParam = new Dictionary<string, object>();
        monsterItemParam.Add("DropItem", new DropItem(AssetData.CATEGORY.MONSTER, m_gaugePrize.monsterId, string.Empty, DropItem.ITEM_STATE.NONE, 0));
        var obj = UIManager.LoadCommonWidget("DropItemObject", monsterItemParam, m_dropIconPos);
        m_dropItemObj = obj.GetComponent<DropItemObject>();
        // Icon taps are disabled until AnimToEnd turns them back on.
        m_dropItemObj.setTouchenabled(false);
        m_plusNumLabel.text = string.Format("+{0}", m_gaugePrize.Plus);
        m_maxNumLabel.text = m_gaugePrize.max.ToString();
        m_currentNumLabel.text = m_gaugePrize.before.ToString();

        if(m_gaugePrize.IsMaxOnResult){
            m_remainCntMsgLabel.text = UIManager.LocalizeKey ("MONSTER_GAUGE_MAX");
        }else{
            m_remainCntMsgLabel.text = string.Format(UIManager.LocalizeKey ("MONSTER_GAUGE_REMAIN"), m_gaugePrize.ToMaxOnResult);
        }
        // Both bars start at before/max; for example, before 2 and max 5 gives 0.4.
        m_progressBarBefore.value = (float)m_gaugePrize.before / m_gaugePrize.max;
        m_progressBarAfter.value = (float)m_gaugePrize.before / m_gaugePrize.max;
        if(m_progressBarBefore.value == 0f)
        {
            m_progressBarBefore.gameObject.SetActive(false);
        }
        // The second bar stays hidden until the gauge animation or the skip shows it.
        m_progressBarAfter.gameObject.SetActive(false);

        if (m_showButtons)
        {
            m_buttonClose.SetActive(true);
            if (isRetryQuest)
            {
                m_buttonRetry.SetActive(true);
            }else{
                m_buttonRetry.SetActive(false);
                // With no retry button, the close button moves to x = 0 and keeps its height.
                m_buttonClose.transform.localPosition = new Vector2(0,m_buttonClose.transform.localPosition.y);
            }
        }
        else
        {
            m_buttonClose.SetActive(false);
            m_buttonRetry.SetActive(false);
            CloseOnOutsideTouch = true;
        }
    }

    public 	void GaugeAnimStart(float gaugeTime)
    {
        if(AnimEnd){
            return;
        }
        // Starts at the before value so the count visibly runs up to After over gaugeTime seconds.
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT, false, true);
        m_currentNumLabel.InterpolateNumbers(m_gaugePrize.before, m_gaugePrize.After, gaugeTime);
        if (!m_progressBarAfter.gameObject.activeSelf)
        {
            m_progressBarAfter.gameObject.SetActive(true);
        }
        // The completion callback is empty, so finishing is left to AnimToEnd.
        m_progressBarAfter.InterpolateValue((float)m_gaugePrize.before / m_gaugePrize.max, (float)m_gaugePrize.After / m_gaugePrize.max, gaugeTime, () =>
        {
        }
        );
    }
    public void SkipAnim()
    {
        if (AnimEnd)
        {
            return;
        }
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, true);
        // Moves the first playing state of the legacy Animation component to its end and stops
        // looking at the other states.
        if (animation)
        {
            foreach (AnimationState animState in animation)
            {
                if (animation.IsPlaying(animState.name))
                {
                    animState.time = animState.length;
                    break;
                }
            }
        }
        AnimToEnd();
    }
    //スキップボタンを次画面でも押された時対策
    private void AnimToEnd(){
        // Cancels any running count and bar tween first so they cannot overwrite the final values
        // set below.
        m_currentNumLabel.InterpolateNumbersCancel();
        m_progressBarAfter.InterpolateValueCancel();
        m_currentNumLabel.text = m_gaugePrize.After.ToString();
        if (!m_progressBarAfter.gameObject.activeSelf)
            {
                m_progressBarAfter.gameObject.SetActive(true);
            }
        m_progressBarAfter.value = (float)m_gaugePrize.After / m_gaugePrize.max;
        m_dropItemObj.setTouchenabled(true);
        m_skipButton.SetActive(false);
        AnimEnd = true;
    }
    private void Update()
    {
        if(!AnimEnd)
        {
            // Finishes automatically once the window's animation stops, even without a skip.
            if (!IsAnimationPlaying())
            {
                AnimToEnd();
            }
        }
    }
    public void OnClick_Close()
    {
        Hide();

    }
    public void OnClick_Retry()
    {
        // Does the same as OnClick_Close and only hides the window.
        Hide();

    }
}
