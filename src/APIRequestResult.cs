using UnityEngine;
using System.Collections.Generic;

public class APIRequestResult
{
    /// <summary>
    /// SetData casts the venus_status integer straight to this enum, so a number not listed here
    /// still becomes a STATUS value. It then fails every exact-match check except IsAnyError.
    /// </summary>
    public enum STATUS
    {
        NONE = 0,
        SUCCESS = 1,
        ERROR = 2,					// 通信エラー
        MAINTENANCE = 3,			// メンテナンス
        APPLICATION_ERROR = 7, 		// アプリケーションエラー(強制エラー)
        BLOCKED_USER = 9,           // ユーザーブロック

        UNDEF = 99,
    }

    public enum MAINTENANCE_TYPE
    {
        NONE = 0,
        NORMAL = 1,
        SEPARATE = 2,
    }

    /// <summary>
    /// A zero master-data or asset-bundle marker means no update. The application marker uses an
    /// empty string instead.
    /// </summary>
    public const int NO_VERSION_UPDATE = 0;

    /// <summary>
    /// This is private, so it changes only through SetData, SetStatus, Reset and the Set* helpers.
    /// </summary>
    private STATUS Status { get; set; }

    public string m_strErrorTitle;
    public string m_strErrorMessage;
    public string m_strErrorCode;		// エラーコード
    public int m_intErrorType;			// エラーの種類(0 : 再チャレンジ  2 : あとで再チャレンジ)

    public int m_nApplicationVersion;	// アプリ側のバージョン
    public int m_nMasterDataVersion;	// マスターデータのバージョン
    public int m_nAssetBundleVersion;	// アセットバンドルのバージョン

    public bool m_bIsWarning;			// 警告エラーが発生しているかどうか
    public string m_strWarningTitle;	// 警告エラータイトル
    public string m_strWarningMessage;	// 警告エラーメッセージ
    public string m_strWarningCode;		// 警告エラーコード

    public MAINTENANCE_TYPE m_eMaintenanceType;
    public string m_strMaintenanceUrl;

    /// <summary>
    /// Holds a string. An empty value means no application update, which
    /// IsApplicationVersionUpdated tests through Length.
    /// </summary>
    public string m_nVersionUpdateForApplication;
    public int m_nVersionUpdateForMasterData;
    public int m_nVersionUpdateForAssetBundle;

    /// <summary>
    /// Keys are the request-id strings exactly as they appear in resData and reqData.
    /// GetActivityResponse and GetActivityRequest look them up through APIRequest.GetRequestLabel.
    /// </summary>
    public Dictionary<string, JSONObject> m_oDictResponse;
    public Dictionary<string, JSONObject> m_oDictRequest;

    public APIAccessId.ID m_nAdditionalAccessId;
    public APIAccessParameter m_oAdditionalAccessParam;

    // コンストラクタ
    public APIRequestResult()
    {
        m_oDictResponse = new Dictionary<string, JSONObject>();
        m_oDictRequest = new Dictionary<string, JSONObject>();
        // Reset must run after the dictionaries exist, because it calls Clear on them.
        Reset();
    }

    public void Reset()
    {
        Status = STATUS.NONE;

        m_strErrorTitle = null;
        m_strErrorMessage = null;
        m_strErrorCode = null;
        m_intErrorType = 0;

        m_nApplicationVersion = 0;
        m_nMasterDataVersion = 0;
        m_nAssetBundleVersion = 0;

        m_bIsWarning = false;
        m_strWarningTitle = null;
        m_strWarningMessage = null;
        m_strWarningCode = null;

        m_eMaintenanceType = MAINTENANCE_TYPE.NONE;
        m_strMaintenanceUrl = null;

        // Set to empty rather than null so that IsApplicationVersionUpdated can read Length.
        m_nVersionUpdateForApplication = string.Empty;
        m_nVersionUpdateForMasterData = 0;
        m_nVersionUpdateForAssetBundle = 0;

        m_oDictResponse.Clear();
        m_oDictRequest.Clear();

        // The enum's zero default counts as no follow-up access, because IsAdditionalAccessValid
        // accepts only values greater than it.
        m_nAdditionalAccessId = default(APIAccessId.ID);
        m_oAdditionalAccessParam = null;
    }

    public STATUS GetState()
    {
        return Status;
    }

    public bool IsValid()
    {
        // UNDEF counts as valid here; only NONE does not.
        return Status != STATUS.NONE;
    }

    public bool IsSuccess()
    {
        return Status == STATUS.SUCCESS;
    }

