/*
 * Runs a world-map camera sequence that pans and zooms from the camera's current spot to the stage
 * given by the master data's trans-skill tutorial stage id, then puts a cursor on that stage and
 * waits for a tap. StartEvent checks its inputs and the target's unlock progress and picks the
 * first inner focus state. OnUpdate then steps that inner state machine once per frame, through
 * MOVE_FOCUS_STAGE, WAITING_FOCUS_STAGE and SHOW_CURSOR. WAITING_TAP_CURSOR has no case of its
 * own: the touch action registered in ShowHand sets FINISHED, and the next OnUpdate ends the
 * event. Both StartEvent and OnUpdate check the activation flag first, so DeactivateMapEvent can
 * end the event at any point.
 */
using UnityEngine;

public class MapEventCheckTransTutorial : MapEvent
{
	/// <summary>
	/// Inner steps of the camera sequence, kept apart from the inherited event-level m_state.
	/// </summary>
	enum FocusState
	{
		READY,
		MOVE_FOCUS_STAGE,
		WAITING_FOCUS_STAGE,
		SHOW_CURSOR,
		WAITING_TAP_CURSOR,
		FINISHED
	}

	FocusState m_focusState;
	float m_timer;
	float m_distance;
	Vector3 m_currentPos;
	Vector3 m_targetPos;
	MapObject m_avaterPosMapObj;
	MapObject m_targetPosMapObj;
	GameObject m_CursorObj;
	CursorHolder m_CursorHolder;
	Camera m_camera;
	float m_startOrthographicSize;
	/// <summary>
	/// The pan takes distance / m_FocusSpeed seconds, so at 3.0 a distance of 6 units lasts 2
	/// seconds.
	/// </summary>
	private float m_FocusSpeed = 3.0f;
	Vector3 CameraPos = new Vector3();

	/// <summary>
	/// Starts true and is cleared only by DeactivateMapEvent; it is never set back to true.
	/// </summary>
	private bool m_ActivationFlg = true;
	
