using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パズル盤面のマス(battleMain.pzlMas[列][行])
/// </summary>
public class PUZZLE_MAS
{
	/// <summary>
	/// マスに置かれたボードの効果(回復・2倍・リフレッシュ)
	/// </summary>
	public struct BOARD_PARAM
	{
		public int turn;		//	残りターン
		public int point;		//	効果量
	}

	public int pzl = -1;				//	置かれているコマの番号(-1:無し)

	// 座標
	public float x;						//	コマの基準座標
	public float y;
	public float scale = 1.0f;			//	コマの表示倍率
	public float touchX;				//	タッチ判定の左下
	public float touchY;
	public float touchWidth;			//	タッチ判定の幅
	public float touchHeight;

	// ギミック
	public int gimmickType;				//	ギミック種類
	public int gimmickValue;			//	ギミック値
	public int gimmickSubValue;			//	ギミック副値
	public int gimmickUserId;			//	ギミックを置いたユーザー
	public bool gimmickPlayerCreate;	//	プレイヤーが置いたギミック

	// ボード(0:無し 1:回復 2:2倍 3:リフレッシュ)
	public int boardType;
	public int boardUserId;				//	ボードを置いたユーザー
	public List<BOARD_PARAM> boardParam = new List<BOARD_PARAM>();

	// 背景
	public UISprite bgObjSprite;		//	マスの背景
	public float bgObjFadeValue;		//	背景のフェード量(1フレーム)
	public int bgObjFadeCount;			//	背景のフェード残りフレーム
}
