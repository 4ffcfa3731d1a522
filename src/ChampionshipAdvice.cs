/*
 * Holds one championship advice entry read from JSON and sends the request that fetches advice.
 * The constructor copies round type, weather, board form and description, using 0 or an empty
 * string for missing keys. GetChampionshipAdvice packs optional extra parameters into one request
 * value under a fixed key and hands it to the API agent, which answers through the named callbacks
 * on the given component.
 */
using System.Collections.Generic;

public class ChampionshipAdvice {
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ChampionshipAdvice( JSONObject json ) {
		// A null json leaves every property at its default: 0, null strings, and weather value 0.
		if( json == null ) {
			return;
		}

		RoundType = json.GetInt( "roundType", 0 );

		Weather = (masterDataManager.WEATHER)json.GetInt( "weatherType", 0 );

		PuzzleBoardForm = json.GetString( "puzzleBoardForm", string.Empty );

		Description = json.GetString( "description", string.Empty );
	}

	/// <summary>
	/// ラウンド種別
	/// </summary>
	public int RoundType { get; private set; }
	/// <summary>
	/// パズル盤盤面
	/// </summary>
	public string PuzzleBoardForm { get; private set; }
	/// <summary>
	/// アドバイスの説明文章
	/// </summary>
	public string Description { get; private set; }
	/// <summary>
	/// 天候種別
	/// </summary>
	public masterDataManager.WEATHER Weather { get; private set; }


	/// <summary>
	/// チャンピオンシップのアドバイスを取得
	/// </summary>
	/// <param name="obj">クエリ発行元コンポーネント</param>
	/// <param name="cbSuccess">成功時コールバック</param>
	/// <param name="cbFaild">失敗時コールバック</param>
	/// <param name="addParam">リクエスト時に設定するパラメータ(ライバルアドバイスのみ使用)</param>
	public static void GetChampionshipAdvice( UnityEngine.Component obj, string cbSuccess, string cbFaild, System.Collections.Generic.Dictionary<string, string> addParam = null) {

		APIAccessParameter apiParam = new APIAccessParameter();

		//ParameterSetClass
		APIRequestCreater APIRequest = new APIRequestCreater();
		
		//通信先パスを設定
		Dictionary<string, string> tmp_dic = new Dictionary<string, string>();
		// D6 pads to six digits; 190003 already has six, so the key is "190003".
		string key = 190003.ToString("D6");

		// With no extra parameters, an empty request value is still sent under the key.
		if (null != addParam) {
			foreach (KeyValuePair<string, string> kvp in addParam) {
				APIRequest.Add(kvp.Key, kvp.Value);
			}
		}

		tmp_dic.Add(key, APIRequest.RequestValue());
		apiParam.m_oDictRequest = tmp_dic;
	
		//通信処理
		APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_ADVICE, obj, cbSuccess, cbFaild, apiParam,false);
	}

}
