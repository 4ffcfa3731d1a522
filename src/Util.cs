/*
 * Turns 0..255 channels into a Unity Color, rewrites a single axis of a Transform's world or local
 * position, and tests whether a point lies on screen. Each setter copies the position struct,
 * changes one component and writes it back, and returns without effect for a null Transform.
 */
using UnityEngine;

/// <summary>
/// Transform の座標を 1 軸だけ書き換える、色を 0..255 で作るなどの小さな共通処理。
/// </summary>
public static class Util
{
	/// <summary>0..255 の値から Color を作る</summary>
	public static Color convertColor(float r, float g, float b, float a = 255f)
	{
		// For example, (255, 128, 0) gives roughly (1, 0.502, 0, 1), and the default alpha gives
		// 1.
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static void SetX(this Transform trans, float x)
	{
		if (trans == null)
		{
			return;
		}
		Vector3 pos = trans.position;
		pos.x = x;
		trans.position = pos;
	}

	/// <summary>
	/// This is not an extension method, unlike SetX, so call it as Util.SetY(trans, y).
	/// </summary>
	public static void SetY(Transform trans, float y)
	{
		if (trans == null)
		{
			return;
		}
		Vector3 pos = trans.position;
		pos.y = y;
		trans.position = pos;
	}

	public static void SetLocalX(this Transform trans, float x)
	{
		if (trans == null)
		{
			return;
		}
		Vector3 pos = trans.localPosition;
		pos.x = x;
		trans.localPosition = pos;
	}

	/// <summary>
	/// Delegates to SetLocalX with the same null check and result.
	/// </summary>
	public static void Util_SetLocalX(this Transform trans, float x)
	{
		SetLocalX(trans, x);
	}

	public static void SetLocalY(Transform trans, float y)
	{
		if (trans == null)
		{
			return;
		}
		Vector3 pos = trans.localPosition;
		pos.y = y;
		trans.localPosition = pos;
	}

	public static void SetLocalZ(Transform trans, float z)
	{
		if (trans == null)
		{
			return;
		}
		Vector3 pos = trans.localPosition;
		pos.z = z;
		trans.localPosition = pos;
	}

	/// <summary>タッチ位置が画面の中にあるか</summary>
	public static bool vec2PosJudge(Vector2 pos)
	{
		// Bounds are inclusive, so an x equal to Screen.width still counts as inside.
		return pos.x >= 0f && pos.y >= 0f && pos.x <= Screen.width && pos.y <= Screen.height;
	}
}
