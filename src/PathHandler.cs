/*
 * Holds a map object's two Bezier control points in the local space of its parent transform: the
 * constructor takes them in XY with z 0, and the setters convert world positions back to local, so
 * SetParentTransform must come first.
 */
using UnityEngine;

public class PathHandler 
{
	private Vector3 m_positionIn;
	private Vector3 m_positionOut;

	private Transform m_parentTransform;

	public PathHandler(float inX, float inY, float outX, float outY)
	{
		m_positionIn = new Vector3(inX, inY, 0);
		m_positionOut = new Vector3(outX, outY, 0);
	}

	public void SetParentTransform(Transform p)
	{
		m_parentTransform = p;
	}
	 
	public Vector3 GetInPosition( )
	{
		return m_positionIn;
	}
	
	public Vector3 GetOutPosition( )
	{
		return m_positionOut;
	}

	public void SetInPosition(Vector3 pos)
	{
		m_positionIn = m_parentTransform.InverseTransformPoint (pos);
	}
	
	public void SetOutPosition(Vector3 pos)
	{
		m_positionOut = m_parentTransform.InverseTransformPoint (pos);
	}
}
