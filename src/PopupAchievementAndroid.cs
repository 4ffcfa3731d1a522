/*
 * Lets the player sign in to or out of the cloud account through CloudDataManager, and open the
 * achievement UI when signed in. When Initialize gets the NeedOAuthChk flag, it hides the title,
 * waits for OAuth initialization if needed, then tries an automatic sign-in. A single isLock field
 * guards every entry point. OAuth waits, the config request, sign-in polling and sign-out waiting
 * each hold it, and Hide sets it permanently so nothing runs after closing. Sign-out waits a fixed
 * two seconds, while sign-in polls the account status until it succeeds or fails. Either path then
 * refreshes the button label and the gray state of the achievement button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Neptune.GameService;

public class PopupAchievementAndroid : UIWindow
{
    /// <summary>
    /// The key looked up in the data passed to Initialize. A missing key counts as false.
    /// </summary>
    public const string INITKEY_NEED_OAUTH_CHECK = "NeedOAuthChk";

    [SerializeField]
    private UILabel m_loginoutLabel;

    [SerializeField]
    private GameObject m_showAchieveBtn;

    [SerializeField]
    private GameObject m_titleLabelObj;

    /// <summary>
    /// Also decides whether GoogleLogInOut fetches the fastest config before signing in or out.
    /// </summary>
    private bool m_isNeedOauthCheck = false;
    private bool m_isGotFastestConfig = false;
    /// <summary>
    /// Shared busy flag. It is set while any asynchronous step runs and stays set once Hide has
    /// gone through.
    /// </summary>
    private bool isLock = false;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        m_isNeedOauthCheck = UIUtil.GetData<bool>(data, INITKEY_NEED_OAUTH_CHECK, false);

        if (m_isNeedOauthCheck)
        {
            m_titleLabelObj.SetActive(false);

            if (!NpOAuthController.isInitialized()) // OAuth待ち
            {
                // Holding the lock makes Hide and the buttons ignore input until cbSuccessForOAuth
                // or cbErrorForOAuth runs.
                isLock = true;
                APIAgent.Instance.AccessOAuth(this, "cbSuccessForOAuth", "cbErrorForOAuth");
            }
            else
                TryAutoSignIn();
        }
        else
            m_titleLabelObj.SetActive(true);

        SetButtons();
    }

    public override void Hide()
    {
        // Hide is ignored while busy. After it runs, the lock stays set, so later button handlers
        // return at once.
        if (isLock)
            return;
        isLock = true;
        base.Hide();
    }

    private void cbSuccessForOAuth()
    {
        isLock = false;
        TryAutoSignIn();
    }

    private void cbErrorForOAuth()
    {
        // The lock is cleared first so the Hide on the next line is not ignored.
        isLock = false;
        Hide();
    }

    private void TryAutoSignIn()
    {
        // Only signs in when auto sign-in is enabled and no session exists. Since it goes through
        // GoogleLogInOut, it takes the lock like a button press.
        if (Singleton<CloudDataManager>.Instance.GetAutoSignIn() &&
            !Singleton<CloudDataManager>.Instance.IsSignedIn())
            GoogleLogInOut(); // 自動ログイン
    }

    public void ShowAchievement()
    {
        if (isLock)
            return;
        AchievementManager.Instance.ShowAchievementUI();
        Hide();
    }

    public void GoogleLogInOut()
    {
        if (isLock)
            return;

        isLock = true;

        // With the OAuth check on and m_isGotFastestConfig false, the config request runs first.
        // GetFastConfSuccess then continues, and the lock stays held throughout.
        if (m_isNeedOauthCheck && !m_isGotFastestConfig)
        {
            APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_FASTEST_CONF, this, "GetFastConfSuccess", "GetFastConfFail");
            return;
        }

        DoGoogleLogInOut();
    }

    private void DoGoogleLogInOut()
    {
        CloudDataManager cdMgr = CloudDataManager.Instance;
        if (cdMgr == null)
        {
            // Without a manager, only the lock is released. No overlay was shown, so none needs
            // closing.
            isLock = false;
            Debug.LogError("CloudDataManager is null");
            return;
        }

        // The spinner is closed by coWaitSignOut, SucceedAction, FailedAction or the Play services
        // branch of coWaitSignIn.
        UIManager.ShowOverlay("Spinner");

        if (cdMgr.IsSignedIn())
        {
            // Passes 0, whereas FailedAction passes the configured masterDataManager value. Auto
            // sign-in is turned off so Initialize will not sign back in later.
            cdMgr.SignOut(0f);
            cdMgr.SetAutoSignIn(false);
            StartCoroutine(coWaitSignOut());
        }
        else
        {
            cdMgr.SignIn();
            StartCoroutine(coWaitSignIn());
        }
    }

    private IEnumerator coWaitSignOut()
    {
        // Waits a fixed time rather than polling, then reads IsSignedIn in SetButtons.
        yield return new WaitForSeconds(2f);

        SetButtons();

        UIManager.CloseOverlay("Spinner");
        isLock = false;
    }

    private IEnumerator coWaitSignIn()
    {
        // Polls every 0.5 seconds. Statuses other than success or fail keep the loop going; only a
        // null manager or a dead network ends it early.
        while (true)
        {
            CloudDataManager cdManager = CloudDataManager.Instance;

            if (cdManager == null || UIUtil.isNetworkDead())
            {
                FailedAction();
                yield break;
            }

            switch (cdManager.accountStatus)
            {
                case CloudDataManager.ACCOUNT_SIGN_STATUS.SIGN_IN_SUCCESS:
                    SucceedAction();
                    yield break;
                case CloudDataManager.ACCOUNT_SIGN_STATUS.SIGN_IN_FAIL:
                    // When the Play services check fails, a fixed message appears instead of the
                    // localized failure. Unlike FailedAction, there is no sign-out here, and the
                    // lock is released only when the modal is closed.
                    if (!NpGameService.Instance.checkPlayServices())
                    {
                        UIManager.CloseOverlay("Spinner");       
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("Title", string.Empty);
                        param.Add("Message", "親愛的玩家您好\n因為您的Google play遊戲軟體 的版本過舊麻煩您到Google 商店下載更新Google play遊戲軟體\n感謝您對元素物語支持");
                        param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
                        UIManager.ShowModal("ModalMessage", param, result => {
                            isLock = false;         
                            Hide();     });
                        yield break;
                    }
                    FailedAction();
                    yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void SucceedAction()
    {
        UIManager.CloseOverlay("Spinner");
        isLock = false;
        CloudDataManager.Instance.SetAutoSignIn(true);
        SetButtons();
    }

    private void FailedAction()
    {
        UIManager.CloseOverlay("Spinner");
        // Signs out and disables auto sign-in so the next Initialize will not retry automatically.
        CloudDataManager.Instance.SignOut(masterDataManager.Instance.fastConfCloudSignOutDelaySec);
        CloudDataManager.Instance.SetAutoSignIn(false);
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Title", UIManager.LocalizeTitleKey("GOOGLE_SIGN_IN_FAIL"));
        param.Add("Message", UIManager.LocalizeKey("GOOGLE_SIGN_IN_FAIL"));
        param.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
        // The lock is held until the player closes the modal, then the popup hides.
        UIManager.ShowModal("ModalMessage", param, result => {
            isLock = false;
            Hide();
        });
    }

    private void SetButtons()
    {
        CloudDataManager cdMgr = CloudDataManager.Instance;
        bool isSignIn = cdMgr.IsSignedIn();

        if (isSignIn)
        {
            if (m_loginoutLabel != null)
                m_loginoutLabel.text = UIManager.LocalizeKey("GOOGLE_LOGOUT");
        }
        else
        {    
            if (m_loginoutLabel != null)
                m_loginoutLabel.text = UIManager.LocalizeKey("GOOGLE_LOGIN");
        }

        if (m_showAchieveBtn != null)
        {
            // Expects a child named "Off" under the button. It is shown, and the button grayed,
            // while signed out.
            m_showAchieveBtn.transform.Find("Off").gameObject.SetActive(!isSignIn);
            UIUtil.SetGray(m_showAchieveBtn, !isSignIn, false, false);
        }
    }

    private void GetFastConfSuccess()
    {
        // The lock taken in GoogleLogInOut is still held here.
        DoGoogleLogInOut();
    }

    private void GetFastConfFail()
    {
        // The config request failed, so nothing is signed in or out and the buttons work again.
        isLock = false;
    }

    public void BackButton()
    {
        // Back is ignored while an operation is running or after Hide.
        if (isLock)
            return;
        OnBack();
    }
}
