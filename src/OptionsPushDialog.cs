/*
 * Shows six push-notification on/off switches and sends them to the server when confirmed.
 * Initialize reads each setting from client data into m_optionValues, copies it into
 * m_backupValues and draws it. The toggle buttons only flip the local values and the display.
 * But_Decide writes the values as client flags, locks the dialog and calls the server. On success
 * the lock is cleared and the dialog hides. On failure the lock is cleared and the backup values
 * are written back as flags. The mana-well row is shown only when the master-data flag allows it.
 */
using UnityEngine;
using System.Diagnostics;

public class OptionsPushDialog : UIWindow
{
    #region constant
    /// <summary>
    /// Sizes both value arrays. It must match the six entries of m_optionKeys and the indices
    /// returned by GetIdxByDataId. The serialized label, check and sprite arrays are indexed the
    /// same way, so each needs six entries in that order.
    /// </summary>
    private const int VALUES_NUM = 6;
    #endregion

    #region field
    /// <summary>
    /// スプライト名(ON)
    /// </summary>
    private const string ON_SpriteName = "Button_Square_Alt";
    /// <summary>
    /// スプライト名(OFF)
    /// </summary>
    private const string OFF_SpriteName = "Button_Square_Normal";

	//@Check 010 EN対応
	/// <summary>
	/// マナウェルプッシュ
	/// </summary>
	[SerializeField]
	private GameObject m_manawellSettingObj = null;

	/// <summary>
	/// This label is shown or hidden together with the mana-well row.
	/// </summary>
	[SerializeField]
	private GameObject m_manawellSettingLabel = null;


    /// <summary>
    /// "ON"/"OFF"ラベル(OFFの時true)
    /// </summary>
    [SerializeField]
    private UILabel[] m_onoffLabels = null;
    /// <summary>
    /// チェックOKマーク
    /// </summary>
    [SerializeField]
    private GameObject[] m_onChecks = null;
    /// <summary>
    /// 背景スプライト(OFFの時true)
    /// </summary>
    [SerializeField]
    private UISprite[] m_backSprites = null;


    /// <summary>
    /// ON
    /// </summary>
    private string m_labelOn;
    /// <summary>
    /// OFF
    /// </summary>
    private string m_labelOff;
    /// <summary>
    /// ロック（多重押し防止
    /// </summary>
    private bool isLock = false;


    /// <summary>
    /// 処理対象の並び順（konst使用の為実体は一箇所で初期化）
    /// </summary>
    private static readonly ClientDataMgr.DATA_ID[] m_optionKeys = new ClientDataMgr.DATA_ID[]
    {
        ClientDataMgr.DATA_ID.PUSH_EVENT,
        ClientDataMgr.DATA_ID.PUSH_LIFE,
        ClientDataMgr.DATA_ID.PUSH_UPDATE,
        ClientDataMgr.DATA_ID.PUSH_MANA_WELL,
        ClientDataMgr.DATA_ID.PUSH_CHAMPIONSHIP,
	    ClientDataMgr.DATA_ID.PUSH_GLOBAL_ANNOUNCEMENT,
    };

    /// <summary>
    /// ボタン状態
    /// </summary>
    private int[]   m_optionValues  = new int[VALUES_NUM];
    /// <summary>
    /// バックアップ用ボタン状態
    /// </summary>
    private int[]   m_backupValues  = new int[VALUES_NUM];
    #endregion

    #region method

    /// <summary>
    /// Initialize the specified data and cb.
    /// @brief 引数でダイアログを初期化し、引数のコールバックを呼び出す。
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="cb">Cb.</param>
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        
        // Change textColor
        m_labelOn   = UIManager.LocalizeKey("POPUP_OPTION_PUSH_ON", "ON");
        // The second argument is the text used when the key has no localization.
        m_labelOff  = UIManager.LocalizeKey("POPUP_OPTION_PUSH_OFF", "OFF");
        // Change buttonText
        foreach (ClientDataMgr.DATA_ID dataId in m_optionKeys)
        {
            int index = GetIdxByDataId(dataId);
            // A setting that has never been stored reads as 0, which is shown as off.
            m_optionValues[index] = ClientDataMgr.GetClientData(dataId, 0);
            m_backupValues[index] = m_optionValues[index];  // バックアップ
            UpdateDisp(dataId);
        }
		//@Check 010 EN対応
		if (m_manawellSettingObj)
		{
			// Only the row's visibility changes. Its value is still loaded, toggled and sent like
			// the others.
			m_manawellSettingObj.SetActive(masterDataManager.Instance.useManawellLocalPushFlg);
		}