    public bool IsError()
    {
        return Status == STATUS.ERROR;
    }

    public bool IsAnyError()
    {
        // True for every status but SUCCESS, including NONE, UNDEF, MAINTENANCE and BLOCKED_USER.
        // IsError, by contrast, matches only ERROR.
        return Status != STATUS.SUCCESS;
    }

    public bool IsApplicationError()
    {
        return Status == STATUS.APPLICATION_ERROR;
    }
    public bool IsBlockedUser()
    {
        return Status == STATUS.BLOCKED_USER;
    }

    public bool IsMaintenance()
    {
        return Status == STATUS.MAINTENANCE;
    }

    public bool IsWarning()
    {
        return m_bIsWarning;
    }

    public bool IsApplicationVersionUpdated()
    {
        return (m_nVersionUpdateForApplication.Length > 0);
    }
    public bool IsMasterDataVersionUpdated()
    {
        return (m_nVersionUpdateForMasterData != NO_VERSION_UPDATE);
    }

    public bool IsAssetBundleVersionUpdated()
    {
        return (m_nVersionUpdateForAssetBundle != NO_VERSION_UPDATE);
    }

    public string GetApplicationVersion()
    {
        return m_nVersionUpdateForApplication;
    }

    public int GetMasterDataVersion()
    {
        return m_nVersionUpdateForMasterData;
    }

    public int GetAssetBundleVersion()
    {
        return m_nVersionUpdateForAssetBundle;
    }

    public bool IsAdditionalAccessValid()
    {
        return (m_nAdditionalAccessId > default(APIAccessId.ID));
    }

    public APIAccessId.ID GetAdditionalAccessId()
    {
        return m_nAdditionalAccessId;
    }

    public APIAccessParameter GetAdditionalAccessParam()
    {
        return m_oAdditionalAccessParam;
    }

    // ローカルでの正常終了時に設定
    public void SetSuccessForLocal()
    {
        Status = STATUS.SUCCESS;
    }

    // precheck時のみエラーが発生した時に設定する
    public void SetErrorForPrecheck()
    {
        Status = STATUS.ERROR;
    }

    public void SetStatus(STATUS stat)
    {
        Status = stat;
    }

    public void SetError(string title, string message, string errorCode)
    {
        Status = STATUS.ERROR;
        m_strErrorTitle = title;
        m_strErrorMessage = message;
        m_strErrorCode = errorCode;
        m_intErrorType = 0;
    }

    public void SetErrorForAgeCheck()
    {
        Status = STATUS.ERROR;
        // Sets a fixed purchase-limit error with code E-CL123 and error type 0. It leaves the
        // version and maintenance fields unchanged.
        m_strErrorTitle = "上限金額";
        m_strErrorMessage = "今月の上限金額をこえているため｜スターピースを購入することができません";
        m_strErrorCode = "E-CL123";
        m_intErrorType = 0;
    }

    // メンテナンス
    public void SetDummyMaintenance()
    {
        // Fills the same fields a server maintenance response would, using error type 2 and NORMAL
        // type. The URL is built through APIAgent.Instance.FixPath, so APIAgent.Instance must
        // exist when this is called.
        Status = STATUS.MAINTENANCE;
        m_strErrorTitle = "メンテナンス";
        m_strErrorMessage = "<color=#FF0000>3/8 15時00分 〜 3/9 16時00分頃</color>を予定";
        m_strErrorCode = "E-CL999";
        m_intErrorType = 2;
        m_eMaintenanceType = MAINTENANCE_TYPE.NORMAL;
        m_strMaintenanceUrl = APIAgent.Instance.FixPath("/maintenance/maintenanceView");
    }

    // 通信エラー
    public void SetDummyError()
    {
        SetError("ダミー通信エラー", "ダミーの通信エラーが｜発生しました。", "E-CL999");
    }

    // アプリバージョン更新
    public void SetDummyVersionUpdateForApplication(string ver)
    {
        // Marks the result as an error, so callers can see the update marker through
        // IsApplicationVersionUpdated. The same pattern applies to the two integer variants below.
        Status = STATUS.ERROR;
        m_nVersionUpdateForApplication = ver;
    }

    // マスターデータバージョン更新
    public void SetDummyVersionUpdateForMasterData(int ver)
    {
        Status = STATUS.ERROR;
        m_nVersionUpdateForMasterData = ver;
    }

    // アセットバンドルバージョン更新
    public void SetDummyVersionUpdateForAssetBundle(int ver)
    {
        Status = STATUS.ERROR;
        m_nVersionUpdateForAssetBundle = ver;
    }

