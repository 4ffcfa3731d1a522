/*
 * Passes Unity's legacy Input state to Lua as plain values: buttons and keys by name, mouse
 * buttons by number, and touches wrapped in CpLuaTouch. All values describe the current frame, so
 * the Down and Up forms are true only in the frame the change happened. Vectors come back as new
 * float arrays.
 */
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>
	/// Luaに公開する入力: buttons, keys, the mouse and the touches of this frame.
	/// </summary>
	public static class CpLuaInput
	{
		public static bool GetButton(string buttonName)
		{
			return Input.GetButton(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return Input.GetButtonDown(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return Input.GetButtonUp(buttonName);
		}

		public static bool GetKey(string name)
		{
			return Input.GetKey(name);
		}

		public static bool GetKeyDown(string name)
		{
			return Input.GetKeyDown(name);
		}

		public static bool GetKeyUp(string name)
		{
			return Input.GetKeyUp(name);
		}

		public static bool GetMouseButton(int button)
		{
			return Input.GetMouseButton(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return Input.GetMouseButtonDown(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return Input.GetMouseButtonUp(button);
		}

		public static float GetAxis(string axisName)
		{
			return Input.GetAxis(axisName);
		}

		public static bool GetAnyKey()
		{
			return Input.anyKey;
		}

		public static bool GetAnyKeyDown()
		{
			return Input.anyKeyDown;
		}

		public static float[] GetMousePosition()
		{
			Vector3 position = Input.mousePosition;
			// Screen pixels measured from the bottom-left corner; z is always 0 for the mouse
			// position.
			return new float[] { position.x, position.y, position.z };
		}

		public static int GetTouchCount()
		{
			return Input.touchCount;
		}

		public static CpLuaTouch GetTouch(int index)
		{
			// index must be below GetTouchCount() for this frame.
			return new CpLuaTouch(Input.GetTouch(index));
		}

		public static CpLuaTouch[] GetTouchAll()
		{
			// Touch is a struct, so each wrapper holds a copy of this frame's touch, and the
			// values do not update later.
			return Input.touches.Select(touch => new CpLuaTouch(touch)).ToArray();
		}
	}

	/// <summary>Luaに公開するタッチです。</summary>
	public class CpLuaTouch
	{
		/// <summary>The same values as UnityEngine.TouchPhase.</summary>
		public enum TouchPhase
		{
			/// <summary>
			/// Kept in the same order as UnityEngine.TouchPhase, because GetPhase casts between the
			/// two by number.
			/// </summary>
			Began, Moved, Stationary, Ended, Canceled,
		}

		private Touch m_touch;

		/// <summary>
		/// Leaves the default Touch, so values read as zero and the phase reads as Began.
		/// </summary>
		public CpLuaTouch()
		{
		}

		public CpLuaTouch(Touch touch)
		{
			m_touch = touch;
		}

		public float[] GetDeltaPosition()
		{
			return new float[] { m_touch.deltaPosition.x, m_touch.deltaPosition.y };
		}

		public float GetDeltaTime()
		{
			return m_touch.deltaTime;
		}

		public int GetFingerId()
		{
			return m_touch.fingerId;
		}

		public TouchPhase GetPhase()
		{
			return (TouchPhase)m_touch.phase;
		}

		public float[] GetPosition()
		{
			return new float[] { m_touch.position.x, m_touch.position.y };
		}

		public int GetTapCount()
		{
			return m_touch.tapCount;
		}
	}
}
