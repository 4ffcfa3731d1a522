/*
 * Wraps a Unity GameObject and its Transform for Lua scripts, turning engine calls into plain
 * floats, strings and arrays. Static factories create, copy, load or find objects, and return null
 * instead of a wrapper when nothing is found. Instance methods then act on the stored GameObject
 * and Transform. Position, rotation and scale each come in a world form (position, rotation,
 * lossyScale) and a local form relative to the parent. Getters return new x, y, z float arrays,
 * and wrappers are built fresh on each call, so two wrappers can point at the same object.
 */
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>
	/// Luaに公開するGameObjectです: an object and its transform, moved, turned and scaled in world
	/// space (position, rotation, lossy scale) or local space (relative to the parent).
	/// </summary>
	public class CpLuaGameObject
	{
		public enum PrimitiveType
		{
			/// <summary>
			/// Kept in the same order as UnityEngine.PrimitiveType, because CreatePrimitive casts
			/// between the two by number.
			/// </summary>
			Sphere, Capsule, Cylinder, Cube, Plane, Quad,
		}

		public GameObject OriginalGameObject { get; set; }
		public Transform OriginalTransform { get; set; }

		public CpLuaGameObject(GameObject gameObject)
		{
			OriginalGameObject = gameObject;
			// A null object leaves both references null.
			OriginalTransform = gameObject == null ? null : gameObject.transform;
		}

		private static CpLuaGameObject Wrap(GameObject gameObject)
		{
			return gameObject == null ? null : new CpLuaGameObject(gameObject);
		}

		private static float[] ToArray(Vector3 v)
		{
			return new float[] { v.x, v.y, v.z };
		}

		public string Tag
		{
			get { return OriginalGameObject.tag; }
			set { OriginalGameObject.tag = value; }
		}

		public string Name
		{
			get { return OriginalGameObject.name; }
			set { OriginalGameObject.name = value; }
		}

		public bool Active
		{
			get { return OriginalGameObject.activeSelf; }
			set { OriginalGameObject.SetActive(value); }
		}

		public CpLuaGameObject Parent
		{
			// Builds a new wrapper on every read, so two reads of the same parent are different
			// objects.
			get { return OriginalTransform.parent == null ? null : new CpLuaGameObject(OriginalTransform.parent.gameObject); }
			// Assigning null moves the object to the scene root; as with any assignment to
			// Transform.parent, its world position, rotation and scale are kept.
			set { OriginalTransform.parent = value == null ? null : value.OriginalTransform; }
		}

		public static CpLuaGameObject Create(string name)
		{
			return new CpLuaGameObject(new GameObject(name));
		}

		public static CpLuaGameObject CreatePrimitive(string name, PrimitiveType type)
		{
			GameObject gameObject = GameObject.CreatePrimitive((UnityEngine.PrimitiveType)type);
			gameObject.name = name;
			return new CpLuaGameObject(gameObject);
		}

		public static CpLuaGameObject CreateFromResources(string prefabName)
		{
			Object prefab = Resources.Load(prefabName);
			// Returns null when nothing is at that resource path, or when the loaded asset is not
			// a GameObject, since the as cast then gives null.
			return prefab == null ? null : Wrap(Object.Instantiate(prefab) as GameObject);
		}

		public static CpLuaGameObject Copy(GameObject original, string name)
		{
			GameObject gameObject = Object.Instantiate(original);
			gameObject.name = name;
			return new CpLuaGameObject(gameObject);
		}

		public static CpLuaGameObject Find(string name)
		{
			return Wrap(GameObject.Find(name));
		}

		public static CpLuaGameObject FindWithTag(string tag)
		{
			return Wrap(GameObject.FindWithTag(tag));
		}

		public static CpLuaGameObject[] FindWithTagAll(string tag)
		{
			// Gives an empty array, not null, when no object has the tag.
			return GameObject.FindGameObjectsWithTag(tag).Select(Wrap).ToArray();
		}

		public static CpLuaGameObject GetGameObject(MonoBehaviour behaviour)
		{
			return behaviour == null ? null : Wrap(behaviour.gameObject);
		}

		public void Destroy()
		{
			// Object.Destroy takes effect at the end of the frame, while DestroyImmediate below
			// removes the object at once.
			Object.Destroy(OriginalGameObject);
		}

		public void DestroyImmediate()
		{
			Object.DestroyImmediate(OriginalGameObject);
		}

		public void SendMessage(string methodName, object value)
		{
			OriginalGameObject.SendMessage(methodName, value);
		}

		public void SendMessageInt(string methodName, int value)
		{
			// Same call as SendMessage, but the value is boxed as an int, so a receiver that takes
			// an int matches it.
			OriginalGameObject.SendMessage(methodName, value);
		}

		public void SendMessageFloat(string methodName, float value)
		{
			OriginalGameObject.SendMessage(methodName, value);
		}

		public CpLuaGameObject GetChild(string name)
		{
			// Transform.Find takes a name, or a slash-separated path, and searches only below this
			// object, not the whole scene.
			Transform child = OriginalTransform.Find(name);
			return child == null ? null : new CpLuaGameObject(child.gameObject);
		}

		public CpLuaGameObject[] GetChildAll()
		{
			CpLuaGameObject[] children = new CpLuaGameObject[OriginalTransform.childCount];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = new CpLuaGameObject(OriginalTransform.GetChild(i).gameObject);
			}
			return children;
		}

		public void MoveWorld(float x, float y, float z)
		{
			// Adds the offset along world axes; MoveLocal adds it in the parent's space.
			OriginalTransform.position += new Vector3(x, y, z);
		}

		public void MoveLocal(float x, float y, float z)
		{
			OriginalTransform.localPosition += new Vector3(x, y, z);
		}

		/// <summary>Moves toward the target by at most speed.</summary>
		public void MoveTarget(CpLuaGameObject target, float speed)
		{
			// speed is a distance per call, not per second: each call moves at most that far and
			// never past the target.
			OriginalTransform.position = Vector3.MoveTowards(OriginalTransform.position, target.OriginalTransform.position, speed);
		}

		public void SetPositionWorld(float x, float y, float z)
		{
			OriginalTransform.position = new Vector3(x, y, z);
		}

		public void SetPositionLocal(float x, float y, float z)
		{
			OriginalTransform.localPosition = new Vector3(x, y, z);
		}

		public float[] GetPositionWorld()
		{
			return ToArray(OriginalTransform.position);
		}

		public float[] GetPositionLocal()
		{
			return ToArray(OriginalTransform.localPosition);
		}

		public void RotateWorld(float x, float y, float z)
		{
			OriginalTransform.Rotate(x, y, z, Space.World);
		}

		public void RotateLocal(float x, float y, float z)
		{
			OriginalTransform.Rotate(x, y, z, Space.Self);
		}

		public void RotateAxisWorld(float x, float y, float z, float angle)
		{
			OriginalTransform.Rotate(new Vector3(x, y, z), angle, Space.World);
		}

		public void RotateAxisLocal(float x, float y, float z, float angle)
		{
			OriginalTransform.Rotate(new Vector3(x, y, z), angle, Space.Self);
		}

		public void SetAngleWorld(float x, float y, float z)
		{
			OriginalTransform.eulerAngles = new Vector3(x, y, z);
		}

		public void SetAngleLocal(float x, float y, float z)
		{
			OriginalTransform.localEulerAngles = new Vector3(x, y, z);
		}

		public void SetAngleAxisWorld(float x, float y, float z, float angle)
		{
			// Replaces the rotation with angle degrees about the axis (x, y, z), rather than
			// adding to it as RotateAxisWorld does.
			OriginalTransform.rotation = Quaternion.AngleAxis(angle, new Vector3(x, y, z));
		}

		public void SetAngleAxisLocal(float x, float y, float z, float angle)
		{
			OriginalTransform.localRotation = Quaternion.AngleAxis(angle, new Vector3(x, y, z));
		}

		public float[] GetAngleWorld()
		{
			// Returns Euler angles as Unity reports them, in 0 to 360, which may differ from the
			// values that were set.
			return ToArray(OriginalTransform.eulerAngles);
		}

		public float[] GetAngleLocal()
		{
			return ToArray(OriginalTransform.localEulerAngles);
		}

		/// <summary>Multiplies the scale.</summary>
		public void Scaling(float x, float y, float z)
		{
			// Multiplies each component of the current local scale: (2, 1, 1) scaled by (0.5, 3,
			// 1) gives (1, 3, 1).
			OriginalTransform.localScale = Vector3.Scale(OriginalTransform.localScale, new Vector3(x, y, z));
		}

		public void SetScale(float x, float y, float z)
		{
			OriginalTransform.localScale = new Vector3(x, y, z);
		}

		public float[] GetScaleWorld()
		{
			return ToArray(OriginalTransform.lossyScale);
		}

		public float[] GetScaleLocal()
		{
			return ToArray(OriginalTransform.localScale);
		}

		public void ResetTransformWorld()
		{
			ResetPositionWorld();
			ResetAngleWorld();
			ResetScaleWorld();
		}

		public void ResetPositionWorld()
		{
			OriginalTransform.position = Vector3.zero;
		}

		public void ResetAngleWorld()
		{
			OriginalTransform.rotation = Quaternion.identity;
		}

		/// <summary>Sets the local scale that makes the world scale one.</summary>
		public void ResetScaleWorld()
		{
			Vector3 parent = OriginalTransform.parent == null ? Vector3.one : OriginalTransform.parent.lossyScale;
			// The local scale becomes the inverse of the parent's world scale: under a parent with
			// lossy scale (2, 4, 1) it is (0.5, 0.25, 1), and with no parent it is (1, 1, 1).
			OriginalTransform.localScale = new Vector3(1f / parent.x, 1f / parent.y, 1f / parent.z);
		}

		public void ResetTransformLocal()
		{
			ResetPositionLocal();
			ResetAngleLocal();
			ResetScaleLocal();
		}

		public void ResetPositionLocal()
		{
			OriginalTransform.localPosition = Vector3.zero;
		}

		public void ResetAngleLocal()
		{
			OriginalTransform.localRotation = Quaternion.identity;
		}

		public void ResetScaleLocal()
		{
			OriginalTransform.localScale = Vector3.one;
		}

		/// <summary>Turns the object's 3D and 2D colliders on or off.</summary>
		public void SetColliderEnabled(bool enabled)
		{
			// Switches every Collider and Collider2D on this object, but none on its children.
			foreach (Collider collider in OriginalGameObject.GetComponents<Collider>())
			{
				collider.enabled = enabled;
			}
			foreach (Collider2D collider in OriginalGameObject.GetComponents<Collider2D>())
			{
				collider.enabled = enabled;
			}
		}

		public void SetBoxColliderBounds(Vector3 center, Vector3 size)
		{
			// Acts on the first BoxCollider found on the object.
			BoxCollider box = OriginalGameObject.GetComponent<BoxCollider>();
			box.center = center;
			box.size = size;
		}

		/// <summary>Whether the object's 2D collider holds the world point.</summary>
		public bool Collider2DOverlapPoint(Vector2 point)
		{
			Collider2D collider = OriginalGameObject.GetComponent<Collider2D>();
			// False when the object has no 2D collider; only the first one found is tested.
			return collider != null && collider.OverlapPoint(point);
		}
	}
}
