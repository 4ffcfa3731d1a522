/*
 * Describes one item-menu entry: which screen it opens, its prompt text, its image name and a
 * version number, built either with defaults or from a JSON object.
 */
using UnityEngine;

public class ItemMenuData
{
	public enum ITEM_MENU_TYPE
	{
		ITEM_LIST = 1,
		EXCHANGE,
		WORKSHOP
	}
	public ItemMenuData()
	{
		MenuType = ITEM_MENU_TYPE.ITEM_LIST;
		Description = string.Empty;
		ImageName = string.Empty;
		Version = 0;
	}

	public ItemMenuData( JSONObject json ) {
		// A missing "transtionType" key gives 0, which matches no named ITEM_MENU_TYPE member,
		// unlike the ITEM_LIST default of the parameterless constructor.
		MenuType = ( ITEM_MENU_TYPE )json.GetInt( "transtionType", 0 );
		Description = json.GetString( "wordingPushing", string.Empty );
		ImageName = json.GetString( "imagePath", string.Empty );
		Version = json.GetInt( "version", 0 );
	}
	public ITEM_MENU_TYPE MenuType
	{
		get;
		private set;
	}
	public string Description
	{
		get;
		private set;
	}

	public string ImageName
	{
		get;
		private set;
	}
	public int Version
	{
		get;
		private set;
	}
}
