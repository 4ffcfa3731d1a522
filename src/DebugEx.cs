using UnityEngine;
using System.Diagnostics;

//! Debug優先拡張クラス
/*
    StackOverflow等で呼ぶのは終端メソッドに限定したほうがいい
*/
public static class DebugEx
{
    /*
        Assert：スタックトレースを伴うfalse/trueの場合の分岐メソッド<!br>
        param1  条件式<!br>
        param2  条件に違反した場合の出力メッセージ
    */
    [Conditional("_GHOST_DEBUG")]
    public static void Assert(bool condition, string message) 
    {
        if (condition) return; // 成功した場合何かする必要もないので抜けて終了

        Debug.LogError("Assert!(cause this is false.): " + message);               // エラーログ
    }

#if (UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX || UNITY_IOS || UNITY_ANDROID || UNITY_WIIU || UNITY_PSP2 || UNITY_PS4 || UNITY_XBOX360 || UNITY_XBOXONE || UNITY_3DS || UNITY_WP8 || UNITY_IPHONE || UNITY_METRO  || UNITY_BLACKBERRY || NET) && !UNITY_TIZEN

    [Conditional("_GHOST_DEBUG")]
    public static void LogRed(string message)
    {
        Debug.Log("<color=red>" + message + "</color>");
    }

    /// <summary>
    /// ライム色で文字表示(Unisc限定)
    /// </summary>
    [Conditional("_GHOST_DEBUG")]
    public static void LogLime(string message) {
        Debug.Log("<color=lime>" + message + "</color>");
    }
#endif
}
