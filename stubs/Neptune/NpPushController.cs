// Stand-in for Neptune's NpPushController: local notifications are kept in a registry (a desktop
// host shows none); remote push is a service that isn't there, so registering ends in the error
// callback and no push ever arrives.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Listener of pushes that arrive while the app is in front.</summary>
public interface INpAppForegroundPush
{
}

public static class NpPushController
{
	public delegate void ServerSendSuccess();
	public delegate void ServerSendError();

	static readonly Dictionary<int, string> notifications = new Dictionary<int, string>();

	public static void InitPush(string senderId, ServerSendSuccess success, ServerSendError error)
	{
		error();
	}

	public static void SetAppForegroundPushListener(GameObject receiver, INpAppForegroundPush listener)
	{
		// No push arrives on a desktop host, so there is nothing to hand on.
	}

	public static bool IsPushAction()
	{
		return false;
	}

	/// <summary>The parameters of the push that started the app: none.</summary>
	public static Dictionary<string, string> GetPushParam()
	{
		return null;
	}

	public static void PushParamClear()
	{
		// No push started the app, so there is nothing to clear.
	}

	public static void LocalPushSend(string message, int requestId, int waitSeconds, int requestCode, int badge)
	{
		notifications[requestCode] = message;
	}

	public static void CancelLocalNotifications(int requestCode)
	{
		notifications.Remove(requestCode);
	}

	public static void CancelAllLocalNotifications()
	{
		notifications.Clear();
	}

	/// <summary>The request codes of the local notifications still set.</summary>
	public static List<int> GetRegisterNotification()
	{
		return new List<int>(notifications.Keys);
	}
}
