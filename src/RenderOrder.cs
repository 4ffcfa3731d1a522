/*
 * Applies one sorting layer and order to this object's renderer and to a list of renderers, by
 * default every renderer below it including inactive ones. Update reapplies only when SortingLayer
 * differs from the last applied value, so an order change alone needs SetLayerAndOrder or a forced
 * call.
 */
using SELLEVIK.Zenbevan.Script;
using UnityEngine;
using System.Collections.Generic;

[CpLuaClassAttribute]
public class RenderOrder : MonoBehaviour
{
	
	[SortingLayerAttribute]
	public string SortingLayer = "Default";
	public int SortingOrder;
	private string previousLayer = null;
		
	[SerializeField]
	private Renderer[] ChildList;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
		UpdateRenderOrder();
	}

	public void UpdateRenderOrder( bool force = false )
	{
		if(previousLayer != SortingLayer || force)
		{
			previousLayer = SortingLayer;
			
			if(renderer!=null) 
			{
				renderer.sortingLayerName = SortingLayer;
				renderer.sortingOrder = SortingOrder;
			}

			if(ChildList==null || ChildList.Length==0) 
			{
				ChildList = this.gameObject.GetComponentsInChildren<Renderer>(true);
			}

			if(ChildList!=null) 
			{
				foreach(Renderer r in ChildList) {
					if(r!=null) {
						r.sortingLayerName = SortingLayer;
						r.sortingOrder = SortingOrder;
					}
				}
			}
		}
	}

	public void SetLayerAndOrder(string layer, int order)
	{
		SortingLayer = layer;
		SortingOrder = order;
		UpdateRenderOrder(true);
	}

	/// <summary>
	/// Objects without a Renderer are ignored; otherwise the renderer is appended to ChildList and
	/// all settings are reapplied.
	/// </summary>
	public void AddChild(GameObject gobj)
	{
		Renderer r = gobj.GetComponent<Renderer>();

		if (r != null) {
			List <Renderer> curList = new List <Renderer> ();

			foreach (Renderer rs in ChildList) {
				curList.Add (rs);
			}

			curList.Add (r);

			ChildList = curList.ToArray ();

			UpdateRenderOrder (true);

		}
	}
}
