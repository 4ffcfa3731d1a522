/*
 * Holds one asset bundle's download record: its name, version, group, save location and hash, plus
 * live download state, retry count and progress. response_ASSET_BUNDLE_LIST turns a server list
 * into a dictionary keyed by name. LoadDataString and GetDataString move the five persistent
 * fields to and from one serialized string through the LocalBaseData push and pop helpers. Several
 * properties are second names for the same backing field, so writing through either name changes
 * both. Only the persistent fields survive a save and load; state, progress and the WWW handle
 * exist only at runtime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleVersionInfo : LocalBaseData {

    /// <summary>
    /// Download lifecycle steps; WAITING is the value a new object starts with, since it is the
    /// first member.
    /// </summary>
    public enum DownloadState
    {
        WAITING,
        DOWNLOADING,
        DOWNLOADING_FAIL,
        DOWNLOADING_HASH_FAIL,
        SAVE_TO_DISK,
        EXTRACTING,
        EXTRACTING_FAIL,
        EXTRACTING_FINISH,
        FINISH,
        REQUIRES_RESTART,
        CANCELED
    }

    public AssetBundleVersionInfo()
    {
        m_oStrFileName = string.Empty;
        m_nVersionNo = 0;
        m_oStrSaveType = string.Empty;
        m_oStrSaveDirectory = string.Empty;
    }

    public AssetBundleVersionInfo(string strName, int ver, string strType, string strDirectory)
    {
        m_oStrFileName = strName;
        m_nVersionNo = ver;
        m_oStrSaveType = strType;
        m_oStrSaveDirectory = strDirectory;
    }

    /// <summary>
    /// Copies only the persistent fields, and each alias pair is assigned twice with the same
    /// value. State, retries, progress, flags and the WWW handle are not copied and start at their
    /// defaults.
    /// </summary>
    public AssetBundleVersionInfo(AssetBundleVersionInfo abvi)
    {
        this.FileName = abvi.FileName;
        this.AssetBundleName = abvi.AssetBundleName;
        this.VersionNo = abvi.VersionNo;
        this.Version = abvi.Version;
        this.SaveType = abvi.SaveType;
        this.AssetBundleGroup = abvi.AssetBundleGroup;
        this.SaveDirectory = abvi.SaveDirectory;
        this.AccessPath = abvi.AccessPath;
        this.UseHash = abvi.UseHash;
    }
    //// File Name のゲッター・セッター
    private string m_oStrFileName;
    public string FileName
    {
        get { return m_oStrFileName; }
        set { this.m_oStrFileName = value; }
    }

    public string AssetBundleName
    {
        get { return m_oStrFileName; }
        set { this.m_oStrFileName = value; }
    }

    // Version Number のゲッター・セッター
    private int m_nVersionNo;
    public int VersionNo
    {
        get { return m_nVersionNo; }
        set { this.m_nVersionNo = value; }
    }

    public int Version
    {
        get { return m_nVersionNo; }
        set { this.m_nVersionNo = value; }
    }
    // Save Type のゲッター・セッター
    private string m_oStrSaveType;
    public string SaveType
    {
        get { return m_oStrSaveType; }
        set { this.m_oStrSaveType = value; }
    }

    public string AssetBundleGroup
    {
        get { return m_oStrSaveType; }
        set { this.m_oStrSaveType = value; }
    }

    // Save Directory のゲッター・セッター
    private string m_oStrSaveDirectory;
    public string SaveDirectory
    {
        get { return m_oStrSaveDirectory; }
        set { this.m_oStrSaveDirectory = value; }
    }

    public string AccessPath
    {
        get { return m_oStrSaveDirectory; }
        set { this.m_oStrSaveDirectory = value; }
    }

    /// <summary>
    /// Hash text; stays null after the parameterless constructor until it is set or loaded.
    /// </summary>
    private string m_oStrHash;
    public string UseHash
    {
        get { return m_oStrHash; }
        set { this.m_oStrHash = value; }
    }

    private DownloadState _currentState;
    public DownloadState CurrentState
    {
        get { return _currentState; }
        // Once the state reaches CANCELED or FINISH, every later assignment is ignored; for
        // example, setting DOWNLOADING after FINISH leaves FINISH. Only ResetState, which writes
        // the field directly, can move a CANCELED item back.
        set
        {
            if (_currentState != DownloadState.CANCELED && _currentState != DownloadState.FINISH)
                _currentState = value;
        }
    }

    public int DownloadRetries = 0;
    public AssetManager.ErrorType ErrorType;

    public float DownloadProgress = 0.0f;
    public float ExtractProgress = 0.0f;

    public bool HashFailed = false;
    public bool NeedsRestart = false;

    public WWW www;

    // Stateのリセット
    public void ResetState()
    {
        // A FINISH item keeps its state and counters. Any other state, CANCELED included, goes
        // back to WAITING with retries and both progress values zeroed. The error type is cleared
        // in every case.
        if (_currentState != DownloadState.FINISH)
        {
            _currentState = DownloadState.WAITING;
            this.DownloadRetries = 0;
            this.DownloadProgress = 0.0f;
            this.ExtractProgress = 0.0f;
        }
        ErrorType = AssetManager.ErrorType.NONE;
    }

    public bool CheckVersionUpdated(int ver)
    {
        // True whenever the stored version differs in either direction; for example, stored 5
        // against 4 or against 6.
        bool result = (this.m_nVersionNo != ver) ? true : false;
        return result;
    }

    public static Dictionary<string, AssetBundleVersionInfo> response_ASSET_BUNDLE_LIST(JSONObject json)
    {
        Dictionary<string, AssetBundleVersionInfo> dic = new Dictionary<string, AssetBundleVersionInfo>();
        JSONObject assetbundlelist = json.GetJSONObject("assetbundleList");
        // A missing or empty list yields an empty dictionary. Entries are keyed by FileName, and a
        // repeated name makes Dictionary.Add throw.
        if (assetbundlelist != null && assetbundlelist.Count > 0)
        {
            for (var i = 0; i < assetbundlelist.Count; i++)
            {
                response_GET_ASSET_BUNDLE_INFO_ITEM item = new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundlelist[i]);
                AssetBundleVersionInfo info = item.CreateAssetBundleVersionInfo();
                dic.Add(info.FileName, info);
            }
        }
        return dic;
    }

    public void DumpLog(int id)
    {
    }

    // 読込元データ文字列から展開
    public override bool LoadDataString(string strData)
    {
        // Fields are read back in the exact order GetDataString pushes them, so adding or
        // reordering a field must change both methods together.
        this.SetStringData(strData);
        this.m_oStrFileName = this.PopString();
        this.m_nVersionNo = this.PopInt();
        this.m_oStrSaveType = this.PopString();
        this.m_oStrSaveDirectory = this.PopString();
        this.m_oStrHash = this.PopString();

        this.ResetWork();
        return true;
    }

    public override string GetDataString()
    {
        this.ResetWork();
        this.PushData(this.m_oStrFileName);
        this.PushData(this.m_nVersionNo);
        this.PushData(this.m_oStrSaveType);
        this.PushData(this.m_oStrSaveDirectory);
        this.PushData(this.m_oStrHash);

        return this.m_oStrData;
    }
}
