/*
 * Wraps a Unity Vector3 in a class so script code can hold one reference and change its components
 * in place. The static methods mirror Vector3's statics: they unwrap the arguments, call Unity,
 * and wrap each vector result in a new instance, so the inputs are left alone. The one exception
 * is SmoothDamp, which writes the new velocity back into its velocity argument. The Get/Set
 * accessors read and write the single public field.
 */
using UnityEngine;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>
	/// Luaに公開するVector3です: a Vector3 that scripts hold and change in place.
	/// </summary>
	public class CpLuaVector3
	{
		/// <summary>
		/// This is a public field rather than a property, so SetX, SetY and SetZ can assign one
		/// component of the struct directly; a property would hand back a copy instead.
		/// </summary>
		public Vector3 OriginalVector3;

		/// <summary>
		/// Vector3 is a struct, so v is copied in, and later changes to this instance never reach
		/// the caller's variable.
		/// </summary>
		public CpLuaVector3(Vector3 v)
		{
			OriginalVector3 = v;
		}

		public static CpLuaVector3 Create()
		{
			return new CpLuaVector3(Vector3.zero);
		}

		public static CpLuaVector3 CreateFromXYZ(float x, float y, float z)
		{
			return new CpLuaVector3(new Vector3(x, y, z));
		}

		/// <summary>
		/// z is always 0. For example, (2, 3) becomes (2, 3, 0).
		/// </summary>
		public static CpLuaVector3 CreateFromVector2(Vector2 v)
		{
			return new CpLuaVector3(new Vector3(v.x, v.y, 0f));
		}

		public static CpLuaVector3 one()
		{
			return new CpLuaVector3(Vector3.one);
		}

		public static CpLuaVector3 right()
		{
			return new CpLuaVector3(Vector3.right);
		}

		public static CpLuaVector3 up()
		{
			return new CpLuaVector3(Vector3.up);
		}

		public static CpLuaVector3 zero()
		{
			return new CpLuaVector3(Vector3.zero);
		}

		/// <summary>
		/// Returns unsigned degrees between 0 and 180.
		/// </summary>
		public static float Angle(CpLuaVector3 from, CpLuaVector3 to)
		{
			return Vector3.Angle(from.OriginalVector3, to.OriginalVector3);
		}

		/// <summary>
		/// Keeps the direction and shortens only vectors longer than maxLength. For example, (3, 4,
		/// 0) with maxLength 2 gives (1.2, 1.6, 0).
		/// </summary>
		public static CpLuaVector3 ClampMagnitude(CpLuaVector3 vector, float maxLength)
		{
			return new CpLuaVector3(Vector3.ClampMagnitude(vector.OriginalVector3, maxLength));
		}

		public static float Distance(CpLuaVector3 a, CpLuaVector3 b)
		{
			return Vector3.Distance(a.OriginalVector3, b.OriginalVector3);
		}

		public static float Dot(CpLuaVector3 a, CpLuaVector3 b)
		{
			return Vector3.Dot(a.OriginalVector3, b.OriginalVector3);
		}

		public static CpLuaVector3 Lerp(CpLuaVector3 a, CpLuaVector3 b, float t)
		{
			// Unity clamps t to the range 0 to 1. For example, t = 0.5 between (0, 0, 0) and (2,
			// 4, 6) gives (1, 2, 3), and t = 2 gives (2, 4, 6).
			return new CpLuaVector3(Vector3.Lerp(a.OriginalVector3, b.OriginalVector3, t));
		}

		public static CpLuaVector3 Max(CpLuaVector3 a, CpLuaVector3 b)
		{
			return new CpLuaVector3(Vector3.Max(a.OriginalVector3, b.OriginalVector3));
		}

		public static CpLuaVector3 Min(CpLuaVector3 a, CpLuaVector3 b)
		{
			return new CpLuaVector3(Vector3.Min(a.OriginalVector3, b.OriginalVector3));
		}

		public static CpLuaVector3 MoveTowards(CpLuaVector3 current, CpLuaVector3 target, float maxDistanceDelta)
		{
			return new CpLuaVector3(Vector3.MoveTowards(current.OriginalVector3, target.OriginalVector3, maxDistanceDelta));
		}

		/// <summary>
		/// Multiplies component by component. For example, (1, 2, 3) and (4, 5, 6) give (4, 10,
		/// 18).
		/// </summary>
		public static CpLuaVector3 Scale(CpLuaVector3 a, CpLuaVector3 b)
		{
			return new CpLuaVector3(Vector3.Scale(a.OriginalVector3, b.OriginalVector3));
		}

		/// <summary>currentVelocity is updated in place, as the next call needs it.</summary>
		public static CpLuaVector3 SmoothDamp(CpLuaVector3 current, CpLuaVector3 target, CpLuaVector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			// The velocity is taken out and, after SmoothDamp updates it, stored back into the
			// caller's object, so the script's next call continues from the new velocity.
			Vector3 velocity = currentVelocity.OriginalVector3;
			Vector3 result = Vector3.SmoothDamp(current.OriginalVector3, target.OriginalVector3, ref velocity, smoothTime, maxSpeed, deltaTime);
			currentVelocity.OriginalVector3 = velocity;
			return new CpLuaVector3(result);
		}

		public static CpLuaVector3 Add(CpLuaVector3 a, CpLuaVector3 b)
		{
			return new CpLuaVector3(a.OriginalVector3 + b.OriginalVector3);
		}

		public static CpLuaVector3 Subtract(CpLuaVector3 a, CpLuaVector3 b)
		{
			return new CpLuaVector3(a.OriginalVector3 - b.OriginalVector3);
		}

		public static CpLuaVector3 Multiply(CpLuaVector3 a, float d)
		{
			return new CpLuaVector3(a.OriginalVector3 * d);
		}

		public static CpLuaVector3 Divide(CpLuaVector3 a, float d)
		{
			// This is float division, so d = 0 gives infinite or NaN components instead of an
			// exception.
			return new CpLuaVector3(a.OriginalVector3 / d);
		}

		public static bool Compare(CpLuaVector3 a, CpLuaVector3 b)
		{
			// Unity's == on Vector3 is an approximate comparison, so nearly equal vectors also
			// return true.
			return a.OriginalVector3 == b.OriginalVector3;
		}

		public float GetX()
		{
			return OriginalVector3.x;
		}

		public void SetX(float x)
		{
			// Changes this instance in place, so every script reference to the same object sees
			// the new x.
			OriginalVector3.x = x;
		}

		public float GetY()
		{
			return OriginalVector3.y;
		}

		public void SetY(float y)
		{
			OriginalVector3.y = y;
		}

		public float GetZ()
		{
			return OriginalVector3.z;
		}

		public void SetZ(float z)
		{
			OriginalVector3.z = z;
		}

		public float GetMagnitude()
		{
			// For example, (3, 4, 0) gives 5 here and 25 from GetSqrMagnitude, which avoids the
			// square root.
			return OriginalVector3.magnitude;
		}

		public float GetSqrMagnitude()
		{
			return OriginalVector3.sqrMagnitude;
		}

		public CpLuaVector3 GetNormalized()
		{
			// Returns a new instance and leaves this one unchanged. Unity returns zero for a
			// vector too short to normalize.
			return new CpLuaVector3(OriginalVector3.normalized);
		}
	}
}
