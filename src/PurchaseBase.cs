/*
 * In-app purchase contract: initialize, fetch product info through a callback, then buy one
 * product by passing a component and three callback names.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 課金
/// </summary>
interface PurchaseBase
{
	void Init ();
	void RequestProducts (string[] products, Action<List<CacheProductInfo>> callback);
	void Purchase (string productId, UnityEngine.Component client, string strSuccessCB, string strErrorCB, string strCancelCB);
}
