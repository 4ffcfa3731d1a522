using UnityEngine;

/// <summary>
/// Stand-in for the ad-measurement SDK of the Taiwan build: events and payments are only logged,
/// nothing is sent anywhere.
/// </summary>
public static class TWFoxtrack
{
	/// <summary>イベント (ステージ到達など) の計測</summary>
	public static void sendEvent(int eventId, string userCode)
	{
		Debug.Log("Foxtrack event " + eventId + " user=" + userCode);
	}

	/// <summary>課金の計測</summary>
	public static void sendPayment(string productId, int quantity, string currency, double price, string userCode)
	{
		Debug.Log("Foxtrack payment " + productId + " x" + quantity + " " + price + " " + currency + " user=" + userCode);
	}
}
