/*
 * A toggle row widget. Initialize reads callbacks, on and off captions, the starting state and the
 * check mark setting from the data dictionary, then draws that state. OnPushButton flips m_isOn
 * through TurnOn or TurnOff and then fires the matching callback. Calling TurnOn or TurnOff
 * directly changes the visuals without firing any callback. UpdateButtonStatus is the one place
 * that maps m_isOn to the check mark, background sprite and caption.
 */
using System;
using System.Collections.Generic;
using UnityEngine;




public class ListPartCheckButton : UICommonWidget
{
    //=========================================================================
    // 
    //  Constant
    // 
    //=========================================================================

    private const string ON_SpriteName = "Button_Square_Alt";
    private const string OFF_SpriteName = "Button_Square_Normal";

    //=========================================================================
    // 
    //  Interface
    // 
    //=========================================================================
    #region SerializeField

    [SerializeField]
    private UILabel m_nameText;

    [SerializeField]
    private UILabel m_buttonText;

    [SerializeField]
    private GameObject m_buttonCheck;

    [SerializeField]
    private UISprite m_buttonBg;
    #endregion

    //=========================================================================
    // 
    //  Member Variable
    // 
    //=========================================================================


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ListPartCheckButton()
        : base()
    {
    }

    //=========================================================================
    // 
    //  Operation
    // 
    //=========================================================================

    private Action m_cbTurnOn;
    /// <summary>
    /// Either callback may be null when the data lacks CbTurnOn or CbTurnOff, so OnPushButton
    /// checks before invoking.
    /// </summary>
    private Action m_cbTurnOff;
    private string m_buttonTextOn = string.Empty;
    private string m_buttonTextOff = string.Empty;
    private bool m_isOn;
    /// <summary>
    /// Initialize defaults this to true, so the check mark shows in the on state unless
    /// UseCheckMark is false.
    /// </summary>
    private bool m_useCheckMark;

    /// <summary>
    /// UI作成処理
    /// </summary>
    public override void Initialize(
        Dictionary<string, object> data,
        Action<Dictionary<string, object>> cb
    )
    {
        base.Initialize(data, cb);
        m_cbTurnOn = GetData<Action>(data, "CbTurnOn", null);
        m_cbTurnOff = GetData<Action>(data, "CbTurnOff", null);
        m_buttonTextOn = GetData<string>(data, "ButtonTextOn", null);
        m_buttonTextOff = GetData<string>(data, "ButtonTextOff", null);

        // A missing DefaultOn key starts the button off.
        m_isOn = GetData<bool>(data, "DefaultOn", false);

        m_useCheckMark = GetData<bool>(data, "UseCheckMark", true);

        SetText(m_nameText, GetData<string>(data, "Name", null));

        // Draws the initial state directly, because TurnOn and TurnOff return early when m_isOn
        // already matches and would not redraw.
        UpdateButtonStatus();
    }

    /// <summary>
    /// Push button event.
    /// </summary>
    public void OnPushButton()
    {
        if (m_isOn)
        {
            // The state changes before the callback runs, so a callback that reads the widget sees
            // the new state.
            TurnOff();
            if (null != m_cbTurnOff)
            {
                m_cbTurnOff();
            }
        }
        else
        {
            TurnOn();
            if (null != m_cbTurnOn)
            {
                m_cbTurnOn();
            }
        }
    }

    // スイッチON
    public void TurnOn()
    {
        if (m_isOn)
        {
            return;
        }

        m_isOn = true;

        UpdateButtonStatus();
    }

    // スイッチOFF
    public void TurnOff()
    {
        if (!m_isOn)
        {
            return;
        }

        m_isOn = false;

        UpdateButtonStatus();
    }

    /// <summary>
    /// ボタンの表示ステータスを更新する
    /// </summary>
    public void UpdateButtonStatus()
    {
        if (m_isOn)
        {
            // The check mark appears only when the button is on and UseCheckMark allows it; the
            // off branch always hides it.
            SetActive(m_buttonCheck, m_useCheckMark);
            SetSprite(m_buttonBg, ON_SpriteName);
            SetText(m_buttonText, m_buttonTextOn);
        }
        else
        {
            SetActive(m_buttonCheck, false);
            SetSprite(m_buttonBg, OFF_SpriteName);
            SetText(m_buttonText, m_buttonTextOff);
        }
    }
}
