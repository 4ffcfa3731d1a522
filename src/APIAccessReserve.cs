using UnityEngine;

public class APIAccessReserve
{
	/// <summary>
	/// アクセス情報作成.
	/// クライアント依存なしで呼ぶ
	/// </summary>
	/// <param name="id">アクセス種別</param>
	/// <param name="param">アクセスパラメータ</param>
	public APIAccessReserve(APIAccessId.ID id, APIAccessParameter param)
	{
		m_nId = id;
		m_oParam = param;
	}

	/// <summary>
	/// アクセス情報作成.
	/// クライアント依存ありで呼ぶ
	/// </summary>
	/// <param name="id">アクセス種別</param>
	/// <param name="param">アクセスパラメータ</param>
	/// <param name="c">クライアント</param>
	/// <param name="success">成功時のコールバックメソッド名</param>
	/// <param name="error">失敗時のコールバックメソッド名</param>
	public APIAccessReserve(APIAccessId.ID id, APIAccessParameter param, Component c, string success, string error)
	{
		m_nId = id;
		m_oParam = param;
		client = c;
		successCB = success;
		errorCB = error;
	}

	public APIAccessId.ID AccessId
	{
		get
		{
			return m_nId;
		}
		set
		{
			m_nId = value;
		}
	}
	private APIAccessId.ID m_nId;

	public APIAccessParameter AccessParam
	{
		get
		{
			return m_oParam;
		}
		set
		{
			m_oParam = value;
		}
	}
	private APIAccessParameter m_oParam;

	//リクエスト用アクセス制御関数コンポーネントの取得
	public UnityEngine.Component client
	{
		get;
		private set;
	}

	//成功時のコールバックメソッド名
	public string successCB
	{
		get;
		private set;
	}

	//失敗時のコールバックメソッド名
	public string errorCB
	{
		get;
		private set;
	}
}
