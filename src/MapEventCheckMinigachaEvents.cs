/*
 * A map event that points the player to a gacha-related stage or spot on the world map and then
 * returns the view to the player. StartEvent picks a focus stage id from worldminigachaInfo,
 * resolves the avatar's and the target's MapObjects and the camera, and either finishes at once or
 * chooses one of two flows. OnUpdate then drives m_focusState every frame: one flow shows an info
 * popup and pans and zooms the real camera to the stage; the other shows a tutorial, moves
 * m_CameraNode to the first object of path 45, shows a window and a news popup. UI callbacks
 * advance the waiting states, and Load must run first because StartEvent reads m_world.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------
// 報酬入手フラグがonになった地点にフォーカスする
//--------------------------------------------------
public class MapEventCheckMinigachaEvents : MapEvent
{

	/// <summary>
	/// Saving only happens when worldminigachaInfo exists; a null info skips it silently.
	/// </summary>
	public override void OnFinish (WorldMap world)
	{
		Debug.Log("MapEventCheckMinigachaEvents- OnFinish");

		// マップを閉じる際にシーン移項判定を終えておく
		if ( masterDataManager.Instance.worldminigachaInfo != null )
		{
			masterDataManager.Instance.worldminigachaInfo.SaveMinigachaJson ();
		}
	}

    #region UI表示

	//! シーン移項
	private void Awake()
	{
		// Cameraが初めからお見合い位置にいるので、Event実行タイミング早めから遅めに変更する
		SortPriority = 0;
	}


	//! お知らせなどを表示したら、順番を降格させる
	public void DownPriority()
	{
		// Moves SortPriority from the 0 set in Awake to 10.
		SortPriority = 10;
	}


    //! 無効化
    public void DeactivateMapEvent()
    {
        Debug.LogWarning("Diactivate Minigacha" + this.GetInstanceID());
        // Nothing in this class sets the flag back to true, so once cleared, the next StartEvent
        // or OnUpdate call ends the event as FINISHED.
        m_ActivationFlg = false;
    }

    //! アニメーション開始
    public override void StartEvent()
    {
        // Only a READY event starts; Load puts it there, and later calls with PLAYING or FINISHED
        // do nothing.
        if (m_state == EventState.READY)
        {
            if (!m_ActivationFlg)
            {
                Debug.LogWarning("無効化されていたので、終了します" + this.GetInstanceID());

                // Deactivated before starting: the event ends without showing any UI or moving the
                // camera.
                m_state = EventState.FINISHED;

                return;
            }

            Debug.Log("Starting event: MapEventCheckMinigachaEvents");

            // 新規解放ステージがあるか問い合わせる
            int focusStId = 0;
            // Without minigacha info focusStId stays 0, which the cancel check below turns into an
            // immediate finish.
            if ( masterDataManager.Instance.worldminigachaInfo != null )
            {
                focusStId = masterDataManager.Instance.worldminigachaInfo.GetFocusStageId();

                // 現在地にあるステージを示唆する場合はそちらに変更する
				if (masterDataManager.Instance.minigachaUseCurrentPlace)
				{
					// The flag is consumed here, so only this one start compares target stages
					// with the avatar's location.
					masterDataManager.Instance.minigachaUseCurrentPlace = false;

					WorldMapAvatar playerAvatar = m_world.GetWorldmapAvatar();
					MapObject avaterStageObj = null;
					if( playerAvatar != null )
					{
						avaterStageObj = playerAvatar.GetCurrentLocation();
					}

					int[] targetStages = masterDataManager.Instance.worldminigachaInfo.targetStages;
					// Each target stage whose level marker lies on the same MapPath as the
					// avatar's location replaces focusStId, so the last match wins; with
					// targetStages {101, 205} both on the avatar's path, focusStId ends as 205.
					// Only the path is compared, not the position along it.
					for( int i=0; i<targetStages.Length; i++ )
					{
						MapObject checkObj = GetLevelMarkerMapObjectByStageId(targetStages[i] );
						if(checkObj != null && avaterStageObj != null && checkObj.GetPath() == avaterStageObj.GetPath() )
						{
				            Debug.LogWarning("focusStage Change " + focusStId + " -> " + targetStages[i]);
							focusStId = targetStages[i];
						}
					}
				}
            }

            // A map without an avatar leaves m_avaterPosMapObj null, which the cancel condition
            // below ends on.
            WorldMapAvatar currentAvatar = m_world.GetWorldmapAvatar();
            m_avaterPosMapObj = currentAvatar != null ? currentAvatar.GetCurrentLocation() : null;

            //! 表示stage
            m_targetPosMapObj = GetLevelMarkerMapObjectByStageId(focusStId );

            // カメラ
            m_camera = m_world.GetMapCamera();


            //! Cancel条件
            if (focusStId == 0 || m_world == null || UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap) || m_avaterPosMapObj == null || m_targetPosMapObj == null || m_camera == null)
            {
                // Any of these ends the event: no focus stage, a screen other than ScreenWorldMap,
                // no avatar location, no level marker for the stage, or no map camera.
                Debug.LogWarning("Cancell MapEventCheckMinigachaEvents");

                // キャンセル条件に当てはまったらすぐに終了させる
                m_state = EventState.FINISHED;
            }
            else
            {
                // カメラ移動する状態か確認する
                // エリアの開放条件保持フラグを取得し、全エリア解放済み状態でなければ、カメラ移動する
                if ( m_world.IsAlreadyOpenAttributeIslands() )
                {
                    // All attribute islands open: the flow starts at the info popup and then moves
                    // the map camera itself.
                    m_focusState = FocusState.SHOW_WEBVIEW;
                }
                else
                {
                    // Otherwise the tutorial flow runs, moving m_CameraNode instead of m_camera.
                    m_focusState = FocusState.SHOW_TIPS_OVER_WORLD;
                }

                // From here OnUpdate's switch takes over.
                m_state = EventState.PLAYING;
            }
        }
    }

    //! 更新処理
    public override void OnUpdate()
    {
        // The switch also runs while FINISHED; after a cancel m_focusState is still READY, which
        // no case handles, so nothing happens.
        if (m_state == EventState.PLAYING || m_state == EventState.FINISHED)
        {
            if (!m_ActivationFlg)
            {
                Debug.LogWarning("無効化されていたので、終了します" + this.GetInstanceID());

                m_state = EventState.FINISHED;

                return;
            }

            // Every WAITING_CLOSE_* and WAITING_SHOW_WEBVIEW* state has no case, so the machine
            // idles there until a UI callback assigns the next state.
            switch (m_focusState)
            {
                // 「ガチャで特別なユニットをゲット！」
                case FocusState.SHOW_TIPS_OVER_WORLD:
                    {
                        // The state is advanced before the overlay opens so this case runs only
                        // once; the tap handler then moves on.
                        m_focusState = FocusState.WAITING_CLOSE_TIPS_OVER_WORLD;

                        TutorialOverlayManager TOM = null;

                        TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();  // チュートリアル枠を表示

                        var cloudType = "Battle_Tutorial_GACHA_MINIGACHA_OVERWORLD";

                        string titleMsg = UIManager.LocalizeTitleKey("TUTORIAL_MINIGACHA_OVERWORLD");
                        string msg = UIManager.LocalizeKey("TUTORIAL_MINIGACHA_OVERWORLD");


                        TOM.ShowCommonBoard(titleMsg, cloudType, msg); // チュートリアル内テキスト表示

                        // Tapping hides the board and releases the wait by setting MOVE_CENTER.
                        TOM.OnTap = delegate ()
                        {
                            // 説明を閉じる
                            TOM.HideBoard(true);

                            m_focusState = FocusState.MOVE_CENTER;
                        };


                        break;
                    }

                // 「アリーナ前にカメラ移動させる」
                case FocusState.MOVE_CENTER:
                    {
                        //----------
                        // ポップアップを表示させて、プレイヤーにアピールする
                        //----------
                        MapObject obj = null;

                        // アリーナ
                        MapPath path = m_world.GetPathByNumber(45);

                        // The first object on path 45 is the arena target; a missing path or
                        // object leaves obj null.
                        if( path != null )
                        {
                            obj = path.GetObjectAt(0);
                        }

                        if( obj == null )
                        {
                            Debug.LogError("NOT FOUND ARENA");

                            // Without the arena object the flow ends without moving anything.
                            m_focusState = FocusState.FINISHED;
                            break;
                        }

                        // フォーカス
                        m_currentPos = m_world.m_CameraObject.transform.position;
                        m_targetPos = obj.GetGameObject().transform.position;
                        // Target depth is m_StartingZoomPercent times 5, e.g. 0.4 gives z = 2.0.
                        m_targetPos.z = m_world.m_StartingZoomPercent * 5.0f;

                        // 復旧
                        m_avaterPos = m_avaterPosMapObj.GetGameObject().transform.position;
                        // m_defaultz is the starting depth of the outbound move and the final
                        // depth of the return.
                        m_defaultz = m_world.m_StartingZoomPercent;

                        // 距離
                        m_distance = Vector3.Distance(m_currentPos, m_targetPos);

                        // カメラ新規生成
                        m_CameraNode = new GameObject();
                        // A new node is created at the camera's current position each time this
                        // case runs.
                        m_CameraNode.transform.position = m_currentPos;

                        m_focusState = FocusState.WAITING_MOVE_CENTER;
                        break;
                    }

                case FocusState.WAITING_MOVE_CENTER:
                    {
                        // m_timer grows by m_worldSpeed (10) per second and is divided by
                        // m_distance, so the trip takes distance / 10 seconds; a distance of 25
                        // takes 2.5 s.
                        m_timer += Time.deltaTime * m_worldSpeed;

                        float rate = Mathf.Clamp(m_timer / m_distance, 0.0f, 1.0f);

                        CameraPos.x = easeInOutCubic(m_currentPos.x, m_targetPos.x, rate);
                        CameraPos.y = easeInOutCubic(m_currentPos.y, m_targetPos.y, rate);
                        // Depth eases from m_defaultz, not from the camera's z in m_currentPos.
                        CameraPos.z = easeInOutCubic(m_defaultz, m_targetPos.z, rate);

                        m_CameraNode.transform.position = CameraPos;

                        // 到着
                        if (Vector3.Distance(CameraPos, m_targetPos) < 0.005f)
                        {
                            // Arrival is a 3D distance below 0.005; at rate 1 the easing returns
                            // the target exactly, so this is reached, then the position is
                            // snapped.
                            m_CameraNode.transform.position = m_targetPos;
                            m_focusState = FocusState.SHOW_WINDOW_OVER_WORLD;
                        }
                        break;
                    }

                // WindowMinigachaOverworldを表示
                case FocusState.SHOW_WINDOW_OVER_WORLD:
                    {
                        // Set before opening the window so it opens once; closing it starts the
                        // return.
                        m_focusState = FocusState.WAITING_CLOSE_WINDOW_OVER_WORLD;

                        Dictionary<string, object> data = new Dictionary<string, object>();

                        UIManager.ShowCommonWindow( "WindowMinigachaOverworld", data, (x) =>
                        {
                            m_focusState = FocusState.BACK_TO_PLAYER_OVER_WORLD;
                        } );
                        break;
                    }

                // カメラをプレイヤーへ戻す
                case FocusState.BACK_TO_PLAYER_OVER_WORLD:
                    {
                        // タイマーセット
                        m_timer = 0.0f;

                        // The return distance is taken before the avatar's z is replaced, so it
                        // includes the depth difference.
                        m_distance = Vector3.Distance(m_targetPos, m_avaterPos);

                        // The return ends at the starting depth rather than the avatar object's
                        // own z.
                        m_avaterPos.z = m_defaultz;
                        m_focusState = FocusState.WAITING_BACK_TO_PLAYER_OVER_WORLD;
                        break;
                    }
                case FocusState.WAITING_BACK_TO_PLAYER_OVER_WORLD:
                    {
                        // m_timer was reset in the previous case, so the return also takes
                        // distance / 10 seconds.
                        m_timer += Time.deltaTime * m_worldSpeed;

                        float rate = Mathf.Clamp(m_timer / m_distance, 0.0f, 1.0f);

                        CameraPos.x = easeInOutCubic(m_targetPos.x, m_avaterPos.x, rate);
                        CameraPos.y = easeInOutCubic(m_targetPos.y, m_avaterPos.y, rate);
                        CameraPos.z = easeInOutCubic(m_targetPos.z, m_defaultz, rate);

                        m_CameraNode.transform.position = CameraPos;

                        // 到着
                        if (Vector2.Distance(m_CameraNode.transform.position, m_avaterPos) < 0.005f)
                        {
                            m_CameraNode.transform.position = m_avaterPos;
                            m_focusState = FocusState.SHOW_WEBVIEW_OVERWORLD;
                        }
                        break;
                    }

                // WebViewを表示
                case FocusState.SHOW_WEBVIEW_OVERWORLD:
                    {
                        // ready stays false unless an information item is found and its popup is
                        // shown.
                        bool ready = false;

                        m_focusState = FocusState.WAITING_SHOW_WEBVIEW_OVERWORLD;

                        Dictionary<string, object> data = new Dictionary<string, object>();

                        // 現在開催中のガチャIDをもとにinfomationテーブルを参照し表示する
                        // WebViewのURLを取得
                        //--------------
                        //! information 設定を取得する
                        int informationId = masterDataManager.Instance.miniGachaInformationId;

                        // An id of 0 or less means no information to show.
                        if(informationId > 0)
                        {
                            informationListItem infoItem = masterDataManager.Instance.userEtcData.GetInformation(informationId);

                            if(infoItem != null )
                            {
                                // Storing 1 under MINIGACHA_WEBVIEW_SHOW makes the SHOW_WEBVIEW
                                // case skip its popup on later runs.
                                TeldevoPrefs.SetData(TeldevoPrefs.GKEY.MINIGACHA_WEBVIEW_SHOW, 1);
								TeldevoPrefs.Save();

                                //--------------
                                // タイマーが起動しないので、アイコンボタンのラインは引けない。
                                // お知らせ表示
                                data.Add("infoItem", infoItem );
                                // Closing the news popup ends this flow.
                                UIManager.ShowModal("PopupNewsInfo", data, (cb) =>
                                {
                                    m_focusState = FocusState.FINISHED;
                                }, false);

                                ready = true;
                            }
                        }

                        if(!ready )
                        {
                            // No information item: the flow ends right away instead of waiting.
                            Debug.LogWarning("MINIGACHA INFO NOT FOUND id" + informationId);
                            m_focusState = FocusState.FINISHED;
                        }
                        break;
                    }

                // WebViewを表示
                case FocusState.SHOW_WEBVIEW:
                    {
                        // 確認済みなら、告知処理を迂回する
                        if( TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.MINIGACHA_WEBVIEW_SHOW) != 0 )
                        {
                            // Already seen: the popup is skipped and the camera moves at once.
                            m_focusState = FocusState.MOVE_FOCUS_STAGE;
                        }
                        else
                        {
                            bool ready = false;

                            // Set before the popup opens so this case runs only once; the close
                            // callback resumes at MOVE_FOCUS_STAGE.
                            m_focusState = FocusState.WAITING_SHOW_WEBVIEW;

                            Dictionary<string, object> data = new Dictionary<string, object>();

                            // 現在開催中のガチャIDをもとにinfomationテーブルを参照し表示する
                            // WebViewのURLを取得
                            //--------------
                            //! information 設定を取得する
                            int informationId = masterDataManager.Instance.miniGachaInformationId;

                            if (informationId > 0)
                            {
                                informationListItem infoItem = masterDataManager.Instance.userEtcData.GetInformation(informationId);

                                if (infoItem != null)
                                {
                                    // The same preference as the over-world flow, so a popup shown
                                    // by either flow suppresses this one later.
                                    TeldevoPrefs.SetData(TeldevoPrefs.GKEY.MINIGACHA_WEBVIEW_SHOW, 1);
                                    TeldevoPrefs.Save();

                                    //--------------
                                    // タイマーが起動しないので、アイコンボタンのラインは引けない。
                                    // お知らせ表示
                                    data.Add("infoItem", infoItem);
                                    UIManager.ShowModal("PopupNewsInfo", data, (cb) =>
                                    {
                                        m_focusState = FocusState.MOVE_FOCUS_STAGE;
                                    }, false);

                                    ready = true;
                                }
                            }

                            if (!ready)
                            {
                                Debug.LogWarning("MINIGACHA INFO NOT FOUND id" + informationId);
                                // A missing information item does not stop the camera focus; it
                                // only skips the popup.
                                m_focusState = FocusState.MOVE_FOCUS_STAGE;
                            }
                        }

                        break;
                    }

                // カメラを新規ユニットの位置へ移動
                case FocusState.MOVE_FOCUS_STAGE:
                    {
                        // フォーカス
                        m_currentPos = m_world.m_CameraObject.transform.position;
                        // The target is the stage's level marker; its z is replaced below with the
                        // camera's so only x and y change.
                        m_targetPos = m_targetPosMapObj.GetGameObject().transform.position;

                        // 復旧
                        m_avaterPos = m_avaterPosMapObj.GetGameObject().transform.position;
                        // The starting orthographic size is stored to restore it on the way back.
                        m_startOrthographicSize = m_camera.orthographicSize;
                        m_targetPos.z = m_camera.transform.position.z;
                        // カメラからの距離
                        m_distance = Vector2.Distance(m_currentPos, m_targetPos);

                        // m_timer is not reset before this move; in this flow no earlier move has
                        // advanced it.
                        m_focusState = FocusState.WAITING_FOCUS_STAGE;

                        break;
                    }

                case FocusState.WAITING_FOCUS_STAGE:
                    {
                        // At m_FocusSpeed (5) per unit of distance, a 25-unit pan takes 5 seconds.
                        m_timer += Time.deltaTime * m_FocusSpeed;

                        float rate = Mathf.Clamp(m_timer / m_distance, 0.0f, 1.0f);

                        CameraPos.x = easeInOutCubic(m_currentPos.x, m_targetPos.x, rate);
                        CameraPos.y = easeInOutCubic(m_currentPos.y, m_targetPos.y, rate);
                        CameraPos.z = m_camera.transform.position.z;

                        // Zoom eases from the starting size to m_world.m_MinZoom alongside the
                        // pan.
                        float size = easeInOutCubic(m_startOrthographicSize, m_world.m_MinZoom, rate);

                        m_camera.transform.position = CameraPos;
                        m_camera.orthographicSize = size;

                        // 到着
                        if (Vector2.Distance(CameraPos, m_targetPos) < 0.005f)
                        {
                            // Snapping position and size removes any remaining easing error on
                            // arrival.
                            m_camera.transform.position = m_targetPos;
                            m_camera.orthographicSize = m_world.m_MinZoom;
                            m_focusState = FocusState.SHOW_MESSAGE;
                        }
                        break;
                    }

                // アイコンについて吹き出し形式で表示
                case FocusState.SHOW_MESSAGE:
                    {
                        Dictionary<string, object> data = new Dictionary<string, object>();

                        // The balloon window gets its localized text and a flash flag through the
                        // data dictionary.
                        data.Add("UseText", UIManager.LocalizeKey("MINIGACHA_BALLOON_DIALOG_TEXT"));

                        data.Add("FlashEfect", true);

                        UIManager.ShowCommonWindow("PopupNoEntry", data, (x) =>
                        {
                            m_focusState = FocusState.BACK_TO_PLAYER;
                        });

                        // The callback given above is what later leaves WAITING_CLOSE_MESSAGE for
                        // BACK_TO_PLAYER.
                        m_focusState = FocusState.WAITING_CLOSE_MESSAGE;
                        break;
                    }

                // カメラをプレイヤーへ戻す
                case FocusState.BACK_TO_PLAYER:
                    {
                        // タイマーセット
                        m_timer = 0.0f;

                        // Timer reset and a 2D distance, so the return duration depends only on x
                        // and y.
                        m_distance = Vector2.Distance(m_targetPos, m_avaterPos);

                        // Giving the avatar position the camera's depth keeps the camera's z when
                        // it is snapped there.
                        m_avaterPos.z = m_camera.transform.position.z;
                        m_focusState = FocusState.WAITING_BACK_TO_PLAYER;
                        break;
                    }
                case FocusState.WAITING_BACK_TO_PLAYER:
                    {
                        m_timer += Time.deltaTime * m_FocusSpeed;

                        float rate = Mathf.Clamp(m_timer / m_distance, 0.0f, 1.0f);

                        CameraPos.x = easeInOutCubic(m_targetPos.x, m_avaterPos.x, rate);
                        CameraPos.y = easeInOutCubic(m_targetPos.y, m_avaterPos.y, rate);
                        CameraPos.z = m_camera.transform.position.z;

                        // The zoom eases back from m_MinZoom to the stored starting size.
                        float size = easeInOutCubic(m_world.m_MinZoom, m_startOrthographicSize, rate);

                        m_camera.transform.position = CameraPos;
                        m_camera.orthographicSize = size;

                        // 到着
                        if (Vector2.Distance(CameraPos, m_avaterPos) < 0.005f)
                        {
                            // Restores the exact avatar position and starting size on arrival.
                            m_camera.transform.position = m_avaterPos;
                            m_camera.orthographicSize = m_startOrthographicSize;
                            m_focusState = FocusState.FINISHED;
                        }
                        break;
                    }

                // 終了
                case FocusState.FINISHED:
                    {
                        // m_state also becomes FINISHED from the top check once m_ActivationFlg is
                        // cleared.
                        m_state = EventState.FINISHED;
                        break;
                    }
            }
        }
    }


    //! 読み込み
    public override void Load(WorldMap world)
    {
        // StartEvent reads m_world, so this must run before it.
        m_state = EventState.READY;
        m_world = world;
    }


    #region 内部処理

    // ステージIDからLevelMarkerのMapObjectを取得
    // 取得失敗 :  null 
    MapObject GetLevelMarkerMapObjectByStageId( int _stageid )
    {
        // With no MapPaths dictionary the lookup returns null.
        Dictionary<int, MapPath> dict = WorldMapDataManager.Instance.MapPaths;

        if(dict != null)
        {
            List<int> pathAndProgress = WorldMapDataManager.Instance.GetPathAndProgress(_stageid);

            // A first element of -1 is the failure signal from GetPathAndProgress.
            if (pathAndProgress[0] == -1)
            {
				Debug.LogWarning("pathとprogressが取得できなかった stageid:" + _stageid);
                return null;
            }

            int mapnum = pathAndProgress[0];
            int progress = pathAndProgress[1];

            // The indexer throws KeyNotFoundException if the path number is not a key of MapPaths.
            MapPath path = dict[mapnum];

            List<MapObject> objList = path.GetObjectList();

            // Only index progress can match, so the result is objList[progress] if that object is
            // a LEVEL_MARKER, otherwise null; progress 3 returns objList[3] only when it is a
            // level marker.
            for(int i=0; i<objList.Count;i++)
            {
                if(objList[i].GetType() == MapObject.MapObjectType.LEVEL_MARKER )
                {
                    if(i == progress )
                    {
                        return objList[i];
                    }
                }
            }
        }

        return null;
    }

    //! イージングを掛け算を用いて作ってみた
    float easeInOutCubic(float start, float end, float value )
    {
        // Cubic ease-in-out over [0,1]; with start 0 and end 10: value 0.25 gives 5*0.125 = 0.625,
        // 0.5 gives 5, 0.75 gives 5*(−0.125+2) = 9.375, and 1 gives 10.
        value = Mathf.Clamp01(value);
        value /= 0.5f;
        end -= start;

        if ( value < 1 )
        {
            return end / 2 * value * value * value + start;
        }

        value -= 2;

        return end / 2 * (value * value * value + 2) + start;
    }

    //! デバッグフラグ戻したい時用
    [System.Diagnostics.Conditional("DEBUG_MAP_EVENT_CHECK_NEW_EVENTS")]
    void _DebugLog(object message)
    {
        // Calls to this method are compiled in only when DEBUG_MAP_EVENT_CHECK_NEW_EVENTS is
        // defined.
        Debug.Log("<color=orange>MapEventCheckMinigachaEvents[ " + message + "]</color>");
    }



    #endregion
    #endregion


    //--------------------------------

    // フォーカスのステート
    private enum FocusState
    {
        /// <summary>
        /// READY has no case in OnUpdate; SHOW_WEBVIEW through BACK_TO_PLAYER drive the real
        /// camera, and the *_OVER_WORLD states drive m_CameraNode.
        /// </summary>
        READY,                          // 準備中

        SHOW_WEBVIEW,                   // ユニットガチャWebViewを表示する

        WAITING_SHOW_WEBVIEW,           // Webview表示中

        MOVE_FOCUS_STAGE,               // カメラを、解放ステージ地点に移動させる

        WAITING_FOCUS_STAGE,            // 解放ステージに移動中!

        SHOW_MESSAGE,                   // 解放ステージ地点で、フォーカスし吹き出しを表示させる

        WAITING_CLOSE_MESSAGE,          // フォーカス吹き出し閉じるまで待つ

        BACK_TO_PLAYER,                 // カメラを、プレイヤーのいる地点に移動させる

        WAITING_BACK_TO_PLAYER,         // プレイヤーに移動中!

        FINISHED,                       // 終了
        /// <summary>
        /// The tutorial flow starts here and ends via SHOW_WEBVIEW_OVERWORLD to FINISHED.
        /// </summary>
        SHOW_TIPS_OVER_WORLD,                       // 説明を表示する
        WAITING_CLOSE_TIPS_OVER_WORLD,              // 説明を待つ
        MOVE_CENTER,                                // 中央に移動
        WAITING_MOVE_CENTER,                        // 中央に移動中待機
        SHOW_WINDOW_OVER_WORLD,                     // ワールドマップの上でウィンドウを表示
        WAITING_CLOSE_WINDOW_OVER_WORLD,            // ワールドマップの上でウィンドウを閉じるまで待つ
        BACK_TO_PLAYER_OVER_WORLD,                  // プレイヤーの地点に戻る
        WAITING_BACK_TO_PLAYER_OVER_WORLD,           // プレイヤーの地点に戻る待ち
        SHOW_WEBVIEW_OVERWORLD,                     // ワールドマップの上でWebViewを表示する
        WAITING_SHOW_WEBVIEW_OVERWORLD,             // ワールドマップの上でWebview表示中
    };

    // 動くスピード
    private float m_worldSpeed = 10.0f;
    // フォーカススピード
    private float m_FocusSpeed = 5.0f;


    // default
    private float m_defaultz = 1.0f;

    // アニメーションアクティベーション
    private bool m_ActivationFlg = true;

    // フォーカスステータス
    private FocusState m_focusState = FocusState.READY;

    #region 動かす用

    // タイマー
    private float m_timer;

    // カメラからの距離
    private float m_distance;

    // カメラ
    private Vector3 CameraPos;

    // 現在フォーカスしている座標
    private Vector3 m_currentPos;

    // アバターの位置座標
    private Vector3 m_avaterPos;

    // ターゲットのポジション
    private Vector3 m_targetPos;

    // アバターの場所
    private MapObject m_avaterPosMapObj = null;

    // ターゲットとなるMapObject
    private MapObject m_targetPosMapObj = null;

    // カメラ
    private Camera m_camera;

    // デフォルトオーソグラフィックサイズ
    private float m_startOrthographicSize;

    #endregion
}
