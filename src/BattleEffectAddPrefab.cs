/*
 * Holds an inspector-assigned prefab and exposes it through a read-only property.
 */
using UnityEngine;

public class BattleEffectAddPrefab : MonoBehaviour
{
    [SerializeField]
    private GameObject m_addPrefab;
    
    public GameObject GetPrefab { get { return this.m_addPrefab;} }
}
