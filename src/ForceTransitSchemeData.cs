/*
 * Describes a forced screen transition requested from outside the normal flow, such as joining a
 * multi room, answering a friend application or a push multi call. One of the init methods fixes
 * the transition type and the user code it carries. decodePassCode builds an instance that way
 * from a pass code, and encodePassCode turns an instance back into that code. A push multi call
 * starts on hold until endHold releases it, and transitedRoute records each route taken so it is
 * not run twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ForceTransitSchemeData
{
    #region Enum
    public enum TransitType
    {
        UNKNOWN = 0,
        MULTIJOIN,
        ARENAJOIN, //保留
        BROTHERAPPLY,
        PUSHMULTICALL,
    }
    #endregion

    #region Field & Property
    private TransitType m_transitType;
    private bool m_isHold;
    private string m_hostUserCode;
    private string m_applyerUserCode;
    
    public string HostUserCode
    {
        get
        {
            return m_hostUserCode;
        }
    }
    public TransitType GetTransitType
    {
        get
        {
            return m_transitType;
        }
    }

    public string ApplyerUserCode
    {
        get
        {
            return m_applyerUserCode;
        }
    }
    public bool IsHold
    {
        get
        {
            return m_isHold;
        }
    }
    #endregion

    /**  マルチ参加のためのスキーマ受け取り */
    public bool initForMultiJoin(string hostUserCode)
    {
        // Only the host code and type are set. The hold flag keeps its current value, which is
        // false on a fresh instance.
        m_hostUserCode = hostUserCode;
        m_transitType = TransitType.MULTIJOIN;
        return true;
    }

    /** 友人マルチルーム合流する用 */
    public bool initForBrotherApply(string applyerUserCode)
    {
        m_applyerUserCode = applyerUserCode;
        m_transitType = TransitType.BROTHERAPPLY;
        return true;
    }
    /** 表示強制転送保留　*/
    public bool initForPushMultiCall(string hostUserCode)
    {
        m_hostUserCode = hostUserCode;
        m_transitType = TransitType.PUSHMULTICALL;
        m_isHold = true;
        return true;
    }

    private List<string> m_transitedRoute = new List<string>();
    /** [ky] m_transitedRoute内の画面遷移を重複実行すると巡回するため防ぐ */
    public bool transitedRoute(string routeName)
    {
        // Returns false for a route already recorded, so a caller can stop a transition that would
        // loop. For example, routes A, B, A give true, true, false.
        if (m_transitedRoute.Contains(routeName)) 
        {
            return false;
        }
        m_transitedRoute.Add(routeName);
        return true;
    }

    /** クエリのホストユーザーが自分自身の場合true */
    public bool isHostEqualSelf()
    {
        // String.Equals returns false for a null argument, so an instance built by
        // initForBrotherApply, which has no host code, cannot match the current user.
        if (masterDataManager.isInstance && masterDataManager.Instance.userDataInfo != null && masterDataManager.Instance.userDataInfo.UserCode.Equals(m_hostUserCode))
        {
            return true;
        }
        return false;
    }

    public void endHold()
    {
        // Only a push multi call has a hold to release. For any other type the flag is left
        // untouched and an error is logged.
        if (m_transitType == TransitType.PUSHMULTICALL)
        {
            m_isHold = false;
        }
        else
        {
            Debug.LogError("endHold at illegular transitType=" + m_transitType);
        }
    }

    #region PassCode
    /** パスコードにエンコードする. スキームのクエリに直に付けられるように、一切のquerySet,encode系は不要 */
    static public string encodePassCode(ForceTransitSchemeData data)
    {
        string encodedCode;

        // The pass code is the user code itself: the applicant's code for a friend application,
        // and the host's code for every other type.
        if (data.GetTransitType == TransitType.BROTHERAPPLY)
        {
            encodedCode = data.ApplyerUserCode;
        }
        else
        {
            encodedCode = data.HostUserCode;
        }

        if (string.IsNullOrEmpty(encodedCode))
        {
            UnityEngine.Debug.LogError("encodePassCode code is nullempty");
        }
        return encodedCode;
    }

    /** パスコードの情報を戻す. スキームのクエリに直に付けられるように、一切のqueryGet,デコード等は不要 */
    /** ロジックと密接なパラメータを渡すのはよくないが、とりあえずやっちゃうことにした */
    static public bool decodePassCode(string encodedCode, TransitType transitType, out ForceTransitSchemeData data)
    {
        
        data = null;

        if (string.IsNullOrEmpty(encodedCode))
        {
            Debug.LogError("decodePassCode: encodedCode is null");
            return false;
        }

        string userCode = encodedCode;

        data = new ForceTransitSchemeData();
        // The transit type is not part of the code, so it must be the same type the code was
        // encoded from. data is already non-null when the default branch returns false, so callers
        // should go by the return value.
        switch (transitType)
        {
            case TransitType.BROTHERAPPLY:
                data.initForBrotherApply(userCode);
                break;
            case TransitType.MULTIJOIN:
                data.initForMultiJoin(userCode);
                break;
            case TransitType.PUSHMULTICALL:
                data.initForPushMultiCall(userCode);
                break;
            default:
                UnityEngine.Debug.LogError("decodePassCode: irregular transitType=" + transitType);
                return false;
        }
        return true;
    }
    #endregion

    /** フォース転送を行うステートが帰着したときに遷移した路線をコンソールに列挙する   */
    [System.Diagnostics.Conditional("DEV_BUILD")]
    public void dumpTransitedRoute()
    {
        // Calls to this method are dropped from builds where DEV_BUILD is not defined. The color
        // tags are Unity rich text for the console.
        string text = "<color=aqua>ForceTransitSchemeData dumpTransitedRoute-----------";
        foreach (var route in m_transitedRoute)
        {
            text += "\n+--" + route;
        }
        text += "</color>";

        Debug.Log(text);
    }
    
}
