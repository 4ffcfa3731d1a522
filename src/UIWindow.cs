/*
 * Runs a window's open and close animations around the shared UI lifecycle. Initialize stamps the
 * open time, registers the clips and starts the open clip unless it is turned off. Hide tells
 * UIManager, plays the close clip and waits its length, then HideImmediately tells UIManager and
 * the parent window. IsWindowOpen lets subclasses ignore back input during the first half second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIWindow : UIBase
{

    #region EXTERNAL VARIABLES BINDED IN ANIMATOR

    /// <summary>
    /// Seconds after Initialize during which IsWindowOpen reports false.
    /// </summary>
    const float OPEN_BUFFER_TIME = 0.5f;

    // "Open" animation Clip
    public AnimationClip m_OpenAnimation = null;

    // "Close" animation Clip
    public AnimationClip m_CloseAnimation = null;

    #endregion

    #region VARIABLES DECLARATION

    /// <summary>
    /// 这个UI界面被打开的时刻-
    /// !!!这个UI被打开0.5秒内禁止返回操作!!!-
    /// 触发返回操作时需要用IsWindowOpen检查哦-
    /// </summary>
    float m_openTimeStamp = 0;
    

    #endregion

    #region PUBLIC INTERFACES ABSTRACTED (ACCESSORS)

    public bool CloseOnOutsideTouch = true;
    public bool IsUseOnBack = true;

    #endregion

    #region MODALS DATA HANDLING

    public sealed override void UpdateData(System.Collections.Generic.Dictionary<string, object> data = null,
                                    System.Action<System.Collections.Generic.Dictionary<string, object>> callback = null)
    {
        base.UpdateData(data, callback);
    }

    #endregion

    #region SYSTEM_CALL UIA_ANIMATION_CALLBACKS
    // Ussualy called from child classes
    public override void Initialize(
        System.Collections.Generic.Dictionary<string, object> data,
        System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Real time since startup, so the buffer is unaffected by Time.timeScale.
        m_openTimeStamp = Time.realtimeSinceStartup;

        if (m_OpenAnimation != null)
        {
            animation.AddClip(m_OpenAnimation, m_OpenAnimation.name);
        }

        if (m_CloseAnimation != null)
        {
            animation.AddClip(m_CloseAnimation, m_CloseAnimation.name);
        }

        if (m_animation != null && m_OpenAnimation != null)
        {
            // Any entry under the TurnOffAnimation key skips the open clip; its value is never
            // read.
            if (data == null || (data != null && !data.ContainsKey("TurnOffAnimation")))
            {
                m_animation.enabled = true;
                m_animation.Play(m_OpenAnimation.name);
                // Starting just past zero and sampling applies the clip's first pose in this
                // frame, before the window is drawn.
                m_animation[m_OpenAnimation.name].time = 0.001f;
                // manually sample to sync position avoiding frame lag
                m_animation.Sample();

                StartCoroutine(WaitForAnimationPlay());
            }
        }
    }

    
    /// <summary>
    /// Holds the sampled first pose with the Animation disabled for three end-of-frame waits,
    /// reporting busy through isAnimationPlaying. It then replays the clip from the start so it
    /// runs after NGUI has laid out the window.
    /// </summary>
    IEnumerator WaitForAnimationPlay()
    {
        if (m_animation.enabled)
        {
            isAnimationPlaying = true;
            m_animation.enabled = false;

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // Update(play animation) after NGUI updating
            yield return new WaitForEndOfFrame();

            isAnimationPlaying = false;
            m_animation.enabled = true;
            m_animation.Play(m_OpenAnimation.name);
            m_animation[m_OpenAnimation.name].time = 0.001f;
            // manually sample to sync position avoiding frame lag
            m_animation.Sample();
        }
    }

    bool isAnimationPlaying = false;
    public bool IsAnimationPlaying()
    {
        if (m_animation != null)
        {
            // Also true during the pause in WaitForAnimationPlay, when the Animation is disabled
            // and isPlaying is false.
            return m_animation.isPlaying || isAnimationPlaying;
        }

        return false;
    }

    public override void OnFinal()
    {
        if (m_animation != null)
        {
            StopCoroutine("WaitForAnimationPlay");
            if (m_animation.isPlaying)
            {
                m_animation.Stop();
            }
        }
        
        base.OnFinal();
    }

    // Child class (Dialog box or other specific type of widget) can
    // easily define what to happen when the back key pressed
    public override void OnBack()
    {
        // When IsUseOnBack is false the back key does nothing for this window.
        if (IsUseOnBack)
        {
            base.OnBack();
        }
    }

    #endregion
    #region HIDING_CLOSING PROCESS

    // Close with some max timeout with animation
    public override void Hide()
    {
        // Called before the animation check so the manager hears of the hide in both the animated
        // and immediate paths.
        UIManager.Internal.StartHideWindow(this);

        if (m_animation == null || m_CloseAnimation == null)
        {
            HideImmediately();
            return;
        }

        m_animation.Play(m_CloseAnimation.name);
        StartCoroutine(_Hide(m_CloseAnimation.length));
    }

    // Notifies the parent, waits for the close animation, then hides
    protected IEnumerator _Hide(float waitTime)
    {
        if (m_parentUI != null)
        {
            m_parentUI.OnChildHiding(this);
        }

        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the window open.
        yield return new WaitForSeconds(waitTime);
        HideImmediately();
    }

    // Force closing the window
    public override void HideImmediately()
    {
        UIManager.Internal.HideWindow(this, true);

        if (m_parentUI != null)
        {
            m_parentUI.OnChildHide(this);
        }
    }  

    #endregion

    protected bool IsWindowOpen()
    {
        // Example: opened at 10.0 s, a call at 10.3 returns false and one at 10.5 returns true.
        if (Time.realtimeSinceStartup - m_openTimeStamp >= OPEN_BUFFER_TIME)
        {
            return true;
        }

        return false;
    }


}
