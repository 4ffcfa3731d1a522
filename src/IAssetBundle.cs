using System;
using UnityEngine;

/// <summary>
/// アセットバンドルインプリ
/// </summary>
public interface IAssetBundle : IAutoBuildProfile
{
	/// <summary>
	/// 指定アセットバンドルの参照を返す
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="objName">Object name.</param>
	/// <param name="resetShaders">If set to <c>true</c> reset shaders.</param>
	T GetObject<T> (string objName, bool resetShaders) where T: UnityEngine.Object;

	/// <summary>
	/// 指定アセットバンドルの参照を返す
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="objName">Object name.</param>
	T GetObject<T> (string objName) where T: UnityEngine.Object;

	/// <summary>
	/// アセットバンドル参照から指定された名前の UnityEngine.Texture2D を返す
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="imageName">Image name.</param>
	Texture GetTexture (string imageName);

	/// <summary>
	/// アセットバンドル参照から指定された名前の Texture を指定された UITexture に TextureCombine を使って貼る
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="imageName">Image name.</param>
	void SetTexture (UITexture uiTexture, string imageName, string mask = null);

	/// <summary>
	/// キャッシュをリセット
	/// </summary>
	void ResetCache ();

	/// <summary>
	/// インプリのファイルを開いた状態にする
	/// </summary>
	void OpenAssetBundle ();

	/// <summary>
	/// インプリのファイルを閉じる
	/// </summary>
	void CloseAssetBundle ();
}
