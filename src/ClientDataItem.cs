/*
 * One client-side value tied to a target id, with a modified flag raised only when SetVal actually
 * changes the value. Persistence uses LocalBaseData's string buffer. LoadDataString pops the
 * target id and then the value, and GetDataString pushes them in that same order, so the two
 * methods must stay in step.
 */
using UnityEngine;

public class ClientDataItem : LocalBaseData
{
    private int m_nTargetId;
    private int m_nVal;
    private bool m_bModified;

    // コンストラクタ
    public ClientDataItem()
    {
        m_nTargetId = 0;
        m_nVal = 0;
        m_bModified = false;
    }

    public int TargetId
    {
        get { return m_nTargetId; }
        set { m_nTargetId = value; }
    }

    public int Val
    {
        get { return m_nVal; }
    }

    public bool IsModified
    {
        get { return m_bModified; }
    }

    public int GetVal()
    {
        return m_nVal;
    }

    public bool SetVal(int val)
    {
        // Only a real change stores the value, marks the item modified and returns true. Setting
        // the same value returns false and leaves the flag unchanged.
        if (m_nVal != val)
        {
            m_nVal = val;
            m_bModified = true;
            return true;
        }
        return false;
    }

    public void ClearModified()
    {
        // The only way to lower the modified flag.
        m_bModified = false;
    }

    public void DumpLog(int id)
    {
    }


    // **********************************************
    // ロード
    // **********************************************
    public override bool LoadDataString(string strData)
    {
        SetStringData(strData);

        m_nTargetId = PopInt();
        // Loading writes the field directly, so a freshly loaded item is not marked modified.
        m_nVal = PopInt();

        return true;
    }


    // **********************************************
    // セーブ
    // **********************************************
    public override string GetDataString()
    {
        ResetWork();

        // The push order must match the pop order in LoadDataString.
        PushData(m_nTargetId);
        PushData(m_nVal);

        return m_oStrData;
    }
}