    // 警告エラー
    public void SetDummyWarning()
    {
        // Warnings are tracked apart from Status, so this does not change success or error state.
        m_bIsWarning = true;
        m_strWarningTitle = string.Empty;
        m_strWarningMessage = "ダミーの警告が発生しました。";
        m_strWarningCode = string.Empty;
    }
    public void SetDummyWarning(string strTitle, string strMessage)
    {
        m_bIsWarning = true;
        m_strWarningTitle = strTitle;
        m_strWarningMessage = strMessage;
        m_strWarningCode = string.Empty;
    }
    public string GetErrorTitle()
    {
        return m_strErrorTitle;
    }
    public string GetErrorMessage()
    {
        return m_strErrorMessage;
    }
    public string GetErrorCode()
    {
        return m_strErrorCode;
    }

    public int GetErrorType()
    {
        return m_intErrorType;
    }

    public string GetWarningTitle()
    {
        return m_strWarningTitle;
    }

    public string GetWarningMessage()
    {
        return m_strWarningMessage;
    }

    public string GetWarningCode()
    {
        return m_strWarningCode;
    }

    public string GetMaintenanceUrl()
    {
        // Never returns null, which spares callers a null check.
        return m_strMaintenanceUrl != null ? m_strMaintenanceUrl : string.Empty;
    }

    //------------------------------------------
    // データのセット
    //------------------------------------------
    public void SetData(string strData)
    {
        // This method adds to the dictionaries with Add and never clears them. Reset must
        // therefore run before reusing an instance, or a repeated request id throws.
        JSONObject jsonData = new JSONObject(strData);

        // ステータス
        if (jsonData.HasField("venus_status"))
        {
            Status = (STATUS)jsonData.GetInt("venus_status", 0);
        }
        else
        {
            // A response without venus_status is treated as UNDEF and therefore ends with error
            // fields filled.
            Status = STATUS.UNDEF;
        }

        // バージョン管理
        if (jsonData.HasField("updateVersionManager"))
        {
            JSONObject VersionData = jsonData.GetJSONObject("updateVersionManager");
            // Keys "1", "2" and "3" hold the application, master-data and asset-bundle markers. A
            // missing key leaves the empty-string or zero "no update" value.
            m_nVersionUpdateForApplication = VersionData.GetString("1", string.Empty);
            m_nVersionUpdateForMasterData = VersionData.GetInt("2", NO_VERSION_UPDATE);
            m_nVersionUpdateForAssetBundle = VersionData.GetInt("3", NO_VERSION_UPDATE);
        }

        // メンテナンス
        if ((Status == STATUS.MAINTENANCE) && jsonData.HasField("maintenance"))
        {
            JSONObject maintenanceInfo = jsonData.GetJSONObject("maintenance");
            m_eMaintenanceType = (MAINTENANCE_TYPE)maintenanceInfo.GetInt("type", (int)MAINTENANCE_TYPE.NONE);
            m_strMaintenanceUrl = maintenanceInfo.GetString("detailUrl", string.Empty);
            m_strMaintenanceUrl = APIAgent.Instance.FixPath(m_strMaintenanceUrl);
        }

        // 正常終了
        if (Status == STATUS.SUCCESS)
        {
            // The dummy switches override a server success before resData is read, so no response
            // data is stored. SetErrorWithJson then runs, and if "subject" is empty the code comes
            // from the status: BLOCKED_USER (9) gives E-CL309 and MAINTENANCE (3) gives E-CL303.
            if (APIAgent.Instance.IsDummyBlockedUser)     // ダミーのユーザーブロック
            {
                Status = STATUS.BLOCKED_USER;
            }
            else if (APIAgent.Instance.IsDummyMaintenance)     // ダミーのメンテナンス
            {
                Status = STATUS.MAINTENANCE;
            }
            else if (jsonData.HasField("resData"))
            {
                bool needGetRequestInfo = false;

                JSONObject jsonResData = jsonData.GetField("resData");
                // A null key list means resData has no object members, so nothing is stored.
                if (jsonResData.keys != null)
                {
                    for (int k = 0; k < jsonResData.keys.Count; ++k)
                    {
                        string reqid = jsonResData.keys[k].ToString();
                        JSONObject jsonData2 = jsonResData.GetField(reqid);

                        // Each returned id is passed to APIAgent.UpdateRequestId as it is
                        // recorded.
                        APIAgent.Instance.UpdateRequestId(reqid);
                        m_oDictResponse.Add(reqid, jsonData2);

                        // Once one id matches, the flag stays true and later ids skip the check.
                        // int.Parse in isNeedGetRequestInfo throws on a non-numeric id only while
                        // no match has been found yet.
                        if (!needGetRequestInfo)
                        {
                            needGetRequestInfo = isNeedGetRequestInfo(reqid);
                        }
                    }
                }

                if(needGetRequestInfo)
                {
                    // reqData is copied only when some id in resData matched the list in
                    // isNeedGetRequestInfo.
                    JSONObject jsonReqData = jsonData.GetField("reqData");
                    if (jsonReqData.keys != null)
                    {
                        for (int k = 0; k < jsonReqData.keys.Count; ++k)
                        {
                            string reqid = jsonReqData.keys[k].ToString();
                            JSONObject jsonData2 = jsonReqData.GetField(reqid);
                            m_oDictRequest.Add(reqid, jsonData2);
                        }
                    }
                }
                

                // 警告
                if (jsonData.HasField("warningData"))
                {
                    // The title and code stay empty. The message joins every entry of every array
                    // under warningData, each followed by "｜", so two entries A and B give "A｜B｜".
                    // Non-array members are skipped.
                    m_bIsWarning = true;
                    m_strWarningTitle = string.Empty;
                    m_strWarningMessage = string.Empty;
                    m_strWarningCode = string.Empty;

                    JSONObject warningData = jsonData.GetField("warningData");
                    for (int i = 0; i < warningData.keys.Count; i++)
                    {
                        string reqid = warningData.keys[i].ToString();
                        JSONObject json = warningData.GetField(reqid);
                        if (json.IsArray == true)
                        {
                            for (int j = 0; j < json.Count; j++)
                            {
                                string strWarnigMessage = json[j].responsePrint();
                                strWarnigMessage = Misc.DecodeUnicode(strWarnigMessage);
                                m_strWarningMessage += strWarnigMessage + "｜";
                            }
                        }
                    }
                }
            }
            else
            {
                // A success response without resData is downgraded to UNDEF and then gets error
                // fields.
                Status = STATUS.UNDEF;
            }
        }

        // 正常終了でなければエラー取得
        if (Status != STATUS.SUCCESS)
        {
            // Runs for every non-success outcome, including UNDEF and the dummy overrides set
            // above.
            SetErrorWithJson(jsonData);
        }
    }

