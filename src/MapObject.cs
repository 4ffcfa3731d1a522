/*
 * Holds one world map object's record, built from a string array whose columns follow LoadIndex
 * and written back in the same column order by ToString. SetupGameObject asks the virtual
 * CreateGameObject for an instance, places it under the world's object parent and then calls
 * PostCreateGameObject; the base CreateGameObject returns null, so subclasses supply the visuals.
 * Touch input is split in two: CheckTouch and CheckLongTouch only set flags, and UpdateObject
 * turns those flags into OnTouch or OnLongTouch each frame. The mission treasure icon and the
 * zoom-out guide board are created on demand on m_gameObject, so SetupGameObject must run before
 * either is shown.
 */
using UnityEngine;
using System;

/// <summary>
/// The base class of all map objects
/// </summary>
public class MapObject
{
	/// <summary>
	/// Bits of the special value, beside MapObjectLevel's IS_* bits.
	/// </summary>
	public enum ExecType
	{
		/// <summary>
		/// 1024 is bit 10 on its own, so it can be combined by OR with other flag bits in a special
		/// value.
		/// </summary>
		INPUT_AREA = 1024,
		BOSS = MapObjectLevel.IS_BOSS_IMAGE,
	}

	/// <summary>
	/// Every name after GLOTAMA_SOLOTOWER is an alias equal to LEVEL_MARKER (0), so Enum.Parse of
	/// "STAGE" or "DUNGEON" gives LEVEL_MARKER, and ToString writes 0 for all of them.
	/// </summary>
	public enum MapObjectType{LEVEL_MARKER,ACTION,EVENT,VIEW_POINT,REQUIRED_ACTION, UNKNOWN, GLOTAMA_SOLOTOWER, LEVEL = LEVEL_MARKER, DUNGEON = LEVEL_MARKER, TILE_SYSTEM_EVENT = LEVEL_MARKER, NORMAL = LEVEL_MARKER, BASIC = LEVEL_MARKER, TutorialPoint = LEVEL_MARKER, MAP_OBJECT_QUEST = LEVEL_MARKER, STAGE = LEVEL_MARKER};
	protected MapObjectType  m_Type = MapObjectType.UNKNOWN;     // If no type passed in, this is an unknow type

	//the game object attached.
	protected GameObject m_gameObject;
	protected int m_uniqueID = 0;   

	// これは上記の番号に基づいて、
	// ワールドマップ内でのオブジェクトの固有の管理番号で
	// 主にrequirement/eventを作成するために利用される。
	// WorldMapDataManager内で取得されるIDは、この番号を使う。
	protected int m_id = 0;       
	protected int m_pathID = 0;
	protected int m_unlockAtProgress = 0;
	protected int m_specialValue = 0;
	protected string m_description;
	/// <summary>
	/// -1 stays when the row has no RETURN_TO_PATH column; m_returnToProgress below works the same
	/// way.
	/// </summary>
	protected int m_returnToPath = -1;
	protected int m_returnToProgress = -1;

	protected Vector3 m_position = Vector3.zero;
	protected Vector3 m_scale = Vector3.zero;
	protected Vector3 m_rotation = Vector3.zero;

	protected bool m_isTouched = false;
	protected bool m_isLongTouched = false;
	/// <summary>
	/// Seconds of continuous long press, compared against 0.5 in UpdateObject.
	/// </summary>
	protected float m_touchTime = -1.0f;

	//the Main world that holds the mapObject
	protected WorldMap m_world;				
	//the drawable associated witht he mapObject
	protected MapDrawable m_drawable;			
	protected PathHandler m_pathHandler;
	protected MapObjectGizmo m_gizmos;

	// Mission use icon
	protected MapPath m_pathObject = null;			// Can be null, check from where its called,  Only used for Events
	protected GameObject m_missionIcon;				//アクション・イベント・ビューポイント
	protected int m_missionIconType;

	protected GameObject m_zoomOutInfo;

	//
	public MapObject()
	{
		m_pathID = 0;
		
		m_position = Vector3.zero;
		
		m_unlockAtProgress = 0;
		
		m_Type = MapObjectType.UNKNOWN;
	}

