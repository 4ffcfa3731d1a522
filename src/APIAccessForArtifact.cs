/*
 * Request builders and response handlers for artifacts: the user's artifact list, saving decks,
 * and the artifact gacha (list, play, history and obtainable items). Play and obtainable-list
 * requests read their inputs from param.m_parameterDictionary under the PKEY constants. The parsed
 * results go to the ArtifactManager singleton. A play request also re-requests the gacha list and
 * user data, and updateOnline_PLAY handles the list before the play result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class APIAccessForArtifact  {

	/// <summary>
	/// Keys into param.m_parameterDictionary that the play and obtainable-list builders read.
	/// </summary>
	public const string PKEY_GACHAPLAY_THEME_ID = "gpThemeId";
	public const string PKEY_GACHAPLAY_PLAY_CNT = "gpPlayCnt";
	public const string PKEY_GACHAPLAY_IS_RESUME = "gpIsResu";
	public const string PKEY_GACHAGETABLE_THEME_ID = "ggThemeId";
	public const int PVAL_GACHAGETABLE_ALL = 0;

	public static void setRequestOnline_COMMON_GET_USER_ARTIFACTS(APIRequest request, APIAccessParameter param, bool isRefresh = false)
	{
		if (isRefresh)
		{
			// refreshFlg is sent only when true. The update method reads it back from the request,
			// defaulting to 0, to tell ArtifactManager whether this is a refresh.
			request.AddRequestParam("refreshFlg", 1);
		}
		// This is the only request in this class registered with the flag set to true.
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_ARTIFACTS, true);
	}

	public static void updateOnline_COMMON_GET_USER_ARTIFACTS(APIRequestResult result)
	{
		JSONObject response = result.GetActivityResponse(APIRequest.REQUEST_ID.COMMON_GET_USER_ARTIFACTS);
		if(response == null)
		{
			return;
		}
		// A response with no keys keeps the current artifact data.
		if(response.keys.Count <= 0)
		{
			return;
		}

		var requestPrm = result.GetActivityRequest(APIRequest.REQUEST_ID.COMMON_GET_USER_ARTIFACTS);

		var isRefresh = false;
		if(requestPrm != null)
		{
			isRefresh = (requestPrm.GetInt("refreshFlg",0) != 0);
		}
		else
		{
			// With no recorded request, isRefresh stays false and an error is logged.
			UnityEngine.Debug.LogError("jsonRequest is null");
		}

		var artifactDatas = UserArtifactData.CreateListByJson(response);

		Singleton<ArtifactManager>.Instance.SetUserArtifactDataList(artifactDatas,isRefresh);
	}

	// 全編成一括保存
	public static void setRequestOnline_ARTIFACT_DECK_EDIT(APIRequest request,APIAccessParameter param)
	{
		var editDecks =Singleton<ArtifactManager>.Instance.GetEditableUserArtifactDecks();
		// 空でも保存
		int count = editDecks.Count;
		// Rows are filled for keys 0 to count-1. For example keys {0, 2} give count 2: row 0 is
		// filled, row 1 stays null and is logged, and key 2 is never sent.
		var userArtifactDeckDatas = new int[editDecks.Count][];
		
		for(int i = 0; i < count; ++i)
		{
			if(!editDecks.ContainsKey(i))
			{
				UnityEngine.Debug.LogError("editDecks null index "+i);
				continue;
			}
			
			int setCount = editDecks[i].UserArtifactIds.Length;
			userArtifactDeckDatas[i] = new int[setCount];
			// Copies the IDs into the request's own array.
			editDecks[i].UserArtifactIds.CopyTo(userArtifactDeckDatas[i],0);
		}
		
		request.AddRequestParam("artifactDeckData" , userArtifactDeckDatas );
		
		//オンライン系の処理なのでキャッシュ化しない
		request.SetRequestId(APIRequest.REQUEST_ID.SET_USER_ARTIFACT_DECK,false);

	}

	public static void updateOnline_ARTIFACT_DECK_EDIT(APIRequestResult result)
	{
		// The save response is not read; the editable deck data is just synced in ArtifactManager.
		Singleton<ArtifactManager>.Instance.SyncEditableUserArtifactDeckData();
	}

	public static void setRequestOnline_GET_LIST(APIRequest request,APIAccessParameter param)
	{
		request.AddRequestParam("gachaVersion",param.m_gachaVer);
		request.SetRequestId(APIRequest.REQUEST_ID.AFGACHA_GET_LIST,false);
	}

	public static void updateOnline_GET_LIST(APIRequestResult result)
	{
		var response = result.GetActivityResponse(APIRequest.REQUEST_ID.AFGACHA_GET_LIST);
		var requestPrm = result.GetActivityRequest(APIRequest.REQUEST_ID.AFGACHA_GET_LIST);
		if(response == null || requestPrm == null)
		{
			return;
		}
		// The version sent in the request is read back and passed with the response so
		// ArtifactManager can compare against it.
		var oldDataVer = requestPrm.GetInt("gachaVersion",0);

		Singleton<ArtifactManager>.Instance.SetAfGachaListByJson(response,oldDataVer);
	}

	public static void setRequestOnline_PLAY(APIRequest request,APIAccessParameter param,bool replay = false)
	{
		// リクエストパラメータの取得.
		if(param == null || param.m_parameterDictionary == null)
		{
			UnityEngine.Debug.LogError("AF setRequestOnline_PLAY param null");
		}

		// Missing keys default to theme 0, count 0 and no resume.
		int themeId = UIUtil.GetData<int>(param.m_parameterDictionary,PKEY_GACHAPLAY_THEME_ID,0);
		int playCnt = UIUtil.GetData<int>(param.m_parameterDictionary,PKEY_GACHAPLAY_PLAY_CNT,0);
		// The resume bool becomes 1 or 0, and it is sent only when it is 1.
		int resume = UIUtil.GetData<bool>(param.m_parameterDictionary,PKEY_GACHAPLAY_IS_RESUME,false) ? 1 : 0;

		// ガチャ引いた感にするためにその時点でシーン切っちゃう.
		Singleton<ArtifactManager>.Instance.SetAfGachaPlayed(themeId);

		// APIパラメータセット.
		request.AddRequestParam("gachaThemeId",themeId);
		request.AddRequestParam("playCount",playCnt);
		if(resume == 1) request.AddRequestParam("resume",resume);

		// For a replay only an error is logged and AFGACHA_PLAY is not registered, but the list
		// and user-data refreshes below are still added.
		if(replay)
		{
			// リプレイはない.
			UnityEngine.Debug.LogError("AF Not Support Replay");
		}
		else
		{
			// APIの指定.
			request.SetRequestId(APIRequest.REQUEST_ID.AFGACHA_PLAY,false);
		}

		// ゲット可能アーティファクトの再取得  Anniv中もアーティファクトガチャは厳しいので、強引にここでパラメーターの受け渡しをしちゃいます
		request.AddRequestParam("gachaVersion", param.m_gachaVer);
		// Re-registering the gacha list lets updateOnline_PLAY refresh it from the same batch.
		request.SetRequestId(APIRequest.REQUEST_ID.AFGACHA_GET_LIST,false);
		
		//ユーザアイテムの再取得(Raregacha_mix.jsonが戻ってくるようにUSER_DATAも再取得)
		//needinfoで付与潰し
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(
			request, param
			,APIAccessForSystem.COMMON_REQS.PRESENT_INFO		
			|APIAccessForSystem.COMMON_REQS.ITEM_UPDATE
			|APIAccessForSystem.COMMON_REQS.USER_DATA_UPDATE
		);
	}

	public static void updateOnline_PLAY(APIRequestResult result,bool replay = false)
	{
		// GACHALIST取得.
		updateOnline_GET_LIST(result);
		
		// GACHAの結果.
		JSONObject response = null;
		// For a replay the response stays null, and that null is still passed to
		// SetAfGachaResultByJson.
		if(replay)
		{
			UnityEngine.Debug.LogError("AF Not Support Replay");
		}
		else
		{
			response = result.GetActivityResponse(APIRequest.REQUEST_ID.AFGACHA_PLAY);
		}
		Singleton<ArtifactManager>.Instance.SetAfGachaResultByJson(response);
	}

	public static void setRequestOnline_GET_HISTORY_LIST(APIRequest request,APIAccessParameter param)
	{
		request.SetRequestId(APIRequest.REQUEST_ID.AFGACHA_GET_HISTORY_LIST,false);
	}
	
	public static void updateOnline_GET_HISTORY_LIST(APIRequestResult result)
	{
		var response = result.GetActivityResponse(APIRequest.REQUEST_ID.AFGACHA_GET_HISTORY_LIST);
		Singleton<ArtifactManager>.Instance.SetAfGachaHistoryByJson(response);
	}

	public static void setRequestOnline_GET_ARTIFACT_LIST(APIRequest request,APIAccessParameter param)
	{
		if(param == null || param.m_parameterDictionary == null)
		{
			UnityEngine.Debug.LogError("AF setRequestOnline_GET_ARTIFACT_LIST param null");
		}

		// Defaults to theme 0 when the key is missing.
		int themeId = UIUtil.GetData<int>(param.m_parameterDictionary,PKEY_GACHAGETABLE_THEME_ID,0);
		request.AddRequestParam("gachaThemeId",themeId);
		request.SetRequestId(APIRequest.REQUEST_ID.AFGACHA_GET_ARTIFACT_LIST,false);
	}

	public static void updateOnline_GET_ARTIFACT_LIST(APIRequestResult result)
	{
		var response = result.GetActivityResponse(APIRequest.REQUEST_ID.AFGACHA_GET_ARTIFACT_LIST);
		Singleton<ArtifactManager>.Instance.SetAfGachaGetableByJson(response);
	}

	/// <summary>
	/// Calls are compiled away unless the DEBUG_ARTIFACT_API symbol is defined.
	/// </summary>
	[Conditional("DEBUG_ARTIFACT_API")]
	private static void _DebugLog(object message)
	{
		UnityEngine.Debug.Log("<color=lightblue>[ArtifactAPI]" + message + "</color>");
	}

}
