/*
 * Describes one master data table: its name and version, plus the table contents as JSON text, as
 * parsed rows or as MessagePack bytes. Every constructor leaves Rows and MsgpackByte null, so
 * readers must check them for null before use.
 */
using System;
using System.Collections.Generic;

public class MasterDataVersionInfo {
    public MasterDataVersionInfo()
    {
        m_oStrTableName = string.Empty;
        m_nVersion = 0;
        m_oStrJSON = string.Empty;
    }

    public MasterDataVersionInfo(string strName, int ver)
    {
        m_oStrTableName = strName;
        m_nVersion = ver;
        m_oStrJSON = string.Empty;
    }

    public MasterDataVersionInfo(string strName, int ver, string json)
    {
        m_oStrTableName = strName;
        m_nVersion = ver;
        m_oStrJSON = json;
    }

    private string m_oStrTableName;
    public string TableName
    {
        get { return m_oStrTableName; }
        set { this.m_oStrTableName = value; }
    }

    // Version のゲッター・セッター
    private int m_nVersion;
    public int Version
    {
        get { return m_nVersion; }
        set { this.m_nVersion = value; }
    }

    //========JSON DATA==========//
    private string m_oStrJSON;
    public string StrJSON
    {
        get { return m_oStrJSON; }
        set { this.m_oStrJSON = value; }
    }

    private List<Dictionary<string, System.Object>> m_rows;
    public List<Dictionary<string, System.Object>> Rows
    {
        get { return m_rows; }
        set { this.m_rows = value; }
    }

    //========MSGPACK DATA========//
    private byte[] m_oMsgpackByte;
    public byte[] MsgpackByte
    {
        get { return m_oMsgpackByte; }
        set{ this.m_oMsgpackByte = value;}
    }

    // バージョンを更新したかどうかのチェック
    public bool CheckVersionUpdated(int ver)
    {
        // Returns true for any mismatch, higher or lower; for example, stored 0 from the default
        // constructor against 3 gives true.
        bool result = (this.m_nVersion != ver) ? true : false;
        return result;
    }

    public void DumpLog()
    {
    }
}
