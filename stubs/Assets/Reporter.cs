// Stand-in for the Reporter add-on (an in-game log viewer drawn with OnGUI): a component that the game's
// ReporterGUI hands each OnGUI event to. This host draws nothing, so OnGUIDraw draws nothing.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public void OnGUIDraw()
	{
	}
}
