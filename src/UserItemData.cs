using UnityEngine;

/// <summary>
/// ユーザが保有するアイテムデータです。
/// </summary>
public class UserItemData
{

	/// <summary>
	/// The TOPAZ item id is also used as its image id.
	/// </summary>
	public static int TOPAZ_IMG_ID = (int)ITEM_ID.TOPAZ;

	/// <summary>
	/// アイテムID
	/// </summary>
	private int itemId;
	/// <summary>
	/// アイテム所持数
	/// </summary>
	private int num;
	/// <summary>
	/// アイテム名
	/// </summary>
	private string name;

	public UserItemData( int _itemId, int _num, string _name ){
		itemId= _itemId;
		num = _num;
		name = _name;
	}

	/// <summary>
	/// A field missing from the JSON leaves its default: 0 for the id and the count, null for the
	/// name.
	/// </summary>
	public UserItemData(JSONObject json)
	{
		///********** 開発者向けメモ ********************************************///
		/// 
		/// アイテム情報の中には同じアイテムIDを２つ持つ場合がある。
		/// サーバでは、descriptionが "[アイテム種別：ASSETTYPE_PIECE]" の場合と、ASSETTYPE_PIECE以外の場合で保有している。
		/// そのため、アイテムを取得するサーバから通知されるitemIdを使用する場合、サーバで取得したアイテム一覧をもとに取得する必要性がある。
		/// 現状クライアントでは、itemId(assetValue)のみで見ているため、ピースアイテムが複数のアイテムとして見えてしまう。
		/// 
		///*************************************************************************///
		if (json.HasField("assetValue")) {
			itemId = json.GetInt ("assetValue",0);
		}
		if (json.HasField("assetNum")) {
			num = json.GetInt ("assetNum",0);
		}
		if (json.HasField("name")) {
			name = json.GetString ("name", string.Empty);
		}
	}
	#region --- プロパティ篇
	/// <summary>
	/// 保有アイテムIDを返します。
	/// </summary>
	public int ItemId{ get { return itemId; } }
	/// <summary>
	/// 保有アイテム数を返します。
	/// </summary>
	public int Num{ get { return num; } }
	/// <summary>
	/// 保有アイテム名を返します。
	/// </summary>
	public string Name{ get { return name; } }
	#endregion

	/// <summary>
	/// アイテムIDで検索して画面表示上の単位名称を取得する
	/// </summary>
	/// <returns>The unit name by itemI d.</returns>
	/// <param name="_itemId">Item identifier.</param>
	static public string GetUnitNameByItemID( int _itemId )
	{
		string retName = string.Empty;
		switch (_itemId) {
		// These three ids use the COLLECTION_PIECE unit; every other id, unknown ones included,
		// falls back to COLLECTION_SHEET.
		case (int)ITEM_ID.LIFE_POTION_ALL:
		case (int)ITEM_ID.FORCE_AROUSAL:
		case (int)ITEM_ID.TOPAZ:
			retName = UIManager.LocalizeKey ("COLLECTION_PIECE");
			break;
		default:
			retName = UIManager.LocalizeKey ("COLLECTION_SHEET");
			break;
		}
		return retName;
	}
	static public string GetUnitNameByItemID( ITEM_ID _id )
	{
		return GetUnitNameByItemID ((int)_id);
	}


	/// <summary>
	/// アイテムIDとUITextureを渡してUITextureに適した画像をセットするだけ
	/// </summary>
	static public void SetItemTexture( int itemId, UITexture ut )
	{
		AssetManager.SetItemTexture (itemId, ut);
	}

	static public Texture GetItemTexture( int itemId )
	{
		return AssetManager.GetItemTexture (itemId);
	}

	/// <summary>
	/// アイテム定義ID
	/// </summary>
	public enum ITEM_ID
	{
		BORG_COIN = 1,							//	BORGコイン
		MATERIAL_BOOST					= 2,	//	素材ブースト
		ARENA_COIN						= 3,	//	クラッシュバトルコイン
		MINI_BOOST						= 4,	//	豪華同時活性ブーストチケット
		GATE_KEY						= 5,	//	次元極地探索カギ
		TELDEVO_COIN						= 6,	//	エレストコイン
		LOGIN_BONUS_COIN				= 12,	//	ログインボーナスコイン
		DIVINE_TROPHY					= 16,	//	究極スキルのトロフィー
		ANNIVERSARY_COIN				= 41,	//	アニバーサリーコイン
		LIFE_POTION_ALL					= 46,	//	いのちの秘薬(SR)
		LIFE_POTION_HALF				= 47,	//	いのちの秘薬(R)
		FORCE_AROUSAL					= 48,	//	究極スキル発動チケット
		FORCE_OPEN						= 49,	//	究極スキル開放チケット
		TOPAZ							= 50,	//	トパーズ
		GACHA_TICKET_RARE10				= 62,	//	レアガチャチケット参加券1枚<10連チケット>
	}

	/// <summary>
	/// アイテム種別
	/// サーバのModelCommon参照
	/// </summary>
	public enum ITEM_TYPE
	{
		/// <summary>
		/// Numbered from 1 upward in order up to TOPAZ (20), then explicit values; keep the order
		/// so the implicit numbers do not shift.
		/// </summary>
		BORG_COIN = 1,					//	BORGコイン
		MATERIAL_BOOST,					//	素材ブースト
		ARENA_COIN,						//	クラッシュバトルコイン
		GATE_KEY,						//	次元極地探索カギ
		TELDEVO_COIN,						//	エレストコイン
		SPECIAL_CHARACTER,				//	特別配布種族ガチャ権付きモンスター
		GACHA_TICKET,					//	ガチャチケット
		SPECIAL_ITEM,					//	モンスターガチャで配布する事のあるアイテム
		MONSTER_TICKET,					//	モンスターガチャ
		SEVENTH_COIN,					//	セブンスコイン
		EVENT_KEY,						//	イベントカギ
		TROPHY,							//	トロフィー
		DIVINE_EVENT_KEY,				//	究極イベントカギ
		VOTING_CARD,					//	投票券
		SEED,							//	不思議な種
		ANNIVERSARY_COIN,				//	アニバーサリーコイン
		LIFE_RECOVERY,					//	命の雫(全回復以外)
		FORCE_AROUSAL,					//	ターンメーター管理ガチャ券(発動権)
		FORCE_OPEN,						//	ターンメーター管理ガチャ券(オープン権)
		TOPAZ,							//	トパーズ
		ARTIFACT_TREASURE = 22,			//	エレ祭の財宝
		REBIRTH_ITEM = 25,				//	再臨アイテム
		STUFF_ITEM = 28,				//	ユーザーが配布などで入手できるアイテム
	}
}
