/*
 * Displays one row of the campaign detail modal. On Initialize and on later data updates alike, it
 * copies the Title and Bonus strings from the widget's data dictionary into two labels. A label is
 * left unchanged when its key is absent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// モーダル画面「キャンペーン詳細」で表示する各リスト項目を制御する。
/// </summary>
public class ListpartQuestCampaignDetail : UICommonWidget
{
  #region SerializeField


  #endregion	// SerializeField

  #region private members

  [SerializeField]
  private UILabel m_title;
  [SerializeField]
  private UILabel m_bonus;

  #endregion	// private members

  #region mono methods

  #endregion	// mono methods

  #region public methods

  /// <summary>
  /// 初期化処理
  /// </summary>
  /// <param name="data"></param>
  /// <param name="cb"></param>
  public override void Initialize( Dictionary<string, object> data , System.Action<Dictionary<string, object>> cb )
  {
    base.Initialize( data, cb );

    // m_data is read only after the base call, and SetupUI is skipped when it is null.
    if ( m_data != null ) {
      // UI更新
      SetupUI();
    }
  }

  /// <summary>
  /// 更新データセット処理
  /// </summary>
  /// <param name="data"></param>
  /// <param name="cb"></param>
  protected override void OnUpdateData( Dictionary<string, object> data , Action<Dictionary<string, object>> cb )
  {
    base.OnUpdateData( data, cb );

    // Updates go through the same SetupUI, so a row can be refilled without being re-created.
    if ( m_data != null ) {
      // UI更新
      SetupUI();
    }
  }
  #endregion	// public methods

  #region private methods

  private void SetupUI()
  {
    if ( m_data != null && m_data.ContainsKey( "Title" ) ) {
      // The cast needs a string value; without the key, the previous text stays instead of being
      // cleared.
      m_title.text = (string)m_data[ "Title" ];
    }

    if ( m_data != null && m_data.ContainsKey( "Bonus" ) ) {
      m_bonus.text = (string)m_data[ "Bonus" ];
    }
  }
  #endregion	// private methods
}
