/*
 * Turns each map path's objects into flat ribbon meshes of textured quads along cubic Bezier
 * curves. CreatePath decides which stretch of a path to draw and feeds segments to
 * PreparePathData, which appends quads to shared vertex, triangle and UV buffers; MakeMesh then
 * turns whatever the buffers hold into one mesh object under a common root and empties them.
 * Segments up to earlier progress go into main meshes, newly reached ones into separate advance
 * meshes with a second UV set. Main meshes can be statically batched with CombinePaths, and
 * ClearPaths destroys everything built so far.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class PathCreator : MonoBehaviour 
{
	public Material PathMaterial;
	public Material AdvancementPathMaterial;				// if there are any path elements ahead of the progress mark, they will be egregiously delineated 
	private GameObject	m_rootObject;
	/// <summary>
	/// Holds the latest mesh built for each path number; a later mesh for the same path replaces
	/// the entry, so ClearPaths also walks the root's children.
	/// </summary>
	private Dictionary<int, GameObject> m_createdPaths = new Dictionary<int, GameObject>();
	private List<GameObject> m_combineList = new List<GameObject>();
	/// <summary>
	/// Steps emitted into the current buffers, one more than the number of finished quads; MakeMesh
	/// resets it to zero so the next mesh indexes its vertices from 0.
	/// </summary>
	private int globalQuadCount = 0;
	private int pathCount = 0;
	/// <summary>
	/// Buffers shared across calls: PreparePathData only appends, and nothing is drawn until
	/// MakeMesh copies them into a mesh and clears them.
	/// </summary>
	private List<Vector3> VertexList = new List<Vector3>();
	private List<Vector2> UVs = new List<Vector2>();
	private List<Vector2> UV2s = new List<Vector2>();
	private List<int> Triangles = new List<int>();
	
	private WorldMap m_world;
	
	public Material GetAdvancementPathMaterial( )
	{
		return AdvancementPathMaterial;
	}

	/// <summary>
	/// Needs at least two main meshes; they are statically batched under the path root.
	/// </summary>
	public void CombinePaths()
	{
		if(m_combineList.Count > 1)
		   StaticBatchingUtility.Combine(m_combineList.ToArray (  ), m_rootObject);
	}

	public bool CreatePath (MapPath path, WorldMap world )
	{
		 m_world = world;

		List<MapObject> objList = path.GetObjectList (  );
		// Set when a branch without a drawn lead-in line has just reached progress 1, so only the
		// advance mesh is built and the earlier part is not rebuilt.
		bool dontClearIfNew = false;

		// A branch-from value of -1 means the path starts on its own; any value from 0 up names
		// the parent path the branch leaves.
		if(path.GetBranchFromPath() == -1)
		{
			//For Tower type maps, dont draw the path automatically. Path will be drawn when floor is cleared by a lead in path.
			if(world.GetMapType() == WorldMap.MapType.TOWER && !path.IsLeadingLineDrawn( ))
				return false;
		}
		else if(path.GetBranchFromPath() >= 0)
		{
			if(path.GetProgress() < 0)
				return false;

			if(path.CanDrawPath() == false)
				return false;

			// The branch normally starts at the object found at the branch-from progress in the
			// parent path.
			MapPath p = m_world.GetPathByNumber(path.GetBranchFromPath());

			MapObject bObj = p.GetObjectAt(path.GetBranchFromProgress());

			if(!path.IsLeadingLineDrawn( ))
			{
				if(path.GetProgress() == 0)
					return false;
				if(path.GetProgress() == 1 && path.HasNewProgress( ))
					dontClearIfNew = true;
			}

			//Get the first non-invis path element.
			int q = 0;
			// The loop never moves q past the last index, so when all objects are viewpoints or
			// events q ends on the last one.
			while(q < objList.Count-1 && (objList[q].GetType() == MapObject.MapObjectType.VIEW_POINT || objList[q].GetType() == MapObject.MapObjectType.EVENT))
				q++;
			
			if(!path.IsLeadingLineDrawn( ))
			{
				// Without a drawn lead-in line the segment starts at the branch's own first
				// visible object instead of the parent path, and ends at the next visible one.
				bObj = objList[q];
				q++;
				
				while(q < objList.Count-1 && (objList[q].GetType() == MapObject.MapObjectType.VIEW_POINT || objList[q].GetType() == MapObject.MapObjectType.EVENT))
					q++;
			}

			// Returns false without drawing when the start object is missing or the advance ran
			// off the list.
			if(bObj == null || q >= objList.Count)
				return false;

			Vector3 objStart = m_world.m_ObjectParent.TransformPoint(bObj.GetPosition());
			Vector3 objEnd = m_world.m_ObjectParent.TransformPoint(objList[q].GetPosition());
			Vector3 outHandler = bObj.GetGameObject().transform.TransformPoint(bObj.GetPathHandler().GetOutPosition());
			Vector3 inHandler = objList[q].GetGameObject().transform.TransformPoint(objList[q].GetPathHandler( ).GetInPosition( ));
			
			// The connecting segment is appended to the shared buffers; if it is not turned into
			// an advance mesh just below, its quads stay there and end up in the next mesh
			// BuildPathFromIndex makes.
			PreparePathData(objStart, objEnd, outHandler, inHandler);
			
			//draw between this object and the next, and use the next as the new origin
			if(path.HasNewProgress() && objList[q].GetUnlockProgress() >= path.GetProgress())
			{
				try
				{
					MakeMesh(false, path.GetPathNumber());
				}
				catch(Exception e)
				{
					Debug.LogWarning("[Path Creator] Exception: " + e.Message);
				}
			}	
		}

		int progress = path.GetProgress();
		bool dontBacktrack = false;

		// With new progress, the main mesh only runs to the closest earlier object whose type is
		// the enum's default value or REQUIRED_ACTION; for example, progress 5 with object 4 a
		// viewpoint and object 3 a required action gives 3.
		if(path.HasNewProgress( ))
		{
			progress--;

			//Get the previous path element.
			while(progress >= 0)
			{
				if(path.GetObjectAt(progress).GetType() == default(MapObject.MapObjectType) ||
				   path.GetObjectAt(progress).GetType() == MapObject.MapObjectType.REQUIRED_ACTION)
					break;

				progress--;
			}

			// If no such object exists, nothing earlier is rebuilt and only the advance mesh is
			// made.
			if(progress < 0)
				dontBacktrack = true;
		}

		//Build the mesh from the beginning until Progress-1.
		int i = 0;

		if(!dontBacktrack && !dontClearIfNew) 
		{
			// Returns the index where building stopped, which the advance pass resumes from.
			i = BuildPathFromIndex(i, progress, true, objList, path.GetPathNumber());
		}

		//Finally, add the new progress path onto the mesh.
		if(path.HasNewProgress( ))
		{	 
			// Continues from where the main pass stopped up to the current progress as a separate
			// advance mesh, then clears the new-progress flag so a later call without new progress
			// rebuilds only a main mesh.
			i = BuildPathFromIndex(i, path.GetProgress(), false, objList, path.GetPathNumber());
			path.SetNewProgress(false);
		}

		return true;
	}

	//Will take the specified objects and player's path progress to determine 
	//where the mesh should be created.
	private int BuildPathFromIndex(int i, int pathProgress, bool mainMesh, List<MapObject> objList, int pathNum)
	{
		// Walks from i, joining each visible object (unlock progress at least 0, not a viewpoint
		// or event) to the next visible one after any hidden ones, until a target's unlock
		// progress exceeds pathProgress. All segments gathered, plus any left in the buffers,
		// become one mesh, and a mesh exception is only logged. The return value is the index of
		// the first object whose segment was not drawn, or the list count when the end was
		// reached.
		int skip;
		
		for(; i < objList.Count ; i++)
		{
			skip = 1;

			//Skip over any invisible viewpoints.
			while(i < objList.Count-1 
			      && (objList[i].GetUnlockProgress() >= 0 && (objList[i].GetType() == MapObject.MapObjectType.VIEW_POINT || objList[i].GetType() == MapObject.MapObjectType.EVENT)))
			{
				i++;
			}

			// skip counts hidden objects after i so the segment jumps straight to the next visible
			// one; in a long enough list, objects 2 and 3 hidden give skip 3 from i = 1.
			while(i + skip < objList.Count-1 
			      && (objList[i + skip].GetUnlockProgress() >= 0 && (objList[i + skip].GetType() == MapObject.MapObjectType.VIEW_POINT 
			                                                         || objList[i + skip].GetType() == MapObject.MapObjectType.EVENT)))
			{
				skip++;
			}

			if(i < objList.Count-1
			   && objList[i].GetUnlockProgress() >= 0
			   && objList[i].GetType( ) != MapObject.MapObjectType.VIEW_POINT 
			   && objList[i].GetType( ) != MapObject.MapObjectType.EVENT)
			{
				// Targets with an ID of 0 or less are passed over; a target that is still a
				// viewpoint or event (left by the skip loop at the list end or because its unlock
				// progress is negative) ends the build like a locked target.
				if(objList[i + skip].GetID() <= 0)
					continue;

				//We meet the progressMark at obj i+skip, stop building.
				if(pathProgress < objList[i + skip].GetUnlockProgress() || objList[i + skip].GetType() == MapObject.MapObjectType.VIEW_POINT || objList[i + skip].GetType() == MapObject.MapObjectType.EVENT)
					break;

				Vector3 objStart = m_world.m_ObjectParent.TransformPoint(objList[i].GetPosition( ));
				Vector3 objEnd = m_world.m_ObjectParent.TransformPoint(objList[i + skip].GetPosition());
				Vector3 outHandler = objList[i].GetGameObject().transform.TransformPoint(objList[i].GetPathHandler( ).GetOutPosition( ));
				Vector3 inHandler = objList[i + skip].GetGameObject().transform.TransformPoint(objList[i+ skip].GetPathHandler( ).GetInPosition( ));
				
				PreparePathData(objStart, objEnd, outHandler, inHandler);
			}
		}

		try
		{
			MakeMesh(mainMesh, pathNum);
		}
		catch(Exception e)
		{
			Debug.LogWarning("[Path Creator] Exception: " + e.Message);
		}

		return i;
	}

	
	private void PreparePathData(Vector3 start, Vector3 end, Vector3 outhandler, Vector3 inhandler)
	{
		// All four control points are pressed onto z = -0.25 so the ribbon lies flat in one plane.
		start.z = -0.25f;
		end.z = -0.25f;
		outhandler.z = -0.25f;
		inhandler.z = -0.25f;
		
		Transform t = transform.Find ("Root");
		
		// Ribbon width in world units scales with the child named Root; without that child Find
		// returns null and this line throws.
		float width = 24.5f*t.localScale.x ;
		
		float distSum = 0;
		float t2 = 0;
		
		int iterations = 0;
		int tri = 0;
		
		Vector3 up = Vector3.zero;
		Vector3 p1 = Vector3.zero;
		Vector3 p2 = Vector3.zero;
		
		// Segments whose end points are under 0.07 apart add nothing to the buffers.
		float length = Vector3.Distance(end, start);
		if(length < 0.07f)
			return;
		
		p1 = PathEditInfo.CalculateBezierPoint(0, start, outhandler, inhandler, end);
		
		distSum = 0;
		// Approximates the curve length by summing 100 chords at t steps of 0.01.
		for(int i = 0; i < 100; ++i)
		{
			t2 += 0.01f;
			
			p2 = PathEditInfo.CalculateBezierPoint(t2, start, outhandler, inhandler, end);
			
			distSum += Vector3.Distance(p1, p2);
			
			p1 = p2;
		}
		
		// If the curve is shorter than one width, one step is still taken before the closing
		// quad.
		iterations = (int)(distSum / width);
		// For example, a curve about 100 long with width 24.5 gives 4 steps of deltaT 0.25.
		iterations = Mathf.Max(1, Mathf.Abs(iterations));
		float deltaT = 1f / iterations;
		t2 = 0;
		p1 = PathEditInfo.CalculateBezierPoint(0, start, outhandler, inhandler, end);
		
		
		while(iterations > 0)
		{
			t2 += deltaT;
			
			p2 = PathEditInfo.CalculateBezierPoint(t2, start, outhandler, inhandler, end);
			
			// Each step then creeps forward in quarter steps until its chord reaches 90% of the
			// width or t passes 1, so no quad comes out much shorter than the ribbon is wide.
			while((Vector3.Distance(p1, p2) < width*0.9f) && t2 <= 1)
			{	
				t2 += deltaT*0.25f;
				p2 = PathEditInfo.CalculateBezierPoint(t2, start, outhandler, inhandler, end);
			}
			
			// Snaps the last step onto the end point; a leftover shorter than half a width is
			// dropped instead of making a thin quad, unless it is the segment's only step.
			if(Vector3.Distance(p1, end) < Vector3.Distance(p1, p2))
			{
				p2 = end;
				iterations = 0;
				
				if(Vector3.Distance(p1, p2) < width*0.5f && tri > 0)
					break;
			}
			
			
			p2.z = -0.25f;
			p1.z = -0.25f;
			// up is the in-plane perpendicular to the step direction, scaled to half the width,
			// giving the ribbon's two edges.
			up = Vector3.Cross((p2-p1).normalized, -Vector3.forward);
			up.Normalize( );
			up *= width*0.5f;
			
			//Handle Very First Element
			if(tri == 0 && globalQuadCount > 0)
			{
				// When this segment continues a buffer that already holds quads, an extra pair
				// keeps every quad on its own four vertices; the quad it forms with the pair below
				// has zero area.
				VertexList.Add(p1+up);
				VertexList.Add(p1-up);
			}
			
			VertexList.Add(p1+up);
			VertexList.Add(p1-up);
			
			//Duplicate
			if(globalQuadCount > 0)
			{
				// Quad k uses vertices 4k to 4k+3, start pair then end pair. Trace:
				// globalQuadCount 1 gives tri 0 and triangles over vertices 0 to 3;
				// globalQuadCount 2 gives (2-1)*2 = 2, doubled to 4, so vertices 4 to 7.
				tri = (globalQuadCount-1) * 2;
				if(tri > 0)
					tri *= 2;
				
				Triangles.Add( tri);
				Triangles.Add( tri+2);
				Triangles.Add( tri+1);
				Triangles.Add( tri+1);
				Triangles.Add( tri+2);
				Triangles.Add( tri+3);
				
				// The end pair just added is copied as the start pair of the next quad, so
				// neighbouring quads share no vertices and each can carry its own 0-to-1 U range.
				VertexList.Add(p1+up);
				VertexList.Add(p1-up);
			}
			
			globalQuadCount++;
			
			iterations--;
			
			tri++;
			
			
			p1 = p2;
		}
		
		
		// The closing pair sits at the last p2 (the end point once the loop snapped) with the last
		// computed up; after the break above, it stretches the last opened quad over the short
		// remainder.
		VertexList.Add(p2+up);
		VertexList.Add(p2-up);
		
		tri = (globalQuadCount-1) * 2*2;
		
		Triangles.Add( tri);
		Triangles.Add( tri+2);
		Triangles.Add( tri+1);
		Triangles.Add( tri+1);
		Triangles.Add( tri+2);
		Triangles.Add( tri+3);
		
		globalQuadCount++;



	}
	
	public void MakeMesh(bool mainMesh, int pathNum)
	{	
		if(m_rootObject == null)
		{
			// The shared root is made once, static and on the MapCamera layer, and parents every
			// mesh this component builds.
			m_rootObject = new GameObject( );
			m_rootObject.name = "PathRoot";
			m_rootObject.isStatic = true;
			m_rootObject.layer = LayerMask.NameToLayer("MapCamera");
			m_rootObject.transform.parent = transform;
			m_rootObject.transform.localPosition = Vector3.zero;
		}

		GameObject meshObject = new GameObject();
		meshObject.isStatic = true;
		if(mainMesh)
			meshObject.name = "PathMesh " + pathCount;
		else
			meshObject.name = "AdvancePathMesh " + pathCount;
		meshObject.layer = LayerMask.NameToLayer("MapCamera");

		pathCount++;
		meshObject.transform.parent = m_rootObject.transform;
		// A new object keeps its world position when parented, so this places each mesh object 5
		// units along world forward.
		meshObject.transform.position = meshObject.transform.position + Vector3.forward * 5;
		if(mainMesh)
			m_combineList.Add(meshObject);

		m_createdPaths[pathNum] = meshObject;

		var meshFilter = meshObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
		var renderer = meshObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		
		renderer.sortingLayerName = "Midground-1";

		Mesh mesh = new Mesh();

		float width = 1f;

		for(int i = 0; i < VertexList.Count; ++i)
		{
			// Every group of four vertices is one quad, so U runs 0 at its start pair and 1 at its
			// end pair, and V is 1 on the +up edge and 0 on the -up edge.
			switch(i % 4)
			{
			case 0:
				UVs.Add(new Vector2 (0,1));
				break;
			case 1:
				UVs.Add(new Vector2 (0,0));
				break;
			case 2:
				width = OffsetU(VertexList, i, true);
				width *= 1.5f;
				
				width = Mathf.Clamp( width, 0.9f, 1f );
				UVs.Add(new Vector2 (1,1));
				break;
			case 3:
				width = 1f-OffsetU(VertexList, i, false);
				width *= 0.5f;
				
				width = Mathf.Clamp( width, 0f, 0.1f );
				UVs.Add(new Vector2 (1,0));
				break;
			}


		}

		mesh.vertices = VertexList.ToArray();
		mesh.triangles = Triangles.ToArray();
		mesh.uv = UVs.ToArray();

		if(!mainMesh)
		{
			// Advance meshes get a second UV set whose U rises evenly along the ribbon, one step
			// per vertex pair: 8 vertices give progHeight 0.25 and U values 0, 0.25, 0.5 and 0.75.
			// Main meshes leave UV2s empty.
			float progHeight = 1f / (VertexList.Count / 2f);
			float curHeight = 0f;
			
			for(int i = 0; i < VertexList.Count; ++i)
			{
				switch(i % 2)
				{
				case 0:
					UV2s.Add(new Vector2 (curHeight,1));
					break;
				case 1:
					UV2s.Add(new Vector2 (curHeight,0));
					curHeight += progHeight;
					break;
				}
			}
		}

		mesh.uv2 = UV2s.ToArray();

		mesh.name = "Path" + pathCount;
		
		meshFilter.sharedMesh = mesh;
		
		if(mainMesh)
			renderer.sharedMaterial = PathMaterial;
		else
			renderer.sharedMaterial = AdvancementPathMaterial;



		// This sets the colour on the shared advance material itself, on every call, so every
		// renderer using that material turns transparent.
		AdvancementPathMaterial.color = Color.clear;


		// Emptying the buffers and zeroing the quad count lets the next PreparePathData start a
		// fresh mesh at vertex 0.
		VertexList.Clear( );
		Triangles.Clear( );
		UVs.Clear( );
		UV2s.Clear( );

		globalQuadCount = 0;

	}
	
	/// <summary>
	/// Ratio of one long edge of a quad to the opposite edge, clamped to 0 to 1; v is the quad's
	/// end vertex on the +up side when even is true and on the -up side otherwise. Example: edges 8
	/// and 10 give 0.8 for the shorter side and 1 for the longer.
	/// </summary>
	public float OffsetU(List<Vector3> VertexList, int v, bool even)
	{
		Vector3 v0 = VertexList[v];
		Vector3 v1 = VertexList[v-2];

		int offset0 = 1;
		int offset1 = -1;
		if(!even)
		{
			offset0 = -1;
			offset1 = -3;
		}

		Vector3 v2 = VertexList[v+offset0];
		Vector3 v3 = VertexList[v+offset1];
		
		float d1 = Vector3.Distance(v0, v1);
		float d2 = Vector3.Distance(v2, v3);

		return Mathf.Clamp(d1/d2, 0f, 1f);
	}

	/// <summary>
	/// Destroys every path mesh under the path root and resets counters, so numbering starts from
	/// zero again.
	/// </summary>
	public void ClearPaths()
	{
		GameObject[] objs =new GameObject[m_createdPaths.Count];
		m_createdPaths.Values.CopyTo (objs, 0);

		int numObjs = objs.Length;
		for(int i = 0 ; i < numObjs ; ++i)
		{
			Destroy( objs[i] );
		}

		if(m_rootObject != null)
		{
			foreach(Transform child in m_rootObject.transform)
				Destroy( child.gameObject );
		}
		
		m_createdPaths.Clear( );
		// The root object itself is kept, and CombinePaths afterwards only sees main meshes built
		// after the clear.
		m_combineList.Clear ( );
		pathCount = 0;
	}
}
