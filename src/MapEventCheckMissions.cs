/*
 * A map event that runs an action given through SetStartAction once, on the first OnUpdate after
 * StartEvent when no UI transition is in progress, and then finishes. If DeactivateMapEvent ran
 * first, it finishes without calling the action.
 */
using UnityEngine;

//--------------------------------------------------
// イベントが発動してくれない可能性があるので、ミッション順番を後方にさせるためにクラスを生成しておく
//--------------------------------------------------
public class MapEventCheckMissions : MapEvent
{
	//! 初期化
    private System.Action m_startAction = null;

	//! 機能チェック用
	private bool m_ActivationFlg = true;

    //--------------------------------

	//! 優先度設定
	private void Awake()
	{
		// マスターデータ読み込み後の左上バナー表示の一つ前に実行させる
		// MessageCheckIsolandOpenの次に動作させる
		SortPriority = 1000;
	}

	//! イベント終了開始タイミングで呼ばれる
	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEventCheckMissions- OnFinish");
	}

    #region UI表示

    public void DeactivateMapEvent()
    {
        Debug.LogWarning("Diactivate MissionEvent"+ this.GetInstanceID());
        // Takes effect only in OnUpdate after any transition ends; the stored action is then never
        // called.
        m_ActivationFlg = false;
    }

	//! アニメーション開始
	public override void StartEvent()
	{
		// Only a READY event, set by Load, starts.
		if (m_state == EventState.READY)
		{
			Debug.LogWarning("Starting MapEventCheckMissions!!");


			//--------------
			m_state = EventState.PLAYING;
		}
	}

	//! 更新処理
	public override void OnUpdate()
	{
        if (m_state == EventState.PLAYING)
        {
            // もしボタンやウィンドウを押している場合は処理をとめる
            bool isTransitioning = UIManager.IsInTransition();

            // During a UI transition the event stays PLAYING and retries on the next update.
            if (isTransitioning)
            {
                // トランジション中なら、終了しなくて良い
                return;
            }

            if (!m_ActivationFlg)
            {
                Debug.LogWarning("無効化されていたので、終了します" + this.GetInstanceID());

                m_state = EventState.FINISHED;

                return;
            }

            Debug.LogWarning("CallAction MapEventCheckMissions!!");
            //! 予定していた処理を実行する。
            if (m_startAction != null)
            {
                // The action runs at most once and is cleared; with none set the event simply
                // finishes.
                m_startAction();

                // 使われて参照が邪魔になるので消去
                m_startAction = null;

            }

            m_state = EventState.FINISHED;
        }
	}





	//! アクション　初期化
	public void SetStartAction( System.Action a )
	{
        // Replaces any earlier action; only the one stored when OnUpdate runs is called.
        m_startAction = a;
	}


	//! 読み込み
	public override void Load(WorldMap world)
	{
		m_state = EventState.READY;
		m_world = world;
	}

    #endregion
}
