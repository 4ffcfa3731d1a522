using UnityEngine;

/// <summary>
/// One drop's data: mana or experience, with its position and animation progress.
/// </summary>
public class gb2EnemyDropData {
	
	//	ドロップ変更
	public enum _DROP_ITEM_TYPE{
		_DROP_ITEM_TYPE_NONE = 0,	//	なし
		_DROP_ITEM_TYPE_MANA,		//	マナ
		_DROP_ITEM_TYPE_EXP,			//	経験値
	};

	public _DROP_ITEM_TYPE	itemType;	//	ドロップアイテムタイプ

	//	ドロップステート
	public enum _DROP_STATE{
		_DROP_STATE_INIT = 0,	//	最初
		_DROP_STATE_ANIME1,		//	ドロップ時アニメ
		_DROP_STATE_ANIME2,		//	流れるアニメ
		_DROP_STATE_DESTROY,		//	消滅
	};

	//	ドロップステータス
	public _DROP_STATE	state;		//	ドロップの状態

	public int			animeStep;	//	アニメステータス
	public GameObject	obj;

	//　ドロップアイテム固有
	public int	manaNum;	//	マナ数

	//　EXPドロップアイテム固有
	public int	expNum;		//　経験値量
	public GameObject	subObj1;	//	各アイテム固有の子オブジェクト情報
	public GameObject	subObj2;	//	各アイテム固有の子オブジェクト情報

	//　共通
	public Vector3		position;	//	ドロップ座標

	//	待ち時間切り替え
	public float		wait;		//	アイテムの滞在待ち時間

	public gb2EnemyDropData()
	{
		this.obj			= null;
		this.animeStep		= 0;
		this.manaNum		= 0;
		this.wait			= 0;
		this.itemType		= _DROP_ITEM_TYPE._DROP_ITEM_TYPE_NONE;
		// expNum and position keep their defaults here; the set methods fill them per item type.
		this.state			= _DROP_STATE._DROP_STATE_INIT;
	}

	/// <summary>
	/// 入手マナ及び座標設定
	/// </summary>
	public void setManaDrop( int _mana,float _x,float _y )
	{
		manaNum		= _mana;						//	入手マナ数
		position	= new Vector3( _x,_y,0 );	//	ドロップ時座標
		// State goes back to INIT so a reused instance replays the drop animation from the start.
		state		= _DROP_STATE._DROP_STATE_INIT;	//	状態リセット
		itemType	= _DROP_ITEM_TYPE._DROP_ITEM_TYPE_MANA;	//	ドロップアイテムが何か
	}

	public void setExpDrop( int _exp,float _x,float _y )
	{
		expNum		= _exp;							//	入手EXP数
		position	= new Vector3( _x,_y,0 );		//	ドロップ時座標
		// Only expNum is set; manaNum keeps its earlier value, so read the amount by itemType.
		state		= _DROP_STATE._DROP_STATE_INIT;	//	状態リセット
		itemType	= _DROP_ITEM_TYPE._DROP_ITEM_TYPE_EXP;	//	ドロップアイテムが何か
	}


}
