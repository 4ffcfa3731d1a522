using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// World map paths and last-used position.
/// </summary>
public interface IWorldMapDataManager
{
	/// <summary>
	/// パート情報に壊れがないかチェックする
	/// </summary>
	/// <returns>
	/// 壊れているデータがなかった場合は true
	/// </returns>
	bool IsWorldMapLoaded ();
	/// <summary>
	/// Get a list of sprite maps from world.
	/// </summary>
	/// <returns>The sprite map.</returns>
	WorldMapSpriteMap GetSpriteMap ();
	/// <summary>
	/// 最後に使っていたマップの paths ケース (フォーク したパスの番号)
	/// </summary>
	int			GetLastPathUsed ();

	/// <summary>
	/// 最後に使っていたマップの node n (progress に含まれるかもしれませんがダブります)
	/// </summary>
	int			GetLastNodeUsed ();

	/// <summary>
	/// 指定されたステージ ID をロード
	/// </summary>
	/// <returns>
	/// 地域内のステージ ID の一覧。ステージの ID が見つかりませんでした場合。ロードされたパートの数;
	/// <c>null</c>はない.
	/// あなたが地域内の ID のステージの詳細情報が必要な場合は、  WorldStageInfo を使用します。
	/// </returns>
	/// <remarks>
	/// あなたはステージの進行状況情報のみが必要な場合は、代わりに、Area Manager を使用を有効にする。
	/// </remarks>
	List<int> GetPathAndProgress	(int stageid);
	/// <summary>
	/// 強制的にワールドマップ全体を完了プログレス
	/// </summary>
	void ForceAllProgression ();
	/// <summary>
	/// 前回のパスとサーバーから返された進捗を設定し、(nodepath.xml からパスを読み込みます)
	/// </summary>
	/// <param name="lastPathUsed">Last パス used サーバーから返された。</param>
	/// <param name="lastNodeUsed">Last ノード used サーバーから返された。</param>
	///<remarks>
	///これは地域マネージャ内で使用されてする方法が大幅に変更されます。<br/>
	///地域管理者などサーバー Monobehaviours から呼び出すべきではありません。<br/>
	///地域管理者などのゲームの他の Monobehaviours から呼び出すことにより、ステージ データを a, AreaManager から読み取りません。<br/>
	///代わりに、GameObject.Find ("%Manager%") を使用 行うか再利用された API Move_getAreaInfo を呼び出すために行うことができます。<br/>
	///SetLastPathAndProgress メソッドの地域マネージャ内から呼び出されなければなりません。 <br/>
	///主な理由は、地域管理者は既存ゲームに很緊密結合されていることです。 <br/>
	///多くのゲーム クラスが存在、内部、<br/>
	///地域管理者の API のないサーバーから情報を受け取ることができなくなる。<br/>
	///See <see cref="WorldMapDataManager.SetLastPathAndProgress"/>
	///</remarks>
	void SetLastPathAndProgress (int lastPathUsed, int lastNodeUsed);
		/// <summary>
	/// Loads the rawdata for all paths stored in the nodepath pertaining to a certain world.
	/// </summary>
	/// <returns>The map paths.</returns>
	/// <param name="world">The world.</param>
	Dictionary<int, MapPath> LoadMapPaths (WorldMap world);
}
