using UnityEngine;



/// <summary>
/// ミッションの移動格子
/// </summary>
public enum MissionDestinationType
{
	/// <summary>
	/// Values are ids sent by the server; 7 and 22 are not used, and FB sits apart at 1029. Do not
	/// renumber.
	/// </summary>
	Close = 0,							//	閉じる（移動しない）
	Stage = 1,							//	ステージ
	CurrentStage = 2,			//	現在ステージ
	ManaWell = 3,					//	マナウェル
	Monster = 4,						//	モンスター強化
	Album = 5,							//	アルバム
	Gacha = 6,							//	ガチャ
	EventInfo		= 8,			//	お知らせ一覧
	InfoId			= 9,				//	お知らせ詳細
	MultiLobby		= 10,			//	マルチロビー
	Pvp				= 11,					//	アリーナ
	Twitter			= 12,				//	Twitter
	LineAt			= 13,				//	LineAt
	Lobi			= 14,					//	Lobi
	ChunkInfo		= 15,			//	欠片情報
	FriendInvite    = 16,			//  友達招待
	EventList       = 17,			//  イベント一覧
	EventQuest      = 18,			//	イベントクエスト
	EventQuestWiki  = 19,		//	イベントクエスト(Wiki)
	PositionId  	= 20,			//	クエスト画面位置
	CmMission       = 21,			//  CM遷移先のキャラが完成ミッション一覧の対象か判定して開く
	OpenWebView     = 23,			//  WebView起動
	CloudBackup     = 24,		    //	クラウドバックアップ
	GradeUp         = 25,				//  グレードアップクエストへ飛ばす
	WithBrotherQuest      = 26,		//	ブラザークエスト
	WithBrotherEvent  = 27,		    //	ブラザーイベント
	MakeBrother = 28,            //	ブラザー作成画面へ
	TeamEntry = 29,            //	トロフィーチーム申請画面へ
	Weapon = 30,                      //  武器画面。
	Youtube = 31,                    //  youtube動画
	FreeGacha = 32,                //  無料ガチャ画面

	//------------- FB --------------
	FB = 1029,	// フェースブック

};
