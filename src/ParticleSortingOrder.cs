using UnityEngine;
using SELLEVIK.Zenbevan.Script;

/// <summary>
/// Automatically changes the renderers sorting order.
/// </summary>
[CpLuaClassAttribute]
public class ParticleSortingOrder : MonoBehaviour {
	
	[SerializeField] private int m_sortingOrder;
	
	/// <summary>
	/// The target particles.
	/// </summary>
	[HideInInspector] public ParticleSystem[] m_targetParticles;
			
	[SerializeField]
	[SortingLayerAttribute]
	private string m_sortingLayer="Default";
	
	/// <summary>
	/// If this is true, all childrens of this hierarchy will be considered.
	/// Otherwise, update only the elements in the targetParticles.
	/// </summary>
	public bool m_isAllChildren=true;
	
	/// <summary>
	/// Applied once on wake; call UpdateSortingOrder again after adding particle systems later.
	/// </summary>
	void Awake ()
	{
		UpdateSortingOrder();
	}
	
	/// <summary>
	/// Updates the sorting order.
	/// </summary>
	public void UpdateSortingOrder()
	{		
		// Includes inactive children, so hidden systems get the order before they are shown.
		ParticleSystem[] ps = m_isAllChildren ? 
						GetComponentsInChildren<ParticleSystem>(true) : 
						m_targetParticles;

        if (ps == null)
            return;

		for ( int i = 0 ; i < ps.Length ; ++i ) {
			// Entries in the target array may be null or have no renderer; they are skipped.
			if( ps[i]==null || ps[i].renderer==null) {
				continue;
			}
			
			ps[i].renderer.sortingLayerName = m_sortingLayer;
			ps[i].renderer.sortingOrder = m_sortingOrder;
		}
	}
	
	public void SetLayerAndOrder(string layer, int order)
	{
		m_sortingLayer = layer;
		m_sortingOrder = order;

        UpdateSortingOrder();
	}
}
