/*
 * Builds a socket frame as nested dictionaries: a root holding type, an optional command and
 * content. Content gathers the to list, the msg entries and the activityList entries. Callers add
 * pieces in any order. Type, command, msg and activity entries keep the first value written for a
 * key, and the to list skips repeated ids. GetByte and GetJsonString merge the pieces into content
 * just before serializing with MessagePack or JSON. They leave the pieces in place, so further
 * additions appear on the next call, and ResetData empties everything for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Key names used in the frame dictionaries built below.
/// </summary>
public class KeyName
{
    public const string TYPE = "type";
    public const string COMMAND = "command";
    public const string CONTENT = "content";
    public const string AL = "activityList";
    public const string TO = "to";
    public const string MSG = "msg";
}

public class SocketMessage
{
    Dictionary<string, object> root;
    Dictionary<string, object> content;

    Dictionary<string, object> msgList;
    Dictionary<string, object> activityList;
    List<string> toList;

    string m_Message;
    byte[] m_byte;
    public SocketMessage()
    {
        root = new Dictionary<string, object>();
        content = new Dictionary<string, object>();
        msgList = new Dictionary<string, object>();
        activityList = new Dictionary<string, object>();
        toList = new List<string>();
    }

    /// <summary>
    /// 一旦このメッセージ送ったら、データをリセットできるため、この関数を使ってください。
    /// </summary>
    public void ResetData()
    {
        // The collections are cleared rather than replaced, so content's references to msgList,
        // activityList and toList stay valid. After a reset the root has no type, so SetType can
        // set a new one.
        if (root != null)
        {
            root.Clear();
        }
        if (content != null)
        {
            content.Clear();
        }
        if (toList != null)
        {
            toList.Clear();
        }
        if (msgList != null)
        {
            msgList.Clear();
        }
        if (activityList != null)
        {
            activityList.Clear();
        }
    }

    /// <summary>
    /// type "direct" & "broad" などをセッティングする
    /// たまに"common"をセッティングする
    /// </summary>
    /// <param name="_type"></param>
    public void SetType(string _type)
    {
        // Only the first type is kept and later calls are ignored; Message sets the type once in
        // its constructor.
        if (!root.ContainsKey(KeyName.TYPE))
        {
            root.Add(KeyName.TYPE, _type);
        }
    }

    public void SetCommand(string _key, string _val)
    {
        // The command is stored as a one-entry dictionary under command, for example {"ctrl":
        // value}; like the type, only the first command is kept.
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add(_key, _val);
        if (!root.ContainsKey(KeyName.COMMAND))
        {
            root.Add(KeyName.COMMAND, data);
        }
    }

    public void AddMsg(Dictionary<string, object> _data)
    {
        foreach (string key in _data.Keys)
        {
            AddMsg(key, _data[key]);
        }
    }

    public void AddMsg(string _key, object _data)
    {

        // A repeated key is ignored rather than overwritten, so removeMsgByKey must be called
        // first to change a value.
        if (!msgList.ContainsKey(_key))
        {
            msgList.Add(_key, _data);
        }
    }

    /// <summary>
    /// msgのキーをチェックする。
    /// </summary>
    /// <param name="_key"></param>
    public bool isExistKeyInMsg(string _key)
    {
        return msgList.ContainsKey(_key);
    }

    /// <summary>
    /// _keyによって、そのキーで保存しているものを除く
    /// </summary>
    /// <param name="_key"></param>
    public void removeMsgByKey(string _key)
    {
        if (isExistKeyInMsg(_key))
        {
            msgList.Remove(_key);
        }
    }

    public void AddActivity(Dictionary<string, object> _data)
    {
        foreach (string key in _data.Keys)
        {
            AddActivity(key, _data[key]);
        }
    }


    public void AddActivity(string key, object _data)
    {

        if (!activityList.ContainsKey(key))
        {
            activityList.Add(key, _data);
        }
    }

    public void AddToList(string _id)
    {
        // A linear Contains check keeps each recipient id once, in insertion order.
        if (!toList.Contains(_id))
            toList.Add(_id);
    }

    /// <summary>
    /// to、msg、activityListをcontentにまとめて、rootに入れる。
    /// </summary>
    private void AddContents()
    {
        // A section is added only when it is non-empty, so an empty to, msg or activity list
        // produces no key. Once added, content holds the live collections, so later additions
        // appear without adding them again. A section emptied after being added stays as an empty
        // entry.
        if (toList.Count > 0)
        {
            if (content.ContainsKey(KeyName.TO))
            {
                content[KeyName.TO] = toList;
            }
            else
            {
                content.Add(KeyName.TO, toList);
            }
        }

        if (msgList.Count > 0)
        {
            if (content.ContainsKey(KeyName.MSG))
            {
                content[KeyName.MSG] = msgList;

            }
            else
            {
                content.Add(KeyName.MSG, msgList);

            }
        }

        if (activityList.Count > 0)
        {
            if (content.ContainsKey(KeyName.AL))
            {
                content[KeyName.AL] = activityList;
            }
            else
            {
                content.Add(KeyName.AL, activityList);
            }
        }

        // Content is always placed in the root, even when empty. For example, to ["5"] and msg
        // {id: 3} give {type, content: {to: ["5"], msg: {id: 3}}}.
        if (root.ContainsKey(KeyName.CONTENT))
        {
            root[KeyName.CONTENT] = content;
        }
        else
        {
            root.Add(KeyName.CONTENT, content);
        }
    }

    public byte[] GetByte()
    {
        AddContents();
        // The packed result is also kept in m_byte, but every call packs again from the root.
        m_byte = MsgPack.Pack(root);
        return m_byte;
    }
    /// <summary>
    /// 呼び出すたび使って元のメッセージを破壊しません、
    /// しかし、内容を追加して、変更して、欲しいです。
    /// </summary>
    /// <returns></returns>
    public string GetJsonString()
    {
        AddContents();
        m_Message = MiniJSON.Json.Serialize(root);
        return m_Message;
    }
}
