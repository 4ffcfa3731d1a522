/*
 * Holds two integers set on a GameObject: a path number, and FinishAtProgress, which defaults to
 * 1.
 */
using UnityEngine;

public class MapEventInfo : MonoBehaviour {
	public int Path;
	public int FinishAtProgress = 1; // defalt once
}