	/// <summary>
	/// Columns UNIQUE_ID through HANDLE_OUT_Y are required: a shorter array throws
	/// IndexOutOfRangeException, and text that is not numeric makes int.Parse or float.Parse throw
	/// FormatException.
	/// </summary>
	public MapObject(string [] data,WorldMap world)
	{
		m_uniqueID = int.Parse(data[(int)LoadIndex.UNIQUE_ID]);
		// Enum.Parse accepts either a name or a number, so both "STAGE" and the "0" written by
		// ToString give LEVEL_MARKER; an unknown name throws ArgumentException.
		m_Type = (MapObjectType) Enum.Parse(typeof(MapObjectType),data[(int)LoadIndex.TYPE]);
		
		m_unlockAtProgress = int.Parse(data[(int)LoadIndex.UNLOCK]);

		m_pathID = int.Parse(data[(int)LoadIndex.PATH]);
		
		m_id = int.Parse(data[(int)LoadIndex.ID]);
		
		//position
		m_position = new Vector3(float.Parse(data[(int)LoadIndex.POS_X]),float.Parse(data[(int)LoadIndex.POS_Y]),0);
		
		m_world = world;
		
		
		
		m_pathHandler = new PathHandler(float.Parse(data[(int)LoadIndex.HANDLE_IN_X]),
										float.Parse(data[(int)LoadIndex.HANDLE_IN_Y]),
										float.Parse(data[(int)LoadIndex.HANDLE_OUT_X]),
										float.Parse(data[(int)LoadIndex.HANDLE_OUT_Y]));
		
		// The single SCALE column gives a uniform scale, so "1.5" becomes (1.5, 1.5, 1.5).
		m_scale = new Vector3(float.Parse(data[(int)LoadIndex.SCALE]),float.Parse(data[(int)LoadIndex.SCALE]),float.Parse(data[(int)LoadIndex.SCALE]));
		m_rotation = new Vector3(0, 0, float.Parse(data[(int)LoadIndex.ROTATION]));
		

		
		//special
		if(data.Length > (int)LoadIndex.SPECIAL)
		{
			// Columns from SPECIAL onward are optional. A 13-column row ends after HANDLE_OUT_Y
			// and keeps the defaults 0, null, -1 and -1.
			m_specialValue = int.Parse (data[(int)LoadIndex.SPECIAL]);
		}
		
		//description
		if(data.Length > (int)LoadIndex.DESCRIPTION)
		{
			m_description = data[(int)LoadIndex.DESCRIPTION];
		}

		//returnToPath
		if(data.Length > (int)LoadIndex.RETURN_TO_PATH)
		{
			m_returnToPath = int.Parse(data[(int)LoadIndex.RETURN_TO_PATH]);
		}

		//returnToProgress
		if(data.Length > (int)LoadIndex.RETURN_TO_PROGRESS)
		{
			m_returnToProgress = int.Parse(data[(int)LoadIndex.RETURN_TO_PROGRESS]);
		}
	}

	//How the tags will be loaded
	public enum LoadIndex
	{
		UNIQUE_ID = 0,
		TYPE,
		ID,
		PATH,
		UNLOCK,
		POS_X,
		POS_Y,
		SCALE,
		ROTATION,
		HANDLE_IN_X,
		HANDLE_IN_Y,
		HANDLE_OUT_X,
		HANDLE_OUT_Y,
		SPECIAL,
		DESCRIPTION,
		RETURN_TO_PATH,
		RETURN_TO_PROGRESS,
		/// <summary>
		/// Equals 17, the full column count of a row.
		/// </summary>
		NUM_OF_INDICIES
	}

	//Simple getters
	public int GetID(){return m_id;}
	public MapObjectType GetType(){return m_Type;}
	public int GetPath(){return m_pathID;}
	public MapPath GetPathObject(){return m_pathObject;}
	public int GetUnlockProgress(){return m_unlockAtProgress;}
	
	//Simple setters
	public void SetID(int id){m_id = id;}
	public void SetType(MapObjectType t){m_Type = t;}
	public void SetPath(int p){m_pathID = p;}
	public void SetUnlockProgress(int u){m_unlockAtProgress = u;}
	public void SetPathObject (MapPath p) { m_pathObject = p; }
	public PathHandler GetPathHandler(){return m_pathHandler;}
	
	public void SetSpecialValue(int sv){m_specialValue = sv;}
	public int GetSpecialValue(){return m_specialValue;}
	
	public void SetDescription(string d){m_description = d;}
	public string GetDescription(){return m_description;}

	public void SetReturnToPath(int p){ m_returnToPath = p;}
	public int GetReturnToPath(){return m_returnToPath;}

	public void SetReturnToProgress(int p){m_returnToProgress = p;}
	public int GetReturnToProgress(){return m_returnToProgress;}

