using UnityEngine;

/// <summary>
/// Enhance disc with a mana fill and a looping sound whose pitch the caller raises or lowers.
/// </summary>
public class EnhanceDisc:MonoBehaviour
{
    [SerializeField]
    private Animator anim;

    [SerializeField]
    private UISprite manaSprite;

    private int     soundChannel = -1;
    [SerializeField]
    public GameObject disc;
    private bool    soundLoopPlaying = false;
    /// <summary>
    /// Pitch is kept here between calls; StopSe does not reset it, so the next loop starts from the
    /// last value until SetPitch is called.
    /// </summary>
    private float currentPitch = 1;
    private const float PITCH_RAISE_AMOUNT = 0.0005f;
    private const float PITCH_DROP_AMOUNT = 0.0025f;

    void Update ()
    {
        // If we start playing a sound loop we don't want the sound to continue if we lose active state

        if (soundLoopPlaying == true &&
            anim.GetBool("IsActive") == false)
        {
            // Stops the loop once the animator's IsActive turns false, even if Show(false) was
            // never called.
            GameSoundManager.Instance.stopLoopSe();
            soundLoopPlaying = false;
        }
    }

    public void Show(bool showState)
    {
        if (anim != null)
        {
            anim.SetBool("IsActive", showState);
        }

        if (showState == true)
        {
            if (soundLoopPlaying == false)
            {
                // Starts the loop only once; a returned -1 means no channel, so the flag stays
                // false and pitch calls do nothing.
                soundChannel = GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MANA_INFUSE, true, false, 3);
                if(soundChannel != -1){
                    soundLoopPlaying = true;
                }
            }
        }
        else
        {
            // hide
            // Make sure the sound stops when the enhance window is hidden (ie. works when inactive)
            SetMana(0);
            // The fill is cleared and the sound stopped on every hide, even if no loop was
            // playing.
            StopSe();
        }

    }

    public void SetMana(float fillAmount)
    {
        manaSprite.fillAmount = fillAmount;
    }

    public float GetMana()
    {
        return manaSprite.fillAmount;
    }

    public void SetPitch(float pitch)
    {
        currentPitch = pitch;

        if(soundLoopPlaying == true)
        {
            // While disc is rotating we may wish to only slightly adjust the pitch of the sound
            GameSoundManager.Instance.SetChannelPitch(soundChannel, currentPitch);
        }
    }

    public void SlowlyRaisePitch()
    {
        if (soundLoopPlaying == true)
        {
            currentPitch += PITCH_RAISE_AMOUNT;

            // While disc is rotating we may wish to only slightly adjust the pitch of the sound
            GameSoundManager.Instance.SetChannelPitch(soundChannel, currentPitch);
        }
    }

    public void QuicklyDropPitch()
    {
        if (soundLoopPlaying == true)
        {
            currentPitch -= PITCH_DROP_AMOUNT;
            // Clamped at 0 so repeated drops never go negative; raising has no upper bound.
            currentPitch = currentPitch < 0? 0: currentPitch;

            // While disc is rotating we may wish to adjust the pitch of the sound
            GameSoundManager.Instance.SetChannelPitch(soundChannel, currentPitch);
        }
    }

    public void StopSe()
    {
        GameSoundManager.Instance.stopLoopSe();
        soundLoopPlaying = false;
        soundChannel = -1;
    }
}