    public JSONObject GetActivityResponse(APIRequest.REQUEST_ID requestId)
    {
        string strId = APIRequest.GetRequestLabel(requestId);
        if (m_oDictResponse.ContainsKey(strId) == true)
        {
            return m_oDictResponse[strId];
        }

        // Returns null when that request id was not present in resData.
        return null;
    }

    /// <summary>
    /// Filled only when isNeedGetRequestInfo matched an id in the same response. Otherwise this
    /// returns null even if the server sent reqData.
    /// </summary>
    public JSONObject GetActivityRequest(APIRequest.REQUEST_ID requestId)
    {
        string strId = APIRequest.GetRequestLabel(requestId);
        if (m_oDictRequest.ContainsKey(strId) == true)
        {
            return m_oDictRequest[strId];
        }

        return null;
    }

    public void SetForUndef()
    {
        // Reset also clears both dictionaries and the additional-access fields before the status
        // is set to UNDEF.
        this.Reset();
        Status = STATUS.UNDEF;
    }

    /// <summary>
    /// Parses the id string as an int, casts it to REQUEST_ID and returns true only for the listed
    /// values. That result decides whether SetData copies reqData.
    /// </summary>
    private bool isNeedGetRequestInfo(string reqid)
    {
        int nReqId = int.Parse(reqid);
        APIRequest.REQUEST_ID eReqId = (APIRequest.REQUEST_ID)nReqId;
        switch (eReqId)
        {
            case APIRequest.REQUEST_ID.EVENT_RANKING_LIST:
            case APIRequest.REQUEST_ID.EVENT_RANKING_GUILD_EVENT:
            case APIRequest.REQUEST_ID.GUILD_INFO:
            case APIRequest.REQUEST_ID.GUILD_MEMBER_LIST:
            case APIRequest.REQUEST_ID.GUILD_LIST:
            case APIRequest.REQUEST_ID.GUILD_RECRUIT_LIST:
            case APIRequest.REQUEST_ID.SEASONAL_MONSTER_LIST_EX:
            case APIRequest.REQUEST_ID.SEASONAL_EVENT_LIST:
            case APIRequest.REQUEST_ID.COMMON_GET_USER_ARTIFACTS:
            case APIRequest.REQUEST_ID.COMMON_GET_USER_WEAPONS:
            case APIRequest.REQUEST_ID.BROTHER_PUSH_MULTI_CALL:
            case APIRequest.REQUEST_ID.BROTHER_GET_MULTI_CALLER:
            case APIRequest.REQUEST_ID.GET_ASSET_BUNDLE_INFO:
            case APIRequest.REQUEST_ID.MONSTER_SEARCH_MATERIAL:
            case APIRequest.REQUEST_ID.GET_USER_PROFILE_INFO:
            case APIRequest.REQUEST_ID.SHOP_PURCHASE_ANDAPP:
            case APIRequest.REQUEST_ID.WORLD_END_DUNGEON:
            case APIRequest.REQUEST_ID.COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO:
            case APIRequest.REQUEST_ID.WORLD_UNLOCK_GATE:
            case APIRequest.REQUEST_ID.WORLD_UNDERGROUND_STAGE_INFO:
            case APIRequest.REQUEST_ID.MULTI_DUNGEON_RESULT:
            case APIRequest.REQUEST_ID.EXCHANGE_GACHA_SP_REWARD:
            case APIRequest.REQUEST_ID.BROTHER_LIST:
            case APIRequest.REQUEST_ID.GET_USER_COMPLETION:
            case APIRequest.REQUEST_ID.CHAMPIONSHIP_BATTLE_HISTORY:
            case APIRequest.REQUEST_ID.CHAMPIONSHIP_CALENDAR_REWARD:
            case APIRequest.REQUEST_ID.AFGACHA_GET_LIST:
            case APIRequest.REQUEST_ID.TUTORIAL_CHECK_ACTION:
                return true;

            default:
                break;
        }
        return false;
    }

