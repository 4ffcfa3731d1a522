/*
 * Process-wide static cache of CacheProductInfo keyed by product id. PushInfo stores or replaces
 * an entry, and SearchInfo returns it or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class CacheProductMgr
{
    private static Dictionary<string, CacheProductInfo> s_ProductList = new Dictionary<string, CacheProductInfo>();

    public static bool PushInfo(CacheProductInfo info)
    {
        if (s_ProductList == null)
        {
            s_ProductList = new Dictionary<string, CacheProductInfo>();
        }

        // A repeated id replaces the earlier entry. A null info or a null ProductId throws here.
        s_ProductList[info.ProductId] = info;
        return true;
    }

    public static CacheProductInfo SearchInfo(string productId)
    {
        if (s_ProductList == null)
        {
            return null;
        }

        // Returns null for an unknown id.
        if (s_ProductList.ContainsKey(productId))
        { 
            return s_ProductList[productId];
        }

        return null;
    }
}
