/*
 * Lets two handle objects drag a PathHandler's control points in the editor. After SetHandler,
 * each Update reads the handles' world positions, passes any change to the PathHandler, which
 * stores it in its parent's local space, and draws red and green lines from each handle to this
 * object's parent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathHandlerEdit : MonoBehaviour 
{
	public Vector3 InPosition;
	private Vector3 OldIn;
	public Vector3 OutPosition;
	private Vector3 OldOut;

	public Vector3 position;
	private Vector3 parentPosition;

	/// <summary>
	/// Index 0 is the in handle and index 1 the out handle.
	/// </summary>
	public GameObject[] 	Handlers;
	
	private PathHandler		m_handler;

	public void SetHandler(PathHandler ph)
	{
		m_handler = ph;
	}
	
	public void Update () 
	{
		if(m_handler == null)
			return;

		InPosition = Handlers[0].transform.position;
		OutPosition = Handlers[1].transform.position;

		if(InPosition != OldIn)
		{
			OldIn = InPosition;
			m_handler.SetInPosition( InPosition );
		}

		if(OutPosition != OldOut)
		{
			OldOut = OutPosition;
			m_handler.SetOutPosition( OutPosition );
		}

		parentPosition = transform.parent.position;

		Debug.DrawLine (InPosition, parentPosition, Color.red);
		Debug.DrawLine (OutPosition, parentPosition, Color.green);

	}

	public void SetPos(Vector3 pos)
	{
		transform.position = pos;
	}
	
	public void SetInPosition(Vector3 pos)
	{
		// InPosition holds this local value only until the next Update overwrites it with the
		// handle's world position.
		InPosition = pos;
		Handlers[0].transform.localPosition = InPosition;
	}

	public void SetOutPosition(Vector3 pos)
	{
		OutPosition = pos;
		Handlers[1].transform.localPosition = OutPosition;
	}

	public void SetInWorldPosition(Vector3 pos)
	{
		InPosition = pos;
		Handlers[0].transform.position = InPosition;
	}
	
	public void SetOutWorldPosition(Vector3 pos)
	{
		OutPosition = pos;
		Handlers[1].transform.position = OutPosition;
	}

	public void ResetPosition()
	{
		Handlers [0].transform.localPosition = new Vector3 (0, 0.15f, 0);
		Handlers [1].transform.localPosition = new Vector3 (-0.02f, 0.15f, 0);
	}
}
