using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Modal:コミュニティ選択.
/// </summary>
public class ModalSelectCommunity : UIWindow
{
    /// <summary>
    /// スクロールビュー.
    /// </summary>
    [SerializeField]
    private ScrollViewSystem m_viewSystem = null;

    #region 初期化

    /// <summary>
    /// ウィンドウが開く直前に呼ばれます
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        
        // Init must run before ScrollView is read for the panel depth and before SetData.
        m_viewSystem.Init();

        // 深度を設定.
        if (m_viewSystem.ScrollView != null)
        {
            SetPanelDepthByParent(m_viewSystem.ScrollView.panel, 1);            
        }

        // コミュニティを取得.
        var lists = new List<Dictionary<string, object>>();
        List<CommunityData> datas = masterDataManager.Instance.socialData.GetCommunityList();
        foreach (CommunityData card in datas)
        {
            var dict = new Dictionary<string, object>();
            dict.Add("CommunityData", card);
            lists.Add(dict);
        }

        // コミュニティリストの情報を設定.
        m_viewSystem.SetData("ListPartCommunity", lists);
        // Called after SetData, which may turn the scroll view's drag collider back on; the list parts keep theirs.
        m_viewSystem.OffBoxCollider();
    }

    #endregion

    /// <summary>
    /// ウィンドウを閉じます.
    /// </summary>
    public override void Hide()
    {
        // キャンセル音.
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL, false, false, GameDefine._SE_PRIORITY_TYPE._SE_PRIORITY_LOW);
        
        // Closes any spinner overlay still shown, so it does not outlive this modal.
        UIManager.CloseOverlay("Spinner");
        base.Hide();
    }
}
