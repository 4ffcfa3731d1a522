/*
 * Recolors each light's material from a palette: crystal colors for discoId 2 and mana colors for
 * any other id.
 */
using UnityEngine;

public class DiscoLight : MonoBehaviour
{
    [SerializeField] private Color[] m_manaColors;
    [SerializeField] private Color[] m_crystalColors;
    [SerializeField] private MeshRenderer[] m_lightList;

    public void ChangeDiscoLightColor(int discoId)
    {
        if(discoId == 2)
            for(int i = 0 ; i < m_lightList.Length ; i++)
            {
                // The palette repeats when lights outnumber colors, so five lights over two colors
                // get 0, 1, 0, 1, 0.
                m_lightList[i].material.color = m_crystalColors[i % m_crystalColors.Length];
            }
        else
            for(int i = 0 ; i < m_lightList.Length ; i++)
            {
                m_lightList[i].material.color = m_manaColors[i % m_manaColors.Length];
            }
    }
}
