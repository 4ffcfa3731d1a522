using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sprite Mapper Access. This will provide opportunity for a Sprite to be picked dynamically by name
/// </summary>
public class WorldMapSpriteMap : MonoBehaviour {

    [SerializeField]
    private Sprite[] m_spriteList;
    private Dictionary<string, Sprite> m_spriteMap = new Dictionary<string, Sprite>();

    private void Awake()
    {
        // When two sprites share a name, the later entry in the array wins; null slots are
        // skipped.
        for (int i = 0; i < m_spriteList.Length; i++)
        {
            if(m_spriteList[i] != null)
            {
                m_spriteMap[m_spriteList[i].name] = m_spriteList[i];
            }
        }
    }

    /// <summary>
    /// Returns null for unknown names rather than throwing.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        if (m_spriteMap.ContainsKey(name))
        {
            return m_spriteMap[name];
        }

        return null;
    }
}