	void Awake()
	{
		SortPriority = 20;
	}
	
	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEventCheckTransTutorial- OnFinish");
	}

	public void DeactivateMapEvent()
	{
		Debug.LogWarning("Diactivate Minigacha" + GetInstanceID());
		m_ActivationFlg = false;
	}


	public override void StartEvent()
	{
		if (m_state == EventState.READY)
		{
			if (m_ActivationFlg == false)
			{
				Debug.LogWarning("MapEventCheckTransTutorial 無効化されていたので、終了します" + GetInstanceID());
				m_state = EventState.FINISHED;
				return;
			}

			Debug.Log("Starting event: MapEventCheckTransTutorial");

			//TransTutorial用のStageIdを取得
			int targetStageId = 0;
			targetStageId = masterDataManager.Instance.transSkillTutorialStageId;
			
			//camera移動元
			m_avaterPosMapObj = m_world.GetWorldmapAvatar().GetCurrentLocation();
			//camera移動先
			m_targetPosMapObj = m_world.GetMapObjectFromStageId(targetStageId);
			//WorldMapのカメラ
			m_camera = m_world.GetMapCamera();

			//targetStageIdがない場合はrun
			//worldMapが無い場合はrun
			//AvaterPos、targetPosMapObjが無い場合はrun
			//カメラが無い場合はrun
			if (targetStageId == 0 ||
				m_world == null ||
				UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap) ||
				m_avaterPosMapObj == null ||
				m_targetPosMapObj == null ||
				m_camera == null)
			{
				// If any of these checks fails, the event goes straight to FINISHED and the camera
				// is never moved.
				Debug.LogWarning("Cancell MapEventCheckTransTutorial");
				m_state = EventState.FINISHED;
			}
			else
			{
				// The pan starts only when the target's path has reached at least the target's
				// unlock progress. Otherwise the inner state is FINISHED, and the first OnUpdate
				// ends the event.
				int progress = m_targetPosMapObj.GetPathObject().GetProgress();
				if (progress >= m_targetPosMapObj.GetUnlockProgress())
				{
					m_focusState = FocusState.MOVE_FOCUS_STAGE;
				}
				else
				{
					Debug.LogWarning("MapEventCheckTransTutorial 進捗が足りていないためキャンセル targetStageId" + targetStageId);
					m_focusState = FocusState.FINISHED;
				}
				// PLAYING is set in both branches, so OnUpdate runs and can end the event even
				// when the progress check failed.
				m_state = EventState.PLAYING;
			}
		}
	}
	
	public override void OnUpdate()
	{
		if (m_state == EventState.PLAYING || m_state == EventState.FINISHED)
		{
			if (m_ActivationFlg == false)
			{
				Debug.LogWarning("MapEventCheckTransTutorial 無効化されていたので、終了します" + GetInstanceID());
				m_state = EventState.FINISHED;
				return;
			}

			switch (m_focusState)
			{
			case FocusState.MOVE_FOCUS_STAGE:
				// The start point, start zoom and distance are captured once here.
				// WAITING_FOCUS_STAGE then interpolates between fixed values rather than from the
				// moving camera.
				m_currentPos = m_world.m_CameraObject.transform.position;
				m_targetPos = m_targetPosMapObj.GetGameObject().transform.position;
				//カメラの初期値
				m_startOrthographicSize = m_camera.orthographicSize;

				// Copying the camera's z keeps the camera at its own depth when it snaps to
				// m_targetPos at the end.
				m_targetPos.z = m_camera.transform.position.z;

				//現在の場所から目標地点までの距離です
				m_distance = Vector2.Distance(m_currentPos, m_targetPos);

				//次に行くべき状態です
				m_focusState = FocusState.WAITING_FOCUS_STAGE;
				break;
				
			case FocusState.WAITING_FOCUS_STAGE:
				// The fraction m_timer / m_distance is clamped to 0..1. Position and zoom both use
				// it, so they arrive together.
				m_timer += Time.deltaTime * m_FocusSpeed;

				//カメラの移動量の決定
				CameraPos.x = easeInOutCubic(m_currentPos.x, m_targetPos.x, Mathf.Clamp(m_timer/m_distance, 0.0f, 1.0f));
				CameraPos.y = easeInOutCubic(m_currentPos.y, m_targetPos.y, Mathf.Clamp(m_timer/m_distance, 0.0f, 1.0f));

				//カメラの現在世界上で現在場所zの値
				CameraPos.z = m_camera.transform.position.z;

				// Zooms from the size held at the start toward the world's minimum zoom, eased
				// like the position.
				float cameraSize = easeInOutCubic(m_startOrthographicSize, m_world.m_MinZoom , Mathf.Clamp(m_timer/m_distance, 0.0f, 1.0f));
				
				//カメラの移動位置をセット
				m_camera.transform.position = CameraPos;

				//カメラのサイズをセット 
				m_camera.orthographicSize = cameraSize;

				// Vector2.Distance ignores z. Within 0.005 the camera is snapped to the exact
				// target and minimum zoom, which removes the small remainder left by the easing.
				if (Vector2.Distance(CameraPos, m_targetPos) < 0.005f)
				{
					//targetPosに完全に移動し終わった場合
					m_camera.transform.position = m_targetPos;
					m_camera.orthographicSize = m_world.m_MinZoom;

					m_focusState = FocusState.SHOW_CURSOR;
				}
				break;
				
			case FocusState.SHOW_CURSOR:
				//Cursorを作成
				m_CursorObj = Instantiate(Resources.Load ("WorldMap/GamePrefabs/MapCursorHolder")) as GameObject;

				//Cursorからスクリプトを取得
				m_CursorHolder = m_CursorObj.GetComponent<CursorHolder> ();

				//targetPosの位置情報をTransformに入れる
				Transform targetEffect = m_targetPosMapObj.GetGameObject().transform;

				//カーソルの場所をリセット(親の場所が基準)
				m_CursorObj.transform.localPosition = new Vector3(0,0,0);

				UIUtil.SetParent(m_CursorObj.transform, targetEffect.transform, true);

				//カーソルを上に移動して、タッチすべき場所へ誘導
				ShowHand();
				
				//タッチを待つ段階へ移行
				m_focusState = FocusState.WAITING_TAP_CURSOR;
				break;
				
			case FocusState.FINISHED:
				m_state = EventState.FINISHED;
				break;
			}
		}
	}

	public void ShowHand()
	{
		// Needs m_CursorHolder, which is only set in the SHOW_CURSOR case.
		UIUtil.SetActive(m_CursorHolder.gameObject, true); 

		//カーソルの手のオブジェクトを上にずらしている。
		m_CursorHolder.transform.FindChild("Cursor2").transform.localPosition = new Vector3(25, -57, 0);
		
		// If the TouchArea child or its BoxCollider is missing, that step is skipped and the
		// prefab's own collider size stays.
		Transform objTouchArea = m_CursorHolder.transform.FindChild("Cursor2/TouchArea");
		if (objTouchArea != null)
		{
			BoxCollider boxCollider = objTouchArea.GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				//タッチ可能エリアを広げている。
				boxCollider.size = new Vector3(300, 300, 0);
			}
		}
		
		//カーソルにタップ時の処理を渡して、それを実行
		m_CursorHolder.RegisterTouchAction(() =>
		                                   {
			// The tap hides the cursor, forces a touch on the target stage and sets FINISHED. The
			// next OnUpdate then marks the whole event FINISHED.
			UIUtil.SetActive(m_CursorHolder, false);
			
			m_targetPosMapObj.ForceTouch();

			//state：任務完了
			m_focusState = FocusState.FINISHED;
		}
		);
	}
	
	public override void  Load(WorldMap world)
	{
		// Must run before StartEvent, which only acts in READY and uses m_world.
		m_state = EventState.READY;
		m_world = world;
	}
	
	
	/// <summary>
	/// Cubic ease-in-out: value is doubled and eased in for the first half and out for the second.
	/// With start 0 and end 10, value 0.25 gives 5 × 0.125 = 0.625, and value 0.75 gives 5 ×
	/// (-0.125 + 2) = 9.375.
	/// </summary>
	float easeInOutCubic(float start, float end, float value){
		value = Mathf.Clamp01(value);
		value /= .5f;
		end -= start;
		if (value < 1) return end / 2f * value * value * value + start;
		value -= 2;
		return end / 2f * (value * value * value + 2) + start;
	}
	
	/// <summary>
	/// The Conditional attribute removes calls to this method unless
	/// DEBUG_MAP_EVENT_CHECK_NEW_EVENTS is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_MAP_EVENT_CHECK_NEW_EVENTS")]
	void _DebugLog(object message)
	{
		Debug.Log("<color=orange>MapEventCheckTransTutorial[ "+message+"]</color>");
	}
}
