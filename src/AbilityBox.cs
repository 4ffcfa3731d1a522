/*
 * Shows one ability slot in one of three animator states: hidden, inactive or active, with a
 * separate "Activate" trigger for the unlock moment. Callers pass a record directly, or pass an
 * ability id that is looked up in master data, and `SetActiveText` then fills the name, the
 * description and the icon from the stored `abilityData`. Enabling the object always resets it to
 * hidden and drops the record, so a show call must come after enabling. Tapping opens a hint modal
 * for the stored ability, positioned at the box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilityBox : MonoBehaviour
{
    /// <summary>
    /// The record currently displayed. It is null after `SetHidden`, and `SetActiveText`,
    /// `Activate` and `OnTapAbility` all read it.
    /// </summary>
    private AbilityTable.AbilityData abilityData;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private ParticleSystem shineEffect;
    [SerializeField]
    private ParticleSystem starEffect;
    [SerializeField]
    private GameObject glow;
    [SerializeField]
    private UILabel labelName;
    [SerializeField]
    private UITexture textureIcon;
    [SerializeField]
    private UILabel m_skillDescLabel;
    [SerializeField]
    private UILabel labelMessage;
    [SerializeField]
    private GameObject messageBoard;

    [SerializeField]
    private GameObject secretAbilityInfoObject;
    [SerializeField]
    private UILabel secretAbilityInfoLabel;

    [SerializeField]
    private UILabel m_HasNoAbilityLabel;
    [SerializeField]
    private GameObject m_LabelHolder;

    [SerializeField]
    private List<UIWidget> m_BlinkLabelList;

    /// <summary>
    /// Every re-enable clears the slot, so `SetActive` or `SetInactive` has to be called after
    /// `SetActive(true)` on the GameObject.
    /// </summary>
    private void OnEnable(){
        SetHidden();
    }

    public void SetHidden()
    {
        anim.SetBool("IsHidden", true);
        abilityData = null;
    }

    /// <summary>
    /// Sets IsActive and clears IsHidden. The default `_changePos` of true puts the name at y 0.
    /// The icon toggle waits until the end of the frame.
    /// </summary>
    public void SetActive(AbilityTable.AbilityData data, bool _changePos = true)
    {
        anim.SetBool("IsActive", true);
        anim.SetBool("IsHidden", false);

        abilityData = data;
        SetActiveText();
        SetNamePosition(_changePos);

        StartCoroutine(SetActiveIconDelay(true));
    }

    /// <summary>
    /// Only the local y changes: 0 when the flag is true, 33 when it is false. x and z keep their
    /// values.
    /// </summary>
    private void SetNamePosition( bool _isUnlock )
    {
        Vector3 pos = labelName.transform.localPosition;
        pos.y = _isUnlock ? 0 : 33;
        labelName.transform.localPosition = pos;
    }
    
    /// <summary>
    /// An unknown id hides the slot. With `_showMessage` the slot is shown inactive, so the name
    /// sits at y 33, and the message board blinks. Otherwise the slot is active and the board is
    /// hidden.
    /// </summary>
    public void SetActive(int _abilityID, bool _showMessage = false)
    {
        AbilityTable.AbilityData data = MasterDataAssets.GetAbilityRecord(_abilityID);
        if (data == null)
        {
            SetHidden();
        }
        else
        {
            if(_showMessage)
            {
                SetInactive(data);
            }
            else
            {
                SetActive(data);
            }
            ShowMessage(_showMessage);
        }
    }

    /// <summary>
    /// With null data the previous record and text stay in place, and only the animator flags and
    /// the name position change. The default `_changePos` of false gives y 33.
    /// </summary>
    public void SetInactive(AbilityTable.AbilityData data = null, bool _changePos = false)
    {
        anim.SetBool("IsActive", false);
        anim.SetBool("IsHidden", false);

        if(data != null)
        {
            abilityData = data;
            SetActiveText();

            StartCoroutine(SetActiveIconDelay(true));
        }
        SetNamePosition(_changePos);
    }

    /// <summary>
    /// Leaves IsActive false and fires the trigger. The text is refreshed from the stored record,
    /// so a record must already be set, or an error is logged.
    /// </summary>
    public void Activate()
    {
        anim.SetBool("IsActive", false);
        anim.SetBool("IsHidden", false);
        anim.SetTrigger("Activate");
        SetActiveText();
    }

    /// <summary>
    /// Besides the labels, this re-shows the label holder and hides the no-ability label, undoing
    /// `Show_NoAbility`.
    /// </summary>
    private void SetActiveText()
    {
        if (abilityData == null)
        {
            Debug.LogError("no ability data has been set");
            return;
        }

        labelName.text = abilityData.Name;
        if (m_skillDescLabel != null)
        {
            m_skillDescLabel.text = abilityData.Description;
        }

        UIUtil.SetActive(m_LabelHolder, true);
        if (m_HasNoAbilityLabel != null)
        {
            UIUtil.SetActive(m_HasNoAbilityLabel.gameObject, false);
        }
        MonsterManager.SetAbilityIconTexture(abilityData.AbilityId, textureIcon);
    }

    /// <summary>
    /// Touches neither the animator nor `abilityData`. A later `SetActiveText` restores the labels,
    /// but not the icon object or the message board.
    /// </summary>
    public void Show_NoAbility()
    {
        UIUtil.SetActive(textureIcon.gameObject, false);

        UIUtil.SetActive(messageBoard, false);

        UIUtil.SetActive(m_LabelHolder, false);
        if (m_HasNoAbilityLabel != null)
        {
            UIUtil.SetActive(m_HasNoAbilityLabel.gameObject, true);
        }
    }

    public void SetMessage(string text)
    {
        labelMessage.text = text;
        // Any non-empty string shows the board. A null text also shows it, since null is not equal
        // to `string.Empty`.
        bool _isVisible = text != string.Empty;

        messageBoard.SetActive(_isVisible);
    }

    public void ShowMessage(bool visible)
    {
        messageBoard.SetActive(visible);

        if (!visible)
        {
            return;
        }

        // Blinking needs at least two widgets. With zero or one, the board is shown without
        // blinking.
        if (m_BlinkLabelList != null && m_BlinkLabelList.Count > 1)
        {
            UIUtil.Blink(m_BlinkLabelList, 1.4f, 0.3f);
        }
    }

    /// <summary>
    /// Null text, empty text or a missing label each leave the previous text untouched.
    /// </summary>
    public void SetSecretAbilityPercentText(string text)
    {
        if (text == null)
        {
            return;
        }

        if (text.Length <= 0)
        {
            return;
        }

        if (secretAbilityInfoLabel == null)
        {
            return;
        }

        secretAbilityInfoLabel.text = text;
    }

    public void ShowSecretAbilityPercent(bool visible)
    {
        if (secretAbilityInfoObject == null)
        {
            return;
        }

        secretAbilityInfoObject.SetActive(visible);
    }

    /// <summary>
    /// `Shine` also plays the unlock sound. `Star` plays only its particles. Nothing in this class
    /// calls these three methods.
    /// </summary>
    void Shine()
    {
        shineEffect.Play();
        SoundEffect();
    }

    void Star()
    {
        starEffect.Play();
    }

    void StopAllEffects()
    {
        shineEffect.Stop();
        starEffect.Stop();
    }

    void SoundEffect()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_NEW_ABILITY_UNLOCK);
    }

    /// <summary>
    /// After the frame in which `SetActiveText` assigned the texture, the icon object is switched
    /// off and then back to `_isActive`, so it is re-enabled.
    /// </summary>
    private IEnumerator SetActiveIconDelay(bool _isActive)
    {
        yield return new WaitForEndOfFrame();
        textureIcon.gameObject.SetActive(false);
        textureIcon.gameObject.SetActive(_isActive);
    }
    
    /// <summary>
    /// The modal receives a fixed Triangle value of 2, the box's world y and x, and the ability id.
    /// This throws if no record is set, for example after `SetHidden`.
    /// </summary>
    public void OnTapAbility() {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Triangle", 2);
        data.Add("WindowPos", transform.position.y);
        data.Add("TrianglePos", transform.position.x);
        data.Add("AbilityId", abilityData.AbilityId);
        UIManager.ShowModal("WindowAbilityHint_2", data);
    }
}
