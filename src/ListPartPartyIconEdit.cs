/*
 * A selectable icon cell in the party icon edit list. Initialize shifts its widget depths under
 * the parent widget and reads an icon id and a selected flag. It discards cells with a negative id
 * and draws the icon through MonsterManager using the caller popup's frame atlas. SetOnOff keeps
 * the button sprite, the check mark and m_isSelected in step, and OnDetailTap reports a newly
 * selected icon back to the popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// 編集用部品セレクト
public class ListPartPartyIconEdit : UICommonWidget
{
  private const string ON_SpriteName = "Button_Square_Alt";
  private const string OFF_SpriteName = "Button_Square_Normal";

  [SerializeField] private GameObject m_checkObj; // ON状態の時だけ表示
  [SerializeField] private UISprite m_onoffSpr;
  [SerializeField] private UITexture m_iconTex;
  [SerializeField] private UISprite m_iconSpr;
  [SerializeField] private UILabel m_iconLabel;

  private int m_iconId;

  private PopupPartyIconEdit m_caller;

  private bool m_isSelected;

  private int m_listIndex = -1;
  public int ListIndex
  {
    get
    {
      return m_listIndex;
    }
    set
    {
      m_listIndex = value;
    }
  }

  public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
  {
    // Order matters here: depths are offset before anything is drawn, and m_caller must be read
    // before SetIconTex, which calls into it for the atlas.
    base.Initialize(data, cb);

    // 自分以下のUIWidgetのdepthを加算しておく
    OffsetDepth();

    m_iconId = UIUtil.GetData<int>(data, "IconId", -1);
    m_isSelected = UIUtil.GetData<bool>(data, "Selected", false);
    
    // テンプレートモンスターもBJも除外
    if (m_iconId < 0)
    {
      // The cell is destroyed before m_caller is read, so a missing IconId (default -1) or any
      // negative id leaves no live cell.
      GameObject.Destroy(gameObject);
      return;
    }

    m_caller = UIUtil.GetData<PopupPartyIconEdit>(data, "PopupPartyIconEdit", null);

    SetIconTex();
    SetOnOff(m_isSelected);
  }

  private void OffsetDepth()
  {
    if (transform.parent != null)
    {
      // GetComponentsInChildren includes this object's own widgets and inactive ones, so every
      // widget shifts. For example, a parent depth of 10 turns child depths 1 and 2 into 11 and
      // 12.
      UIWidget[] uiWidgets = gameObject.GetComponentsInChildren<UIWidget>(true);
      UIWidget parentUIWidget = transform.parent.GetComponent<UIWidget>();
      if (parentUIWidget != null && uiWidgets != null && uiWidgets.Length > 0)
      {
        foreach (UIWidget w in uiWidgets)
        {
          w.depth += parentUIWidget.depth;
        }
      }
    }
  }

  public void SetIconTex()
  {
    MonsterManager.SetPartyGroupIcon(m_iconId,
                                     m_iconTex,
                                     m_iconSpr,
                                     m_iconLabel,
                                     m_caller.GetMonsterIconFrameAtlas());
  }

  public void SetOnOff(bool isOn)
  {
    m_onoffSpr.spriteName = isOn ? ON_SpriteName : OFF_SpriteName;
    m_checkObj.SetActive(isOn);

    m_isSelected = isOn;
  }

  // UI処理
  public void OnDetailTap()
  {
    // 選択されている時タップしても変化なし
    if (m_isSelected)
    {
      return;
    }

    // オンオフの反転
    SetOnOff(!m_isSelected);

    // After the toggle m_isSelected is true, so OnPartTouch is passed true. If the popup is not
    // READY, the cell still shows as selected but the popup is not told.
    if (m_caller.CurrentState == UIBase.UIState.READY)
    {
      m_caller.OnPartTouch(m_iconId, m_isSelected);
    }
    else
    {
      Debug.LogError(string.Format("irregular {0}", m_caller.CurrentState));
    }
  }
}
