/*
 * Builds the request for the upper brother list call and applies its response to the
 * TW_OldBrotherManager singleton. The set method copies up to three values from the parameter
 * dictionary into the request and tags it with the OLDBROTHER_LIST request id. The update method
 * reads the response under that same id. A "list" block without "rtype" replaces the follow list
 * and may set the hint banner. A response whose top level carries "rtype" is treated as a single
 * user search result.
 */
using UnityEngine;

/// <summary>
/// 上位ブラザーAPI用 APIアクセス定義クラス
/// </summary>
public class APIAccessForOldBrother
{
	/// <summary>
	/// Each key is used both to read the caller's dictionary and to name the request parameter, so
	/// one string covers both ends.
	/// </summary>
	public const string PKEY_BROLIST_NEED_CALLABLE = "viewType";
	public const string PKEY_BROLIST_CALL_STAGE_ID = "callBackCode";
	public const string PKEY_BROLIST_CALL_BACK_ID   = "callBackId";

	/// <summary>
	/// 上位ブラザー申請情報取得
	/// </summary>
	public static void setRequestOnline_OLDBROTHER_LIST(APIRequest request, APIAccessParameter param)
	{
		if (param != null)
		{
			// viewType
			int viewType = UIUtil.GetData<int>(param.m_parameterDictionary, PKEY_BROLIST_NEED_CALLABLE, 0);
			// viewType is always sent, with 0 when the dictionary lacks it; the two callback
			// values below are sent only when they are not empty.
			request.AddRequestParam(PKEY_BROLIST_NEED_CALLABLE, viewType);

			// callBackCode
			string callBackCode = UIUtil.GetData<string>(param.m_parameterDictionary, PKEY_BROLIST_CALL_STAGE_ID, string.Empty);
			if (callBackCode != string.Empty)
			{
				request.AddRequestParam(PKEY_BROLIST_CALL_STAGE_ID, callBackCode);
			}

			// callBackId
			string callBackId = UIUtil.GetData<string>(param.m_parameterDictionary, PKEY_BROLIST_CALL_BACK_ID, string.Empty);
			if (callBackId != string.Empty)
			{
				request.AddRequestParam(PKEY_BROLIST_CALL_BACK_ID, callBackId);
			}
		}

		// The request id is set even when param is null, so the call still goes out with no
		// parameters.
		request.SetRequestId(APIRequest.REQUEST_ID.OLDBROTHER_LIST, false);
	}

	/// <summary>
	/// 上位ブラザー申請情報取得(応答処理)
	/// </summary>
	public static void updateOnline_OLDBROTHER_LIST(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.OLDBROTHER_LIST);
		// A response carrying a "null" field is treated as empty and leaves the manager untouched.
		if (json == null || json.HasField("null"))
		{
			return;
		}

		JSONObject callbackJson = json.GetJSONObject("callback");
		if(callbackJson != null)
		{
			// 上位ブラザー用招待枠
			Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee = null;
			// The invitee slot is cleared just before this, so it always reflects the latest
			// callback block.
			BrotherData bData       = new BrotherData(callbackJson, true);
			if(bData != null)
			{
				Singleton<TW_OldBrotherManager>.Instance.m_oldBrotherInvitee = bData;
			}
		}

		JSONObject listJson = json.GetJSONObject("list");
		// A "list" that carries "rtype" skips this branch; the else-if below then checks "rtype"
		// on the top-level response, not on the list.
		if(listJson != null && listJson.HasField("rtype") == false)
		{
			// リスト情報
			if(listJson != null)
			{
				// The follow list is emptied before refilling, so each response replaces it;
				// entries lacking "userId" are skipped.
				Singleton<TW_OldBrotherManager>.Instance.ClearList(TW_OldBrotherManager.ListViewType.BRO_FOLLOW);
				for (int i = 0; i < listJson.Count; ++i)
				{
					JSONObject json_i = listJson[i];
					if (json_i.HasField("userId") == false)
					{
						continue;
					}
					BrotherData bData       = new BrotherData(json_i, true);
					if(bData != null)
					{
						Singleton<TW_OldBrotherManager>.Instance.AddBrotherList(bData, true);
					}
				}
			}

			JSONObject hintJson = json.GetJSONObject("hint");
			if(hintJson != null)
			{
				string url		= hintJson.GetString("bannerUrl", string.Empty);
				string path		= hintJson.GetString("filePath", string.Empty);
				int version		= hintJson.GetInt("version", 0);
				Singleton<TW_OldBrotherManager>.Instance.ResultHintBannerData	= new DownloadImageData(path, url, version);
			}
		}
		else if(json.HasField("rtype") == true)
		{
			// The whole response is parsed as one user, who replaces the search results and is
			// also added to the waiting-approval list.
			BrotherData bData       = new BrotherData(json, true);
			if(bData != null)
			{
				// ユーザー検索結果が返ってきた場合
				Singleton<TW_OldBrotherManager>.Instance.ClearSearchResult();
				Singleton<TW_OldBrotherManager>.Instance.AddSearchResultList(bData);
				Singleton<TW_OldBrotherManager>.Instance.AddWaitingApproveList(bData);
			}
		}
	}
} // end class APIAccessForOldBrother
