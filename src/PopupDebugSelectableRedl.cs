/*
 * Lists asset folders under the saved-data path as rows the user can mark, then on confirm empties
 * the marked folders and returns to the download title screen. SetWidgets fills m_dirList with one
 * path per row in row order, so a row index is also a list index. TurnOn and TurnOff keep each
 * row's DefaultOn flag and the marked-path list m_redlDirList in step. Two aggregate rows flip
 * every image-folder row at once, and OnConfirm reads only m_redlDirList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PopupDebugSelectableRedl : UIWindow
{
    [SerializeField]
    private UIPanel m_ScrollBarPanel;
    [SerializeField]
    private ScrollViewSystem m_viewSystem;

    /// <summary>
    /// Maps each row's display label to its folder name under the saved-data path; the values
    /// become the first entries of m_dirList.
    /// </summary>
    private static Dictionary<string, string> DirList = new Dictionary<string, string>() {
        { "DBアセット", "DataBaseAsset" },
        { "バトルエフェクト", "Quest" },
        { "サウンド", "Sound" },
        { "ワールドマップ", "WorldMap" },
    };

    /// <summary>
    /// Folder path per row, indexed like the widget list; the two aggregate image rows hold empty
    /// strings so they are never marked.
    /// </summary>
    private List<string> m_dirList = null;
    /// <summary>
    /// Marked paths, kept free of duplicates and empty entries by TurnOn and TurnOff.
    /// </summary>
    private List<string> m_redlDirList = null;
    private int m_indexImageAll = 0;			// 画像アセットの「ALL」
    private int m_indexImageExcQuestMonster = 0;	// 画像アセットの「QuestMonster以外」
    private int m_indexImageDirs = 0;			// 画像アセットのディレクトリ群の開始インデックス

    // Overridded from UIWindow
    public override void Hide ()
    {
        base.Hide ();
    }

    // Overridded from UIWindow
    public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize (data, cb);

        if (m_viewSystem != null) {
            m_viewSystem.Init ();
            if (m_viewSystem.ScrollView != null) {
                SetPanelDepthByParent (m_viewSystem.ScrollView.panel, 1);
            }
        }

        if (m_ScrollBarPanel != null) {
            SetPanelDepthByParent (m_ScrollBarPanel, 1);
        }

        SetWidgets ();
    }

    /// <summary>
    /// widgetsのセット
    /// </summary>
    private void SetWidgets ()
    {
        // Both lists are recreated, so a second Initialize discards earlier marks.
        m_dirList = new List<string> ();
        m_redlDirList = new List<string> ();

        Action onTurnOn = null;
        Action onTurnOff = null;
        Dictionary<string, object> param = null;
        int index = 0;

        List<Dictionary<string, object>> widgetList = new List<Dictionary<string, object>> ();
        foreach (KeyValuePair<string, string> pair in DirList) {
            // Copied per iteration so each lambda keeps its own row number; capturing index itself
            // would make every callback see its final value.
            int buttonIndex = index;
            param = new Dictionary<string, object> ();
            param.Add ("Name", pair.Key);
            param.Add ("ButtonTextOn", "再取得");
            param.Add ("ButtonTextOff", "選択");
            onTurnOn = () => { TurnOn (buttonIndex); };
            param.Add ("CbTurnOn", onTurnOn);
            onTurnOff = () => { TurnOff (buttonIndex); };
            param.Add ("CbTurnOff", onTurnOff);
            m_dirList.Add (pair.Value);

            widgetList.Add (param);
            ++index;
        }
        // 画像（全て）
        m_indexImageAll = index;
        param = new Dictionary<string, object> ();
        param.Add ("Name", "画像アセット\n ★ALL");
        param.Add ("ButtonTextOn", "全て解除");
        param.Add ("ButtonTextOff", "全て選択");
        param.Add ("UseCheckMark", false);
        // These lambdas read m_indexImageExcQuestMonster and m_indexImageAll when pressed, not
        // when created, so the sibling index assigned below is already set. Turning this row on
        // also flags the other aggregate row.
        onTurnOn = () => { TurnOn (m_indexImageExcQuestMonster); TurnOnAllImages (m_indexImageAll); };
        param.Add ("CbTurnOn", onTurnOn);
        onTurnOff = () => { TurnOff (m_indexImageExcQuestMonster); TurnOffAllImages (m_indexImageAll); };
        param.Add ("CbTurnOff", onTurnOff);
        // Empty path: TurnOn and TurnOff only change this row's check state.
        m_dirList.Add (string.Empty);

        widgetList.Add (param);
        ++index;
        // 画像（QuestMonster以外）
        m_indexImageExcQuestMonster = index;
        param = new Dictionary<string, object> ();
        param.Add ("Name", "画像アセット\n ★QuestMonster以外");
        param.Add ("ButtonTextOn", "全て解除");
        param.Add ("ButtonTextOff", "全て選択");
        param.Add ("UseCheckMark", false);
        // Matched by exact string equality against m_dirList, so it must use the "Images/" +
        // folder-name form built below.
        List<string> excQuestMonsterList = new List<string> (){
            "Images/QuestMonster",
        };
        onTurnOn = () => { TurnOn (m_indexImageAll); TurnOnAllImages (m_indexImageExcQuestMonster, excQuestMonsterList); };
        param.Add ("CbTurnOn", onTurnOn);
        onTurnOff = () => { TurnOff (m_indexImageAll); TurnOffAllImages (m_indexImageExcQuestMonster, excQuestMonsterList); };
        param.Add ("CbTurnOff", onTurnOff);
        m_dirList.Add (string.Empty);

        widgetList.Add (param);
        ++index;
        // 画像
        m_indexImageDirs = index;
        string[] imageDirList = Directory.GetDirectories (AssetManager.SavPath () + "/Images");
        foreach (string dir in imageDirList) {
            int buttonIndex = index;
            string dirName = Path.GetFileName (dir);
            param = new Dictionary<string, object> ();
            param.Add ("Name", "画像アセット\n　" + dirName);
            param.Add ("ButtonTextOn", "再取得");
            param.Add ("ButtonTextOff", "選択");
            onTurnOn = () => { TurnOn (buttonIndex); };
            param.Add ("CbTurnOn", onTurnOn);
            onTurnOff = () => { TurnOff (buttonIndex); };
            param.Add ("CbTurnOff", onTurnOff);
            m_dirList.Add ("Images/" + dirName);

            widgetList.Add (param);
            ++index;
        }

        m_viewSystem.SetData ("UIWidgets/ListPartCheckButton", widgetList);
    }

    /// <summary>
    /// パラメータをオンにする
    /// </summary>
    /// <param name="index">Index.</param>
    private void TurnOn (int index)
    {
        if (index >= m_dirList.Count) {
            return;
        }
        m_viewSystem.UpdateParam (index, "DefaultOn", true);

        // Empty paths are skipped, and a path already present is not added twice.
        if (0 < m_dirList [index].Length && m_redlDirList.Contains (m_dirList [index]) == false) {
            m_redlDirList.Add (m_dirList [index]);
        }
    }

    /// <summary>
    /// パラメータをオフにする
    /// </summary>
    /// <param name="index">Index.</param>
    private void TurnOff (int index)
    {
        if (index >= m_dirList.Count) {
            return;
        }
        m_viewSystem.UpdateParam (index, "DefaultOn", false);

        if (0 < m_dirList [index].Length && m_redlDirList.Contains (m_dirList [index]) == true) {
            m_redlDirList.Remove (m_dirList [index]);
        }
    }

    /// <summary>
    /// 画像アセットの全てをオンにする
    /// </summary>
    /// <param name="index">全てフラグのインデックス</param>
    /// <param name="exclusionNames">除外リスト</param>
    private void TurnOnAllImages (int index, List<string> exclusionNames = null)
    {
        // ALL のフラグをON
        m_viewSystem.UpdateParam (index, "DefaultOn", true);

        // 個別ディレクトリを更新
        for (int i = m_indexImageDirs; i < m_dirList.Count; ++i) {
            // Walks only the per-folder image rows. Example: from row 5 with the exclusion list,
            // row 6 is turned on and row 7 is skipped, keeping its current state.
            if (exclusionNames != null) {
                bool isExc = false;
                foreach (string name in exclusionNames) {
                    if (name.Equals (m_dirList [i])) {
                        isExc = true;
                        break;
                    }
                }
                if (isExc == true) {
                    continue;
                }
            }
            TurnOn (i);
        }
        // Refresh
        m_viewSystem.Refresh ();
    }

    /// <summary>
    /// 画像アセットの全てをオフにする
    /// </summary>
    /// <param name="index">全てフラグのインデックス</param>
    /// <param name="exclusionNames">除外リスト</param>
    private void TurnOffAllImages (int index, List<string> exclusionNames = null)
    {
        // ALL のフラグをOFF
        m_viewSystem.UpdateParam (index, "DefaultOn", false);

        // 個別ディレクトリを更新
        for (int i = m_indexImageDirs; i < m_dirList.Count; ++i) {
            // Excluded rows keep their state, so switching the second aggregate row off leaves
            // QuestMonster marked if it was.
            if (exclusionNames != null) {
                bool isExc = false;
                foreach (string name in exclusionNames) {
                    if (name.Equals (m_dirList [i])) {
                        isExc = true;
                        break;
                    }
                }
                if (isExc == true) {
                    continue;
                }
            }
            TurnOff (i);
        }
        // Refresh
        m_viewSystem.Refresh ();
    }

    /// <summary>
    /// OKボタン押下
    /// </summary>
    public void OnConfirm ()
    {
        // Nothing marked: the window just closes, with no deletion and no screen change.
        if (m_redlDirList.Count <= 0) {
            Hide ();
            return;
        }

        // ディレクトリを削除
        foreach (string dirPath in m_redlDirList) {
            // Each marked path, such as "Images/A" or "Sound", is joined to the saved-data path.
            string deleteDir = AssetManager.SavPath () + "/" + dirPath;
            UIUtil.DeleteFolderContents (deleteDir, 0);
        }

        // WorldMapの破棄
        if (WorldMapDataManager.Instance.IsWorldMapLoaded ()) {
            // A loaded world map is destroyed whichever folders were marked.
            WorldMapDataManager.Instance.DestroyWorld ();
        }

        // メモリを破棄 （サウンド用）
        GC.Collect ();

        // タイトルに戻る
        UIManager.ChangeScreen ("ScreenDownloadTitle", null, null, true);
    }
}
