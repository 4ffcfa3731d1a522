/*
 * Party set shop cell that shows one product key either as a free banner or as a paired purchase
 * panel. In the paired panel, the first matching shop entry is the royal set and the second is the
 * trial set. Initialize and OnUpdateData both run SetUp, which reads the key and the free flag,
 * turns the key into a product number and calls SetUpUI. SetUpUI gathers the matching shop entries
 * into m_freeData, then sets size, colours, banner UVs, prices, sold-out state and bonus names.
 * The tap and purchase handlers read the same array by index, so SetUpUI must have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartPartySetDetail : UICommonWidget
{
  [SerializeField]
  GameObject m_wrap;

  // フリー
  [SerializeField]
  GameObject m_wrapFree;

  [SerializeField]
  UILabel m_attributeTitle;
  [SerializeField]
  GameObject m_newIcon;
  [SerializeField]
  UISprite m_attributeIcon;

  [SerializeField]
  UILabel m_royalTitle;
  [SerializeField]
  UITexture m_royalBanner;
  [SerializeField]
  UILabel m_royalBtnBuyLabel;
  [SerializeField]
  UILabel m_royalPrice;
  [SerializeField]
  UILabel m_royalPriceBef;
  [SerializeField]
  UILabel m_royalPriceAft;
  [SerializeField]
  UISprite m_royalBg;
  [SerializeField]
  UIButton m_btnRoyalBuy;
  [SerializeField]
  GameObject m_royalSoldOut;
  [SerializeField]
  GameObject[] m_royalGray;
  [SerializeField]
  GameObject m_royalPriceNormal;
  [SerializeField]
  GameObject m_royalPriceSpecial;

  [SerializeField]
  GameObject[] m_royalSub;
  [SerializeField]
  UILabel[] m_royalSubName;

  [SerializeField]
  UILabel m_trialTitle;
  [SerializeField]
  UITexture m_trialBanner;
  [SerializeField]
  UILabel m_trialBtnBuyLabel;
  [SerializeField]
  UILabel m_trialPrice;
  [SerializeField]
  UILabel m_trialPriceBef;
  [SerializeField]
  UILabel m_trialPriceAft;
  [SerializeField]
  UISprite m_trialBg;
  [SerializeField]
  UIButton m_btnTrialBuy;
  [SerializeField]
  GameObject m_trialSoldOut;
  [SerializeField]
  GameObject[] m_trialGray;
  [SerializeField]
  GameObject m_trialPriceNormal;
  [SerializeField]
  GameObject m_trialPriceSpecial;

  [SerializeField]
  GameObject[] m_trialSub;
  [SerializeField]
  UILabel[] m_trialSubName;

  [SerializeField]
  UITexture m_freeBanner;
  [SerializeField]
  GameObject m_newIconFree;

  protected ScreenGachaTop m_screenGachaTop;

  private string m_productKey = string.Empty;
  private bool m_isFree;
  /// <summary>
  /// Set to 1 to 5 for the attribute keys and 0 for "free". Any other key leaves the earlier value
  /// in place.
  /// </summary>
  private int m_productNum;

  /// <summary>
  /// Holds every shop entry whose ProductKey matches, in array order, for free and paid cells
  /// alike. Index 0 is used as the royal set and index 1 as the trial set.
  /// </summary>
  private ShopExchangeUserData[] m_freeData;

  public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
  {
    base.Initialize(data, cb);
    SetUp(data);
  }

  protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> cb = null)
  {
    base.OnUpdateData(data, cb);
    SetUp(data);
  }

  private void SetUp(Dictionary<string, object> data)
  {
    // ScreenGachaTop comes from the widget's own stored data, while the other values come from the
    // passed dictionary.
    m_screenGachaTop = GetData<ScreenGachaTop>("ScreenGachaTop", null);
    m_isFree = UIUtil.GetData<bool>(data, "IsFree", false);
    m_productKey = UIUtil.GetData<string>(data, "ProductKey", string.Empty);
    if (string.IsNullOrEmpty(m_productKey))
    {
      // With an empty key SetUpUI is skipped, so the cell keeps whatever it last showed.
      return;
    }

    switch (m_productKey)
    {
      case "attribute1":
        m_productNum = 1;
        break;
      case "attribute2":
        m_productNum = 2;
        break;
      case "attribute3":
        m_productNum = 3;
        break;
      case "attribute4":
        m_productNum = 4;
        break;
      case "attribute5":
        m_productNum = 5;
        break;
      case "free":
        m_productNum = 0;
        break;
    }

    SetUpUI();
  }

  public void SetUpUI()
  {
    ShopData d = masterDataManager.Instance.shopData;
    if (m_isFree)
    {
      // Free cells get a height of 300 and paid cells 740, matching which of the two wraps is
      // shown.
      UIUtil.SetActive(m_wrap, false);
      UIUtil.SetActive(m_wrapFree, true);
      GetComponent<UIWidget>().height = 300;
    }
    else
    {
      UIUtil.SetActive(m_wrap, true);
      UIUtil.SetActive(m_wrapFree, false);
      GetComponent<UIWidget>().height = 740;
    }

    /// データを格納するスペースを作る
    {
      // Two passes over the shop array: the first counts matches so the array is sized exactly,
      // and the second copies them in order. For example, three entries with key "attribute2" give
      // a three-element m_freeData.
      int closeSaleCount = 0;
      // 対象商品をカウント
      for (int i = 0; i < d.shopMonsterPackUserDataArray.Length; i++)
      {
        if (m_productKey == d.shopMonsterPackUserDataArray[i].ProductKey)
        {
          closeSaleCount++;
        }
      }
      int dataNum = 0;
      m_freeData = new ShopExchangeUserData[closeSaleCount];

      for (int i = 0; i < d.shopMonsterPackUserDataArray.Length; i++)
      {
        if (m_productKey == d.shopMonsterPackUserDataArray[i].ProductKey)
        {
          m_freeData[dataNum] = masterDataManager.Instance.shopData.shopMonsterPackUserDataArray[i];
          dataNum++;
        }
      }
    }

    if (m_isFree)
    {
      Texture tex = null;
      // The free banner reads the first entry of the whole shop array, not of m_freeData. An empty
      // path hides this whole cell.
      string path = masterDataManager.Instance.shopData.shopMonsterPackUserDataArray[0].TopBanner;

      if (string.IsNullOrEmpty(path))
      {
        gameObject.SetActive(false);
        return;
      }

      tex = AssetManager.GachaBg.GetTexture(path);
      UIUtil.UITexture_SetTexture(m_freeBanner.gameObject, tex);
    }
    else
    {
      // The paid panel needs at least two matching entries, since index 1 is read without a length
      // check.
      UIUtil.SetText(m_attributeTitle, m_freeData[0].GroupName);
      UIUtil.SetActive(m_newIcon, m_freeData[0].NewFlg);
      UIUtil.SetText(m_royalTitle, m_freeData[0].ProductName);
      UIUtil.SetText(m_trialTitle, m_freeData[1].ProductName);

      // Product numbers 1 to 5 each pick a pair of background colours for the two sets. Any other
      // value leaves the colours as they were.
      if (m_productNum == 1)
      {
        m_royalBg.color = new Color(0.5647059f, 0f, 0f, 1f);
        m_trialBg.color = new Color(0.39607844f, 0.015686275f, 0.015686275f, 1f);
      }
      else if (m_productNum == 2)
      {
        m_royalBg.color = new Color(0.0f, 0.38039216f, 0.5647059f, 1f);
        m_trialBg.color = new Color(0.07058824f, 0.22352941f, 0.31764707f, 1f);
      }
      else if (m_productNum == 3)
      {
        m_royalBg.color = new Color(0.06666667f, 0.5647059f, 0f, 1f);
        m_trialBg.color = new Color(0.12156863f, 0.2f, 0.13333334f, 1f);
      }
      else if (m_productNum == 4)
      {
        m_royalBg.color = new Color(0.8f, 0.5686275f, 0.06666667f, 1f);
        m_trialBg.color = new Color(0.3019608f, 0.22745098f, 0.03529412f, 1f);
      }
      else if (m_productNum == 5)
      {
        m_royalBg.color = new Color(0.3647059f, 0.12941177f, 0.57254905f, 1f);
        m_trialBg.color = new Color(0.1882353f, 0.14117648f, 0.2509804f, 1f);
      }

      // The attribute sprite name is built from the product number, for example
      // "MonsterAttribute_3".
      m_attributeIcon.spriteName = "MonsterAttribute_" + m_productNum;

      Texture tex = null;
      string path = m_freeData[0].Banner;

      tex = AssetManager.GachaBg.GetTexture(path);
      UIUtil.UITexture_SetTexture(m_royalBanner.gameObject, tex);

      // The banner texture is read as five horizontal bands of height 0.2, with product 1 at the
      // top. _yPos becomes 1 - 0.2 - 0.2*((n-1)%5), so n=1 gives 0.8, n=3 gives 0.4 and n=5 gives
      // 0.0. The Floor term keeps only the fractional part.
      float _yNum = 0.2f;
      float _yPos = _yNum * ((m_productNum - 1) % 5);
      _yPos = 1 - (_yNum) - (_yPos - Mathf.Floor(_yPos));
      m_royalBanner.uvRect = new Rect(0, _yPos, 1f, _yNum);

      tex = null;
      path = m_freeData[1].Banner;

      tex = AssetManager.GachaBg.GetTexture(path);
      UIUtil.UITexture_SetTexture(m_trialBanner.gameObject, tex);

      // The trial banner uses the same band as the royal one.
      _yNum = 0.2f;
      _yPos = _yNum * ((m_productNum - 1) % 5);
      _yPos = 1 - (_yNum) - (_yPos - Mathf.Floor(_yPos));
      m_trialBanner.uvRect = new Rect(0, _yPos, 1f, _yNum);

      /// 価格の設定
      if (m_freeData[0].NeedAssetNum == m_freeData[0].NeedProperPrice || !m_freeData[0].SaleFlg)
      {
        // A single price is shown when the sale price equals the proper price or the set is off
        // sale. Off sale shows NeedProperPrice, otherwise NeedAssetNum is shown. In any other case
        // the special layout shows the proper price as the before value and the sale price as the
        // after value, for example 3000 and 2500.
        UIUtil.SetActive(m_royalPriceNormal, true);
        UIUtil.SetActive(m_royalPriceSpecial, false);
        if (!m_freeData[0].SaleFlg)
        {
          // SaleFlgがfalseの場合は各商品の初期値が入ってくる
          UIUtil.SetText(m_royalPrice, m_freeData[0].NeedProperPrice.ToString());
        }
        else
        {
          UIUtil.SetText(m_royalPrice, m_freeData[0].NeedAssetNum.ToString());
        }
      }
      else
      {
        UIUtil.SetActive(m_royalPriceNormal, false);
        UIUtil.SetActive(m_royalPriceSpecial, true);
        UIUtil.SetText(m_royalPriceBef, m_freeData[0].NeedProperPrice.ToString());
        UIUtil.SetText(m_royalPriceAft, m_freeData[0].NeedAssetNum.ToString());
      }

      if (m_freeData[1].NeedAssetNum == m_freeData[1].NeedProperPrice || !m_freeData[1].SaleFlg)
      {
        // The trial price follows the same rule as the royal one.
        UIUtil.SetActive(m_trialPriceNormal, true);
        UIUtil.SetActive(m_trialPriceSpecial, false);
        if (!m_freeData[1].SaleFlg)
        {
          // SaleFlgがfalseの場合は各商品の初期値が入ってくる
          UIUtil.SetText(m_trialPrice, m_freeData[1].NeedProperPrice.ToString());
        }
        else
        {
          UIUtil.SetText(m_trialPrice, m_freeData[1].NeedAssetNum.ToString());
        }
      }
      else
      {
        UIUtil.SetActive(m_trialPriceNormal, false);
        UIUtil.SetActive(m_trialPriceSpecial, true);
        UIUtil.SetText(m_trialPriceBef, m_freeData[1].NeedProperPrice.ToString());
        UIUtil.SetText(m_trialPriceAft, m_freeData[1].NeedAssetNum.ToString());
      }

      // 売り切れの場合
      UIUtil.SetActive(m_royalSoldOut, !m_freeData[0].SaleFlg);
      // An off-sale set gets the sold-out mark and all its gray parts. Its button collider is
      // disabled so taps do nothing, and the button shows the localized purchased label.
      for (int i = 0; i < m_royalGray.Length; i++)
      {
        UIUtil.SetActive(m_royalGray[i], !m_freeData[0].SaleFlg);
      }
      m_btnRoyalBuy.GetComponent<BoxCollider>().enabled = m_freeData[0].SaleFlg;
      if (!m_freeData[0].SaleFlg)
      {
        UIUtil.SetText(m_royalBtnBuyLabel, UIManager.LocalizeKey("PURCHASED_TEXT"));
      }

      // 売りきれの場合
      UIUtil.SetActive(m_trialSoldOut, !m_freeData[1].SaleFlg);
      for (int i = 0; i < m_trialGray.Length; i++)
      {
        UIUtil.SetActive(m_trialGray[i], !m_freeData[1].SaleFlg);
      }
      m_btnTrialBuy.GetComponent<BoxCollider>().enabled = m_freeData[1].SaleFlg;
      if (!m_freeData[1].SaleFlg)
      {
        UIUtil.SetText(m_trialBtnBuyLabel, UIManager.LocalizeKey("PURCHASED_TEXT"));
      }

      /// 製品内容の設定
      for (int i = 0; i < 2; i++)
      {
        // Each set has up to two bonus rows, and rows past the end of BonusItemName are hidden.
        // For example, one name shows row 0 and hides row 1. m_royalSub, m_royalSubName and the
        // matching trial arrays need at least two elements.
        if (i < m_freeData[0].BonusItemName.Length)
        {
          UIUtil.SetActive(m_royalSub[i], true);
          UIUtil.SetText(m_royalSubName[i], m_freeData[0].BonusItemName[i]);
        }
        else
        {
          UIUtil.SetActive(m_royalSub[i], false);
        }

        if (i < m_freeData[1].BonusItemName.Length)
        {
          UIUtil.SetActive(m_trialSub[i], true);
          UIUtil.SetText(m_trialSubName[i], m_freeData[1].BonusItemName[i]);
        }
        else
        {
          UIUtil.SetActive(m_trialSub[i], false);
        }
      }
    }
  }

  public void OnTapRoyal()
  {
    // Index 0 is the royal entry and index 1 the trial entry in m_freeData.
    OpenDetail(0);
  }
  public void OnTapTrial()
  {
    OpenDetail(1);
  }
  public void OpenDetail(int _index)
  {
    // Each item of the chosen entry becomes an AssetData with its category, value and count. The
    // list is then shown in the prize overview modal, flagged as an exchange party set.
    List<AssetData> _list = new List<AssetData>();

    for (int i = 0; i < m_freeData[_index].itemList.Length; i++)
    {
      AssetData _tmpData = new AssetData(m_freeData[_index].itemList[i].AssetCategoryId,
                                         m_freeData[_index].itemList[i].AssetValue,
                                         m_freeData[_index].itemList[i].AssetNum);
      _list.Add(_tmpData);
    }

    Dictionary<string, object> _dict = new Dictionary<string, object>();
    _dict.Add("DataList", _list);
    _dict.Add("IsExchange", true);
    _dict.Add("IsPartySet", true);

    UIManager.ShowModal("ModalPrizeOverview", _dict);
  }

  public void AccessShopRoyal()
  {
    // The whole shop entry is passed as exchangeItem, and isTrialSet tells the confirm popup which
    // of the pair it is.
    var tempdict = new Dictionary<string, object>();
    tempdict["isExchange"] = true;
    tempdict["isPartySet"] = true;
    tempdict["isTrialSet"] = false;
    tempdict["exchangeItem"] = m_freeData[0];

    UIManager.ShowModal("PopupSummonCardConfirm", tempdict);
  }

  public void AccessShopTrial()
  {
    var tempdict = new Dictionary<string, object>();
    tempdict["isExchange"] = true;
    tempdict["isPartySet"] = true;
    tempdict["isTrialSet"] = true;
    tempdict["exchangeItem"] = m_freeData[1];

    UIManager.ShowModal("PopupSummonCardConfirm", tempdict);
  }
}
