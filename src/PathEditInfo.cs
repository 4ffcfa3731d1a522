/*
 * Editor-time companion of one MapPath: it shows the path's number and branch settings as
 * inspector fields, keeps cached copies, and each frame checks the fields against the copies,
 * applying valid branch edits to the MapPath and putting invalid ones back. It also traces the
 * path every frame with debug lines, reading control points from each object's handler child.
 * Nothing runs in Update until SetInitialInfo has supplied the editor and path.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PathEditInfo : MonoBehaviour 
{
	public int PathNumber;
	public int BranchFromPath;
	public int BranchFromProgress;
	
	//Cached Path Information.
	private int m_pathNumber;

	/// <summary>
	/// Negative values mean the path has no parent branch, since DrawPath and UpdateBranchProgress
	/// only act on values from 0.
	/// </summary>
	private int m_branchFromPath = -1;
	private int m_branchFromProgress;
	
	private bool m_init = false;
	private WorldMapEditor m_editor;
	private MapPath	m_path;

	void Start () 
	{
	}

	public void DestroyPath( )
	{
		DestroyImmediate( gameObject );
	}
	
	public MapPath GetPath( )
	{
		return m_path;
	}

	/// <summary>
	/// Needs m_path set by SetInitialInfo; copies the path's current values into both the fields
	/// and the caches.
	/// </summary>
	public void RefreshInfo( )
	{
		PathNumber = m_pathNumber = m_path.GetPathNumber( );
		BranchFromPath = m_branchFromPath = m_path.GetBranchFromPath( );
		BranchFromProgress = m_branchFromProgress = m_path.GetBranchFromProgress( );

		UpdateName( );
	}

	public void SetInitialInfo( WorldMapEditor edit, MapPath p )
	{
		m_editor = edit;
		m_path = p;
		
		PathNumber = m_pathNumber = m_path.GetPathNumber( );
		BranchFromPath = m_branchFromPath = m_path.GetBranchFromPath( );
		BranchFromProgress = m_branchFromProgress = m_path.GetBranchFromProgress( );

		UpdateName( );
		
		m_init = true;
	}
	
	void Update () 
	{
		if(!m_init)
			return;

		if(PathNumber != m_pathNumber)
		{
			UpdatePathNumber( PathNumber );
		}
		
		if(BranchFromPath != m_branchFromPath)
		{
			UpdateBranchPath( BranchFromPath );
		}
		
		if(BranchFromProgress != m_branchFromProgress)
		{
			UpdateBranchProgress( BranchFromProgress );
		}

		DrawPath( );

	}

	private void DrawPath( )
	{
		List<MapObject> objList= m_path.GetObjectList( );
		
		// A branch needs only one object since its first segment starts on the parent path.
		if((objList.Count >= 2) || (m_branchFromPath >= 0 && objList.Count >= 1))
		{
			for (int i = 0; i < objList.Count; i++)
			{			
				if(i == 0 && m_branchFromPath >= 0)
				{
					// Draws the lead-in from the parent path's object at the branch progress to
					// this path's first object.
					MapPath p = m_editor.GetPath (m_branchFromPath);
					MapObject bObj = p.GetObjectAt (m_branchFromProgress);

					Vector3 objStart = bObj.GetGameObject ().transform.position;
					Vector3 objEnd = objList [i].GetGameObject ().transform.position;
					// Handle positions are read in world space from the PathHandlerEdit on the
					// child named PathHandler(Clone); without that child this line throws.
					Vector3 outHandler = bObj.GetGameObject ().transform.Find ("PathHandler(Clone)").GetComponent<PathHandlerEdit> ().OutPosition;
					Vector3 inHandler = objList [i].GetGameObject ().transform.Find ("PathHandler(Clone)").GetComponent<PathHandlerEdit> ().InPosition;
					
					t = 0;
					point1 = CalculateBezierPoint (t, objStart, outHandler, inHandler, objEnd);
					
					// Stepping t by 0.01 while t is at most 1 samples the curve in about 100
					// lines.
					while (t <= 1) {			
						
						t += 0.01f;
						point2 = CalculateBezierPoint (t, objStart, outHandler, inHandler, objEnd);
						
						Debug.DrawLine (point1, point2, GetPathColor ());
						
						point1 = point2;
						
					}
				}

				//Skip over any invisible viewpoints.
				int skip = 1;
				// Only VIEW_POINT objects are skipped here; EVENT objects are drawn as ordinary
				// stops.
				while(i + skip < objList.Count-1
				      && (objList[i + skip].GetUnlockProgress () >= 0 && objList[i + skip].GetType( ) == MapObject.MapObjectType.VIEW_POINT))
				{
					skip++;
				}
				
				if(i < objList.Count-1 && objList[i].GetUnlockProgress () >= 0 && objList[i].GetType( ) != MapObject.MapObjectType.VIEW_POINT)
				{
					Vector3 objStart = objList [i].GetGameObject ().transform.position;
					Vector3 objEnd = objList [i + skip].GetGameObject ().transform.position;
					Vector3 outHandler = objList [i].GetGameObject ().transform.Find ("PathHandler(Clone)").GetComponent<PathHandlerEdit> ().OutPosition;
					Vector3 inHandler = objList [i + skip].GetGameObject ().transform.Find ("PathHandler(Clone)").GetComponent<PathHandlerEdit> ().InPosition;
					
					t = 0;
					point1 = CalculateBezierPoint (t, objStart, outHandler, inHandler, objEnd);
					
					while (t <= 1) {			
						t += 0.01f;
						point2 = CalculateBezierPoint (t, objStart, outHandler, inHandler, objEnd);
						
						Debug.DrawLine (point1, point2, GetPathColor ());
						
						point1 = point2;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sampling state for DrawPath; the points are Vector2, so the drawn lines lose their z.
	/// </summary>
	float t = 0.0f;
	Vector2 point1;
	Vector2 point2;

	/// <summary>
	/// Cubic Bezier from p0 to p3 with control points p1 and p2 in Bernstein form; at t = 0.5 the
	/// weights are 0.125, 0.375, 0.375 and 0.125. PathCreator also samples its curves with it.
	/// </summary>
	public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		float u = 1-t;
		float tt = t*t;
		float uu = u*u;
		
		float ttt = tt* t;
		float uuu = uu * u;
		
		Vector3 p = uuu * p0; //first term
		p += 3 * uu * t * p1; //second term
		p += 3 * u * tt * p2; //third term
		p += ttt * p3; //fourth term
		
		return p;
	}





	Color GetPathColor()
	{
		// Path 0 is green; others cycle through cyan, blue, magenta, yellow and red by number
		// modulo 5, so 4 gives 5 (red) and 5 gives 1 (cyan). Case 0 is reached only by negative
		// numbers such as -1.
		int color = m_pathNumber % 5 + 1;

		if(m_pathNumber == 0)
		{
			return Color.green;
		}

		switch(color)
		{
		case 0: 
			return Color.green;
		case 1:
			return Color.cyan;
		case 2:
			return Color.blue;
		case 3:
			return Color.magenta;
		case 4:
			return Color.yellow;
		case 5: 
			return Color.red;

			
		default: 
			return Color.green;
		}
	}

	void UpdatePathNumber(int id)
	{
		// Edits to the path number are always put back; the id is not applied.
		PathNumber = m_pathNumber;
	}
	
	void UpdateBranchPath(int p)
	{
		// A new parent path is accepted only from 0 to GetPathCount()-1, so -1 cannot be set here;
		// the branch progress is clamped to the new parent's maximum before SetBranchInfo stores
		// both.
		if(p >= 0 && p < m_editor.GetPathCount( ))
		{


			m_branchFromPath = p;
			
			MapPath mp = m_editor.GetPath (m_branchFromPath);
			int numProgressMarks = mp.GetMaximumProgressInPath( );
			
			if(m_branchFromProgress > numProgressMarks)
				BranchFromProgress = m_branchFromProgress = numProgressMarks;
			
			m_path.SetBranchInfo (m_pathNumber, m_branchFromPath, m_branchFromProgress);

			UpdateName( );

		}
		else
		{
			BranchFromPath = m_branchFromPath;
		}
	}
	
	void UpdateBranchProgress(int p)
	{
		// Progress is accepted only on a branch and within 0 to the parent's maximum progress;
		// otherwise the field reverts.
		if(m_branchFromPath >= 0 && p >= 0 && p <= m_editor.GetPath( m_branchFromPath ).GetMaximumProgressInPath( ))
		{
			m_branchFromProgress = p;
			
			m_path.SetBranchInfo (m_pathNumber, m_branchFromPath, m_branchFromProgress);
			
			UpdateName( );
		}
		else
		{
			BranchFromProgress = m_branchFromProgress;
		}
		

		UpdateName( );
	}
	
	void UpdateName( )
	{
		gameObject.name = "Path " + m_pathNumber + " (BranchFromPath: " + m_branchFromPath + ", BranchFromProgress: " + m_branchFromProgress + ")";
	}
	
	public override string ToString()
	{
		return string.Empty;
	}
}