    private void SetErrorWithJson(JSONObject jsonData)
    {
        // エラーステータスの格納
        m_strErrorTitle = string.Empty;
        // The error code comes from "subject" and the message key from "message". A missing field
        // yields an empty string.
        m_strErrorCode = jsonData.GetString("subject", string.Empty);
        string uiWindowMessageKey = jsonData.GetString("message", string.Empty);
        const string DEFAULT_ERROR_MESSAGE_BODY = "通信エラーが発生しました。\n通信環境の良いところで\n再度アクセスしなおしてください。";
        
        m_strErrorMessage = UIManager.LocalizeKey(uiWindowMessageKey, null);
        // A localized text that differs from the key counts as a hit, and a title is then looked
        // up for the same key. Otherwise the raw message is kept, with literal \n sequences turned
        // into line breaks.
        if (uiWindowMessageKey.CompareTo(m_strErrorMessage) != 0)
        {
            // ダイレクトにエラーメッセージが取得出来た場合
            // ついでにエラータイトルも拾えないかどうか
            string uiWindowTitleKey = UIManager.LocalizeTitleKey(uiWindowMessageKey, null);
            if (uiWindowMessageKey.CompareTo(uiWindowTitleKey) != 0)
            {
                m_strErrorTitle = uiWindowTitleKey;
            }
        }
        else
        {
            m_strErrorMessage = uiWindowMessageKey.Replace("\\n", "\n");
        }

        if (string.IsNullOrEmpty(m_strErrorTitle))
        {
            // Falls back to the localized ERROR_MESSAGE title, or to the built-in default text,
            // when no title was found.
            m_strErrorTitle = UIManager.LocalizeTitleKey("ERROR_MESSAGE", "エラー");
        }

        // メンテナンスに関して
        JSONObject maintenanceData = jsonData.GetJSONObject("maintenance");
        if (maintenanceData != null)
        {
            // When a maintenance object is present, its type sets the error type, defaulting to 2.
            // Otherwise the existing value stays, which is 0 after Reset.
            m_intErrorType = maintenanceData.GetInt("type", 2);
        }

        // Without a subject, the code is built from the status as two padded digits: ERROR (2)
        // gives E-CL302 and UNDEF (99) gives E-CL399. The message is also replaced by the
        // ERROR_ACCESS_LIMIT text or the default body.
        if (m_strErrorCode == null || m_strErrorCode.Length <= 0)
        {
            // エラーコードが無い場合はステータスより実施
            try
            {
                int iStatus = (int)Status;
                m_strErrorCode = string.Format("E-CL3{0:D2}", iStatus);
            }
            catch
            {
                m_strErrorCode = "E-CL201";
            }


            m_strErrorMessage = UIManager.LocalizeKey("ERROR_ACCESS_LIMIT", DEFAULT_ERROR_MESSAGE_BODY);

        }
    }
}
