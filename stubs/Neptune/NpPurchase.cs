// Stand-in for Neptune's billing layer (NpPurchaseParentController, NpPurchaseController,
// NpPurchaseAuMarket, NpAuMarketReceiptData): a store that sells nothing. A purchase ends in the
// error callback as a store that refuses; a retry finds no unfinished transaction; a product list is empty.
using System;

public static class NpPurchaseParentController
{
	public delegate void requestCallback(string response);
	public delegate void requestErrorCallback(int state, string errorCode);
	public delegate void RetryTransactionSuccessCallback(int retryState, string response);
	public delegate void RetryTransactionErrorCallback(int retryState, string response, string errorCode);

	/// <summary>The id of the game server's purchase activity, which a store's answers would be keyed by.</summary>
	public static void SetPurchaseId(string purchaseId)
	{
		// This store never answers with a purchase, so nothing is keyed by it.
	}
}

public static class NpPurchaseController
{
	/// <summary>retryState of a retry that found no unfinished transaction.</summary>
	const int NoTransaction = 201;

	/// <summary>purchaseState and error code of a purchase that the store refused.</summary>
	internal const int Refused = 3;

	public static void PurchaseInit(string publicKey, NpPurchaseParentController.RetryTransactionSuccessCallback success, NpPurchaseParentController.RetryTransactionErrorCallback error)
	{
		RetryTransaction(success, error);
	}

	public static void Purchase(string productId, bool consumable, Action<string> success, Action<int, string, string> error, Action cancel)
	{
		error(Refused, string.Empty, Refused.ToString());
	}

	/// <summary>The store's prices of the products asked: this store sells nothing, so it lists none.</summary>
	public static void RequestProducts(NpPurchaseParentController.requestCallback success, NpPurchaseParentController.requestErrorCallback error, string[] productIds)
	{
		success("[]");
	}

	public static void RetryTransaction(NpPurchaseParentController.RetryTransactionSuccessCallback success, NpPurchaseParentController.RetryTransactionErrorCallback error)
	{
		error(NoTransaction, string.Empty, string.Empty);
	}
}

public class NpAuMarketReceiptData
{
	public string ItemId;
	public string Receipt;
	public string Signature;
}

public class NpPurchaseAuMarket
{
	public void Init(Action success)
	{
		success();
	}

	public void Purchase(string productId, Action<NpAuMarketReceiptData> success, Action<string> error)
	{
		error(NpPurchaseController.Refused.ToString());
	}

	public void RetryTransaction(Action<bool, NpAuMarketReceiptData> success, Action<string> error)
	{
		success(false, null);
	}

	/// <summary>Closes the store's transaction of a purchase; this store has none open.</summary>
	public void SuccessPurchase(Action success, Action<string> error)
	{
		error(NpPurchaseController.Refused.ToString());
	}
}
