/*
 * Collects key/value pairs and renders them as a comma-separated list of "key":value entries, with
 * no surrounding braces. String values are quoted and escaped, and int values are written bare.
 * Each Add appends a matching flag to m_isIntValue. RequestValue reads that flag by position while
 * enumerating the dictionary keys, then clears both collections so the same instance can collect
 * the next set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class APIRequestCreater
{
    private Dictionary<string, string> m_paramList;
    /// <summary>
    /// Holds one flag per successful Add, true for int values. RequestValue reads it by the running
    /// index i, so it must stay the same length as m_paramList.
    /// </summary>
    private List<bool> m_isIntValue;

    // コンストラクタ
    public APIRequestCreater()
    {
        m_paramList = new Dictionary<string, string>();
        m_isIntValue = new List<bool>();
    }

    // 項目の追加
    public void Add(string key, string value)
    {
        // A duplicate key makes Dictionary.Add throw before the flag is appended, so the two
        // collections keep equal lengths.
        m_paramList.Add(key, value);
        m_isIntValue.Add(false);
    }
    public void Add(string key, int value)
    {
        m_paramList.Add(key, value.ToString());
        m_isIntValue.Add(true);
    }

    // 値を返す
    public string RequestValue()
    {
        if (m_paramList == null || m_paramList.Count == 0)
        {
            return string.Empty;
        }

        StringBuilder builder = new StringBuilder();
        int nKeyCount = m_paramList.Count;
        int i = 0;

        foreach(string nKey in m_paramList.Keys)
        {
            builder.Append(ConvertStr(nKey) + ":");
            if (m_isIntValue[i])
            {
                builder.Append(m_paramList[nKey]);
            }
            else
            {
                builder.Append(ConvertStr(m_paramList[nKey]));
            }
            i++;

            // Adds a comma only between entries. For example, Add("a","x") then Add("n",5) gives
            // "a":"x","n":5.
            if (i < nKeyCount)
            {
                builder.Append(",");
            }
        }

        // clear
        m_paramList.Clear();
        m_isIntValue.Clear();

        return builder.ToString();
    }
    private string ConvertStr(string str)
    {
        // Null or empty strings become "", so a key with an empty value gives "key":"".
        if (str == null)
        {
            str = string.Empty;
        }
        // Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
        // are not doubled again. For example, a"b\ becomes "a\"b\\".
        return "\"" + str.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
