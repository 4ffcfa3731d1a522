/*
 * Drives one row of the artifact summon list. It shows the theme's banners, title, description,
 * price, badge and, when needed, a countdown, and it forwards taps to callbacks taken from its
 * data. Initialize and OnUpdateData both pass the data dictionary to SetUp, which stores the
 * ArtifactGachaData and callbacks, works out the price, and lays out the row through SetUpUI.
 * While a countdown is needed, Update refreshes the remaining time once per second and calls the
 * list-request callback once the end is reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListPartArtifactGachaItem : UICommonWidget
{
    [SerializeField]
    UITexture m_pickupBanner;
    [SerializeField]
    UITexture m_banner;
    [SerializeField]
    UILabel m_titleText;
    [SerializeField]
    UILabel m_descriptionText;
    [SerializeField]
    GameObject m_remaindTimeObj;
    [SerializeField]
    UILabel m_remaindTime;
    [SerializeField]
    ParticleSystem m_particle;

    [SerializeField]
    GameObject m_priceNormal;
    [SerializeField]
    GameObject m_priceFree;
    [SerializeField]
    GameObject m_priceCrystalIcon;
    [SerializeField]
    GameObject m_priceManaIcon;
    [SerializeField]
    UISprite m_btnSprite;
    [SerializeField]
    UILabel m_BtnGachaWord;
    [SerializeField]
    UILabel m_BtnGachaWordShadow;

    [Header("Balloon Object")]
    [SerializeField]
    GameObject m_balloonObject;
    [SerializeField]
    GameObject m_balloonLabel;

    [Header("Free Object")]
    [SerializeField]
    GameObject m_freeRibon;
    [SerializeField]
    GameObject m_freeLabel;

    /// <summary>
    /// Screen that receives this row's transform when the row is free.
    /// </summary>
    private ScreenGachaTop m_screenGachaTop;
    private ArtifactGachaData m_afGachaData;
    private System.Action<ArtifactGachaData> m_gachaPlayCallBack;
    private System.Action<int> m_appearListCallBack;
    private System.Action m_requestListApiCallBack;
    private int m_playCount;
    private int m_price;
    private int m_endUnixTime;
    private bool m_isNeedCountDown;
    /// <summary>
    /// m_delta starts equal to m_interval, so the first Update after setup already runs a timer
    /// tick.
    /// </summary>
    private float m_interval = 1.0f, m_delta = 1.0f;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        SetUp(data);
    }

    protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.OnUpdateData(data, cb);
        SetUp(data);
    }

    public override void OnFinal()
    {
        base.OnFinal();
    }

    public override void Hide()
    {
        base.Hide();
    }

    #region Local Function

    private void SetUp(Dictionary<string, object> data)
    {
        ArtifactGachaData dataTmp = UIUtil.GetData<ArtifactGachaData>(data, "afGachaData", null);
        if (dataTmp == null)
        {
            Debug.LogError(" m_afGachaData is null ");
            return;
        }
        // 同じデータが渡された場合は下の処理をスキップする.
        if (m_afGachaData == dataTmp)
        {
            return;
        }

        m_afGachaData = dataTmp;
        m_screenGachaTop = GetData<ScreenGachaTop>("ScreenGachaTop", null);
        m_gachaPlayCallBack = UIUtil.GetData<System.Action<ArtifactGachaData>>(data, "gachaPlayCallBack", null);
        m_appearListCallBack = UIUtil.GetData<System.Action<int>>(data, "appearListCallBack", null);
        m_requestListApiCallBack = UIUtil.GetData<System.Action>(data, "requestListApiCallBack", null);

        m_isNeedCountDown = m_afGachaData.IsNeedCountDown();

        // Only the first entry of Counts is used. Example: Counts[0] = 10 and Price = 50 give 500;
        // any FreeCount above 0 makes the price 0.
        m_playCount = m_afGachaData.Counts[0];
        m_price = m_playCount * m_afGachaData.Price;
        if (m_afGachaData.FreeCount > 0)
        {
            m_price = 0;
        }

        // A free row hands its transform to the top screen; without the screen this step is
        // skipped.
        if (m_price <= 0 && m_screenGachaTop != null) {
            m_screenGachaTop.SetFreeArtifactTrans(transform);
        }

        SetUpUI();
    }

    private void SetUpUI()
    {
        if (m_pickupBanner)
        {
            m_pickupBanner.mainTexture = AssetManager.GetArtifactGachaTexture(m_afGachaData.GachaTexture);
        }

        // The banner downloads through BannerManager; its callback assigns the texture only when
        // it loaded and m_banner is set.
        Singleton<BannerManager>.Instance.StartDownloadBannerEx((int)BannerManager.BannerTypeEx.ArtifactGachaListItem, m_afGachaData.ThemeId
            , m_afGachaData.Version, (string filepath) =>
             {
                 Texture texture = AssetManager.LoadTexture(filepath, 1, 1, TextureFormat.RGBA4444);
                 if (texture != null && m_banner != null)
                 {
                     m_banner.mainTexture = texture;
                 }
             });

        UIUtil.SetText(m_titleText, UIUtil.ReplaceLine(GetTitleText()));
        UIUtil.SetText(m_descriptionText, m_afGachaData.Description);

        // Paid rows show the normal price and hide the free ribbon and label. Free rows do the
        // reverse, and their free price label reads 0.
        if (m_price > 0)
        {
            UIUtil.SetActive(m_freeRibon, false);
            UIUtil.SetActive(m_freeLabel, false);
            UIUtil.SetActive(m_priceNormal, true);
            UIUtil.SetActive(m_priceFree, false);

            UIUtil.SetText(m_priceNormal, UIUtil.Format("{0:n0}", m_price));
        }
        else
        {
            UIUtil.SetActive(m_freeRibon, true);
            UIUtil.SetActive(m_freeLabel, true);
            UIUtil.SetActive(m_priceNormal, false);
            UIUtil.SetActive(m_priceFree, true);

            UIUtil.SetText(m_priceFree, UIUtil.Format("{0:n0}", m_price));
        }

        SetActive_Button();

        if (string.IsNullOrEmpty(m_afGachaData.BadgeText))
        {
            UIUtil.SetActive(m_balloonObject, false);
        }
        else
        {
            UIUtil.SetActive(m_balloonObject, true);
            UIUtil.SetText(m_balloonLabel, m_afGachaData.BadgeText);
        }

        // With a countdown, the remaining time is written here straight away rather than left to
        // the first Update tick.
        if (m_isNeedCountDown)
        {
            UIUtil.SetActive(m_remaindTimeObj, true);
            UIUtil.SetActive(m_remaindTime, true);
            UpdateTimers();
        }
        else
        {
            UIUtil.SetActive(m_remaindTimeObj, false);
            UIUtil.SetActive(m_remaindTime, false);
        }
        if (m_particle != null)
        {
            m_particle.gameObject.SetActive(true);
            m_particle.Play();
        }
    }

    private void SetActive_Button()
    {
        // PriceType is an int compared with the PRICE_TYPE values. Crystal and artifact-stone rows
        // get their own icon and button sprite, and any other type gets no icon and the plain
        // summon button.
        switch (m_afGachaData.PriceType)
        {
            case (int)ArtifactGachaData.PRICE_TYPE.CRYSTAL:
                UIUtil.SetActive(m_priceCrystalIcon, true);
                UIUtil.SetActive(m_priceManaIcon, false);
                UIUtil.SetSprite(m_btnSprite, "btn_round_blue");
                break;
            case (int)ArtifactGachaData.PRICE_TYPE.ARTIFACT_STONE:
                UIUtil.SetActive(m_priceCrystalIcon, false);
                UIUtil.SetActive(m_priceManaIcon, true);
                UIUtil.SetSprite(m_btnSprite, "Button_bg_summon_n");
                break;
            default:
                UIUtil.SetActive(m_priceCrystalIcon, false);
                UIUtil.SetActive(m_priceManaIcon, false);
                UIUtil.SetSprite(m_btnSprite, "Button_bg_summon");
                break;
        }

        // The button text uses the first count, e.g. 10 fills {0}, and is written to both the
        // label and its shadow.
        string text = string.Format(UIManager.LocalizeKey("ARTIFACT_GACHA_BTN_MSG", "{0}枚\n出現"), m_playCount);
        UIUtil.SetText(m_BtnGachaWord, text);
        UIUtil.SetText(m_BtnGachaWordShadow, text);
    }

    private string GetTitleText()
    {
        // Priceのタイプによって名前は決まる．
        string text = string.Empty;
        // A PriceType outside the two cases logs an error and leaves the title empty.
        switch (m_afGachaData.PriceType)
        {
            case (int)ArtifactGachaData.PRICE_TYPE.CRYSTAL:
                text = UIManager.LocalizeKey("ARTIFACT_GACHA_ITEM_TITLE_CRYSTAL", string.Empty);
                break;
            case (int)ArtifactGachaData.PRICE_TYPE.ARTIFACT_STONE:
                // プロモガチャ用ArtifactStone排出専用ガチャはNameで管理する
                text = UIUtil.ReplaceLine(m_afGachaData.Name);
                break;
            default:
                Debug.LogError("PriceType が不正です");
                break;
        }

        return text;
    }

    private void UpdateTimers()
    {
        // Shows the seconds left until EndUnixTime in UIUtil's digital format.
        int remaining_sec = UIUtil.CalcRemainingSec(m_afGachaData.EndUnixTime);
        UIUtil.SetText(m_remaindTime, UIUtil.ConvertRemainingSecToStringDigital(remaining_sec));
    }

    #endregion

    #region Event delegate

    public void OnTapBuyButton()
    {
        if (m_gachaPlayCallBack != null)
        {
            m_gachaPlayCallBack(m_afGachaData);
        }
    }

    public void OnTapAppearListButton()
    {
        if (m_appearListCallBack != null)
        {
            // The appear-list callback receives only the theme id, while the buy callback receives
            // the whole data object.
            m_appearListCallBack(m_afGachaData.ThemeId);
        }
    }

    #endregion

    #region Unity callback

    private void Update()
    {
        if (m_afGachaData == null)
        {
            return;
        }

        if (!m_isNeedCountDown)
        {
            return;
        }

        // Frame time accumulates; once it reaches the one-second interval it resets to zero, and
        // the timer and the expiry check run.
        m_delta += Time.deltaTime;
        if (m_delta >= m_interval)
        {
            m_delta = 0f;
            UpdateTimers();

            CheckListUpdate();
        }
    }
    #endregion

    #region Timeout check
    private void CheckListUpdate()
    {
        // Runs on each one-second tick, so after the end is passed it calls the callback every
        // second until the row gets data that needs no countdown.
        if(m_isNeedCountDown && m_afGachaData.GetRemainingSecUntilEnd() <= 0 && null != m_requestListApiCallBack)
        {
            m_requestListApiCallBack();
        }
    }

    #endregion Timeout check

}
