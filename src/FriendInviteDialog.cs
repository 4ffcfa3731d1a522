/*
 * Runs the friend-invite window. Initialize hides it when the invite feature is off; otherwise it
 * requests the invite top data from the server and shows only the share buttons that some
 * event-list entry enables. The request names DataOK and DataFail as callbacks. DataOK stores the
 * returned top data, may light the invite-list new badge, and starts a header image download whose
 * callback loads the image into headerBG. The share and copy-URL handlers read masterDataManager's
 * friendInviteData and return early when it is null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FriendInviteDialog : UIWindow
{
    /// <summary>
    /// Null until DataOK runs. UpdateUI, DownLoadBannerImage and drowBgimage read it, and
    /// OnClick_InviteList checks it for null first.
    /// </summary>
    private SocialFriendInviteTopData m_InviteTopData;
    [HeaderAttribute("buttons")]
    [SerializeField]
    private UIGrid m_btnsGrid;

    [SerializeField]
    private GameObject twitterBtn;

    [SerializeField]
    private GameObject facebookBtn;

    [SerializeField]
    private GameObject lineBtn;

    [SerializeField]
    private GameObject emailBtn;

    [SerializeField]
    private GameObject urlBtn;

    [SerializeField]
    private GameObject inviteListBtnNewIcon;

    [SerializeField]
    private UITexture headerBG;
    /// <summary>
    /// Reset to false on each Initialize; drowBgimage only loads the header while it is false.
    /// </summary>
    bool IsHeaderbgDrawn = false;

    /// <summary>
    /// Used as the header download callback. It loads the image at assetbundlePath into headerBG
    /// only when top data exists, the path is non-null and AssetManager reports the file present;
    /// otherwise headerBG keeps its current texture.
    /// </summary>
    private void drowBgimage()
    {
        if (IsHeaderbgDrawn == false)
        {
            if (m_InviteTopData != null)
            {
                if (m_InviteTopData.assetbundlePath != null)
                {
                    bool checkfile = AssetManager.IsImageExists(m_InviteTopData.assetbundlePath);
                    if (checkfile == true)
                    {
                        Debug.Log("headerimagedrow");
                        headerBG.mainTexture = AssetManager.LoadTexture(m_InviteTopData.assetbundlePath, 1, 1, TextureFormat.RGBA4444, false, false);

                    }
                }
            }

        }
    }

    public override void Initialize(Dictionary<string,object> data,System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        IsHeaderbgDrawn = false;
        //フレンド招待が有効かを判定します。
        if (masterDataManager.Instance.isFriendInviteAvailable() == false)
        {
            // Returning here skips the request and the button setup, so m_InviteTopData stays null
            // and DataOK does not run for this opening.
            HideImmediately();
            return;
        }

        //初期化時には非表示にしておき、後からでることあるので
        inviteListBtnNewIcon.SetActive(false);
        // CallApi only starts the request. The buttons are laid out from master data right away,
        // not from the response.
        CallApi(data);
        InitBtnList();
    }

    private void InitBtnList()
    {
        //eventListに設定があるかで判定する。無ければ非表示
        var facebook = false;
        var twitter = false;
        var line = false;
        // The URL button is shown regardless of the event list; the other four start hidden and
        // are switched on below.
        bool url = true;
        bool email = false;
        // A service's button shows if any event entry has its key with a value other than "0". For
        // example, one entry with twitter "1" and another with twitter "0" still shows the button.
        // The mail button reads the key "mail".
        foreach(KeyValuePair<int,EventListItem> pair in masterDataManager.Instance.userEtcData.eventList)
        {
            if (pair.Value.setting.ContainsKey("twitter")&& pair.Value.setting["twitter"] != "0")
            {
                twitter = true;
            }
            if (pair.Value.setting.ContainsKey("line")&& pair.Value.setting["line"] != "0")
            {
                line = true;
            }
            if (pair.Value.setting.ContainsKey("mail")&& pair.Value.setting["mail"] != "0")
            {
                email = true;
            }
            if (pair.Value.setting.ContainsKey("facebook") && pair.Value.setting["facebook"] != "0")
            {
                facebook = true;
            }
        }
        UIUtil.SetActive(twitterBtn, twitter);
        UIUtil.SetActive(lineBtn, line);
        UIUtil.SetActive(emailBtn, email);
        UIUtil.SetActive(urlBtn, url);
        UIUtil.SetActive(facebookBtn, facebook);
        // Re-lays the grid after the set of active buttons has changed.
        m_btnsGrid.Reposition();
    }

    private void UpdateUI()
    {
        //UIの更新
        if (m_InviteTopData.InviteCntNew)
        {
            inviteListBtnNewIcon.SetActive(true);
        }

    }
    public void InviteHelpBtn()
    {
       Dictionary<string, object> data = new Dictionary<string, object>();
       // Opens the help web modal with a URL and title from APIAgent and localization; HelpButton
       // further down uses fixed values instead.
       data["url"] = APIAgent.Instance.GetUrlForFriendInviteNotice();
       data["title"] = UIManager.LocalizeKey("INVITE_HELP_BTN_TEXT", null);
       UIManager.ShowModal("PopupInviteHelpWeb", data);
    }

    //報酬受取の履歴を出力、ポップアップのURLを表示してWEBポップアップ
    public void OpenRewardList()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "title", UIManager.LocalizeKey("FRIEND_INVITE_HELP_TITLE",null) );
        data.Add("url", APIAgent.Instance.GetUrlForFriendInviteRewardList());
        UIManager.ShowModal(FormList.ModalWebWindowName, data, null, false);
    }

    public void FacebookBtn()
    {
        if (masterDataManager.Instance.socialData.friendInviteData == null)
        {
            //緊急地震速報対応で、配信止めして帰る
            return;
        }

        //同意あってのFaceBook呼び出しなので、解析はここでとる。
        if (AnalyzeQueue.GetInstance().Count() > 0)
        {
            // The analytics access is sent only when AnalyzeQueue holds entries, right after this
            // event name is recorded. The share itself then goes through FacebookAction's option
            // popup.
            UIBridgeCode.RecordAnalyzeData("FacebookInvite");
            APIAgent.Instance.Access(APIAccessId.ID.ANARIZE_FRIEND_INVITE, null, null,null,null,false);
        }
        StartCoroutine(FacebookAction());

    }
    public void TwitterBtn()
    {
        if (masterDataManager.Instance.socialData.friendInviteData == null)
        {
            //緊急地震速報対応で、配信止めして帰る
            return;
        }

        //同意あってのTwitter呼び出しなので、解析はここでとる。
        if (AnalyzeQueue.GetInstance().Count() > 0)
        {
            // Same analytics rule as the Facebook button, recorded under the TwitterInvite name
            // before TwitterAction posts the message.
            UIBridgeCode.RecordAnalyzeData("TwitterInvite");
            APIAgent.Instance.Access(APIAccessId.ID.ANARIZE_FRIEND_INVITE, null, null,null,null,false);
        }
        StartCoroutine(TwitterAction());


    }
    public void LineBtn()
    {
        if (masterDataManager.Instance.socialData.friendInviteData == null)
        {
            //緊急地震速報対応で、配信止めして帰る
            return;
        }
        // The invite message is formatted with a single space as its argument and passed through
        // ReplaceLine. It is then handed to the LINE confirm modal with LineInvite set; the
        // modal's callback does nothing.
        var Message = UIUtil.ReplaceLine(UIUtil.Format(masterDataManager.Instance.socialData.friendInviteData.inviteMessage, " "));

        Dictionary<string, object> result = new Dictionary<string, object>();
        result.Add("Message", Message);
        result.Add("LineInvite", "true");
        UIManager.ShowModal(FormList.ModalLineConfirmFriend, result, (res) =>
        {
            return;
        }, false);
    }

    public void CodeInputBtn()
    {
        //コードインプットに、URLが入ってくる可能性があるので、そのケースでは直接urlを開く
        if (!string.IsNullOrEmpty(masterDataManager.Instance.invitedSiteUrl))
        {
            // A stored invited-site URL takes priority over the code input popup.
            // ReplaceUserCodeString is applied and written back into masterDataManager before the
            // web window opens with it.
            masterDataManager.Instance.invitedSiteUrl = UIUtil.ReplaceUserCodeString(masterDataManager.Instance.invitedSiteUrl);
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["url"] = masterDataManager.Instance.invitedSiteUrl;
            data["title"] = UIManager.LocalizeKey("FRIENDHELP_TITLE", "クリスタル受取履歴");
            UIManager.ShowModal(FormList.ModalWebWindowName, data);
        }
        else
        {
            UIManager.ShowModal(FormList.PopupInviteCodeInputName);
        }
    }

    
    public void OnTapCopyUserCode()
    {
        // Copies the player's own user code, then shows an overlay that closes itself on tap.
        // OnTapCopyUrl repeats the same overlay steps for the invite URL.
        UIUtil.CopyClipBoard(masterDataManager.Instance.userDataInfo.UserCode);
        TutorialOverlayManager overlay= UIManager.ShowOverlay(FormList.TutorialOverlayName).GetComponent<TutorialOverlayManager> ();
        overlay.ShowMessage(UIManager.LocalizeKey("CLIPBOARD_COPY", "クリップボードにコピーしました"), TutorialOverlayManager.Middle);
        overlay.OnTap = delegate()
        {
            UIManager.CloseOverlay(FormList.TutorialOverlayName);
        };
    }
    
    //コピーボタンはコピーに該当するやつのみにする
    public void OnTapCopyUrl()
    {
        if (masterDataManager.Instance.socialData.friendInviteData == null)
        {
            return;
        }
        // The copied text is inviteUrl followed by the numeric value of INVITE_TYPE.COPY, built by
        // getInviteUrl.
        UIUtil.CopyClipBoard(this.getInviteUrl(SocialFriendInviteData.INVITE_TYPE.COPY));
        TutorialOverlayManager overlay= UIManager.ShowOverlay(FormList.TutorialOverlayName).GetComponent<TutorialOverlayManager> ();
        overlay.ShowMessage(UIManager.LocalizeKey("CLIPBOARD_COPY", "クリップボードにコピーしました"), TutorialOverlayManager.Middle);
        overlay.OnTap = delegate()
        {
            UIManager.CloseOverlay(FormList.TutorialOverlayName);
        };
    }

    //line認証のために、行が分かれている
    IEnumerator LineAction()
    {
        Debug.Log("LINE");
        SocialManager.LineConnectForInvite();
        
        yield return null;
    }

    private void OnApplicationPause(bool pauseStatus)
    {

        Debug.Log("Friend inVite OnApplicationPause "+pauseStatus);
        // Unity calls this on both pause and resume, and in either case it stops a LineAction
        // coroutine that was started by name.
        StopCoroutine("LineAction");
    }

    IEnumerator FacebookAction()
    {
        // Opens the Facebook option popup and ends after one frame.
        UIManager.ShowModal(FormList.PopupFBOption);
        yield return null;
    }

    IEnumerator TwitterAction()
    {
        Debug.Log("TWITTER");
        if (masterDataManager.Instance.socialData.friendInviteData != null)
        {
            string message = masterDataManager.Instance.socialData.friendInviteData.inviteMessage;
            // The numeric TWITTER invite type is appended directly here, the same way getInviteUrl
            // builds the other channels' links.
            string msgUrl = masterDataManager.Instance.socialData.friendInviteData.inviteUrl + (int)SocialFriendInviteData.INVITE_TYPE.TWITTER;
            string additionalMsg = masterDataManager.Instance.socialData.friendInviteData.twitterAdditionalMsg;
            SocialManager.TwitterConnect(message,msgUrl,additionalMsg);
        }
        
        yield return null;
    }

    public void EmailBtn()
    {
        if (masterDataManager.Instance.socialData.friendInviteData == null)
        {
            //緊急地震速報対応で、配信止めして帰る
            return;
        }

        var Message = masterDataManager.Instance.socialData.friendInviteData.inviteMessage;
        var Title = masterDataManager.Instance.socialData.friendInviteData.inviteTitle;
        var Url = this.getInviteUrl(SocialFriendInviteData.INVITE_TYPE.MAIL);
        Debug.Log("social " + Message + ", " + Title + ", " + Url );

        //同意あってのメール呼び出しなので、解析はここでとる。
        if (AnalyzeQueue.GetInstance().Count() > 0)
        {
            // Same analytics rule as the other share buttons, recorded as MailInvite.
            UIBridgeCode.RecordAnalyzeData("MailInvite");
            APIAgent.Instance.Access(APIAccessId.ID.ANARIZE_FRIEND_INVITE, null, null,null, null, false);
        }

        // The recipient field is left empty. The body is the invite message formatted with the URL
        // padded by a space on each side.
        NpSendMailController.OpenMailForm(string.Empty, Title, UIUtil.Format(Message, " " + Url + " "));
    }



    /// <summary>
    /// Builds the top-data request. BgType and type come from the window's open data when present
    /// and otherwise default to 0 and 1. The casts expect boxed ints, so any other boxed type
    /// throws InvalidCastException.
    /// </summary>
    private void CallApi(Dictionary<string,object> data)
    {
        APIAccessParameter parameter = new APIAccessParameter();

        //タイプ設定
        parameter.m_inviteDialogBgId = 0;
        if (data != null && data.ContainsKey("BgType"))
        {
            parameter.m_inviteDialogBgId = (int)data["BgType"];
        }

        parameter.m_inviteType = 1;
        if (data != null && data.ContainsKey("type"))
        {
            parameter.m_inviteType = (int)data["type"];
        }
        // DataOK and DataFail are passed by name as the success and failure callbacks on this
        // component.
        APIAgent.Instance.Access(APIAccessId.ID.SOCIAL_FRIEND_INVITE_TOP, this, "DataOK", "DataFail",parameter);
    }

    public void DataOK()
    {
        // The response is read from masterDataManager rather than from a parameter, so the API
        // layer has to store it there before calling back.
        m_InviteTopData = masterDataManager.Instance.socialData.friendInviteTopData;
        this.UpdateUI();
        DownLoadBannerImage();
    }

    public void DataFail()
    {
    }


    public void CloseBtn()
    {
        OnBack();
    }

    public void HelpButton()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["url"] = "http://www.support.example";
        data["title"] = "Help";
        UIManager.ShowModal(FormList.PopupInviteHelpName, data);
    }
    /// <summary>
    /// The download starts only when both paths are set. The key InviteHeader labels it, and
    /// drowBgimage is passed as its callback; with either path missing, nothing is requested.
    /// </summary>
    private void DownLoadBannerImage()
    {
        //仮置き
        if (m_InviteTopData.assetbundlePath != null && m_InviteTopData.accessPath != null)
        {
            System.Action cb = new System.Action(drowBgimage);
            string LoadImageKey = "InviteHeader";

            DownloadManager.Instance.StartDownloadRawImage(m_InviteTopData.assetbundlePath, m_InviteTopData.accessPath, LoadImageKey, cb);
        }
        else
        {
            //無い場合も、デフォバナーを表示したいので、表示する系の処理はUIPopupInvite側で。
        }
    }
    /// <summary>
    /// Appends the type's integer value to inviteUrl; for example, a type with value 3 gives
    /// inviteUrl followed by "3". It throws if friendInviteData is null, which both callers check
    /// first.
    /// </summary>
    private string getInviteUrl(SocialFriendInviteData.INVITE_TYPE type)
    {
        return masterDataManager.Instance.socialData.friendInviteData.inviteUrl + (int)type;
    }

    /// <summary>
    /// アイテムリストを開いたのと同じタイミングで初期化する
    /// </summary>
    public void OnClick_InviteList()
    {
        //フレンドのページに入れるなら、押させ遅れたらいけない
        if (m_InviteTopData == null || m_InviteTopData.OpenAdditionalInvite==false)
            return;

        // The saved count and the hidden badge change together in the same tap.
        if (m_InviteTopData.InviteCntNew)
        {
            m_InviteTopData.SaveInviteCnt();
            inviteListBtnNewIcon.SetActive(false);
        }

        Dictionary<string, object> data = new Dictionary<string, object>();

        // Opens the invite list modal with an empty data dictionary.
        UIManager.ShowModal(FormList.PopupInviteListName, data, null, false);
    }

    
}
