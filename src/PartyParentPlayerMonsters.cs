using UnityEngine;

/// <summary>
/// The shared party of the multiplayer team screen: its four slots, each holding the monster a
/// player chose (ordered as PartyParent.ElementIndex).
/// </summary>
public class PartyParentPlayerMonsters : MonoBehaviour
{
	[SerializeField] private MultiPlayerMonsters[] m_playerMonsters = new MultiPlayerMonsters[0];

	public MultiPlayerMonsters[] PlayerMonsters
	{
		get { return m_playerMonsters; }
	}
}