	public WorldMap GetWorld(){return m_world;}
	
	public Vector3 GetPosition(){ return m_position; }

	public void SetPosition ( Vector3 pos ){
		// Depth is dropped here because SetupGameObject keeps the prefab's own z instead.
		pos.z = 0.0f;
		m_position = pos;
	}

	public GameObject GetGameObject(){ return m_gameObject; }

	//Touch interactions
	protected virtual void OnTouch()
	{
	
	}

	protected virtual void OnLongTouch()
	{
		Debug.Log("Long Press detected");
	}
	
	//For checking if the mapobject is visible on the screen
	public virtual bool IsOnScreen()
	{
		return true;
	}

	
	public Vector3 GetScale()
	{
		// Before SetupGameObject this returns the loaded scale; after it, the live transform, so
		// ToString reports changes made to the object in the scene.
		if( m_gameObject == null)
			return m_scale;
	
		return m_gameObject.transform.localScale;
	}

	public Vector3 GetRotation()
	{
		if(m_gameObject == null)
			return m_rotation;
		
		if(m_gameObject.transform.localEulerAngles.z > 0)
		{
			Debug.Log("something with rotation");
		}
		return m_gameObject.transform.localEulerAngles;
	}

	//Destroy all needs to be called to clean things up properly if a new world is loaded without deleting current level
	public virtual void ClearDrawables()
	{
		// Only the references are dropped; nothing is destroyed here.
		m_drawable = null;
		m_gizmos = null;
	}

	//Create the mapObjects gameObject
	public void SetupGameObject()
	{
		//Create the game object
		GameObject obj = CreateGameObject();
		// A plain MapObject gets null from the base CreateGameObject, so nothing is set up for it.
		if(obj != null)
		{
			m_drawable = obj.GetComponent<MapDrawable>();
			m_gizmos = obj.GetComponent<MapObjectGizmo>();
		
			Vector3 scale = obj.transform.localScale;
			// Makes the prefab's scale uniform from its x value, for example (2, 1, 1) becomes (2,
			// 2, 2).
			scale.y = scale.z = scale.x;
			
			// The parent is set before the local values, so scale, position and rotation are
			// relative to the world's object parent.
			obj.transform.parent  = m_world.GetObjectParent();
			
			// A VIEW_POINT keeps the scale from its data row; every other type replaces the loaded
			// scale with the prefab-derived one.
			if( m_Type == MapObjectType.VIEW_POINT)
			{
			}
			else
			{
				m_scale = scale;
			}
			
			obj.transform.localScale = m_scale;
			
			// x and y come from m_position, whose z is always 0, and the prefab's own local z is
			// kept.
			obj.transform.localPosition = m_position + (Vector3.forward*obj.transform.localPosition.z);
			
			obj.transform.localEulerAngles = m_rotation;


			// Assigned before PostCreateGameObject so that overrides can use m_gameObject.
			m_gameObject = obj;
			PostCreateGameObject();
		}
	}
	
	protected virtual void PostCreateGameObject(){}
	
	protected void MakeColliderMesh()
	{
	}

	//For checking if the mapObject should be revealed
	//	Called when the mapProgress is updated
	public virtual bool OnProgressionChange(int progress)
	{
		return false;
	}

	// Used to create the gameObject attached to the MapObject
	public virtual GameObject CreateGameObject(){return null;}

	//For checking MapObject collider interaction with the touch point
	public virtual bool CheckTouch(Vector2 touchPos)
	{
		// The base object can never be hit, and clearing the flag keeps UpdateObject from seeing a
		// tap.
		m_isTouched = false;
		return false;
	}

	public virtual bool CheckLongTouch(Vector2 touchPos)
	{
		m_isLongTouched = false;
		return false;
	}

	public virtual void ForceTouch()
	{
		OnTouch();
	}

	//Called when something happens on the WorldMap
	public virtual void Refresh()
	{
		
	}
	
	public virtual bool IsBlocked()
	{
		return false;
	}

	public virtual bool IsMissionActive()
	{
		// False both when no icon exists and when RemoveMissionIcon(false) has only hidden it.
		if (m_missionIcon != null)
		{
			return m_missionIcon.activeSelf;
		}

		return false;
	}

	public virtual int GetMissionIconType()
	{
		return m_missionIconType;
	}

