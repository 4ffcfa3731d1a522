/*
 * Shows championship stage advice: the weather, a description text and the puzzle board formation.
 * Initialize passes an optional targetUxTime to ChampionshipAdvice.GetChampionshipAdvice, together
 * with the success and failure handlers given by name as strings. On success, the cached advice
 * fills the board, the board fades in, and the optional InitializeFinish action runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetChampionshipCapture : UIAdventHint
{
    #region フィールド
    #region SerializeFild
    // ステージ情報
    [Header("INFO")]
    [SerializeField]
    private GameObject  m_infoBord;
    [SerializeField]
    private UISprite    m_weatherIcon;
    [SerializeField]
    private UILabel     m_weatherText;
    [SerializeField]
    private GameObject  m_rockTemplate;
    [SerializeField]
    private GameObject  m_weatherNonText;

    // ステージの敵がドロップする素材情報
	[Header("STAGE INFO")]
	[SerializeField]
	private UILabel		m_boxHintText;
    #endregion SerializeFild
    #endregion フィールド

    #region パブリック関数
    // 初期化処理
    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
    {
        base.Initialize( data, cb );

        Dictionary<string, string> parameter = new Dictionary<string, string>();

        if( data.ContainsKey( "targetUxTime" ) )
        {
            // Cast to string, so the option must hold a string.
            parameter.Add( "targetUxTime", (string)data["targetUxTime"] );
        }

        ChampionshipAdvice.GetChampionshipAdvice( this, "CbSuccess", "CbFaild", parameter );
    }


    /// <summary>
    /// ガチャボタン
    /// </summary>
    public void OnTapGahcaBtn()
    {
        // Opens the gacha top screen with no options.
        Dictionary<string, object> wrapData = new Dictionary<string, object>();
        UIManager.ChangeScreen( "ScreenGachaTop", wrapData );
    }

    #endregion パブリック関数

    #region プライベート関数

    /// <summary>
    /// 成功時
    /// </summary>
    private void CbSuccess()
    {
        // Returns without showing the board when no advice is cached under ADVICE.
        ChampionshipAdvice advice = Singleton< ChampionshipDataManager >.Instance.GetData< ChampionshipAdvice >(
            APIAccessForChampionship.ManagementKey.ADVICE
        );

        if( null == advice )
        {
            return;
        }

        // 天候情報を設定する
        this.SetWeatherInfo( advice.Weather );

        if( null != m_boxHintText )
        {
            m_boxHintText.text = advice.Description;
        }

        // パズル定型について設定する
        this.SetRockFormation( m_rockTemplate, advice.PuzzleBoardForm );

        // 情報ボードをフェードさせながら表示
        UIUtil.SetActiveFade( m_infoBord );

        // InitializeFinish runs only after advice has been applied; failure or missing advice
        // never calls it.
        var coordinationFunc = UIUtil.GetData< Action >( m_data, "InitializeFinish", null );
        if( null != coordinationFunc )
        {
            coordinationFunc();
        }
    }

    /// <summary>
    /// 失敗時
    /// </summary>
    private void CbFaild()
    {
    }


    /// <summary>
    /// 天候情報を設定する
    /// </summary>
    /// <param name="weather">天候タイプ</param>
    private void SetWeatherInfo( masterDataManager.WEATHER weather )
    {
        // NONE shows only the no-weather object. Any other value shows the icon only when a sprite
        // name exists. The text comes from the key WEATHER_INFO_ plus the enum name, so a value X
        // uses WEATHER_INFO_X.
        if( masterDataManager.WEATHER.NONE == weather )
        {
            m_weatherNonText.SetActive( true );
            m_weatherIcon.gameObject.SetActive( false );
            m_weatherText.gameObject.SetActive( false );
        }
        else
        {
            m_weatherNonText.SetActive( false );

            string weatherIconSpriteName = masterDataManager.Instance.getWeatherIconSpriteName( weather );
            if( null != weatherIconSpriteName )
            {
                m_weatherIcon.spriteName = weatherIconSpriteName;
                m_weatherIcon.gameObject.SetActive( true );
            }
            else
            {
                m_weatherIcon.gameObject.SetActive( false );
            }

            string localizeWord = string.Format( "WEATHER_INFO_{0}", weather.ToString() );
            m_weatherText.text = UIManager.LocalizeKey( localizeWord );
        }
    }

    #endregion プライベート関数
}
