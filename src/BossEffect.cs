/*
 * Toggles a boss's awakened parts together and switches on its rust parts; SetRust never
 * deactivates them.
 */
using UnityEngine;

public class BossEffect : MonoBehaviour
{
	[SerializeField]
	private GameObject[] awakenParts;
	[SerializeField]
	private GameObject[] rustParts;


	public void SetAwaken(bool isAwaken)
	{
		foreach (GameObject part in awakenParts)
		{
			part.SetActive(isAwaken);
		}
	}

	public void SetRust() {
		foreach (GameObject part in rustParts)
		{
			part.SetActive(true);
		}
	}

}
