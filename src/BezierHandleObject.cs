/*
 * Draws and evaluates a cubic Bézier curve built from four scene transforms: a start point, an end
 * point and two control points. Update also runs in the editor. Each frame it draws the control
 * arms and a yellow polyline that approximates the curve. GetCurrentPosition lets callers sample
 * the curve at a fraction of elapsed time. Both paths go through CurrentPos, which applies de
 * Casteljau's method by repeated calls to InnerPos.
 */
using UnityEngine;

/// <summary>
/// ベジェ曲線を元にしたオブジェクトの制御
/// </summary>
[ExecuteInEditMode]
public class BezierHandleObject : MonoBehaviour
{

	/// <summary>ターゲットのオブジェクト</summary>
	[SerializeField] public Transform startPos;
	/// <summary>移動先オブジェクト</summary>
	[SerializeField] public Transform endPos;
	/// <summary>移動制御値1</summary>
	[SerializeField] public Transform coefPos1;
	/// <summary>移動制御値2</summary>
	[SerializeField] public Transform coefPos2;

	/// <summary>
	/// 曲線のデバッグ描画
	/// </summary>
	public void Update()
	{
		// Nothing is drawn until all four transforms are assigned.
		if (startPos == null || endPos == null || coefPos1 == null || coefPos2 == null)
			return;

		Debug.DrawLine(coefPos1.position, startPos.position, Color.red);
		Debug.DrawLine(coefPos2.position, endPos.position, Color.green);

		var sPos = startPos.position;
		// Samples t = i/100 for i from 1 to 99 and joins each point to the previous one.
		for (var i = 1; i < 100; ++i)
		{
			var dPos = CurrentPos(startPos.position, endPos.position, coefPos1.position, coefPos2.position, i, 100.0f);
			Debug.DrawLine(sPos, dPos, Color.yellow);
			sPos = dPos;
		}
	}

	/// <summary>
	/// 現在時間での座標を取得
	/// </summary>
	public Vector3 GetCurrentPosition(float currentTime, float totalTime)
	{
		if (endPos == null || startPos == null)
			return transform.position;

		return CurrentPos(startPos.position, endPos.position, coefPos1.position, coefPos2.position, currentTime, totalTime);
	}

	/// <summary>
	/// 分割点座標
	/// </summary>
	Vector3 InnerPos(Vector3 p1, Vector3 p2, float m, float n)
	{
		// Divides p1→p2 internally in the ratio m:n; with m = 0.25 and n = 0.75 the result is
		// 0.75·p1 + 0.25·p2. The z component is always 0, so the curve lies in the XY plane.
		return new Vector3((n * p1.x + m * p2.x) / (m + n),
						   (n * p1.y + m * p2.y) / (m + n),
						   0.0f);
	}

	/// <summary>
	/// 現在座標の取得
	/// </summary>
	Vector3 CurrentPos(Vector3 p1, Vector3 p2, Vector3 c1, Vector3 c2, float currentTime, float totalTime)
	{
		var p = new[] { p1, c1, c2, p2 };

		var pq = new Vector3[3];
		var qr = new Vector3[2];

		// Example: currentTime 30 of totalTime 120 gives rate 0.25 and invRate 0.75.
		var rate = (float)currentTime / totalTime;
		var invRate = 1.0f - rate;

		// Three rounds of interpolation reduce four points to three, then two, then the single
		// curve point.
		for (var i = 0; i < 3; ++i)
		{
			pq[i] = InnerPos(p[i], p[i + 1], rate, invRate);
		}
		for (var i = 0; i < 2; ++i)
		{
			qr[i] = InnerPos(pq[i], pq[i + 1], rate, invRate);
		}

		var ret = InnerPos(qr[0], qr[1], rate, invRate);

		return ret;
	}
}
