/*
 * Loads one of four map variants into editable paths, lets editor tools add paths and move map
 * objects between paths and unlock-progress slots, then validates the map and writes it back out
 * as text files. CurrentMapType picks the variant whose named scene object exists, and that
 * variant supplies the WorldMap, the data manager, the loader and the save paths. LoadMap fills
 * m_pathList and attaches edit components to objects and paths. The editing methods keep each
 * path's unlock-progress numbers contiguous. SaveMap runs the sanity check, then writes the
 * dungeon, map and event files, in that order. Most methods use m_pathList without a null check,
 * so they need a loaded or newly started map.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class WorldMapEditor : MonoBehaviour 
{
	public GameObject LatestCreatedObject;
	/// <summary>
	/// Null until LoadMap or the first AddNewPath, and CleanUp sets it back to null. AddNewPath
	/// re-sorts it by path number after every add.
	/// </summary>
	private List<MapPath> m_pathList;
    public bool isDispStageId = true;
    /// <summary>
    /// First ID handed out by ContinuousSettingStageIds; each later NORMAL object gets the next
    /// integer.
    /// </summary>
    public int startStageId;
    /// <summary>
    /// These three selectors are read by the variant classes to build asset names and save folders,
    /// so change them before LoadMap or SaveMap.
    /// </summary>
    public GuildWarType m_currentGuildWarType;
    public TowerMapDataManager.TOWER_TYPE m_currentTowerType = TowerMapDataManager.TOWER_TYPE.DARK;
    public AstralMapDataManager.ASTRAL_TYPE m_currentAstralType = AstralMapDataManager.ASTRAL_TYPE.SPIRIT;

    /// <summary>
    /// Built on first use by MapTypeDic.
    /// </summary>
    private Dictionary<WorldMap.MapType, IWorldMapType> _MapTypeDic;

	public int GetPathCount()
	{
		return m_pathList.Count;
	}

	/// <summary>
	/// Searches by path number, not by list position, and returns null when no path has that
	/// number.
	/// </summary>
	public MapPath GetPath(int p)
	{
		foreach( MapPath path in m_pathList )
		{
			if(path.GetPathNumber() == p)
			{
				return path;
			}
		}
		return null;
	}

	/// <summary>
	/// Picks the new number by walking the sorted list from -1 while each number is within one of
	/// the last. With paths 0, 1 and 3 the walk stops at 3 and yields 2. With an empty list it
	/// yields 0.
	/// </summary>
	public void AddNewPath()
	{
		// The second value given to SetBranchInfo is -1 only for the first path, which matches the
		// rule in IsSanityCheckSuccess that path 0 branches from -1.
		int branchFrom = 0;
		if( m_pathList == null )
		{
            // A map built from scratch, without LoadMap, still needs the WorldMap in edit mode.
            CurrentMapType.Map.SetEditMode(true);
            m_pathList = new List<MapPath>();
			branchFrom = -1;
		}
		if( m_pathList.Count == 0 )
		{
			branchFrom = -1;
		}

        int pathNumber = -1;
        foreach (MapPath path in m_pathList)
        {
            if (Mathf.Abs(pathNumber - path.GetPathNumber()) <= 1)
            {
                pathNumber = path.GetPathNumber();
                continue;
            }
            break;
        }
        pathNumber += 1;

        var mapPath = new MapPath();
		mapPath.SetBranchInfo( pathNumber , branchFrom , 0 );
		m_pathList.Add( mapPath );

		// The holder is parented under the editor so that CleanUp's last loop destroys it.
		var obj = new GameObject();
		obj.transform.parent = this.transform;

		PathEditInfo pathInfo = obj.AddComponent<PathEditInfo>();
		pathInfo.SetInitialInfo( this , mapPath );

		LatestCreatedObject = obj;

		// Keeping the list sorted is what lets the numbering walk above find the lowest gap.
		m_pathList.Sort( delegate( MapPath x , MapPath y ){ return x.GetPathNumber().CompareTo( y.GetPathNumber() ); } );
	}

	public void SetLatestCreatedObject(GameObject g)
	{
		LatestCreatedObject = g;
	}

	public void DeletePath(MapPath path)
	{
		m_pathList.Remove(path);
		path.DeletePath();
	}

	/// <summary>
	/// When the deleted object has a progress of 0 or more, each higher progress in the same path
	/// drops by one. With progresses 0, 1, 2 and 3, deleting 1 turns 2 and 3 into 1 and 2. Objects
	/// with negative progress are outside the sequence and shift nothing.
	/// </summary>
	public void DeleteObject(MapObject obj)
	{
		if (obj.GetUnlockProgress() >= 0)
		{ 
			foreach( MapObject objInPath in GetPath( obj.GetPath() ).GetObjectList() )
			{
				if( obj != objInPath && objInPath.GetUnlockProgress() > obj.GetUnlockProgress() )
				{
					objInPath.SetUnlockProgress( objInPath.GetUnlockProgress() - 1 );
					MapEditInfo editInfo = objInPath.GetGameObject().GetComponent<MapEditInfo>();
					editInfo.RefreshInfo();
				}
			}
		}
		GetPath( obj.GetPath() ).RemoveObjectFromPath( obj );
		DestroyImmediate( obj.GetGameObject() );

		GetPath( obj.GetPath() ).Sort();
	}

	/// <summary>
	/// Clamps newProgress to at most the path's current maximum, or to maximum + 1 when obj is not
	/// yet in the sequence. It then takes obj out, which closes its gap, and puts it back in, which
	/// opens room. Moving obj from 1 to 3 in 0, 1, 2, 3 gives the others 0, 1, 2 and obj 3. Moving
	/// obj from 3 to 0 shifts 0, 1, 2 up to 1, 2, 3. The clamped value is returned.
	/// </summary>
	public int ChangeProgress(MapObject obj , int newProgress)
	{
		int currentMaxProgress = 0;
		foreach( MapObject objInPath in GetPath( obj.GetPath() ).GetObjectList() )
		{
			if( objInPath.GetUnlockProgress() > currentMaxProgress )
			{
				currentMaxProgress = objInPath.GetUnlockProgress();
			}
		}
		// An object not yet in the sequence may take the slot after the last one.
		if (obj.GetUnlockProgress() < 0)
		{
			currentMaxProgress++;
		}
		if (newProgress >= currentMaxProgress )
		{
			newProgress = currentMaxProgress;
		}

		// This step only closes obj's old slot. obj itself is never greater than its own value, so
		// it is not shifted.
		if (obj.GetUnlockProgress() >= 0)
		{
			foreach (MapObject objInPath in GetPath(obj.GetPath()).GetObjectList())
			{
				if (objInPath.GetUnlockProgress() > obj.GetUnlockProgress())
				{
					objInPath.SetUnlockProgress(objInPath.GetUnlockProgress() - 1);
					MapEditInfo editInfo = objInPath.GetGameObject().GetComponent<MapEditInfo>();
					editInfo.RefreshInfo();
				}
			}
		}

		obj.SetUnlockProgress( newProgress );
		MapEditInfo infoCom = obj.GetGameObject().GetComponent<MapEditInfo>();
		infoCom.RefreshInfo();

		// Skipped when newProgress is negative, which leaves obj outside the sequence.
		if (obj.GetUnlockProgress() >= 0)
		{
			foreach (MapObject objInPath in GetPath(obj.GetPath()).GetObjectList())
			{
				if (objInPath != obj && objInPath.GetUnlockProgress() >= obj.GetUnlockProgress())
				{
					objInPath.SetUnlockProgress(objInPath.GetUnlockProgress() + 1);
					MapEditInfo editInfo = objInPath.GetGameObject().GetComponent<MapEditInfo>();
					editInfo.RefreshInfo();
				}
			}
		}


		GetPath( obj.GetPath() ).Sort();

		return newProgress;
	}

	/// <summary>
	/// newPath is clamped to the range of list positions and then used as an index into m_pathList.
	/// It is compared with obj.GetPath(), which is a path number.
	/// </summary>
	public int SwitchPaths(MapObject obj , int newPath )
	{
		if( newPath < 0 )
		{
			newPath = 0;
		}
		if( newPath > ( m_pathList.Count - 1 ) )
		{
			newPath = ( m_pathList.Count - 1 );
		}

		if( newPath == obj.GetPath() )
		{
			return newPath;
		}
		
		GetPath( obj.GetPath() ).RemoveObjectFromPath( obj );

		// obj.GetPath() still names the old path here. The loop closes the progress gap that obj
		// leaves in that path.
		foreach( MapObject objInPath in GetPath( obj.GetPath() ).GetObjectList() )
		{
			if( obj.GetUnlockProgress() >= 0 && objInPath.GetUnlockProgress() > obj.GetUnlockProgress() )
			{
				objInPath.SetUnlockProgress( objInPath.GetUnlockProgress() - 1 );
				MapEditInfo editInfo = objInPath.GetGameObject().GetComponent<MapEditInfo>();
				editInfo.RefreshInfo();
			}
		}

		// The object goes to the end of the target path's list. Its edit info is refreshed so that
		// its label shows the change.
		m_pathList[newPath].AddObjectToPathAtEnd( obj );
		MapEditInfo infoCom = obj.GetGameObject().GetComponent<MapEditInfo>();
		infoCom.RefreshInfo();

		GetPath( obj.GetPath() ).Sort();


		return newPath;
	}

	/// <summary>
	/// Returns without a message when no variant is active. UVs are built for every child of the
	/// variant's area holder before the map data is loaded.
	/// </summary>
	public void LoadMap()
	{
		Debug.Log("Loading map...");

		if (CurrentMapType == null)
		{
			return;
		}

		foreach( Transform c in CurrentMapType.Areas )
		{
			MapUVOffset.BuildUVs(c.gameObject);
		}

        CurrentMapType.Map.SetEditMode(true);

        // All progression is forced before the data is read.
        CurrentMapType.DataManager.ForceAllProgression();

        m_pathList = CurrentMapType.LoadMap();

        foreach ( MapPath path in m_pathList )
		{
			List<MapObject> objList = path.GetObjectList();
			foreach( MapObject mapObj in objList )
			{
				var obj = mapObj.GetGameObject();
				// Only objects that have a GameObject get a MapEditInfo.
				if( obj != null )
				{
					MapEditInfo infoCom = obj.AddComponent<MapEditInfo>();
					infoCom.SetInitialInfo( this , mapObj );
				}
			}


			// Each path gets its own empty holder under the editor, carrying the PathEditInfo that
			// links it back here.
			var emptyObj = new GameObject();
			emptyObj.transform.parent = this.transform;
			PathEditInfo pathInfo = emptyObj.AddComponent<PathEditInfo>();
			pathInfo.SetInitialInfo(this, path);
		}
	}

	/// <summary>
	/// Recomputes every path's curve handles from object positions, and needs a child named
	/// "PathHandler(Clone)" with PathHandlerEdit on each object. With one object at the origin and
	/// the next at (3,4,5), the flattened direction (3,4,0) normalises to (0.6,0.8,0). Halved, it
	/// gives an out handle of (0.3,0.4,0) and an in handle of (-0.3,-0.4,0) on the next object.
	/// </summary>
	public void Reset()
	{
		foreach( MapPath path in m_pathList )
		{
			List<MapObject> objList = path.GetObjectList();
			for( int i = 0 ; i < objList.Count ; i++ )
			{
				// The first object's in handle sits 0.25 units to its left in world space.
				if( i == 0 )
				{
					GameObject obj = objList[i].GetGameObject();
					PathHandlerEdit outHandler = obj.transform.Find("PathHandler(Clone)").GetComponent<PathHandlerEdit>();
					outHandler.SetInWorldPosition( obj.transform.position - Vector3.right * 0.25f );					
				}

				if( i < ( objList.Count - 1 ) )
				{
					for( int pos = 1 ; ( i + pos ) < ( objList.Count - 1 ) && ( objList[i+pos].GetUnlockProgress() >= 0 && objList[i+pos].GetType() == MapObject.MapObjectType.VIEW_POINT ) ; pos++ ){ }

					GameObject obj = objList[i].GetGameObject();
					GameObject nextObj = objList[i + 1].GetGameObject();
					PathHandlerEdit outHandler = obj.transform.Find("PathHandler(Clone)").GetComponent<PathHandlerEdit>();
					PathHandlerEdit inHanlder = nextObj.transform.Find("PathHandler(Clone)").GetComponent<PathHandlerEdit>();
					Vector3 pos2 = nextObj.transform.position - obj.transform.position;
					// z is zeroed so that handles lie in the XY plane whatever the depth
					// difference.
					pos2.z = 0;
					pos2.Normalize();
					pos2 *= 0.5f;
					outHandler.SetOutPosition( pos2 );
					pos2 = obj.transform.position - nextObj.transform.position;
					pos2.z = 0;
					pos2.Normalize();
					pos2 *= 0.5f;
					inHanlder.SetInPosition( pos2 );
				}

				// For a one-object path, both this branch and the first-object branch run on the
				// same object.
				if( i == ( objList.Count - 1 ) )
				{
					GameObject obj = objList[i].GetGameObject();
					PathHandlerEdit outHandler = obj.transform.Find("PathHandler(Clone)").GetComponent<PathHandlerEdit>();
					outHandler.SetOutWorldPosition( obj.transform.position + Vector3.right * 0.25f );
				}
			}
		}
	}

	public void DebugDump()
	{
		if( m_pathList == null )
		{
			Debug.Log("Map not loaded");
			return;
		}

		foreach( MapPath path in m_pathList )
		{
			List<MapObject> objList = path.GetObjectList();
			Debug.Log("--- Dump Path " + path.GetPathNumber() + " -------");
			foreach( MapObject mapObj in objList )
			{
				Debug.Log( "" + mapObj.GetType() + "  id:" + mapObj.GetID() + "  path: " + mapObj.GetPath() + "  unlock: " + mapObj.GetUnlockProgress() + " (" + mapObj.GetPosition().x + "," + mapObj.GetPosition().y +")" );
			}
		}
	}

	/// <summary>
	/// The sanity check runs first and aborts the save on its first error. Dungeon data is written
	/// next, then the map and event files.
	/// </summary>
	public void SaveMap()
	{
		if( m_pathList == null )
		{
			Debug.Log("Map not loaded");
			return;
		}

		if (!this.IsSanityCheckSuccess()) { return; }
		
		this.CreateDungeonData();

		int count = 0;
		StringBuilder str = new StringBuilder();
        // The map file starts with the current unique object ID and "&". Paths follow, separated
        // by "$". Each path is written as its ToString, then "#", then its objects separated by
        // "%". Two paths with objects a, b and c would give "ID&P0#a%b$P1#c".
        str.Append((CurrentMapType.Map.GetCurrentUniqueObjectID() + "&"));
		Dictionary<MapObject,Dictionary<int,int>> event_load_conditions = new Dictionary<MapObject, Dictionary<int, int>>();
		foreach( MapPath path in m_pathList )
		{
			// Sorting here fixes the order in which objects are written.
			path.Sort();
			List<MapObject> objList = path.GetObjectList();
			if (count > 0) { str.Append("$"); }
			str.Append("" + path.ToString() + "#");
			int count2 = 0;
			foreach( MapObject mapObj in objList )
			{
				if (count2 > 0) { str.Append("%"); }
				str.Append( "" + mapObj.ToString() + "");
				count2++;
				if (mapObj.GetType() == MapObject.MapObjectType.EVENT)
				{
					event_load_conditions.Add(mapObj,MapEvent.BuildLoadConditions(mapObj));
				}
			}
			count++;
		}
		Debug.Log(str.ToString());
		string filePath = this.CurrentMapType.MapDataPath ;
		// The file is deleted before AppendAllText, so each save replaces the whole file.
		if (UIUtil.FileExists(filePath))
			UIUtil.FileDelete(filePath);
        Debug.Log("Saving level to file -> " + filePath);
        File.AppendAllText( filePath , str.ToString() );

		Debug.Log("Building event load condition list...");
		// The event file has one line "id,path,progress" per event, followed by one line
		// "id,key,value" per load condition. Lines are joined with "\n" and there is no trailing
		// newline.
		StringBuilder eventList = new StringBuilder();
		int count3 = 0;
		foreach (KeyValuePair<MapObject, Dictionary<int, int>> kvp in event_load_conditions)
		{
			int id = kvp.Key.GetID();
			if (count3>0) { eventList.Append("\n"); }
			count3++;
			eventList.Append(""+id+","+kvp.Key.GetPath()+","+kvp.Key.GetUnlockProgress());
			foreach (KeyValuePair<int, int> p in kvp.Value)
			{
				Debug.Log("Load Condition "+id+" -> Path: "+p.Key+" value: "+p.Value);
				eventList.Append("\n" + id + "," + p.Key + "," + p.Value);
			}
		}

		filePath = this.CurrentMapType.EventDataPath ;
		if( UIUtil.FileExists(filePath) )
			UIUtil.FileDelete(filePath);
		Debug.Log("Saving event info to file -> " + filePath);
		File.AppendAllText(filePath, eventList.ToString());
	}

	/// <summary>
	/// Returns false at the first structural error, after logging it. A NORMAL object ID that is
	/// already in use only logs a warning. samechID is shared across all paths, so IDs are checked
	/// map-wide.
	/// </summary>
	private bool IsSanityCheckSuccess()
	{
		Dictionary<int, int> samechID = new Dictionary<int, int>();

        foreach (MapPath path in m_pathList)
		{
			if (path.GetBranchFromPath() == path.GetPathNumber())
			{
				Debug.Log("[ERROR!]Branch from path number and path number can't be same!");
				return false;
			}
			if (path.GetPathNumber() == 0 && path.GetBranchFromPath() != -1)
			{
				Debug.Log("[ERROR!]Path 0 doesn't branch from Path -1");
				return false;
			}
			// Every path other than 0 must branch from a path that exists, at a progress value
			// that holds an object.
			if (path.GetPathNumber() > 0)
			{
				//ブランチパスの番号が存在しているかチェック
				MapPath bmapPath = GetPath(path.GetBranchFromPath());
				if (bmapPath != null)
				{
					//指定のプログレス値があるかチェック
                    MapObject obj = bmapPath.GetObjectAt(path.GetBranchFromProgress());
                    if (obj == null)
                    {
                        Debug.Log("[ERROR!]THERE IS A GAP IN PATH NODE");
                        return false;
                    }
				}
				else
				{
					Debug.Log("[ERROR!]THERE IS A GAP IN PATH BRANCH FROM NUMBER");
					return false;
				}
			}

			// The adjacency checks below rely on the sorted order.
			path.Sort();
			List<MapObject> objList = path.GetObjectList();
			for (int i = 0; i < objList.Count; i++)
			{
				//プログレス値が重複していないかチェック
				if (i < (objList.Count - 1))
				{
					for (int pos = 1; (i + pos) < objList.Count; pos++)
					{
						//プログレスが-1（通常ノード）でないのに重複しているならエラー
						if (objList[i].GetUnlockProgress() >= 0 && objList[i].GetUnlockProgress() == objList[i + pos].GetUnlockProgress())
						{
							Debug.Log("[ERROR!]Same Unlock Progress Number");
							return false;
						}

					}

					//１つ上のプログレスのオブジェクトか
					if (i > 0 && objList[i + 1].GetUnlockProgress() > (objList[i].GetUnlockProgress() + 1))
					{
						Debug.Log("[ERROR!]MapObject's UnlockProgress is impossible in Path:" + path.GetPathNumber());
						return false;
					}
				}

				//オブジェクトIDが重複していないかチェック
                if (objList[i].GetType() == MapObject.MapObjectType.NORMAL)
				{
					if (samechID.ContainsKey(objList[i].GetID()))
					{
						Debug.Log("[WARNING]!Object : " + objList[i].GetGameObject().name + " at path " + path.GetPathNumber() + " and progress " + objList[i].GetUnlockProgress() + " is using an ID that is already in use!");
					}
					else
					{
						samechID.Add(objList[i].GetID(), objList[i].GetID());
						Debug.Log("adding " + objList[i].GetID());
					}

				}

				//オブジェクトに格納されているパス番号とパスが同じか
				if (objList[i].GetPath() != path.GetPathNumber())
				{
					Debug.Log("[ERROR!]MapObject in Path:" + path.GetPathNumber() + " has diffrent path number!");
					return false;
				}


			}//ノード単位のループ
		}//パス単位のループ
		return true;
	}

    /// <summary>
    /// Collects one "id,path,progress" line per NORMAL object. The buffer grows across paths and
    /// the file is rewritten after each path, so the final file holds all of them. Trim drops the
    /// last newline. If no path yields a NORMAL object, the existing file is left untouched.
    /// </summary>
    private void CreateDungeonData()
	{
		StringBuilder dunStr = new StringBuilder();

        foreach (MapPath path in m_pathList)
		{
			path.Sort();
			List<MapObject> objList = path.GetObjectList();
			foreach (MapObject mapObj in objList)
			{
                if (mapObj.GetType() == MapObject.MapObjectType.NORMAL)
				{
					dunStr.Append("" + mapObj.GetID() + ",");
					dunStr.Append("" + mapObj.GetPath() + ",");
					dunStr.Append("" + mapObj.GetUnlockProgress() + "\n");
				}
			}

			if (dunStr.Length > 0)
			{
				string filePath4 = CurrentMapType.DungeonDataPath ;
				if( UIUtil.FileExists(filePath4) )
					UIUtil.FileDelete(filePath4);
				Debug.Log("Adding Dungeon info to file -> " + filePath4);
				File.AppendAllText(filePath4, dunStr.ToString().Trim());
			}
		}
	}
	
	/// <summary>
	/// Empties the "MapObjects" scene object and calls each variant's Cleanup, which drops its
	/// cached map and destroys its data-manager singleton. It then destroys the tutorial singleton
	/// and the editor's own path holders, and nulls m_pathList so that later calls report that the
	/// map is not loaded.
	/// </summary>
	public void CleanUp()
	{
		var currentMapObjects = GameObject.Find("MapObjects");
		int count = currentMapObjects.transform.childCount;
		for (int n=0;n<count;++n)
		{
			// DestroyImmediate detaches the child at once, so removing index 0 childCount times
			// empties the parent.
			DestroyImmediate(currentMapObjects.transform.GetChild(0).gameObject);
		}

		foreach (var kvp in MapTypeDic) {
			var type = kvp.Value;
			if (type == null) { continue; }
			type.Cleanup();
		}

		var tutorial = GameObject.Find("SINGLETON::TutorialManager");
		if (tutorial != null) { DestroyImmediate(tutorial); }

		count = transform.childCount;
		for (int n=0;n<count;++n)
		{
			DestroyImmediate(transform.GetChild(0).gameObject);
		}
		if (m_pathList != null)
		{
			m_pathList.Clear();
			m_pathList = null;
		}
	}
	
	/// <summary>
	/// Numbers NORMAL objects consecutively from startStageId, in path-list order with each path
	/// sorted first. With startStageId 100, two objects in path 0 and one in path 1, they get 100,
	/// 101 and 102, and the log reports 100 to 102.
	/// </summary>
	public void ContinuousSettingStageIds()
	{
		int count = 0;

		if( m_pathList == null )
		{
			DebugEx.LogRed("この機能はマップが読み込まれていないと使えません");
			return;
		}
		
		foreach( MapPath path in m_pathList )
		{
			path.Sort();
			List<MapObject> objList = path.GetObjectList();
			foreach( MapObject mapObj in objList )
			{
                if (mapObj.GetType() == MapObject.MapObjectType.NORMAL)
				{
					mapObj.SetID( startStageId + count );
                    MapEditInfo mapEditInfo = mapObj.GetGameObject().GetComponent<MapEditInfo>();
					mapEditInfo.RefreshInfo();
                    // Also shows or hides the stage ID label according to isDispStageId.
                    mapEditInfo.DispStageId(isDispStageId);
                    
                    count++;
				}
			}
		}
		
		DebugEx.LogLime( startStageId.ToString() + "  から " + (startStageId + count - 1).ToString() + " までStageIdを設定しました");
	}

    /// <summary>
    /// Needs an active variant, because CurrentMapType is null when none is found.
    /// </summary>
    public bool IsCurrentMapType(WorldMap.MapType mapType) { return CurrentMapType.MapType == mapType; }

    /// <summary>
    /// Recomputed on every access, returning the first active variant in the dictionary's
    /// enumeration order, or null. Each IsActive call also clears that variant's cached map.
    /// </summary>
    private IWorldMapType CurrentMapType
    {
        get
        {
            foreach (var kvp in MapTypeDic)
            {
                var type = kvp.Value;
                if (type == null) { continue; }
                if (type.IsActive)
                {
                    return type;
                }
            }
            return null;
        }
    }

	/// <summary>
	/// Contract each map variant fulfils: how to find its scene map, its data manager, its loader
	/// and its three save-file paths.
	/// </summary>
	private interface IWorldMapType
	{
		WorldMap.MapType MapType { get; }
		bool IsActive { get; }
		WorldMap Map { get; }
		Transform Root { get; }
		Transform Areas { get; }
		IWorldMapDataManager DataManager { get; }
		string MapDataPath { get; }
		string EventDataPath { get; }
		string DungeonDataPath { get; }
		List<MapPath> LoadMap();
		void Cleanup();
	}

	/// <summary>
	/// Shared base for the variants. Root is the map's "Root" child, and Areas is found under it at
	/// MapAssetsName + "/" + AreaHolderName.
	/// </summary>
	abstract class AbstractMapType : IWorldMapType
	{
		protected const string ResourcePath = "Assets/Systems/WorldMap/Resources/";

		protected WorldMapEditor MapEditor;

		public AbstractMapType(WorldMapEditor mapEditor) { MapEditor = mapEditor; }

		protected abstract string MapName { get; }
		protected abstract string MapAssetsName { get; }

		public Transform Root { get { return (Map != null) ? Map.transform.FindChild("Root") : null; } }
		public Transform Areas { get { return (Root != null) ? Root.FindChild(MapAssetsName + "/" + AreaHolderName) : null; } }
		/// <summary>
		/// A positive result also drops the cache, so the next Map access looks the scene object up
		/// again.
		/// </summary>
		public bool IsActive { get { var ret = GameObject.Find(MapName) != null; if (ret) { _Map = null; _MapObject = null; } return ret; } }
		
		private WorldMap _Map;
		private GameObject _MapObject;

		public WorldMap Map
		{
			get
			{
				// When the object is not found, _MapObject stays null and the search is retried on
				// the next access.
				if (_MapObject == null) { _MapObject = GameObject.Find(MapName); _Map = (_MapObject != null) ? _MapObject.GetComponent<WorldMap>() : null; }
				return _Map;
			}
		}

		public abstract WorldMap.MapType MapType { get; }
		public abstract IWorldMapDataManager DataManager { get; }
		protected abstract string SavePath { get; }
		protected abstract string MapDataName { get; }
		protected abstract string EventDataName { get; }
		protected abstract string DungeonDataName { get; }
		/// <summary>
		/// Paths are plain concatenations, so every SavePath ends with "/".
		/// </summary>
		public string MapDataPath { get { return SavePath + MapDataName; } }
		public string EventDataPath { get { return SavePath + EventDataName; } }
		public string DungeonDataPath { get { return SavePath + DungeonDataName; } }
		public abstract List<MapPath> LoadMap();
		public void Cleanup() { _Map = null; _MapObject = null; DestroyDataManager(); }
		protected abstract void DestroyDataManager();

		protected virtual string AreaHolderName { get { return "AreaHolder"; } }
	}

	/// <summary>
	/// World files sit directly in ResourcePath under fixed names.
	/// </summary>
	class WorldMapType : AbstractMapType
	{
		public WorldMapType(WorldMapEditor mapEditor) : base(mapEditor) { }
		
		protected override string MapName { get { return "WorldMap"; } }
		protected override string MapAssetsName { get { return "WorldMapAssets"; } }
		public override WorldMap.MapType MapType { get { return WorldMap.MapType.WORLD; } }
		public override IWorldMapDataManager DataManager { get { return WorldMapDataManager.Instance; } }
		protected override string SavePath { get { return ResourcePath; } }
		protected override string MapDataName { get { return "MapData.txt"; } }
		protected override string EventDataName { get { return "EventData.txt"; } }
		protected override string DungeonDataName { get { return "DungeonData.txt"; } }

		public override List<MapPath> LoadMap()
		{
			return WorldMapDataManager.Instance.LoadMapFromFile(Map);
		}

		protected override void DestroyDataManager()
		{
			var destroy = GameObject.Find("SINGLETON::WorldMapDataManager");
			if (destroy == null) { return; }
			DestroyImmediate(destroy);
		}
	}

	/// <summary>
	/// Asset name and save folder come from m_currentTowerType through the name table. DARK gives
	/// "TowerMapAssets_Dark" and the folder ResourcePath + "Dark/". A type missing from the table
	/// throws KeyNotFoundException.
	/// </summary>
	class TowerMapType : AbstractMapType
	{
		private Dictionary<TowerMapDataManager.TOWER_TYPE, string> TowerTypeNameDic;

		public TowerMapType(WorldMapEditor mapEditor) : base(mapEditor)
		{
			TowerTypeNameDic = new Dictionary<TowerMapDataManager.TOWER_TYPE, string>()
			{
				{ TowerMapDataManager.TOWER_TYPE.FIRE , "Fire" },
				{ TowerMapDataManager.TOWER_TYPE.WATER , "Water" },
				{ TowerMapDataManager.TOWER_TYPE.EARTH , "Earth" },
				{ TowerMapDataManager.TOWER_TYPE.LIGHT , "Light" },
				{ TowerMapDataManager.TOWER_TYPE.DARK , "Dark" },
				{ TowerMapDataManager.TOWER_TYPE.COLLABORATION , "Collaboration" },
				{ TowerMapDataManager.TOWER_TYPE.ALL_ATTRIBUTES , "AllAttributes" },
				{ TowerMapDataManager.TOWER_TYPE.SPECIAL , "Special" },
			};
		}

		protected override string MapName { get { return "TowerMap"; } }
		protected override string MapAssetsName { get { return ("TowerMapAssets_" + TowerTypeNameDic[MapEditor.m_currentTowerType]); } }
		public override WorldMap.MapType MapType{ get { return WorldMap.MapType.TOWER; } }
		public override IWorldMapDataManager DataManager { get { return TowerMapDataManager.Instance; } }
		protected override string SavePath { get { return (ResourcePath + TowerTypeNameDic[MapEditor.m_currentTowerType] + "/"); } }
		protected override string MapDataName { get { return "TowerMapData.txt"; } }
		protected override string EventDataName { get { return "TowerEventData.txt"; } }
		protected override string DungeonDataName { get { return "TowerDungeonData.txt"; } }

		public override List<MapPath> LoadMap()
		{
			return TowerMapDataManager.Instance.LoadMapFromFile(Map, MapEditor.m_currentTowerType);
		}

		protected override void DestroyDataManager()
		{
			var destroy = GameObject.Find("SINGLETON::TowerMapDataManager");
			if (destroy == null) { return; }
			DestroyImmediate(destroy);
		}
	}

	/// <summary>
	/// Works like the tower variant but is keyed by m_currentAstralType. SPIRIT gives
	/// "AstralMapAssets_Spirit" and the folder ResourcePath + "Spirit/".
	/// </summary>
	class AstralMapType : AbstractMapType
	{
		private Dictionary<AstralMapDataManager.ASTRAL_TYPE, string> AstralTypeNameDic;

		public AstralMapType(WorldMapEditor mapEditor) : base(mapEditor)
		{
			AstralTypeNameDic = new Dictionary<AstralMapDataManager.ASTRAL_TYPE, string>()
			{
				{ AstralMapDataManager.ASTRAL_TYPE.BEAST , "Beast" },
				{ AstralMapDataManager.ASTRAL_TYPE.DEVIL , "Devil" },
				{ AstralMapDataManager.ASTRAL_TYPE.DRAGON , "Dragon" },
				{ AstralMapDataManager.ASTRAL_TYPE.GOD , "God" },
				{ AstralMapDataManager.ASTRAL_TYPE.HUMAN , "Human" },
				{ AstralMapDataManager.ASTRAL_TYPE.MACHINE , "Machine" },
				{ AstralMapDataManager.ASTRAL_TYPE.SPIRIT , "Spirit" },
			};
		}

		protected override string MapName { get { return "AstralMap"; } }
		protected override string MapAssetsName { get { return ("AstralMapAssets_" + AstralTypeNameDic[MapEditor.m_currentAstralType]); } }
		public override WorldMap.MapType MapType { get { return WorldMap.MapType.ASTRAL; } }
		public override IWorldMapDataManager DataManager { get { return AstralMapDataManager.Instance; } }
		protected override string SavePath { get { return (ResourcePath + AstralTypeNameDic[MapEditor.m_currentAstralType] + "/"); } }
		protected override string MapDataName { get { return "AstralMapData.txt"; } }
		protected override string EventDataName { get { return "AstralEventData.txt"; } }
		protected override string DungeonDataName { get { return "AstralDungeonData.txt"; } }

		public override List<MapPath> LoadMap()
		{
			return AstralMapDataManager.Instance.LoadMapFromFile(Map, MapEditor.m_currentAstralType);
		}

		protected override void DestroyDataManager()
		{
			var destroy = GameObject.Find("SINGLETON::AstralMapDataManager");
			if (destroy == null) { return; }
			DestroyImmediate(destroy);
		}
	}

	/// <summary>
	/// Uses the guild-war type's enum name directly, both for the asset suffix and for the save
	/// folder.
	/// </summary>
	class GuildWarMapType : AbstractMapType
	{
		public GuildWarMapType(WorldMapEditor mapEditor) : base(mapEditor) { }

		protected override string MapName { get { return "GuildWarMap"; } }
		protected override string MapAssetsName { get { return ("GuildWarMapAssets_" + MapEditor.m_currentGuildWarType.ToString()); } }
		public override WorldMap.MapType MapType { get { return WorldMap.MapType.GUILD_WAR; } }
		public override IWorldMapDataManager DataManager { get { return GuildWarManager.DataManager; } }
		protected override string SavePath { get { return (ResourcePath + MapEditor.m_currentGuildWarType.ToString() + "/"); } }
		protected override string MapDataName { get { return "GuildWarMapData.txt"; } }
		protected override string EventDataName { get { return "GuildWarEventData.txt"; } }
		protected override string DungeonDataName { get { return "GuildWarDungeonData.txt"; } }

		public override List<MapPath> LoadMap()
		{
			return GuildWarManager.LoadMapFromFile(Map, MapEditor.m_currentGuildWarType);
		}

		protected override void DestroyDataManager()
		{
			var destroy = GameObject.Find("SINGLETON::GuildWarManager");
			if (destroy == null) { return; }
			DestroyImmediate(destroy);
		}
	}

	/// <summary>
	/// Built once, with one instance of each of the four variants. Each instance holds this editor
	/// so that it can read the current selector fields.
	/// </summary>
	private Dictionary<WorldMap.MapType, IWorldMapType> MapTypeDic
	{
		get
		{
			return (_MapTypeDic == null) ? (_MapTypeDic = new Dictionary<WorldMap.MapType, WorldMapEditor.IWorldMapType>()
			{
				{ WorldMap.MapType.WORLD, new WorldMapType(this) },
				{ WorldMap.MapType.TOWER, new TowerMapType(this) },
				{ WorldMap.MapType.ASTRAL, new AstralMapType(this) },
				{ WorldMap.MapType.GUILD_WAR, new GuildWarMapType(this) },
			}) : _MapTypeDic;
		}
	}
}