		if (m_manawellSettingLabel)
		{
			m_manawellSettingLabel.SetActive(masterDataManager.Instance.useManawellLocalPushFlg);
		}
    }
    #region button_disp
    /// <summary>
    /// 指定のデータ群の表示を更新する
    /// </summary>
    /// <param name="dataid">Dataid.</param>
    private void UpdateDisp(ClientDataMgr.DATA_ID dataid)
    {
        int index = GetIdxByDataId(dataid);
        // Any non-zero value counts as on.
        bool isOn = (0 != m_optionValues[index]);
        m_onoffLabels[index].text = (isOn ? m_labelOn : m_labelOff);
        m_onChecks[index].SetActive(isOn);
        m_backSprites[index].spriteName = (isOn ? ON_SpriteName : OFF_SpriteName);
    }
    #endregion

    /// <summary>
    /// Hide this instance.
    /// </summary>
    public override void Hide()
    {
        // While a save request is pending, Hide does nothing, so the dialog cannot close before
        // the server answers. SaveSuccess clears the lock first so that its own Hide call goes
        // through.
        if (isLock)
        {
            return;
        }
        base.Hide();
    }

    /// <summary>
    /// int配列の値をクライアントドメインのビットフラグにセット
    /// </summary>
    /// <param name="arints">Ints.</param>
    private void SetClientFlagsByArray(int[] arints)
    {
        if (arints == null)         { return;   }
        int length = arints.Length;
        // A null array, an empty array or one longer than six entries writes no flags. The first
        // two also skip the log.
        if (length <= 0 || length > VALUES_NUM)
        {
            UnityEngine.Debug.LogError("SetClientFlagsByArray illegular length=" + length);
            return;
        }
        foreach (ClientDataMgr.DATA_ID dataId in m_optionKeys)
        {
            int index = GetIdxByDataId(dataId);
            // Each key is written as a boolean flag, so any non-zero value becomes true.
            ClientDataMgr.SetClientFlag(dataId, ((arints[index] != 0) ? true : false));
        }
    }

    /// <summary>
    /// ボタンの状態をトグルして、ダイアログの表示を切り替え
    /// </summary>
    /// <param name="dataId">Data identifier.</param>
    private void ChangeToggle(ClientDataMgr.DATA_ID dataId)
    {
        int index = GetIdxByDataId(dataId);
        // Flips between 0 and 1. A non-zero stored value such as 2 becomes 0.
        m_optionValues[index] = ((m_optionValues[index] != 0) ? 0 : 1);
        UpdateDisp(dataId);
    }

    /// <summary>
    /// 「設定」クリック
    /// </summary>
    public void But_Decide()
    {
        // A second press while the request is pending is ignored.
        if (isLock)                 { return; }
        // SE再生は基底クラスで行っている
        isLock = true;
        // クライアントドメインにビットフラグで出力し通知
        SetClientFlagsByArray(m_optionValues);
        // ユーザー設定をサーバーに送信
        APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_SET_OPTION, this, "SaveSuccess", "SaveFail", null, false );
    }

    /// <summary>
    /// Toggle「イベント」
    /// </summary>
    public void But_EVENT()
    {
        ChangeToggle(ClientDataMgr.DATA_ID.PUSH_EVENT);
    }
    /// <summary>
    /// Toggle「全回復」
    /// </summary>
    public void But_LIFE()
    {
        ChangeToggle(ClientDataMgr.DATA_ID.PUSH_LIFE);
    }
    /// <summary>
    /// Toggle「アップデート」
    /// </summary>
    public void But_UPDATE()
    {
        ChangeToggle(ClientDataMgr.DATA_ID.PUSH_UPDATE);
    }
    /// <summary>
    /// Toggle「マナウェル」
    /// </summary>
    public void But_MANAWELL()
    {
        ChangeToggle(ClientDataMgr.DATA_ID.PUSH_MANA_WELL);
    }
    /// <summary>
    /// Toggle「ブラザーコール」
    /// </summary>
    public void But_BROTHERCALL()
    {
    }
    /// <summary>
    /// Toggle「闘技場」
    /// </summary>
    public void But_CHAMPIONSHIP()
    {
        ChangeToggle(ClientDataMgr.DATA_ID.PUSH_CHAMPIONSHIP);
    }
	public void But_GLOBAL_ANNOUNCEMENT()
	{
		ChangeToggle(ClientDataMgr.DATA_ID.PUSH_GLOBAL_ANNOUNCEMENT);
	}

	// 成功時／失敗時の処理
    /// <summary>
    /// 送信成功後処理
    /// </summary>
    private void SaveSuccess()
    {
        isLock = false;
        Hide();
    }

    /// <summary>
    /// 送信失敗後処理
    /// </summary>
    private void SaveFail()
    {
        // Only the client flags are rolled back. m_optionValues and the display keep the edited
        // state, so pressing decide again resends the same choices.
        isLock = false;
        // ロールバックとしてボタンの状態をクライアントドメインに戻す
        SetClientFlagsByArray(m_backupValues);
    }

	#endregion

	#region utils
    /// <summary>
    /// ClientDataMgr.DATA_IDの値から配列の添え字を取得
    /// </summary>
    /// <returns>The index by data identifier.</returns>
    /// <param name="dataid">Dataid.</param>
    private int GetIdxByDataId(ClientDataMgr.DATA_ID dataid)
    {
        // An unknown id logs an error and falls back to 0, which is the PUSH_EVENT slot.
        int index = 0;
        switch (dataid)
        {
            // 添え字は m_optionKeys に合わせて追加し、配列の並びはSERVER_API.Requests.SystemSetOption.cs の値に合わせて使用
            case ClientDataMgr.DATA_ID.PUSH_EVENT:               index =  0; break;
            // These indices must match the order of m_optionKeys and the six-entry arrays.
            case ClientDataMgr.DATA_ID.PUSH_LIFE:                index =  1; break;
            case ClientDataMgr.DATA_ID.PUSH_UPDATE:              index =  2; break;
            case ClientDataMgr.DATA_ID.PUSH_MANA_WELL:           index =  3; break;
            case ClientDataMgr.DATA_ID.PUSH_CHAMPIONSHIP:        index =  4; break;
	        case ClientDataMgr.DATA_ID.PUSH_GLOBAL_ANNOUNCEMENT:	index = 5; break;
            default:    UnityEngine.Debug.LogError("GetIdxByDataId illegular dataid=" + (int)dataid); break;
        }
        return index;
    }
    #endregion

    #region debug
    /// <summary>
    /// Calls to this method are removed unless DEBUG_PUSH_DIALOG is defined.
    /// </summary>
    [Conditional("DEBUG_PUSH_DIALOG")]
    private void _DebugLogPUSH(object message)
    {
        // とりあえずPUSH処理単体のみのlogを出力できるようにする
        UnityEngine.Debug.Log("<color=yellow>" + message + "</color>");
    }
    #endregion
}
