/*
 * Runs one network poll at a time, either once or repeating, and caches interval constants read
 * from master data. SetPolling stops any running CoPolling, rejects intervals under 5 seconds, and
 * starts CoPolling with the chosen action. CoPolling waits, then checks that neither the current
 * screen nor the next screen is the battle screen; it either runs the action or waits the recheck
 * interval and checks again. GetConstNumber loads each cache entry on its first read, and Init
 * resets every entry and stops polling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ネットワークへのポーリング(アクセス)管理クラス.
/// </summary>
public class PollingManager : Singleton<PollingManager>
{
	public enum CONST_ID
	{
		GANNOUNCE_REQ_INTERVAL_SEC = 0,
		GANNOUNCE_FAIL_INTERVAL_SEC,
		GANNOUNCE_RECHK_INTERVAL_SEC,
		
		MAX,
	}

	public enum POLLING_ID
	{
		REQ_GLOBAL_ANNOUNCE = 1,
	}
	
	// 定数キャッシュ用
	struct CONST_DATA
	{
		public int cacheVal;
		public string masterKey;

		/// <summary>
		/// NONE_VAL marks the entry as not loaded, so the first GetConstNumber call reads master
		/// data.
		/// </summary>
		public CONST_DATA( string _masterKey )
		{
			cacheVal = NONE_VAL;
			masterKey = _masterKey;
		}
	}

	struct PollingData
	{
		public float intervalSec;		// スリープ秒
		public bool isLoop;				// 繰り返し呼び出すか
		public Dictionary<string, object> funcParam;				// 実行メソッドパラメータ
		public System.Action<Dictionary<string, object>> doFunc;	// 実行メソッド
	}

	private const int NONE_VAL = -9999;

	Dictionary<CONST_ID, CONST_DATA> m_constNumberKeys;

	public PollingManager()
	{
		var constNumberKeys = new Dictionary<CONST_ID, CONST_DATA>();
		constNumberKeys.Add(CONST_ID.GANNOUNCE_REQ_INTERVAL_SEC, new CONST_DATA( "G_ANNOUNCE_REQ_INTERVAL_SEC" ));
		constNumberKeys.Add(CONST_ID.GANNOUNCE_FAIL_INTERVAL_SEC, new CONST_DATA( "G_ANNOUNCE_REQ_FAIL_INTERVAL_SEC" ));
		constNumberKeys.Add(CONST_ID.GANNOUNCE_RECHK_INTERVAL_SEC, new CONST_DATA( "G_ANNOUNCE_REQ_RECHK_INTERVAL_SEC" ));
		m_constNumberKeys = constNumberKeys;
	}

	/// <summary>
	/// 定数取得.
	/// </summary>
	public int GetConstNumber( CONST_ID constId )
	{
		// キャッシュに保持していない場合
		var table = m_constNumberKeys[constId];
		// A missing master constant is cached as 0 and kept until Init runs, so master data that
		// loads later is not seen until then.
		if (table.cacheVal == NONE_VAL)
		{
			var masterConst = MasterDataAssets.GetConstantNumber(table.masterKey);
			// マスタがまだ無い場合、0を返す
			table.cacheVal = 0;
			if ( masterConst != null )
			{
				table.cacheVal = masterConst.Value;
			}
			// CONST_DATA is a struct, so table is a copy, and only this write-back keeps the
			// cached value.
			m_constNumberKeys[constId] = table;
			return m_constNumberKeys[constId].cacheVal;
		}
		
		return table.cacheVal;
	}

	void Awake()
	{
		if (this != PollingManager.Instance)
		{
			Debug.LogError("PollingManager Awake DoubleInstance"); 
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
		Init();
	}
	
	/// <summary>
	/// Init
	/// </summary>
	public void Init()
	{
		// キャッシュクリア
		List<CONST_ID> keys = new List<CONST_ID>(m_constNumberKeys.Keys);
		foreach(CONST_ID key in keys)
		{
			var table = m_constNumberKeys[key];
			table.cacheVal = NONE_VAL;
			m_constNumberKeys[key] = table;
		}

		StopCoroutine("CoPolling");
	}

	/// <summary>
	/// ポーリング設定.
	/// </summary>
	public void SetPolling( POLLING_ID pid, float intervalSec, bool isLoop = false )
	{
		// Stopping first means only the latest SetPolling runs; an interval that is too short
		// leaves no poll running at all.
		StopCoroutine("CoPolling");

		if (intervalSec < 5.0f)
		{
			Debug.LogWarning("SetPolling: intervalSec too short " + intervalSec);
			return;
		}

		PollingData pdata = new PollingData();

		pdata.intervalSec = intervalSec;
		pdata.isLoop = isLoop;
		pdata.funcParam = null;
		
		// Any other pid leaves doFunc null, so CoPolling only waits and loops.
		switch (pid)
		{
		case POLLING_ID.REQ_GLOBAL_ANNOUNCE:
			{
				pdata.doFunc = ReqGlobalAnnounce;
			}
			break;
		}

		StartCoroutine("CoPolling", pdata);
	}

	IEnumerator CoPolling( PollingData pdata )
	{
		bool skipWait = false;
		while (true)
		{
			if (skipWait)
			{
				skipWait = false;
			}
			else
			{
				yield return new WaitForSeconds(pdata.intervalSec);
			}

			// チェックしてダメならスキップ
			if (!checkEnableDoFunc())
			{
				// 即座にやれる状態かどうか
				int interval = GetConstNumber(CONST_ID.GANNOUNCE_RECHK_INTERVAL_SEC);
				// A recheck interval of 0 or less, including a missing constant, ends the
				// coroutine, so polling stops until SetPolling is called again.
				if (interval <= 0)
				{
					break;
				}
				yield return new WaitForSeconds( (float)interval );
				// The recheck wait has already passed, so the next pass checks again without
				// waiting the normal interval.
				skipWait = true;	// 再チェックなのでWaitSkip
				continue;
			}
			
			if (pdata.doFunc != null)
			{
				// 実行
				pdata.doFunc(pdata.funcParam);
			}

			if (!pdata.isLoop)
			{
				break;
			}
		}
	}
	
	// ポーリング処理を行ってよい状態かどうか
	bool checkEnableDoFunc()
	{
		if (UIManager.Internal)
		{
			// The battle screen is the only screen that blocks polling.
			List<string> lockScreens = new List<string>(){ "ScreenBattle" };
			// 現在の画面によりロック
			if (UIManager.CurrentScreen() != null)
			{
				var curName = UIManager.CurrentScreen().Name;
				if ( lockScreens.Contains(curName) )
				{
					return false;
				}
			}
			// 次画面がロックなら画面
			string nextName = UIManager.NextScreen();
			if ( !string.IsNullOrEmpty(nextName) && lockScreens.Contains(nextName) )
			{
				return false;
			}
		}
		return true;
	}

	// 1: グローバルアナウンスリクエスト
	void ReqGlobalAnnounce( Dictionary<string, object> _params )
	{
		// No success callback is given, so only a failure leads to another request.
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_GLOBAL_ANNOUNCEMENT, this, null, "CBReqGlobalAnnounceFail", null, false);
	}
	
	// 1失敗: もう一度実行
	void CBReqGlobalAnnounceFail()
	{
		// This sets a one-shot poll. If the failure-interval constant is below 5 (for example 0
		// when it is missing), SetPolling warns and the announcement polling stops.
		SetPolling( POLLING_ID.REQ_GLOBAL_ANNOUNCE, GetConstNumber(CONST_ID.GANNOUNCE_FAIL_INTERVAL_SEC) );
	}

	
	[System.Diagnostics.Conditional("DEBUG_POLLING_MANAGER")]
	void _DebugLog( object message )
	{
		Debug.Log("<color=lime>" + message + "</color>");
	}
	
}
