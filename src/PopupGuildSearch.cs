/*
 * Collects guild search criteria, either a name or a set of conditions, builds the API parameters
 * and passes them to the PopupGuildSearchResult given in the data, which performs the search; the
 * popup closes after each search. In name mode Update checks the input about once a second and
 * enables the search button only while the name is non-empty. In condition mode there are three
 * groups of buttons, mood, auto-accept and activity time, with one selected per group;
 * OnClickSettingBtn reads a button key whose tens digit picks the group and whose ones digit picks
 * the value.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

// -----------------------------------------------------------------
//	ギルド検索画面
// -----------------------------------------------------------------
public class PopupGuildSearch : UIWindow
{
	public enum DISP_TYPE
	{
		NAME,
		CONDITION,
	}
	
	public enum SETTING_BTN_TYPE
	{
		MOOD,
		ACCEPT,
		TIME,
	}

	private const string ON_SpriteName = "Button_Square_Alt";
	private const string OFF_SpriteName = "Button_Square_Normal";

	[SerializeField] private GameObject m_rootNameSearch;
	[SerializeField] private GameObject m_rootConditionSearch;

	[SerializeField] private UIInput m_nameInput;
	[SerializeField] private GameObject SearchButton;
	[SerializeField] private List<GameObject> moodCheckList;
	[SerializeField] private List<GameObject> acceptCheckList;
	[SerializeField] private List<GameObject> timeCheckList;
	[SerializeField] private UISprite bgSprite;

	private DISP_TYPE m_dispType = DISP_TYPE.NAME;

	private bool m_isLock = false;
	/// <summary>
	/// Starts at 1 so the first frame in name mode already runs the input check.
	/// </summary>
	private float timer = 1;
	/// <summary>
	/// Input value seen at the last check; a differing value means the field changed.
	/// </summary>
	private string checkName = string.Empty;

	private PopupGuildSearchResult m_guildSearchResult = null;
	private GuildData.MOOD_TYPE m_moodType;
	private GuildData.TIME_TYPE m_timeType;
	private bool m_isAutoAccept;

	// -----------------------------------------------------------------

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		m_dispType = UIUtil.GetData<DISP_TYPE>( data, "dispType", DISP_TYPE.NAME );
		m_guildSearchResult = UIUtil.GetData<PopupGuildSearchResult>( data, "GuildSearchResult" );

		// UIのみSWICH
		UIUtil.SetActive( m_rootNameSearch, m_dispType == DISP_TYPE.NAME );
		UIUtil.SetActive( m_rootConditionSearch, m_dispType == DISP_TYPE.CONDITION );

		switch( m_dispType )
		{
		case DISP_TYPE.NAME:
			// 背景サイズ修正
			bgSprite.height = 600;

			// サーチボタン押下不可初期化
			UIUtil.SetDisableButtonWithLabel( SearchButton, true, false, 0.6f, false );
			break;

		case DISP_TYPE.CONDITION:
			// 背景サイズ修正
			bgSprite.height = 800;

			// サーチボタン押下可能初期化
			UIUtil.SetDisableButtonWithLabel( SearchButton, false, false, 0.6f, false );

			// 条件初期化
			SetupConditionUI();
			break;
		}

		m_isLock = false;
	}

	public override void Hide()
	{
		base.Hide();
	}

	// ------------------------------------------------
	// 条件設定
	
	// 初期
	private void SetupConditionUI()
	{
		// 条件初期化
		m_moodType = GuildData.MOOD_TYPE.BEGINNER;
		m_timeType = GuildData.TIME_TYPE.ALLDAY;
		m_isAutoAccept = true;

		// 気分
		for( int i = 0; i < moodCheckList.Count; i++ )
		{
			// Button i stands for enum value i + 1, so index 0 is value 1.
			SetOnOff( SETTING_BTN_TYPE.MOOD, i, m_moodType == (GuildData.MOOD_TYPE)(i+1) );
		}

		// 自動加入
		for( int i = 0; i < acceptCheckList.Count; i++ )
		{
			// In the accept group index 0 means auto-accept on and index 1 means off.
			int isAuto = m_isAutoAccept ? 0 : 1;	// 0はオートオンキー
			SetOnOff( SETTING_BTN_TYPE.ACCEPT, i, isAuto == i );
		}

		// 活動時間
		for( int i = 0; i < timeCheckList.Count; i++ )
		{
			SetOnOff( SETTING_BTN_TYPE.TIME, i, m_timeType == (GuildData.TIME_TYPE)(i+1) );
		}
	}

	// 表示切り替え
	public void SetOnOff( SETTING_BTN_TYPE _setType, int _idx, bool _isOn )
	{
		bool isGroupType;	// 複数（置き換える）か単独（on/off）判定
		GameObject obj;
		UISprite spr;
		UIButton btn;

		// Each group's button must have a child named "check", a UISprite and a UIButton; all
		// three ways of showing the state are updated together.
		switch( _setType )
		{
		case SETTING_BTN_TYPE.MOOD:
			// 複数
			isGroupType = true;

			obj = moodCheckList[ _idx ].transform.FindChild( "check" ).gameObject;
			spr = moodCheckList[ _idx ].GetComponent<UISprite>();
			btn = moodCheckList[ _idx ].GetComponent<UIButton>();
			break;

		case SETTING_BTN_TYPE.ACCEPT:
			// 複数
			isGroupType = true;

			obj = acceptCheckList[ _idx ].transform.FindChild( "check" ).gameObject;
			spr = acceptCheckList[ _idx ].GetComponent<UISprite>();
			btn = acceptCheckList[ _idx ].GetComponent<UIButton>();
			break;

		case SETTING_BTN_TYPE.TIME:
			// 複数
			isGroupType = true;

			obj = timeCheckList[ _idx ].transform.FindChild( "check" ).gameObject;
			spr = timeCheckList[ _idx ].GetComponent<UISprite>();
			btn = timeCheckList[ _idx ].GetComponent<UIButton>();
			break;

		default:
			// An unknown type leaves the references null and changes nothing.
			isGroupType = false;

			obj = null;
			spr = null;
			btn = null;
			break;
		}

		if( isGroupType )
		{
			// 子オブジェクトによるチェック処理
			if( obj != null ){ obj.SetActive( _isOn ); }

			// スプライトによるチェック方法
			spr.spriteName = _isOn ? ON_SpriteName : OFF_SpriteName;

			// UIButtonによるチェック方法
			btn.normalSprite = _isOn ? ON_SpriteName : OFF_SpriteName;			
		}
	}

	//　検索リクエスト(名前)
	private void RequiestSearchByName()
	{
		// リクエスト
		var param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();

		param.m_parameterDictionary.Add( "sType", GuildManager.GSEARCH_TYPE.NAME );
		param.m_parameterDictionary.Add( "sGdName", m_nameInput.value );


		// m_guildSearchResult must have been supplied in the data, since the search goes through
		// it.
		m_guildSearchResult.RequestGuildListForParam( param );
	}

	//　検索リクエスト(条件)
	private void RequiestSearchByCondition()
	{
		// 自動加入BF
		int setBF = GuildData.MakeSettingBf( m_isAutoAccept );

		// リクエスト
		var param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();

		param.m_parameterDictionary.Add( "sType", GuildManager.GSEARCH_TYPE.CONDITION );
		param.m_parameterDictionary.Add( "sMoodT", (int)m_moodType );
		param.m_parameterDictionary.Add( "sTimeT", (int)m_timeType );
		param.m_parameterDictionary.Add( "sSetBf", setBF  );

		m_guildSearchResult.RequestGuildListForParam( param );
	}

	//==========================================================================
	// ボタン関連

	/// <summary>
	/// 検索ボタン
	/// </summary>
	public void BtnSearch()
	{
		if( m_isLock == true )
		{
			return;
		}

		// ソート状態を初期に戻す（ソート状態を引き継ぎたくないのでここで行う）
		UIBase uiBase = UIManager.GetWindowLike( "PopupGuildSearchSelect" );
		if( uiBase != null )
		{
			uiBase.HideImmediately();
		}

		switch( m_dispType )
		{
		case DISP_TYPE.NAME:
			// 名前検索
			RequiestSearchByName();
			break;
		case DISP_TYPE.CONDITION:
			// 条件検索
			RequiestSearchByCondition();
			break;
		default:
			Debug.LogError( "BtnSearch : not disp type(" + m_dispType + ")" );
			break;
		}

		// The popup closes after every search, including when the display type is unknown.
		Hide();
	}

	// キーから区分を判断するヤーツ
	public void OnClickSettingBtn( int _keyValue )
	{
		// 10キーを区切りにしてタイプを作る
		int typeValue = _keyValue / 10;
		SETTING_BTN_TYPE setType = ( SETTING_BTN_TYPE )typeValue;

		// 余りをセットしてもらった条件値にする
		int val = _keyValue % 10;

		// 区分ごとに違うやつ
		switch( setType )
		{
		case SETTING_BTN_TYPE.MOOD:
			// モードタイプは必ずセットされるので「0」チェックの切り替え
			if( m_moodType != GuildData.MOOD_TYPE.NONE )
			{
				SetOnOff( setType, (int)m_moodType - 1, false );
			}
			m_moodType = (GuildData.MOOD_TYPE)val;
			break;

		case SETTING_BTN_TYPE.ACCEPT:
			// AUTOは必ずセットされるので「false」チェックの切り替え
			SetOnOff( setType, m_isAutoAccept ? 0 : 1, false );
			// Value 1 means auto-accept on, which is button index 0; any other value means off.
			m_isAutoAccept = val == 1 ? true : false;
			break;

		case SETTING_BTN_TYPE.TIME:
			// タイムタイプは必ずセットされるので「0」チェックの切り替え
			if( m_timeType != GuildData.TIME_TYPE.NONE )
			{
				SetOnOff( setType, (int)m_timeType - 1, false );
			}
			m_timeType = (GuildData.TIME_TYPE)val;
			break;
		}

		// 新しいON
		SetOnOff( setType, val - 1, true );
	}

	private void Update()
	{
		// ギルド名を入力した時のみ、入力をチェックして表示を修正
		if( m_dispType == DISP_TYPE.NAME )
		{
			// チェック
			timer += Time.deltaTime;
			// The timer is reset on each check, so the input is compared roughly once per second
			// rather than every frame.
			if ( timer > 1f )
			{			
				// 入力が変わったか
				timer = 0;
				if( IsInputCheck() )
				{
					//今回のチェック結果
					checkName = m_nameInput.value;

					// ボタンの制御
					bool isName = !string.IsNullOrEmpty( checkName );
					UIButton btn = SearchButton.GetComponent<UIButton>();
					if( btn != null )
					{
						// 変化した場合制御必要
						if( btn.isEnabled != isName )
						{
							UIUtil.SetDisableButtonWithLabel( SearchButton, !isName, false, 0.6f, false );
						}
					}
				}
			}
		}
	}

	private bool IsInputCheck()
	{
		bool ret = false;

		// 入力比較
		if ( checkName != m_nameInput.value )
		{
			ret = true;	
		}

		return ret;
	}
}
