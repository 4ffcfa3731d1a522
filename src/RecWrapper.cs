/*
 * Singleton facade for recording and posting settings. Recording and mic use are on only when the
 * master data feature flags and the client flags saved through ClientDataMgr are both on. The
 * support check reaches LobiRecBridge only under those same flags. The recording and posting
 * methods have empty bodies, IsCapturing and HasMovie always return false, and PresentLobiPlay
 * opens a movie URL from master data. The private callback methods pass their messages on to the
 * public events.
 */
using UnityEngine;
using Kayac.Lobi.SDK;

public class RecWrapper : MonoBehaviour
{
    // DLL仕様に合わせて名前と引数を変更しないでください。
    public delegate void MicEnableErrorCallbackDelegate(string _message);
    public event MicEnableErrorCallbackDelegate MicEnableErrorCallbackEvent;
    public delegate void DismissingPostVideoViewCallbackDelegate(string _message);
    public event DismissingPostVideoViewCallbackDelegate DismissingPostVideoViewCallbackEvent;

    // DLL仕様に合わせて名前と引数を変更しないでください。
    public delegate void StopCapturingWithCallbackDelegate();
    public event StopCapturingWithCallbackDelegate StopCapturingWithCallbackEvent;

    private static RecWrapper m_instance;

    /// <summary>
    /// Defaults: the capture count is 2, the game sound volume is 0.1 and the face is hidden on
    /// preview.
    /// </summary>
    private int m_capturePerFrame = 2;
    private float m_gameSoundVolume = 0.1f;
    private bool m_hideFaceOnPreview = true;
    private static GameObject m_go = null;

    private bool m_isMicEnabled;
    private float m_micVolume = 1.0f;
    private bool m_micEnable;
    private bool m_isReservation;

    //! singleton
    public static RecWrapper Instance
    {
        // Unlike the other managers, there is no Awake assignment here; the object is marked
        // DontDestroyOnLoad, so it survives scene loads.
        get
        {
            if (m_instance == null)
            {
                m_go = new GameObject("SINGLETON::RecWrapper");
                DontDestroyOnLoad(m_go);
                m_instance = m_go.AddComponent<RecWrapper>();
            }

            return m_instance;
        }
    }

    // Loebi録画・投稿機能を使うかどうか
    // シリアライズして、永続化することはゲーム側の仕事
    public bool IsLobiRec
    {
        get
        {
            // Both master data flags must be true; otherwise this returns false even if the client
            // flag is set.
            if (masterDataManager.Instance.lobiUseFlg && masterDataManager.Instance.lobiRecUseFlg)
            {
                return ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.IS_LOBI_REC);
            }
            return false;
        }
    }
    public void SetUseLobiRec(bool isLobiRec)
    {
        // SaveAll writes the client data right away, so each toggle persists at once.
        ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.IS_LOBI_REC, isLobiRec);
        ClientDataMgr.SaveAll();
    }

    // Loebi録音機能を使うかどうか
    // シリアライズして、永続化することはゲーム側の仕事
    public bool IsLobiMic
    {
        get 
        {
            if (masterDataManager.Instance.lobiUseFlg && masterDataManager.Instance.lobiRecUseFlg)
            {
                return ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.IS_LOBI_MIC);
            }
            return false;
        }
    }
    public void SetUseLobiMic(bool isLobiMic)
    {
        ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.IS_LOBI_MIC, isLobiMic);
        ClientDataMgr.SaveAll();
    }

    // GLのキャプチャを重ね合わせる回数
    // シリアライズして、永続化することはゲーム側の仕事
    public int CapturePerFrame
    {
        get { return m_capturePerFrame; }
        set { m_capturePerFrame = value; }
    }

    // ゲームサウンドの音量
    // シリアライズして、永続化することはゲーム側の仕事
    public float GameSoundVolume
    {
        get { return m_gameSoundVolume; }
        // The value is clamped to 0..1, so 1.5 is stored as 1 and -0.2 as 0.
        set { m_gameSoundVolume = Mathf.Clamp(value, 0f, 1f); }
    }

    // プレビュー表示時に顔を隠すかどうか
    // シリアライズして、永続化することはゲーム側の仕事
    public bool HideFaceOnPreview
    {
        get { return m_hideFaceOnPreview; }
        set { m_hideFaceOnPreview = value; }
    }

    //! 録画機能がサポートされているかどうか。
    public bool IsSupported
    {
        get
        {
            if (masterDataManager.Instance.lobiUseFlg && masterDataManager.Instance.lobiRecUseFlg)
            {
                return LobiRecBridge.IsSupported();
            }
            return false;
        }
    }

    //! Captureをしているかどうか。
    public bool IsCapturing
    {
        get { return false; }
    }

    //! キャッシュを残しているかどうか。
    public bool HasMovie
    {
        get { return false; }
    }

    //! キャプチャ中にMicを有効にできたかどうか。
    public bool IsMicEnabled
    {
        get { return m_isMicEnabled; }
    }

    //! マイクからの入力可否
    public bool MicEnable
    {
        get { return m_micEnable; }
        set { m_micEnable = value;}
    }

	//! マイクの音量調整
	public float micVolume
	{
		set { m_micVolume = Mathf.Clamp(value, 0f, 1f); }
		get { return m_micVolume; }
	}

    public bool IsReservation
    {
        get { return m_isReservation; }
        set { m_isReservation = value; }
    }
		
    /// <summary>
    /// 0 means unsupported or recording off, 1 means recording without the mic, and 2 means
    /// recording with the mic. The mic flag alone still gives 0.
    /// </summary>
    public int RecStatus
    {
        get
        {
            int recStatus = 0;
            // Goes through Instance rather than this, which creates the singleton if none exists
            // yet.
            if (Instance.IsSupported && Instance.IsLobiRec)
            {
                recStatus = 1;
                if (Instance.IsLobiMic)
                {
                    recStatus = 2;
                }
            }
            return recStatus;
        }
    }

    void Start()
    {
    }

    public void StartRecoding()
    {
    }

    public void StopRecoding()
    {}

    public void PresentLobiPost(string _title, string _description, int _score, string _category,string _metadata)
    {
    }

    //	Opens the Lobi movie page.
    public void PresentLobiPlay()
    {
        // Does nothing when the master data URL is null or empty.
        if (!string.IsNullOrEmpty(masterDataManager.Instance.LobiMovieUrl))
        {
            Application.OpenURL(masterDataManager.Instance.LobiMovieUrl);
        }
    }
    //	Opens the Lobi movie page; the metadata is not used.
    public void PresentLobiPlay(string _metaJson)
    {
        PresentLobiPlay();
    }

    private void MicEnableErrorCallback(string _message)
    {
        // The event is null when nothing has subscribed, so it is checked before it is raised.
        if (MicEnableErrorCallbackEvent != null)
        {
            MicEnableErrorCallbackEvent(_message);
        }
    }

    private void DismissingPostVideoViewCallback(string _message)
    {
        if (DismissingPostVideoViewCallbackEvent != null)
        {
            DismissingPostVideoViewCallbackEvent(_message);
        }
    }

    private void StopCapturingWithCallback()
    {
        if (StopCapturingWithCallbackEvent != null)
        {
            StopCapturingWithCallbackEvent();
        }
        // Every subscriber is dropped after one call, so a handler fires at most once per
        // subscription.
        StopCapturingWithCallbackEvent = null;
    }

    private void IsMicEnabledCallback(string _message)
    {
        // _messageは "true" または "false" 
    }

}
