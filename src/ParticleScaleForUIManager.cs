/*
 * On Start, scales the start speed, start size and gravity of every child particle system by the
 * ratio of the root /UIManager object's Y scale to a fixed reference scale.
 */
using UnityEngine;

public class ParticleScaleForUIManager : MonoBehaviour
{
	string m_objectName = "/UIManager";
	float m_defaultScale = 0.002083333f;	// 0.002083333f = 15 / 720 * 1 / 10

    // Use this for initialization
    void Start()
    {
		// Setting Scale
		GameObject obj = GameObject.Find (m_objectName);
		if (obj == null)
						return;
		// For example, a UIManager Y scale of twice m_defaultScale gives a ratio of 2 and doubles
		// all three values.
		float ratio = obj.transform.localScale.y / m_defaultScale;

		// Setting Particle Adaptive Scale
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem> (true);
		if (systems == null)
						return;
		
		for (int ii = 0; ii < systems.Length; ++ii) {
			systems[ii].startSpeed *= ratio;
			systems[ii].startSize *= ratio;
			systems[ii].gravityModifier *= ratio;
		}
    }
}
