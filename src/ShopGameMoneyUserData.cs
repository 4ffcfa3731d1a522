/*
 * Holds one game-money shop product, filled through its properties; IsExchangable accepts it only
 * when the id, name, amount and price are all set.
 */
using System;

public class ShopGameMoneyUserData
{
	int shop_asset_id;
	string product_name;
	int gameMoneyNum;
	int price;
    ShopData.SHOP_TAB_TYPE tabType;
	
    public int ShopAssetId { get{return shop_asset_id; } set{ shop_asset_id = value; } }
    public string ProductName{ get{return product_name; } set{ product_name = value; } }
    public int GameMoneyNum{ get{return gameMoneyNum; } set{ gameMoneyNum = value; } }
    public int Price{ get{return price; } set{ price = value; } }
    public bool NewFlg { get;set; }
    public ShopData.SHOP_TAB_TYPE TabType { get{return tabType; } set{ tabType = value; } }
	
	public ShopGameMoneyUserData()
	{
		shop_asset_id = 0;
		product_name = string.Empty;
		gameMoneyNum = 0;
		price = 0;
	}

	public bool IsExchangable()
	{
		// Zero and an empty name count as unset; a null ProductName would make Equals throw.
		bool result =
			shop_asset_id != 0
			&& ! product_name.Equals(string.Empty)
			&& gameMoneyNum != 0
			&& price != 0;
		return result;
	}

	public void DumpLog( int id )
	{
	}
}
