using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages instantiating and recycling objects.
/// </summary>
public class DRVObjectPool {
	
	
	
	public int MaxObjectInPool = 0;
	public GameObject PoolObject;
	private List<GameObject> m_ObjectPool;
	
    
    /// <summary>
    /// Initialize pool of prefabs by existing pool list and max count to pool
    /// </summary>
	public void InitPool () {
        // A second call keeps the objects already built.
        if (m_ObjectPool != null && m_ObjectPool.Count > 0)
            return;
		// With a count of zero or less the list stays null and GetFreeObject always returns null.
		if(MaxObjectInPool > 0) {
			m_ObjectPool = new List<GameObject>();
			for(int i = 0; i < MaxObjectInPool; i++){
				GameObject newObject =
					UnityEngine.Object.Instantiate(PoolObject);
				newObject.name = "RowView[" + i + "]";
				m_ObjectPool.Add(newObject);
			}    
		}
	}

    /// <summary>
    /// Get free object and pass
    /// </summary>
    /// <returns></returns>
	public GameObject GetFreeObject() {
        if (m_ObjectPool != null && m_ObjectPool.Count > 0) {
            foreach (GameObject child in m_ObjectPool)
            {
                // Every pooled object must carry a DRVRow, since free state lives on that
                // component.
                DRVRow drvrow = child.GetComponent<DRVRow>();
                if (drvrow.IsFree)
                {
                    drvrow.IsFree = false;
                    return child;
                }
            }
        }

        Debug.LogError("Pull is out of object!");
		// Callers must handle null; BuildPoolObject does not check it.
		return null;
	}


	/// <summary>
	/// Give back prefab to pool
	/// </summary>
	/// <param name="prefab">Prefab.</param>
	public void GiveBackToPool(GameObject prefab){
		// Detaches, marks free and resets the index so the next user starts from data index 0.
		prefab.transform.parent = null;
        prefab.GetComponent<DRVRow>().IsFree = true;
        prefab.GetComponent<DRVRow>().IndexToData = 0;
		prefab.SetActive(false);
	}
	/// <summary>
    /// Destory(Clean memory) pool object
	/// </summary>
	public void DestoryPoolObject() {
		// Throws if InitPool never built the list.
		foreach(GameObject child in m_ObjectPool) {
			UnityEngine.Object.Destroy(child);
		}

        m_ObjectPool = null;
	}  
	
}
