/*
 * Keeps process-wide caches of the master data and asset bundle version records. The asset bundle
 * side is persisted in three UTF-8 files under AssetManager.SavPath(): a version number, an entry
 * count, and the serialized entries joined by SaveDataMgr.s_cSepObj. LoadAll or LoadAssetBundle
 * fill the cache from those files, and CheckAssetBundleVersionInfoUpdated compares a server record
 * against it. UpdateAssetBundleInfoVersion replaces one entry and rewrites the count and data
 * files from the whole dictionary. All state is static, so every caller shares the same
 * dictionaries.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class VersionDataMgr
{
    public VersionDataMgr()
    {
    }

    private static string s_strAssetFileForVersion = "ab_version.dat";
    private static string s_strAssetFileForNum = "ab_num.dat";
    private static string s_strAssetFileForData = "ab_data.dat";

    private static int s_nVerMasterData = 0;
    public static int MasterDataVersion
    {
        get { return s_nVerMasterData; }
    }

    private static Dictionary<string, MasterDataVersionInfo> s_oDictMasterDataInfo = new Dictionary<string, MasterDataVersionInfo>();
    public static Dictionary<string, MasterDataVersionInfo> DictMasterDataInfo
    {
        get { return s_oDictMasterDataInfo; }
    }

    /// <summary>
    /// Starts at 0, and InvalidateAssetBundleVersion sets it to -1. A load that finds no version
    /// file leaves whatever value it already had.
    /// </summary>
    private static int s_nVerAssetBundle = 0;
    public static int AssetBundleVersion
    {
        get { return s_nVerAssetBundle; }
    }

    private static Dictionary<string, AssetBundleVersionInfo> s_oDictAssetBundleInfo = new Dictionary<string, AssetBundleVersionInfo>();
    public static Dictionary<string, AssetBundleVersionInfo> DictAssetBundleInfo
    {
        get { return s_oDictAssetBundleInfo; }
    }

    private static bool s_hasLoadedAll = false;
    public static bool LoadAll()
    {
        // The flag is set before any reading, so a second call returns true without touching the
        // files, even if the first call found nothing. The dictionary is not cleared here, so a
        // name already present makes Add throw.
        if (s_hasLoadedAll)
        {
            return true;
        }
        s_hasLoadedAll = true;
        string verString = VersionDataMgr.LoadFromAssetManager(VersionDataMgr.s_strAssetFileForVersion);
        // A missing file leaves the version unchanged; unparsable text sets it to 0 and logs a
        // warning.
        if (verString != null)
        {
            try
            {
                s_nVerAssetBundle = int.Parse(verString);
            }
            catch (Exception e)
            {
                s_nVerAssetBundle = 0;
                Debug.LogWarning("% [ASSET BUNDLE VERSION] s_strAssetFileForVersion parse fail : " + e.Message);
            }
        }

        string numString = VersionDataMgr.LoadFromAssetManager(VersionDataMgr.s_strAssetFileForNum);
        string strStringData = VersionDataMgr.LoadFromAssetManager(VersionDataMgr.s_strAssetFileForData);
        if (numString != null && strStringData != null)
        {
            int num = 0;
            try
            {
                num = int.Parse(numString);
            }
            catch (Exception e)
            {
                // With an unparsable count, num stays 0, so no entries are loaded even when the
                // data file has content.
                num = 0;
                Debug.LogWarning("% [ASSET BUNDLE VERSION] s_strAssetFileForNum parse fail : " + e.Message);
            }
            // The count file decides how many entries are read, up to the number of separated
            // entries in the data file.
            string[] strInputBuffer = strStringData.Split(SaveDataMgr.s_cSepObj.ToCharArray());

            for (int i = 0; i < num && i < strInputBuffer.Length; i++)
            {
                AssetBundleVersionInfo abvi = new AssetBundleVersionInfo();
                abvi.LoadDataString(strInputBuffer[i]);
                s_oDictAssetBundleInfo.Add(abvi.FileName, abvi);
            }
        }
        return true;
    }

    // ダウンロード済みアセットバンドルリストの読込
    public static bool LoadAssetBundle()
    {
        // Clearing first sets the version to -1, so it stays -1 when no version file exists.
        // Unlike LoadAll, this runs on every call, and parse errors in the version or count file
        // are not caught.
        ResetAssetBundle();

        string verString = VersionDataMgr.LoadFromAssetManager(VersionDataMgr.s_strAssetFileForVersion);
        if (verString != null)
        {
            s_nVerAssetBundle = int.Parse(verString);

        }

        string numString = VersionDataMgr.LoadFromAssetManager(VersionDataMgr.s_strAssetFileForNum);
        string strStringData = VersionDataMgr.LoadFromAssetManager(VersionDataMgr.s_strAssetFileForData);
        if (numString != null && strStringData != null)
        {
            int num = int.Parse(numString);
            string[] strInputBuffer = strStringData.Split(SaveDataMgr.s_cSepObj.ToCharArray());

            for (int i = 0; i < num && i < strInputBuffer.Length; i++)
            {
                AssetBundleVersionInfo abvi = new AssetBundleVersionInfo();
                abvi.LoadDataString(strInputBuffer[i]);
                s_oDictAssetBundleInfo.Add(abvi.FileName, abvi);
            }
        }
        return true;
    }

    public static void ResetAll()
    {
        SetMasterDataLoaded(false);
        InvalidateMasterDataVersion();
        s_oDictMasterDataInfo.Clear();

        // The asset bundle version goes to -1, while the master data version goes to 0.
        InvalidateAssetBundleVersion();
        s_oDictAssetBundleInfo.Clear();
    }

    public static void ResetAssetBundle()
    {
        InvalidateAssetBundleVersion();
        s_oDictAssetBundleInfo.Clear();
    }

    public static bool IsMasterDataLoaded()
    {
        return true;
    }

    public static void SetMasterDataLoaded(bool flag)
    {
    }

    public static void InvalidateMasterDataVersion()
    {
        s_nVerMasterData = 0;
    }

    public static int GetMasterDataVersion(MasterDataVersionInfo info)
    {
        // Looks up by TableName only; an unknown table reports version 0.
        if (!s_oDictMasterDataInfo.ContainsKey(info.TableName))
            return 0;
        else
            return s_oDictMasterDataInfo[info.TableName].Version;
    }


    public static void InvalidateAssetBundleVersion()
    {
        s_nVerAssetBundle = -1;
    }

    public static bool UpdateAssetBundleVersion(int ver)
    {
        // Updates the cache and writes the version file in the same call.
        s_nVerAssetBundle = ver;
        VersionDataMgr.SaveToAssetManager(s_strAssetFileForVersion, s_nVerAssetBundle.ToString());
        return true;
    }

    public static bool CheckAssetBundleVersionInfoUpdated(AssetBundleVersionInfo info)
    {
        // 要求info．バージョンが担持中でなければ更新必要
        if (!s_oDictAssetBundleInfo.ContainsKey(info.FileName))
            return true;

        AssetBundleVersionInfo preinfo = s_oDictAssetBundleInfo[info.FileName];

        // The hash is compared only when the incoming record has one; with a null incoming hash,
        // the decision falls to the version number alone. A differing hash forces an update even
        // when the versions match.
        if (info != null && info.UseHash != null)
            if (preinfo.UseHash != info.UseHash)
                return true;

        return preinfo.CheckVersionUpdated(info.VersionNo);
    }

    public static bool UpdateAssetBundleInfoVersion(AssetBundleVersionInfo info)
    {
        // 古い情報を削除
        if (s_oDictAssetBundleInfo.ContainsKey(info.FileName))
            s_oDictAssetBundleInfo.Remove(info.FileName);
        // 要求infoの追加
        s_oDictAssetBundleInfo.Add(info.FileName, info);

        // Listを改めて保存

        System.Text.StringBuilder outputStrBld = new System.Text.StringBuilder();

        // The separator goes only between entries, never before the first or after the last, and
        // the count file receives the dictionary size.
        int index = 0;
        foreach (KeyValuePair<string, AssetBundleVersionInfo> kvp in s_oDictAssetBundleInfo)
        {
            if (index > 0)
            {
                outputStrBld.Append(SaveDataMgr.s_cSepObj);
            }
            index++;
            outputStrBld.Append(kvp.Value.GetDataString());
        }

        int num = s_oDictAssetBundleInfo.Count;
        VersionDataMgr.SaveToAssetManager(s_strAssetFileForNum, num.ToString());
        VersionDataMgr.SaveToAssetManager(s_strAssetFileForData, outputStrBld.ToString());
        return true;
    }

    // Asset Manager のロード
    private static string LoadFromAssetManager(string fileName)
    {
        // Returns null when the file is missing, when reading throws an IsolatedStorage or IO
        // exception, or when no bytes come back; callers treat null as no saved data. The stream
        // is closed in finally on every path.
        string path = AssetManager.SavPath() + "/" + fileName;
        string strVal = null;
        FileStream oFs = null;
        try
        {
            if(true == UIUtil.FileExists(path))
            {
                oFs = new FileStream(path, FileMode.Open);
                // バイナリとして読込み
                byte[] bytes = AssetManager.LoadAllBytes(oFs);
                if(bytes != null)
                    strVal = System.Text.Encoding.UTF8.GetString(bytes);
            }
        }
        catch (System.IO.IsolatedStorage.IsolatedStorageException)
        {
        }
        catch (System.IO.IOException)
        {
        }
        finally
        {
            if (oFs != null)
            {
                oFs.Close();
            }
        }

        return strVal;
    }

    // Asset Manager のセーブ
    private static void SaveToAssetManager(string fileName, string strVal)
    {
        // Exceptions from encoding or writing are not caught here and reach the caller.
        string path = AssetManager.SavPath() + "/" + fileName;
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strVal);
        AssetManager.SaveWrite(path, bytes);
    }
}

/// <summary>
/// Serializable lets Unity store these six clip references when the class is used as a field of a
/// serialized object.
/// </summary>
[Serializable]
public class PieceAnimation
{
    public AnimationClip idle;
    public AnimationClip advance;
    public AnimationClip collapse;
    public AnimationClip appear;
    public AnimationClip disappear;
    public AnimationClip damage;
}
