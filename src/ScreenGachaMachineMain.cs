using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ガチャマシンの画面。マシンの中のカプセル (GachaBall) を持ち、取り出し口 (GachaFallout) に落ちたものを外す。
/// 結果のモーダルは閉じるときに "AnimType" で次の演出の種類を返す。
/// </summary>
public class ScreenGachaMachineMain : UIScreen
{
	/// <summary>結果のモーダルから戻ったときの演出</summary>
	public enum AnimType
	{
		New,
		Set,
	}

	/// <summary>カプセルを入れておく場所</summary>
	[SerializeField] private Transform m_ballRoot;

	private readonly List<GachaBall> m_balls = new List<GachaBall>();

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_balls.Clear();
		Transform root = m_ballRoot != null ? m_ballRoot : transform;
		m_balls.AddRange(root.GetComponentsInChildren<GachaBall>(true));
	}

	/// <summary>取り出し口に落ちたカプセルを外す (オブジェクトは GachaFallout が消す)</summary>
	public void RemoveBall(GachaBall ball)
	{
		m_balls.Remove(ball);
	}
}
