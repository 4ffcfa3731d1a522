/*
 * Shows a campaign notice popup: Initialize resolves a localized title and body, each with
 * built-in fallback text, and SetMessage copies them into the labels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ライフ消費キャンペーン告知
/// </summary>
public class PopupLifeSale : UIWindow
{
    #region シリアライズフィールド

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_MainLabel;

    #endregion

    #region プライベートフィールド

    private string m_TitleMessage = null;

    private string m_MainMessage = null;

    #endregion

    #region メソッド

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name='data'>Data.</param>
    /// <param name='cb'>Callback path.</param>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
		// Title and body use the same key "LIFE_SALE" through the title and body lookups. The
		// second argument is the fallback text.
		m_TitleMessage = UIManager.LocalizeTitleKey("LIFE_SALE", "ライフ消費0キャンペーン"); 
		m_MainMessage = UIManager.LocalizeKey("LIFE_SALE", "ランクが30以下の方は、消費ライフが0になります\nどんどんステージを進めて友達と差をつけよう"); 
        SetMessage();
    }

    void SetMessage()
    {
        // The title is written when its message is non-null. The body is written when its label is
        // non-null.
        if (m_TitleMessage != null)
        {
            m_TitleLabel.text = m_TitleMessage;
        }

        if (m_MainLabel != null)
        {
            m_MainLabel.text = m_MainMessage;
        }
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void Hide()
    {
        // Only delegates to the base Hide.
        base.Hide();
    }

    #endregion
}
