using UnityEngine;
using SELLEVIK.Zenbevan.Script;

[CpLuaClass]
public class LuaAPICaller : MonoBehaviour
{
    string m_success;
    string m_fail;
    CpLuaSandbox m_sandbox;
    /// <summary>
    /// detect whether need to access server or not by id.
    /// </summary>
    /// <param name="sandbox">sandbox.</param>
    /// <param name="id">API Access ID</param>
    /// <param name="parameterTable">Parameter table.</param>
    /// <param name="_success">Success callback lua function name.</param>
    /// <param name="_fail">Fail callback lua function name.</param>
    public void Access(CpLuaSandbox sandbox, int id, APIAccessParameter accessParameter, DictionaryTable parameterTable, string _success, string _fail)
    {
        m_success = _success;
        m_fail = _fail;
        m_sandbox = sandbox;

        //そもそもパラメーターが空の場合
        if ((accessParameter == null) && (parameterTable != null))
        {
            accessParameter = new APIAccessParameter();
        }

        if (parameterTable != null)
        {
            accessParameter.m_parameterDictionary = parameterTable;
        }
       
        // The agent replies by calling the Success or Fail method names given here; renaming those
        // methods breaks the reply.
        APIAgent.Instance.Access((APIAccessId.ID)id, this, "Success", "Fail", accessParameter, false);
    }

    void Success()
    {
        DoCallback(m_success);
    }

    void Fail()
    {
        DoCallback(m_fail);
    }

    void DoCallback(string callback)
    {
        // return when this object is destroyed.
        if (gameObject == null) return;

        if ((m_sandbox != null) && !string.IsNullOrEmpty(callback))
        {
            // Failed Lua calls are logged, not thrown, so the API reply path keeps going.
            if (!m_sandbox.CallLuaFunction(callback))
            {
                Debug.LogError(m_sandbox.LastErrorMessage);
            }
        }
    }
}
