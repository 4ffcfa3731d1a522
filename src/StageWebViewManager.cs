/*
 * Keeps per-stage web view settings, built from a JSON object whose keys are stage ids and whose
 * values are integer bit flags, and opens a modal web window for a stage. SetBasePath must receive
 * a non-empty path first, or CheckFirstPop, IsShowHintAtPublicity and ShowHint all return early.
 * ParseWebViewList replaces the whole table on each valid call. CheckFirstPop reads a saved
 * per-stage preference and ShowWebView writes it, so the forced popup stops once that key holds a
 * nonzero value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public sealed class StageWebViewManager : MonoBehaviour
{
    /// <summary>
    /// StageWebViewData
    /// </summary>
    public class StageWebViewData
    {
        enum SWVD_CTRL_BF
        {
            FIRST_FORCE_POP = 1 << 0,       // 初回強制表示
            SHOW_HINT_AT_PUBLICITY = 1 << 1 // 宣伝中にヒント表示
        }
    
        private int CtrlBf = 0;

        public StageWebViewData(int _ctrlBf)
        {
            this.CtrlBf = _ctrlBf;
        }
    
        private bool _CheckCtrlBf(SWVD_CTRL_BF _ctrlBf)
        {
            // Every bit of the mask must be set; for example CtrlBf 3 passes both checks, while 2
            // passes only SHOW_HINT_AT_PUBLICITY.
            return (this.CtrlBf & (int)_ctrlBf) == (int)_ctrlBf;
        }
    
        public bool IsFirstForcePop()
        {
            return this._CheckCtrlBf(SWVD_CTRL_BF.FIRST_FORCE_POP);
        }
    
        public bool IsShowHintPublicity()
        {
            return this._CheckCtrlBf(SWVD_CTRL_BF.SHOW_HINT_AT_PUBLICITY);
        }
    }

    
    /// <summary>
    /// シングルトン 
    /// </summary>
    private static StageWebViewManager instance;

    private string m_baseAccessPath;
    private bool m_isValid = false;
    private Dictionary<int,StageWebViewData> m_stgWebViewList = new Dictionary<int,StageWebViewData>();
    
    public static StageWebViewManager Instance
    {
        get 
        { 
            if (instance == null) 
            {
                CreateNewInstance();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    private static void CreateNewInstance()
    {
        GameObject sequenceManagerGO = new GameObject("SINGLETON::StageWebViewManager");
        instance = sequenceManagerGO.AddComponent<StageWebViewManager>();
    }
    
    private bool IsValid
    {
        get  { return m_isValid; }
    }
    
    /// <summary>
    /// 基本アクセスパス設定
    /// </summary>
    public void SetBasePath( string basePath)
    {
        m_baseAccessPath = basePath;
        // A null or empty path leaves the manager invalid.
        m_isValid = !string.IsNullOrEmpty(m_baseAccessPath);
    }

    /// <summary>
    /// ParseWebViewList
    /// </summary>
    public void ParseWebViewList(JSONObject jobj)
    {
        // On unusable input the previous table is kept rather than cleared.
        if ( null == jobj || jobj.IsNull ||  null == jobj.keys )
        {
            return;
        }
        
        // 既存データ破棄
        if ( null == m_stgWebViewList )
        {
            m_stgWebViewList = new Dictionary<int,StageWebViewData>();
        }
        else
        {
            m_stgWebViewList.Clear();
        }
        
        //
        // "1" : 256                                       
        // ↓
        // stgId  = 1 : int
        // wvData = new StageWebViewData( 256 : int);
        //
        foreach ( string curStgIdStr in jobj.keys )
        {
             // ctrlBf
            int ctrlBf = jobj.GetInt(curStgIdStr, 0);
            
            int stgId = 0; 
            try {
                stgId = int.Parse(curStgIdStr);
            } catch ( System.Exception e) {
                UnityEngine.Debug.LogError("ParseWebViewList stgId=" + curStgIdStr + " " + e.GetType().FullName + ":" + e.Message);
                // A key that is not an integer is logged and skipped, and the remaining keys are
                // still parsed.
                continue;
            } // try
            
            StageWebViewData wvData = new StageWebViewData(ctrlBf);
            
            // Dictionary.Add throws on a repeated id, for example when keys "1" and "01" both
            // parse to 1.
            m_stgWebViewList.Add( stgId, wvData);
        }
    }
    
    private void ShowWebView( int _stageId, bool isWriteFirstPopFlg = false)
    {
        // The stage id is appended as text; a base path "stage/" with id 12 ends in "stage/12".
        string url   = APIAgent.Instance.GetUrlBasePath() + m_baseAccessPath + _stageId;
        string title = string.Empty;

        WorldStageTable.WorldStageData WsData = MasterDataAssets.GetWorldStageMasterByDungeonID(_stageId);
        if ( null != WsData )
        {
            title = WsData.Name;
         
            //★3のみ対象のステージは、ステージ名に★3を付けない仕様（クライアント側で表示する際に付ける）とする
            title = title.Replace( "★" + WsData.Rare, string.Empty);
            
            title = UIUtil.Format( UIManager.LocalizeKey( "STAGE_WEBVIEW_TITLE_PUBLICITY"), title);
        }
        
        Dictionary<string, object> p = new Dictionary<string, object>();
        p.Add("url", url);
        p.Add("title", title);
        UIManager.ShowModal("ModalWebWindow", p, (x) => 
        {  
            // The shown-once preference is written only from the modal callback, and only for the
            // forced first popup.
            if ( isWriteFirstPopFlg )
            {
                string localDataKey = UIUtil.Format("IS_STAGE{0}_WEBVIEW_HINT_DISP",_stageId);
                TeldevoPrefs.SetInt( localDataKey, 1);
                TeldevoPrefs.Save();        
            }
        }, false);
    }

    /// <summary>
    /// 初回強制表示判定
    /// </summary>
    public bool CheckFirstPop( int _stageId, bool doPop = true)
    {
        if (  !this.IsValid 
        ||    !m_stgWebViewList.ContainsKey(_stageId)
        ) {
            return false;
        }

        bool isFirst = m_stgWebViewList[_stageId].IsFirstForcePop();  
       
        // 初回以外は処理終了
        string localDataKey = UIUtil.Format("IS_STAGE{0}_WEBVIEW_HINT_DISP",_stageId);
        // Once the stored value is nonzero, the result is false even when the stage has the
        // FIRST_FORCE_POP flag.
        if ( 0 != TeldevoPrefs.GetInt(localDataKey) )
        {
            return false;
        }
    
        // With doPop false the caller only learns whether the popup is due; nothing is shown and
        // the preference stays unset.
        if ( isFirst && doPop )
        {   
            this.ShowWebView(_stageId, true);
        }
        
        // Returns the flag even when no window was opened.
        return isFirst;
    }
    
    /// <summary>
    /// ヒント表示
    /// </summary>
    public bool IsShowHintAtPublicity( int _stageId)
    {
        if ( !this.IsValid || !m_stgWebViewList.ContainsKey(_stageId) )
        {
            return false;
        }
        
        return m_stgWebViewList[_stageId].IsShowHintPublicity();
    }
    
    /// <summary>
    /// ヒント表示
    /// </summary>
    public void ShowHint(int _stageId)
    {
        // Shows the window whenever the stage is listed, regardless of its flags, and leaves the
        // preference unchanged.
        if ( !this.IsValid || !m_stgWebViewList.ContainsKey(_stageId) )
        {
            return;
        }
        
        this.ShowWebView(_stageId, false);
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless the DEBUG_STAGE_WEBVIEW_MNG symbol
    /// is defined.
    /// </summary>
    [Conditional("DEBUG_STAGE_WEBVIEW_MNG")] 
    void _DebugLog(object message) 
    {
        UnityEngine.Debug.Log("<color=magenta>StageWebViewManager [" 
        + message
        + "]</color>");
    }
}
