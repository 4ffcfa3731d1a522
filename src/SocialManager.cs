/*
 * Builds post text and opens it in LINE through its URL scheme, or tweets it through NpTwitter.
 * Invite posts add the invite URL from master data with the invite type's number on the end. Multi
 * and brother posts add an app-scheme URL: the host name and a code query built from
 * ForceTransitSchemeData and encodePassCode. OpenLine escapes the whole text once before handing
 * it over.
 */
using UnityEngine;

// LINE と Twitter への投稿。LINE は URL スキームでアプリを開き、招待 URL にはアプリのスキーム（FirstExecManager が受け取ります）を付けます。
public class SocialManager
{
	const string LINE_SCHEME_MSG = "line://msg/text/";		// LINE にテキストを渡すスキーム
	const string LINE_SCHEME_BOOT = "line://";				// LINE を起動するだけのスキーム
	const string GAME_SCHEME = "es-telbetix://";			// アプリ自身のスキーム（FirstExecManager と同じ）
	const string GAME_SCHEME_HOST_MULTI = "joinmulti";
	const string GAME_SCHEME_HOST_BROTHER = "broapply";
	const string GAME_SCHEME_PARAM_CODE = "code";

	/// <summary>
	/// Empty when no user data is loaded, so the brother message then shows an empty code.
	/// </summary>
	static string MyUserCode
	{
		get
		{
			userData user = masterDataManager.Instance.userDataInfo;
			return user != null ? user.UserCode : string.Empty;
		}
	}

	// 友達招待の URL（種類の番号を付けたもの）
	static string InviteUrl(SocialFriendInviteData.INVITE_TYPE type)
	{
		SocialFriendInviteData data = masterDataManager.Instance.socialData.friendInviteData;
		// Appends the enum's integer value as text, so a value of 1 gives inviteUrl + "1". Empty
		// when there is no invite data.
		return data != null ? data.inviteUrl + (int)type : string.Empty;
	}

	static void OpenLine(string text)
	{
		// EscapeDataString percent-encodes everything, including newlines and the embedded URL, so
		// the whole post travels as one part of the LINE URL.
		Application.OpenURL(LINE_SCHEME_MSG + System.Uri.EscapeDataString(text));
	}

	// マルチ募集で LINE に投稿する文（確認画面にも出します）
	public static string GetLineConnectForMultiMessage(int stageId)
	{
		string stageName = QuestManager.Instance.GetStageNameWithAreaName(stageId);
		// {0} is filled with the stage name joined with its area name.
		return string.Format(UIManager.LocalizeKey("MULTI_LINE_POST_MESSAGE", "{0}を一緒に遊ぼう！"), stageName);
	}

	// ブラザー申請で LINE に投稿する文（確認画面にも出します）
	public static string GetLineConnectForBrotherApplyMessage()
	{
		return string.Format(UIManager.LocalizeKey("BROTHER_LINE_POST_MESSAGE", "ブラザーになろう！ユーザーコード：{0}"), MyUserCode);
	}

	// 友達招待を LINE に投稿します
	public static void LineConnectForInvite()
	{
		SocialFriendInviteData data = masterDataManager.Instance.socialData.friendInviteData;
		string message = data != null ? data.inviteMessage : string.Empty;
		OpenLine(message + "\n" + InviteUrl(SocialFriendInviteData.INVITE_TYPE.LINE));
	}

	// マルチ募集を LINE に投稿します。受け取った人はスキームからこのホストのルームへ入ります。
	public static void LineConnectForMulti(int stageId)
	{
		ForceTransitSchemeData data = new ForceTransitSchemeData();
		data.initForMultiJoin(MyUserCode);
		// Stores the stage id under lastHostStageId before LINE opens.
		LocalQuestMgr.Add_SnsSchemeSaveData("lastHostStageId", stageId);
		// Shape: GAME_SCHEME + host + "?code=" + the encoded data.
		string url = GAME_SCHEME + GAME_SCHEME_HOST_MULTI + "?" + GAME_SCHEME_PARAM_CODE + "=" + ForceTransitSchemeData.encodePassCode(data);
		OpenLine(GetLineConnectForMultiMessage(stageId) + "\n" + url);
	}

	// ブラザー申請を LINE に投稿します
	public static void LineConnectForBrotherApply()
	{
		ForceTransitSchemeData data = new ForceTransitSchemeData();
		data.initForBrotherApply(MyUserCode);
		string url = GAME_SCHEME + GAME_SCHEME_HOST_BROTHER + "?" + GAME_SCHEME_PARAM_CODE + "=" + ForceTransitSchemeData.encodePassCode(data);
		OpenLine(GetLineConnectForBrotherApplyMessage() + "\n" + url);
	}

	// LINE を起動するだけ
	public static void LineConnectBootOnly()
	{
		Application.OpenURL(LINE_SCHEME_BOOT);
	}

	// Twitter に投稿します（additionalMsg は URL の後に付けます）
	public static void TwitterConnect(string message, string url, string additionalMsg)
	{
		string text = message + "\n" + url;
		if (!string.IsNullOrEmpty(additionalMsg)) text += "\n" + additionalMsg;
		// The white list is switched off before each tweet.
		NpSingleton<NpTwitter>.Instance.UseWhiteList = false;
		// Both outcomes are only logged; the caller never learns the result.
		NpSingleton<NpTwitter>.Instance.Tweet(text, () => Debug.Log("Tweet complete"), error => Debug.LogWarning("Tweet failed: " + error));
	}
}
