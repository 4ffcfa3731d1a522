/*
 * Draws a diamond outline with a LineRenderer around a given position. Start creates a child
 * GameObject on the MapCamera layer that carries the LineRenderer, so SetUpTapObject must not run
 * before Start. SetUpTapObject then sets the material and writes the corner points.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapTapLocator : MonoBehaviour 
{
	private GameObject m_TapObject;
	private LineRenderer m_LineRenderer;

	public float Offset = 0.1f;
	public float BoxLineWidth = 0.05f;
	
	void Start () 
	{
		m_TapObject = new GameObject();
		m_TapObject.transform.parent = this.transform;
		
		// add to the right layer so its not drawn by everything
		m_TapObject.layer = LayerMask.NameToLayer("MapCamera");
		
		m_LineRenderer = m_TapObject.AddComponent<LineRenderer>();
		
		m_LineRenderer.SetWidth(BoxLineWidth, BoxLineWidth);
	}
	
	public void SetUpTapObject(Vector3 pos, Material mat)
	{
		m_LineRenderer.material = mat;
		
		DrawBox(pos);
	}
	
	private void DrawBox(Vector3 centerPos)
	{
		// Offset is the distance from the centre to each corner. With centre (1,2,0) and Offset
		// 0.1, the corners are left (0.9,2,0), bottom (1,1.9,0), right (1.1,2,0) and top
		// (1,2.1,0).
		Vector3 topPos = centerPos + new Vector3(0, Offset, 0);
		Vector3 bottomPos = centerPos + new Vector3(0, -Offset, 0);
		Vector3 leftPos = centerPos + new Vector3(-Offset, 0, 0);
		Vector3 rightPos = centerPos + new Vector3(Offset, 0, 0);

		List<Vector3> vertPositions = new List<Vector3>();
		vertPositions.Add(leftPos);
		vertPositions.Add(bottomPos);
		vertPositions.Add(rightPos);
		vertPositions.Add(topPos);
		// Repeating the left point as a fifth vertex closes the outline.
		vertPositions.Add(leftPos);
		
		m_LineRenderer.SetVertexCount(vertPositions.Count);
		for(int i = 0; i < vertPositions.Count; ++i)
		{
			m_LineRenderer.SetPosition(i, vertPositions[i]);
		}
	}
}
