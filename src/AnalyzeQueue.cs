/*
 * Keeps one shared queue of string key/value pairs for analytics sending, reached through
 * GetInstance. Write evicts the oldest pair once five are held, so only the latest five writes
 * survive. Read flattens them oldest first into one string, GetStack turns them into a dictionary,
 * and Count and Clear inspect or reset the same queue.
 */
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// アナリティクス送信用キュー.
/// </summary>
public class AnalyzeQueue
{

	/**
	 * コンストラクタ
	 */
	public AnalyzeQueue () {
		m_queue = new Queue<KeyValuePair<string, string>>();
	}

	/// <summary>
	/// Capacity that Write checks before each enqueue, so Count never rises above this value.
	/// </summary>
	private const int MAX_SIZE = 5;

	private Queue<KeyValuePair<string, string>> m_queue;

	private static AnalyzeQueue _instance = null;
	private static readonly System.Object padlock = new System.Object();

	/// <summary>
	/// シングルトンのインスタンスを返す
	/// </summary>
	/// <returns>The instance.</returns>
	public static AnalyzeQueue GetInstance()
	{
		// Locking makes the null check and the creation a single step, so concurrent first calls
		// receive the same instance.
		lock (padlock)
		{
			if (_instance == null)
			{
				_instance = new AnalyzeQueue();
			}
			
			return _instance;
		}

	}

	/// <summary>
	/// キューに積んでいる情報の件数を返す
	/// </summary>
	/// <returns>The count.</returns>
	public int Count()
	{

		return m_queue.Count;

	}

	/// <summary>
	/// キューを空にする
	/// </summary>
	public void Clear () {

		m_queue.Clear();

	}

	/// <summary>
	/// キューにを書き込みする
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="val">Value.</param>
	public void Write (string key, string val) {

		// At capacity the oldest pair is dropped first: with five entries, a sixth Write removes
		// the first and Count stays 5. A null value is stored as "0".
		if (m_queue.Count >= MAX_SIZE) {

			// 最大個数を超えたら、先頭情報を返した後に削除
			m_queue.Dequeue ();

		}

		// 末尾に格納
		m_queue.Enqueue (new KeyValuePair<string, string> (key, val != null ? val : "0"));
	}

	/// <summary>
	/// キューから文字列を取得する
	/// </summary>
	/// <returns>The read.</returns>
	public string Read () {

		StringBuilder sb = new StringBuilder();
		int cnt = 0;

		// コンテナから全て格納
		foreach (KeyValuePair<string, string> kvp in m_queue) {

			// The comma goes only between entries, so (a,1),(b,2) gives "a-1,b-2" and an empty
			// queue gives "".
			if(cnt > 0){
				sb.Append(",");
			}

			sb.Append(kvp.Key);
			sb.Append("-");
			sb.Append(kvp.Value);

			cnt++;

		}

		return sb.ToString ();

	}

	/// <summary>
	/// Walks oldest to newest and keeps the first value seen for each key, so (a,1),(b,2),(a,3)
	/// yields {a:1, b:2}.
	/// </summary>
	public Dictionary<string, string> GetStack(){

		Dictionary<string, string> tbl = new Dictionary<string, string>();

		foreach(KeyValuePair<string, string> kvp in m_queue) {
			
			if (!tbl.ContainsKey(kvp.Key)) {
				
				tbl.Add(kvp.Key, kvp.Value);
				
			}
			
		}
		
		return tbl;

	}

}
