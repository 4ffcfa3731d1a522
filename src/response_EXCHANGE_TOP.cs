/*
 * Turns each key of the exchange response into an int tab id mapped to a list of ExchangeListData,
 * built through response_EXCHANGE_TOP_ITEM.
 */
using UnityEngine;
using System.Collections.Generic;

public class response_EXCHANGE_TOP : responseBase 
{
	public Dictionary<int, List<ExchangeListData>> exchangeList = new Dictionary<int, List<ExchangeListData>>();

	/*
		"exchangeList":
		{
			"2": // タブ種別内でIDを持つ
			[
				{
				},
				{
				}
			],
			"3":
			{
			},
			"4":
			{
			},
			"5":
			{
			},
			"500":
			{
			}
		}
	*/
	public response_EXCHANGE_TOP(JSONObject json)
    {
		if (json == null || json.keys == null)
        {
			// A null or keyless response gives an empty dictionary.
			exchangeList = new Dictionary<int, List<ExchangeListData>>();
            return;
        }
		foreach(string key in json.keys)
		{
			JSONObject jsonExchange = json.GetJSONObject(key);
            if( jsonExchange == null ){
                continue;
            }
			// An array value yields one entry per element, and a single object yields a
			// one-element list, so every tab maps to a list either way.
			if (jsonExchange.IsArray)
            {
				List<ExchangeListData> listExchange = new List<ExchangeListData>();
				foreach (JSONObject jsonArrayData in jsonExchange.list)
				{
					response_EXCHANGE_TOP_ITEM d = new response_EXCHANGE_TOP_ITEM(jsonArrayData);
					listExchange.Add(d.CreateExchangeListData());
				}
				// int.Parse throws on a non-numeric key, so every top-level key must be a number.
				exchangeList.Add(int.Parse(key), listExchange);
			} else {
				// " 3" " 4" " 5" " 500"
				response_EXCHANGE_TOP_ITEM d = new response_EXCHANGE_TOP_ITEM(jsonExchange);
				List<ExchangeListData> listExchange = new List<ExchangeListData>{ d.CreateExchangeListData() };
				exchangeList.Add(int.Parse(key), listExchange);
			}
		}
	}
}
