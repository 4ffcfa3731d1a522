/*
 * Pops up the advent boss capture view for a stage, showing the quest title and area name and
 * hosting a shared capture widget. The widget is loaded into m_rootWidgetAdventBossCapture on the
 * first Initialize and reused on later calls while it still exists; OnFinal destroys it unless
 * KeepCached is set. When the child widget hides, this popup closes too.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupAdventBossCapture : UIWindow
{
    [SerializeField]
    private GameObject m_rootWidgetAdventBossCapture;

    [SerializeField]
    private UIPanel[] m_relatedAdventBossPanel;

    [SerializeField]
    private UIScrollView m_sclViewAdventBoss;

    [SerializeField]
    private UILabel titleText;

    [SerializeField]
    private UILabel AreaName;

    private UIBase m_loadedWidget = null;

    //イベントへのポップアップで使用する
    private int m_stageid = 0;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize (data, cb);

        // widget表示
        m_stageid = (data.ContainsKey ("stageId") == true) ? (int)data ["stageId"] : 0;
        // A missing key or a stage id of 0 leaves the title and area labels empty.
        if (m_stageid > 0) {
            titleText.text = QuestManager.Instance.GetNormalQuestTitle (m_stageid);
            AreaName.text = QuestManager.Instance.GetAreaName (m_stageid).ToString ();
        } else {
            titleText.text = AreaName.text = string.Empty;
        }

        // _data is the caller's own dictionary, so NeedTitle is added to it; Dictionary.Add throws
        // if that key is already present.
        Dictionary<string, object> _data = data;
        _data.Add ("NeedTitle", true);
        if (m_loadedWidget == null) {
            m_loadedWidget = UIManager.LoadCommonWidget ("UIPrefabs/WidgetAdventBossCapture", _data, m_rootWidgetAdventBossCapture.transform, true);
            m_loadedWidget.SetParent (this);
        } else {
            // A reused widget gets the same data and callback through Initialize and
            // PostInitialize instead of being loaded again.
            var _advent = m_loadedWidget.transform.GetComponent<WindowAdventHint> ();
            _advent.Initialize(data,cb);
            _advent.PostInitialize ();
        }

        //ScrollView用のパネル深度調整
        if (m_loadedWidget) {
            for (int i = 0; i < m_relatedAdventBossPanel.Length; ++i) {
                // Panels get depths 1, 2 and so on above this window, in array order.
                SetPanelDepthByParent (m_relatedAdventBossPanel [i], i + 1);
            }
        }

        // post process
        StartCoroutine (CoPostProcessSubPop ());
    }

    private IEnumerator CoPostProcessSubPop()
    {
        // 表示待ち
        yield return new WaitForEndOfFrame ();

        // The scroll view is reset one frame later, once the content is shown.
        if (m_sclViewAdventBoss != null) {
            m_sclViewAdventBoss.ResetPosition ();
        }
    }

    public override void OnChildHide(UIBase child)
    {
        Hide ();
    }

    public override void OnFinal()
    {
        // With KeepCached true, the widget survives and the next Initialize reuses it.
        if (true != KeepCached) {
            RemoveLoadedWidget ();
        }

        base.OnFinal ();
    }

    //========================================================================
    /// <summary>debug output</summary>
    //========================================================================
    [System.Diagnostics.Conditional("DEBUG_ADVENT_BOSS_CAPTURE")]
    void _DebugLog(object message)
    {
        // Because of the Conditional attribute, calls to this method are removed unless
        // DEBUG_ADVENT_BOSS_CAPTURE is defined.
        Debug.Log ("<color=lightblue>[AdventBoss] " + message + "</color>");
    }

    private void RemoveLoadedWidget()
    {
        if (m_loadedWidget == null) {
            return;
        }

        Destroy (m_loadedWidget.gameObject);
        // Clearing the reference makes a later Initialize load a fresh widget.
        m_loadedWidget = null;
    }
}
