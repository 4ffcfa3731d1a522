/*
 * A map event that shows the ModalOrdealBossOpen modal with a list of WorldEventInfo given through
 * SetList, and finishes when the modal closes. A null or empty list finishes at once; OnFinish
 * empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------
// アビスとオーディーンのステージ解放選手説明モーダルを表示する
//--------------------------------------------------
public class MapEventCheckNewEvents : MapEvent
{
    //! 種類
    public enum EVENT_TYPE
    {
        ORDEAL,
        MULTIPLE,
    }

    //-------------------------------

    //! 解放されたイベントのリスト
    [SerializeField]
    private List<WorldEventInfo> m_infoList;

	//! イベントの種類
	private EVENT_TYPE m_eventType;

	//! シーン移項
	private void Awake()
	{
		// マスターデータ読み込み後の左上バナー表示の一つ前に実行させる
		// MessageCheckIsolandOpenの次に動作させる
		SortPriority = 2;
	}

	//! イベント終了開始タイミングで呼ばれる
	public override void OnFinish(WorldMap world)
	{
		// SetList stores the caller's list reference, so Clear empties the caller's list too.
		Debug.Log("MapEventCheckNewEvents- OnFinish");

		//--------------
		// リストを消す
		m_infoList.Clear();
	}


    //! アニメーション開始
    public override void StartEvent()
    {
        if (m_state == EventState.READY)
        {
			// Set to PLAYING before the modal opens; only the close callback or the empty-list
			// case sets FINISHED.
			m_state = EventState.PLAYING;

            // リストが空で無ければモーダル表示フローに进む
            if ( m_infoList != null && m_infoList.Count > 0 )
			{
				// Both event types pass the same keys to the same modal, so the type currently
				// changes nothing.
				if(m_eventType == EVENT_TYPE.ORDEAL)
				{
	                Dictionary<string, object> data = new Dictionary<string, object>();
	                data.Add("DataList", m_infoList );
					data.Add("DefaultSounds", false);
	                UIManager.ShowModal("ModalOrdealBossOpen", data, (x) =>
	                {
	                    // Closing the modal is the only way a non-empty list finishes the event.
	                    m_state = EventState.FINISHED;

	                }, false);
				}
				else
				{
	                Dictionary<string, object> data = new Dictionary<string, object>();
	                data.Add("DataList", m_infoList );
					data.Add("DefaultSounds", false);
					UIManager.ShowModal("ModalOrdealBossOpen", data, (x) =>
					{
					    m_state = EventState.FINISHED;

					}, false);
				}

            }
            else
            {
                // 空のリストなら終わる
                m_state = EventState.FINISHED;
            }
        }
    }

	//! 更新処理
	public override void OnUpdate()
	{
		// Both branches are empty: state changes come only from StartEvent and the modal callback.
		if (m_state == EventState.PLAYING)
		{
		}
		else if (m_state == EventState.FINISHED)
		{
		}
	}

    //! リストをセット　EventStructの情報を受け取り、必要リストを作り上げる
    public void SetList( List<WorldEventInfo> list ,EVENT_TYPE etype = EVENT_TYPE.ORDEAL )
    {
        // The reference is kept, not copied; the type defaults to ORDEAL.
        m_infoList = list;
		m_eventType = etype;
    }

    //! 読み込み
    public override void Load(WorldMap world)
    {
        // Puts the event back in READY so StartEvent will run.
        m_state = EventState.READY;
        m_world = world;
    }

    #region 内部処理

	//! デバッグフラグ戻したい時用
	[System.Diagnostics.Conditional("DEBUG_MAP_EVENT_CHECK_NEW_EVENTS")]
	void _DebugLog(object message)
	{
		Debug.Log("<color=orange>MapEventCheckNewEvents[ " + message + "]</color>");
	}

    #endregion
}
