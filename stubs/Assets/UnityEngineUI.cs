// Stand-in for Unity's UI add-on (UnityEngine.UI): the few controls that the game's debug tools use. They keep
// their values; nothing is drawn.
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		/// <summary>The value; its range is the scene's, which is not here, so it is kept as set.</summary>
		public float value;
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
	}
}