	protected void SetMissionTreasureIcon(int _iconType)
	{
		if(m_missionIcon == null)
		{
			Debug.LogWarning("SetMissionTreasureIcon not found m_missionIcon");
			return;
		}

		MapDrawable drawObj = m_missionIcon.gameObject.GetComponent<MapDrawable>();
		if( drawObj != null)
		{
			// Only 0 through 4 reach the drawable; any other value is logged and the current
			// sprite stays.
			if(_iconType >= 0 && _iconType < 5)
			{
				drawObj.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, _iconType);
			}
			else
			{
				Debug.LogWarning("ミッションランクの値が範囲外" + _iconType + "   mapobject id:" + m_id);
			}
		}
	}

	//ミッションアイコン作成
	//_iconType, ミッション用アイコンの種類 default	img_mission_thake_1
	//					ミッションランク 0	img_mission_thake_2
	//					ミッションランク 1	img_mission_thake_3
	//					ミッションランク 2	img_mission_thake_4
	//					ミッションランク 3	img_mission_thake_5
	//					ミッションランク 4	img_mission_thake_6
	//
	// _rankPrecede,　ランクの優先フラグ、trueの場合、
	//				  上でランク１が設定されて、下でランク２が設定されて来たら、
	//				  ランク２の画像に変わらない。
	//				  falseの場合、
	//				  上でランク１、下でランク２は、ランク２になる。
	protected void CreateMissionIcon( int _iconType = 0 ,bool _rankPrecede = false )
	{
		// The first call registers this object with the world and builds the icon; m_gameObject
		// must already exist, since its transform is read.
		if (m_missionIcon == null)
		{
			// ミッションアイコンが存在したら、オブジェクトリストに保存
			m_world.AddMissionIconObjectsList( this );

			// ミッションアイコンの種類を保存しておく
			// default	img_mission_thake_1
			//	ミッションランク 0	img_mission_thake_2
			//	ミッションランク 1	img_mission_thake_3
			//	ミッションランク 2	img_mission_thake_4
			//	ミッションランク 3	img_mission_thake_5
			//	ミッションランク 4	img_mission_thake_6
			m_missionIconType = _iconType;
			
			m_missionIcon = UnityEngine.Object.Instantiate(Resources.Load("WorldMap/GamePrefabs/Mission_Treasure")) as GameObject;
			m_missionIcon.transform.localScale = GetMisttionTreasureScale(m_missionIcon.transform.localScale);

			Transform attachParent = m_gameObject.transform;

			// When this anchor child exists, the icon starts at the local origin, so the
			// multiplicative adjustment below leaves it at zero.
			Transform positionObj = m_gameObject.transform.FindChild("MissionBox_Position");

			if (positionObj != null)
			{
				attachParent = positionObj;
				m_missionIcon.transform.localPosition = Vector3.zero;
			}

			Vector3 retVec = GetMissionTreasureIconOffset( GetID() );
			// A LEVEL_MARKER with a per-stage table offset has that offset added; every other case
			// scales the current local position instead.
			if( GetType() == MapObject.MapObjectType.LEVEL_MARKER && retVec != Vector3.zero )
			{
				Util.SetLocalX( m_missionIcon.transform, m_missionIcon.transform.localPosition.x + retVec.x );
				Util.SetLocalY( m_missionIcon.transform, m_missionIcon.transform.localPosition.y + retVec.y );
			}
			else
			{
				m_missionIcon.transform.localPosition = GetMisttionTreasurePosition(m_missionIcon.transform.localPosition);
			}
	
			//typeの数値によって、画像をかえる
			SetMissionTreasureIcon(_iconType);		

			UIUtil.SetParent(m_missionIcon.transform, attachParent.transform, true);	// create時は、通常の大きさ
		}
		//アイテム報酬ミッションは表示が変わる為更新する
		else if( _iconType != m_missionIconType)
		{
			//_rankPrecede = trueの場合で、今から変化したいランクが、前のランクより上の場合
			//ランクの変更はしない
			if(_rankPrecede && m_missionIconType > _iconType) return;

			//ランク・アイテム報酬 ミッション・上だけ変更して、下は変更しない
			m_missionIconType = _iconType;
			// Reached only when the type differs and precedence allows the change. With
			// _rankPrecede, a stored 3 and a request of 1 return early, while a request of 4 gets
			// here; without _rankPrecede, any different value replaces the stored one.
			SetMissionTreasureIcon(_iconType);
		}
	}

	/// <summary>
	/// ミッション報酬アイコンの位置ｘｙを設定する
	/// ConstantNumberTableより。
	/// </summary>
	/// <param name="_stageId">ステージID</param>
	/// <returns>Ｘｙの数値が含まれたベクトル２</returns>
	private Vector3 GetMissionTreasureIconOffset( int _stageId )
	{
		Vector3 _retVec = Vector3.zero;

		// The key carries the stage id, so stage 12 reads "..._X_12". Values are hundredths, so 25
		// becomes 0.25, and a missing key leaves that axis at 0. If both keys are missing, the
		// result is Vector3.zero, which sends CreateMissionIcon to its else branch.
		ConstantNumberTable.ConstantNumberData xData = MasterDataAssets.GetConstantNumber("MISSION_TREASURE_ICON_OFFSET_X_" + _stageId);
		if( xData != null)
		{
			// x位置 
			int _valueX = xData.Value;
			_retVec.x = _valueX / 100.0f;
		}

		ConstantNumberTable.ConstantNumberData yData = MasterDataAssets.GetConstantNumber("MISSION_TREASURE_ICON_OFFSET_Y_" + _stageId);
		if( yData != null)
		{
			// Y位置
			int _valueY = yData.Value;
			_retVec.y = _valueY / 100.0f;
		}

		return _retVec;
	}

	//宝箱のアニメーションのサイズ調整。
	private Vector3 GetMisttionTreasureScale( Vector3 _inputVec )
	{
		// The table value is a percentage, so 120 makes x 1.2 times the prefab scale; a missing
		// key multiplies by 1.5.
		ConstantNumberTable.ConstantNumberData xData = MasterDataAssets.GetConstantNumber("MISSION_TREASURE_ICON_SCALE_X");
		if( xData != null)
		{
			int _valueX = xData.Value;
			_inputVec.x *= (_valueX / 100.0f);
		}
		else
		{
			_inputVec.x *= 1.5f;
		}
		
		ConstantNumberTable.ConstantNumberData yData = MasterDataAssets.GetConstantNumber("MISSION_TREASURE_ICON_SCALE_Y");
		if( yData != null)
		{
			int _valueY = yData.Value;
			_inputVec.y *= (_valueY / 100.0f);
		}
		else
		{
			_inputVec.y *= 1.5f;
		}
		
		return _inputVec;
	}
	
	//宝箱の位置調整。
	private Vector3 GetMisttionTreasurePosition( Vector3 _inputVec )
	{
		// Uses the same keys as the scale. A missing X entry multiplies x by 1.3, and a missing Y
		// entry leaves y unchanged.
		ConstantNumberTable.ConstantNumberData xData = MasterDataAssets.GetConstantNumber("MISSION_TREASURE_ICON_SCALE_X");
		if( xData != null)
		{
			int _valueX = xData.Value;
			_inputVec.x *= (_valueX / 100.0f);
		}
		else
		{
			_inputVec.x *= 1.3f;
		}
		
		ConstantNumberTable.ConstantNumberData yData = MasterDataAssets.GetConstantNumber("MISSION_TREASURE_ICON_SCALE_Y");
		if( yData != null)
		{
			int _valueY = yData.Value;
			_inputVec.y *= (_valueY / 100.0f);
		}
		else
		{
		}
		
		return _inputVec;
	}

	/// <summary>
	/// 画像の状態、初期化はランクなし、動作はあり、動作のアニメ再生。
	/// </summary>
	/// <param name="_iconType">Icon type.</param>
	/// <param name="_rankPrecede">ランクの保存ON・OFF</param>
	public virtual void ShowMissionIcon( int _iconType = 0, bool _rankPrecede = false )
	{
		// ここからは、アクション・イベント・ビューポイント用のアイコン表示。
		CreateMissionIcon( _iconType ,_rankPrecede);	// m_missionIcon作成

		// アイコンの表示
		m_missionIcon.SetActive(true);
	}
	
	public virtual void PlayMissionIcon( string animationName = null, Action callback = null )
	{
		// Reshows with the stored type, so the rank never changes here; an icon that was deleted
		// is rebuilt first.
		ShowMissionIcon( m_missionIconType );
		if(string.IsNullOrEmpty(animationName))
		{
			m_missionIcon.animation.Play();
		}
		else
		{
			m_missionIcon.animation.Play(animationName);
		}

		// The caller's callback runs only once the world reports that the clip has finished.
		m_world.WaitForAnimationToFinish(m_missionIcon.animation, 
		                 () => {
			if (callback != null)
				callback();
		});
	}

	public virtual void RemoveMissionIcon( bool delete = true )
	{
		if (m_missionIcon != null)
		{
			// With delete false, the icon is only hidden; its type, list entry and object are
			// kept, so ShowMissionIcon reuses them.
			m_missionIcon.SetActive(false);

			if( delete)
			{
				m_missionIconType = 0;					//宝箱の初期化時は、絵（下）を0に設定しておく。処理スルー対策。
				m_world.RemoveMissionIconObjectsList( this );	//リストから削除
				UnityEngine.Object.Destroy(m_missionIcon);
				m_missionIcon = null;
			}
		}
	}

	protected void CreateZoomOutInfoBoard()
	{
		if (m_zoomOutInfo == null)
		{
			// Built only once, because RemoveZoomOutInfoBoard only deactivates it and later calls
			// find it non-null.
			m_zoomOutInfo = UnityEngine.Object.Instantiate(Resources.Load("UIWidgets/WorldMapGuideBoard")) as GameObject;

			Transform attachParent = m_gameObject.transform;

			Transform positionObj = m_gameObject.transform.FindChild("InfoBoard_Position");

			if (positionObj != null)
			{
				attachParent = positionObj;
			}

			// The board is a child of the world's far NGUI attach point, not of the map object,
			// and its world position is copied from the anchor only when it is created.
			UIUtil.SetParent(m_zoomOutInfo.transform, m_world.GetNGUIFarAttachPoint(WorldMap.PanelType.NORMAL).transform, true);

			m_zoomOutInfo.transform.position = attachParent.position;
		}
	}

	protected virtual void UpdateZoomOutInfoBoard()
	{

	}

	protected void ShowZoomOutInfoBoard(Color color, string text, bool showRebirth = false, bool showKiller = false, string labelImageName = null)
	{
		CreateZoomOutInfoBoard();

		// Without a MapGuideBoard component, the colour, text and flags are not applied.
		MapGuideBoard board = m_zoomOutInfo.GetComponent<MapGuideBoard>();
		if( board != null)
		{
			board.Setup(color, text, this, showRebirth, showKiller, labelImageName);
		}
	}

	protected void RemoveZoomOutInfoBoard()
	{
		if (m_zoomOutInfo != null)
		{
			m_zoomOutInfo.SetActive(false);
		}
	}

	//To be called in the sandglass loop
	public virtual void UpdateObject()
	{
		// While the pointer is over NGUI, a pending tap is dropped and the hold time restarts.
		if(UICamera.isOverUI)
		{
			m_isTouched = false;
			m_touchTime = 0.0f;
			return;
		}
		if(m_isTouched)
		{
			// A tap fires OnTouch only if less than 0.5 seconds of long press has built up.
			if(m_touchTime < 0.5f)
			{
				OnTouch();
			}

			m_isTouched = false;
		}
		else if(m_isLongTouched)
		{
			// Each flagged frame adds its deltaTime. At 60 fps the threshold is reached after
			// about 30 frames, and OnLongTouch then fires on every flagged frame until a frame
			// without any flag resets the timer.
			m_touchTime += Time.deltaTime;

			if(m_touchTime >= 0.5f) OnLongTouch();

			m_isLongTouched = false;
		}
		else
		{
			// A frame with neither flag resets the timer, so a long press must be held without a
			// break.
			m_touchTime = 0.0f;
		}
	}

	//Needed for initial inserting into mysql
	public override string ToString()
	{
		// Column order must match LoadIndex; commas inside the description are written as
		// semicolons so later columns stay in place.
		return string.Empty + m_uniqueID + "," +		//uniqueID serial
		((int)GetType()) + "," +	//mapObject type
		GetID() + "," +				//mapObject id
		GetPath() + "," +			//mapPath id
		GetUnlockProgress() + "," +  //unlock progress
		GetPosition().x +  "," + GetPosition().y + "," + //x,y
		GetScale().x + "," +
		GetRotation().z + "," + //rotation
		GetPathHandler().GetInPosition().x + "," + 
		GetPathHandler().GetInPosition().y + "," + 
		GetPathHandler().GetOutPosition().x + "," + 
		GetPathHandler().GetOutPosition().y + "," + 
		GetSpecialValue() + "," +
		(GetDescription() ?? string.Empty).Replace(",", ";") + "," +
		GetReturnToPath() + "," +
		GetReturnToProgress();
	}
}
