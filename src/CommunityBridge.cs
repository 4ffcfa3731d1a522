/*
 * Opens the game's community page on Android. If the community app's package has a launch intent,
 * it starts a VIEW intent on a custom-scheme URI that carries the game id and the back scheme;
 * otherwise it opens a web landing page in the browser. Every Java object is reached through
 * Unity's JNI wrappers, and most are disposed by using blocks.
 */
using System;

public class CommunityBridge
{
    public static void OfficialCommunityHandler()
    {
        // Both the app URI and the web URL are built from these two values.
        string gameId = "YOUR_LOBI_GAME_ID";
        string scheme = "estw://";
        OpenOfficialCommunity_android(gameId, scheme);
    }

    static void OpenOfficialCommunity_android(string gameId, string scheme)
    {
        using (UnityEngine.AndroidJavaClass unityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (UnityEngine.AndroidJavaObject currentActivity = unityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
        using (UnityEngine.AndroidJavaObject packageManager = currentActivity.Call<UnityEngine.AndroidJavaObject>("getPackageManager"))
        {
            UnityEngine.AndroidJavaObject intent = null;
            // The package manager returns null when the package isn't installed; any exception is
            // swallowed, so it is treated the same as not installed.
            try {
                intent = packageManager.Call<UnityEngine.AndroidJavaObject>("getLaunchIntentForPackage", "com.kayac.nakamap");
            } catch (Exception) {}

            if (intent == null)
            {
                UnityEngine.Application.OpenURL("https://web.lobi.co/special/community-lp/" + gameId + "?backScheme=" + scheme + "://");
            }
            else
            {
                // The launch intent only serves as a check that the app is installed; it is
                // disposed here, and a separate VIEW intent is built below.
                intent.Dispose();
                using (UnityEngine.AndroidJavaObject activity = new UnityEngine.AndroidJavaObject("android.content.Intent"))
                using (UnityEngine.AndroidJavaClass uri = new UnityEngine.AndroidJavaClass("android.net.Uri"))
                {
                    // setAction and setData return the Intent itself, hence
                    // Call<AndroidJavaObject>; the returned wrappers are not kept.
                    activity.Call<UnityEngine.AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                    activity.Call<UnityEngine.AndroidJavaObject>("setData", uri.CallStatic<UnityEngine.AndroidJavaObject>("parse", "lobi://game_community?gameId=" + gameId + "&backScheme=" + scheme));
                    // Starts the intent from Unity's current activity, which the outer using block
                    // obtained.
                    currentActivity.Call("startActivity", activity);
                }
            }
        }
    }
}
