/*
 * Shows a coin explanation popup whose title, message, counts and icon come from the window data,
 * re-read through a property on each use. Initialize writes only the values that are present, so
 * missing entries leave the prefab's own text. It also toggles the bonus and first-coin blocks. In
 * tutorial mode Hide is ignored until a two-second coroutine clears m_lock.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 総合戦コイン説明ポップアップ表示.
/// </summary>
public class PopupChampionshipCoinHelp : UIWindow
{
    [SerializeField] private UILabel m_TitleLabel;          //タイトル
    [SerializeField] private UILabel m_MessageLabel;        //説明 
    [SerializeField] private UILabel m_CoinNumLabel;        //コイン数
    [SerializeField] private GameObject m_FirstGetCoinObj;  //コインデータ表示 最初のコイン獲得時
    [SerializeField] private UITexture m_coinSprite;
    [SerializeField] private GameObject m_BonusCoinObject;  //ボーナスコインデータ表示
    [SerializeField] private UILabel m_BonusCoinLabel;      //ボーナスコイン数
    [SerializeField] private UITexture m_BonusCoin;


    private bool m_lock = false;
    /// <summary>
    /// Seconds the tutorial lock lasts, read by _WaitTime when the coroutine starts.
    /// </summary>
    private float m_waitTime = 2f;

    #region 各パラメータ取得
    private string Title { get { return UIUtil.GetData<string>(m_data, "title"); } }    //タイトル
    private string Message { get { return UIUtil.GetData<string>(m_data, "msg"); } }    //説明
    private int ItemId { get { return UIUtil.GetData<int>(m_data, "itemId"); } }        //画像表示用ID
    private int CoinNum { get { return UIUtil.GetData<int>(m_data, "coinNum"); } }      //獲得コイン数
    private int BonusNum { get { return UIUtil.GetData<int>(m_data, "bonusNum"); } }    //獲得ボーナスコイン数
    private bool ShowCoinObj { get { return UIUtil.GetData<bool>(m_data, "showCoinObj"); } }    //コインデータ表示
    private bool IsTutorial { get { return UIUtil.GetData<bool>(m_data, "isTuto"); } }  //チュートリアルか

    #endregion

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        if (!string.IsNullOrEmpty(Title))
            UIUtil.SetText(m_TitleLabel, Title);                

        if (!string.IsNullOrEmpty(Message))
            UIUtil.SetText(m_MessageLabel, Message);

        // The "n0" format prints no decimals and groups digits by culture, e.g. 12345 shows as
        // 12,345 with comma grouping.
        if (CoinNum > 0)
            UIUtil.SetText(m_CoinNumLabel, CoinNum.ToString("n0"));

        // The bonus block is hidden for zero or negative bonuses; a bonus of 500 displays as
        // "+500".
        if (BonusNum > 0)
        {
            UIUtil.SetActive(m_BonusCoinObject, true);
            UIUtil.SetText(m_BonusCoinLabel, "+" + BonusNum.ToString("n0"));
        }
        else
        {
            UIUtil.SetActive(m_BonusCoinObject, false);
        }

        //チュートリアルは時間経過で出す
        if(IsTutorial)
        {
            m_lock = true;
            StartCoroutine(_WaitTime());
        }

        //Iconのセット
        if(ItemId > 0)
        {
            AssetManager.SetItemTexture(ItemId, m_coinSprite);
            AssetManager.SetItemTexture(ItemId, m_BonusCoin);
        }

        UIUtil.SetActive(m_FirstGetCoinObj, ShowCoinObj);
    }

    /// <summary>
    /// 待機時間.
    /// </summary>
    private IEnumerator _WaitTime()
    {
        yield return new WaitForSeconds(m_waitTime);

        m_lock = false;
    }

    /// <summary>
    /// ロック中は非表示にしない.
    /// </summary>
    public override void Hide()
    {
        // Hide calls made during the lock are dropped, not queued, so the popup stays until Hide
        // is called again after the wait.
        if (m_lock)
            return;

        base.Hide();
    }
}
