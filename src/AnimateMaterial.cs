/*
 * Copies m_color onto the referenced material from Update. It writes only when the color differs
 * from the last color it wrote.
 */
using UnityEngine;

public class AnimateMaterial : MonoBehaviour {

    [SerializeField]
    public Material m_material;
    [SerializeField]
    public Color m_color = Color.white;

    /// <summary>
    /// Starts white like m_color, so a white m_color is never written until the color has changed
    /// at least once.
    /// </summary>
    private Color m_previousColor = Color.white;

   // Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (m_material == null)
            return;

        UpdateRenderOrder();
    }

    public void UpdateRenderOrder(bool force = false)
    {
        if (m_previousColor != m_color)
        {
            m_material.color = m_color;

            m_previousColor = m_color;
        }
    }
}
