/*
 * Wraps a Vector2 for Lua scripts as a reference object, so scripts can share one vector and
 * change it in place. The static helpers mirror Vector2's math and return a new wrapper, leaving
 * their arguments untouched. The exceptions are SmoothDamp, which writes back the velocity, and
 * the SetX and SetY setters.
 */
using UnityEngine;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>
	/// Luaに公開するVector2です: a Vector2 that scripts hold and change in place.
	/// </summary>
	public class CpLuaVector2
	{
		/// <summary>
		/// A public field rather than a property, so SetX and SetY change the stored vector instead
		/// of a copy of it.
		/// </summary>
		public Vector2 OriginalVector2;

		public CpLuaVector2(Vector2 v)
		{
			OriginalVector2 = v;
		}

		public static CpLuaVector2 Create()
		{
			return new CpLuaVector2(Vector2.zero);
		}

		public static CpLuaVector2 CreateFromXY(float x, float y)
		{
			return new CpLuaVector2(new Vector2(x, y));
		}

		public static CpLuaVector2 CreateFromVector3(Vector3 v)
		{
			return new CpLuaVector2(new Vector2(v.x, v.y));
		}

		public static CpLuaVector2 one()
		{
			return new CpLuaVector2(Vector2.one);
		}

		public static CpLuaVector2 right()
		{
			return new CpLuaVector2(Vector2.right);
		}

		public static CpLuaVector2 up()
		{
			return new CpLuaVector2(Vector2.up);
		}

		public static CpLuaVector2 zero()
		{
			return new CpLuaVector2(Vector2.zero);
		}

		public static float Angle(CpLuaVector2 from, CpLuaVector2 to)
		{
			return Vector2.Angle(from.OriginalVector2, to.OriginalVector2);
		}

		public static CpLuaVector2 ClampMagnitude(CpLuaVector2 vector, float maxLength)
		{
			// Only shortens: (3, 4) with maxLength 2.5 gives (1.5, 2), while a shorter vector
			// comes back unchanged.
			return new CpLuaVector2(Vector2.ClampMagnitude(vector.OriginalVector2, maxLength));
		}

		public static float Distance(CpLuaVector2 a, CpLuaVector2 b)
		{
			return Vector2.Distance(a.OriginalVector2, b.OriginalVector2);
		}

		public static float Dot(CpLuaVector2 a, CpLuaVector2 b)
		{
			return Vector2.Dot(a.OriginalVector2, b.OriginalVector2);
		}

		public static CpLuaVector2 Lerp(CpLuaVector2 a, CpLuaVector2 b, float t)
		{
			return new CpLuaVector2(Vector2.Lerp(a.OriginalVector2, b.OriginalVector2, t));
		}

		/// <summary>
		/// Works per component: Max of (1, 5) and (3, 2) is (3, 5).
		/// </summary>
		public static CpLuaVector2 Max(CpLuaVector2 a, CpLuaVector2 b)
		{
			return new CpLuaVector2(Vector2.Max(a.OriginalVector2, b.OriginalVector2));
		}

		public static CpLuaVector2 Min(CpLuaVector2 a, CpLuaVector2 b)
		{
			return new CpLuaVector2(Vector2.Min(a.OriginalVector2, b.OriginalVector2));
		}

		public static CpLuaVector2 MoveTowards(CpLuaVector2 current, CpLuaVector2 target, float maxDistanceDelta)
		{
			return new CpLuaVector2(Vector2.MoveTowards(current.OriginalVector2, target.OriginalVector2, maxDistanceDelta));
		}

		public static CpLuaVector2 Scale(CpLuaVector2 a, CpLuaVector2 b)
		{
			return new CpLuaVector2(Vector2.Scale(a.OriginalVector2, b.OriginalVector2));
		}

		/// <summary>currentVelocity is updated in place, as the next call needs it.</summary>
		public static CpLuaVector2 SmoothDamp(CpLuaVector2 current, CpLuaVector2 target, CpLuaVector2 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			// Runs through Vector3.SmoothDamp with z set to 0; the z of the result and of the
			// velocity is dropped when they become Vector2 again.
			Vector3 velocity = currentVelocity.OriginalVector2;
			Vector3 result = Vector3.SmoothDamp(current.OriginalVector2, target.OriginalVector2, ref velocity, smoothTime, maxSpeed, deltaTime);
			currentVelocity.OriginalVector2 = velocity;
			return new CpLuaVector2(result);
		}

		public static CpLuaVector2 Add(CpLuaVector2 a, CpLuaVector2 b)
		{
			return new CpLuaVector2(a.OriginalVector2 + b.OriginalVector2);
		}

		public static CpLuaVector2 Subtract(CpLuaVector2 a, CpLuaVector2 b)
		{
			return new CpLuaVector2(a.OriginalVector2 - b.OriginalVector2);
		}

		public static CpLuaVector2 Multiply(CpLuaVector2 a, float d)
		{
			return new CpLuaVector2(a.OriginalVector2 * d);
		}

		public static CpLuaVector2 Divide(CpLuaVector2 a, float d)
		{
			return new CpLuaVector2(a.OriginalVector2 / d);
		}

		public static bool Compare(CpLuaVector2 a, CpLuaVector2 b)
		{
			// Unity's == on Vector2 is approximate, so vectors that differ only by a tiny rounding
			// amount count as equal.
			return a.OriginalVector2 == b.OriginalVector2;
		}

		public float GetX()
		{
			return OriginalVector2.x;
		}

		public void SetX(float x)
		{
			OriginalVector2.x = x;
		}

		public float GetY()
		{
			return OriginalVector2.y;
		}

		public void SetY(float y)
		{
			OriginalVector2.y = y;
		}

		public float GetMagnitude()
		{
			return OriginalVector2.magnitude;
		}

		public float GetSqrMagnitude()
		{
			return OriginalVector2.sqrMagnitude;
		}

		public CpLuaVector2 GetNormalized()
		{
			// A zero or near-zero vector normalizes to zero.
			return new CpLuaVector2(OriginalVector2.normalized);
		}
	}
}
