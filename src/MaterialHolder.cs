/*
 * Holds an array of materials that can be assigned in the inspector.
 */
using UnityEngine;

public class MaterialHolder : MonoBehaviour {
	public Material[] Materials;
}
