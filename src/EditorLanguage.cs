/*
 * Supplies editor button captions in English or Japanese from a two-row string table. One shared
 * instance picks its row from the Unity system language when it is constructed, and callers ask
 * for a caption by enum value.
 */
using System;

public class EditorLanguage
{
    public static EditorLanguage Instance = new EditorLanguage();

    private int m_language;
    /// <summary>
    /// Rows are languages (0 English, 1 Japanese) and columns follow the Type enum order, so both
    /// rows must keep the same 17 entries in that order.
    /// </summary>
    private string[,] m_buttonLabels = new string[,]{
        {
            "Load Map",
            "Add Path",
            "Debug Dump to console",
            "Save Map",
            "Clean Up",
            "Select Path",
            "Delete Object",
            "Add Level",
            "Add Action",
            "Add Event",
            "Add View Point",
            "Delete Path",
            "LOAD TAG",
            "ADD NEW TAG ",
            "NEW TAG",
            "SET STAGE IDS",
            "START STAGE ID"
        },
        {
            "マップ読み込み",
            "新規パス追加",
            "コンソールにデバーグローグ表示",
            "マップ保存",
            "削除",
            "パスを選択",
            "オブジェクトを削除",
            "レベルを追加",
            "アクションを追加",
            "イベントお追加",
            "ビューポイントを追加",
            "パスを削除",
            "タグ読み込み",
            "追加",
            "新規タグ名",
            "ステージID連続設定",
            "先頭ステージID",
        }
    };

    public enum Type
    {
        LOAD_MAP,
        ADD_PATH,
        DEBUG_DUMP,
        SAVE_MAP,
        CLEAN_UP,
        SELECT_PATH,
        DELETE_OBJ,
        ADD_LEVEL,
        ADD_ACTION,
        ADD_EVENT,
        ADD_VIEWPOINT,
        DELETE_PATH,
        LOAD_TAGS,
        ADD_TAG,
        NEW_TAG,
        SET_STAGE_IDS,
        START_STAGE_ID
    }

    // Constructor
    public EditorLanguage()
    {
        // Any system language other than Japanese leaves m_language at its default 0, the English
        // row.
        string systemLanguage = UnityEngine.Application.systemLanguage.ToString();
        switch (systemLanguage)
        {
            case "Japanese":
                this.setLanguage(1);
                break;
        }
    }

    public int getLanguage()
    {
        return this.m_language;
    }

    // Language setter
    // 0 = en
    // 1 = ja
    public void setLanguage(int lang)
    {
        this.m_language = lang;
    }

    public string Labels(Type index)
    {
        // The enum is cast to its ordinal to pick the column: SAVE_MAP is 3, giving "Save Map" in
        // English. A language set outside 0..1 makes this index throw IndexOutOfRangeException.
        return this.m_buttonLabels[this.m_language, (int)index];
    }
}
