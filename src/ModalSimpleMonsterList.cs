/*
 * A configurable modal that lists items in a ScrollViewSystem and shows one or two buttons plus an
 * optional hint button. The optional "setUp" callback runs first and receives this modal. SetUpUI
 * then sets button visibility from "bLayout". Next, "listType" picks the fill path: SET_DATA
 * builds the list from "widgetName" and "paramList", and CALL_API starts a request whose success
 * or fail callback gets this modal. A button tap calls the matching "leftAction", "rightAction",
 * "singleAction" or "hintAction" from the window data. While a request is pending, m_lock makes
 * taps and Hide do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalSimpleMonsterList : UIWindow
{

	#region SerializeField
	[SerializeField]
	private UILabel m_TitleLabel = null;

	[SerializeField]
	private UILabel m_SubDescription = null;

	[SerializeField]
	private ScrollViewSystem m_viewSystem = null;

	/// <summary>
	/// Indexed by BUTTON: 0 single, 1 double-left, 2 double-right; SetUpUI needs at least three
	/// entries.
	/// </summary>
	[SerializeField]
	private GameObject[] m_ButtonObj = null;

	[SerializeField]
	private GameObject m_HintObj = null;

	#endregion SerializeField

	#region private

	/// <summary>辞書型リストのパラメータ.</summary>
	private List<Dictionary<string, object>> m_parameterList = new List<Dictionary<string, object>>();

	/// <summary>クリック受付ロック用.</summary>
	private bool m_lock = false;

	/// <summary>リストの種類.</summary>
	private LIST_TYPE m_ListType = LIST_TYPE.NONE;

	private BUTTON_LAYOUT m_ButtonLayout = BUTTON_LAYOUT.DOUBLE;

	protected SimpleListCallBack m_apiSuccess = null;
	
	protected SimpleListCallBack m_apiFail = null;

	protected ModalSimpleMonsterList m_thisComponent = null;

	#endregion 

	#region 自身が提供するEnum定義.
	/// <summary>
	/// Values double as indices into m_ButtonObj.
	/// </summary>
	public enum BUTTON
	{
		SINGLE,
		DOUBLE_LEFT,
		DOUBLE_RIGHT,
	}

	public enum BUTTON_LAYOUT
	{
		SINGLE,
		DOUBLE,
	}

	public enum LIST_TYPE
	{
		NONE,
		SET_DATA,
		CALL_API,
	}

	#endregion 
	#region Property
	public string TitleStr
	{
		set 
		{ 
			if( m_TitleLabel != null )
			{
				m_TitleLabel.text = value; 
			}
		}
	}

	public string SubDesc
	{
		set 
		{ 
			if( m_SubDescription != null )
			{
				m_SubDescription.text = value; 
			}
		}
	}

	public ScrollViewSystem ViewSystem
	{
		get{ return m_viewSystem; }
	}


	/// <summary>
	/// The setter empties the previous list before replacing it, so a list handed in earlier is
	/// cleared too; the getter creates an empty list when none is set.
	/// </summary>
	public List<Dictionary<string,object>> ParamList
	{
		set
		{ 
			if( m_parameterList != null )
			{
				m_parameterList.Clear();
				m_parameterList = null;
			}

			m_parameterList = value; 
		}
		get 
		{ 
			if( m_parameterList == null )
			{
				m_parameterList = new List<Dictionary<string, object>>();
			}

			return m_parameterList; 
		}
	}
	#endregion
	#region 機能の実装.
	public delegate void SimpleListCallBack( ModalSimpleMonsterList _Modal );

	/// <summary>
	/// ウィンドウが開く直前に呼ばれます
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data,cb);

		// This is the instance every callback receives.
		m_thisComponent = GetComponent<ModalSimpleMonsterList>();

		m_ListType = UIUtil.GetData<LIST_TYPE>( data , "listType" , LIST_TYPE.NONE );

		// Runs before SetUpUI, so button visibility set here is overwritten by the "bLayout"
		// layout.
		SimpleListCallBack setUp = UIUtil.GetData<SimpleListCallBack>( data ,"setUp" , null);
		if( setUp != null )
		{
			setUp(m_thisComponent);
		}

		// ModalSimpleMonsterList用のUIを整える.
		SetUpUI();

		// 対応するウィンドウのセットアップ処理を呼ぶ
		switch( m_ListType )
		{
		case LIST_TYPE.SET_DATA:
						
			string widgetName = UIUtil.GetData<string>( data , "widgetName" , null );

			// Assigned directly rather than through ParamList, so a missing "paramList" leaves
			// null and SetUpScrollSystem returns early.
			m_parameterList = UIUtil.GetData< List<Dictionary<string,object>> >( data , "paramList" , null);

			SetUpScrollSystem( widgetName );

			break;
		case LIST_TYPE.CALL_API:

			APIAccessId.ID accessId = UIUtil.GetData<APIAccessId.ID>( data , "accessId" , APIAccessId.ID.NONE);

			APIAccessParameter param = UIUtil.GetData<APIAccessParameter>( data , "apiParam" , null);

			SimpleListCallBack success = UIUtil.GetData<SimpleListCallBack>( data , "apiSuccess" ,null);

			SimpleListCallBack fail = UIUtil.GetData<SimpleListCallBack>( data , "apiFail" ,null);

			CallApi( accessId , param , success , fail );

			break;
		}

	}

	/// <summary>
	/// ModalSimpleMonsterList用のUIを整える
	/// </summary>
	protected void SetUpUI()
	{
		// ボタンの数とラベルのセット.
		// 場合によっては見えない

		m_ButtonLayout = UIUtil.GetData<BUTTON_LAYOUT>( m_data , "bLayout" , BUTTON_LAYOUT.DOUBLE);

		if( m_ButtonObj != null )
		{
			// SINGLE shows only button 0; DOUBLE, the default when "bLayout" is absent, shows
			// buttons 1 and 2.
			UIUtil.SetActive( m_ButtonObj[0] , m_ButtonLayout == BUTTON_LAYOUT.SINGLE );

			UIUtil.SetActive( m_ButtonObj[1] ,  m_ButtonLayout == BUTTON_LAYOUT.DOUBLE);
			
			UIUtil.SetActive( m_ButtonObj[2] , m_ButtonLayout == BUTTON_LAYOUT.DOUBLE);
		}


		// ヘルプボタン.
		UIUtil.SetActive( m_HintObj , m_data != null && m_data.ContainsKey("hintAction") );
	}

	/// <summary>
	/// GetButtonObj
	/// </summary>
	/// <returns>The button object.</returns>
	/// <param name="_button">Button.</param>
	public GameObject GetButtonObj( BUTTON _button )
	{
		if( m_ButtonObj == null || m_ButtonObj.Length == 0 )
		{
			return null;
		}

		// Only an empty array is guarded; an index past the end throws.
		return m_ButtonObj[(int)_button];
	}

	/// <summary>
	/// SetUpButton
	/// </summary>
	/// <param name="_button">表示をセットアップしたいButton</param>
	/// <param name="_active">表示するか</param>
	/// <param name="_str">Text.Labelを変更</param>
	/// <param name="_grayOut">GrayOut</param>
	/// <param name="_spriteName">Spriteを変更</param>
	public void SetUpButton( BUTTON _button ,string _str , bool _active = true, bool _grayOut = false, string _spriteName = "")
	{

		if( m_ButtonObj == null || m_ButtonObj.Length == 0 )
		{
			return;
		}

		Transform targetTf = m_ButtonObj[(int)_button].transform;

		UIUtil.SetActive( targetTf.gameObject , _active );

		// Gray-out is applied even when the button is hidden.
		UIUtil.SetDisableButtonWithLabel( targetTf.gameObject , _grayOut , false );

		// The label must be a child named L_Close, or the lookup fails.
		if( !string.IsNullOrEmpty(_str) )
		{
			// テキストがnullやブランクでなければ
			targetTf.FindChild("L_Close").GetComponent<UILabel>().text = _str;
		}

		if( !string.IsNullOrEmpty(_spriteName) )
		{
			// Spriteのnull,ブランクチェック.
			// ボタンに塗る為のスプライトを変える場合とそうでない場合.
			targetTf.GetComponent<UISprite>().spriteName = _spriteName;
			
			// Both the current sprite and the button's normal sprite are changed, so the new look
			// stays after press states.
			targetTf.GetComponent<UIButton>().normalSprite = _spriteName;
		}
	}

	/// <summary>
	/// モーダルが開くタイミングでAPIをコールする場合
	/// </summary>
	public void CallApi( APIAccessId.ID _id, APIAccessParameter _param , SimpleListCallBack _success , SimpleListCallBack _fail )
	{
		m_apiSuccess = _success;

		m_apiFail = _fail;

		// The lock stays on until apiSuccess or apiFail runs; the handlers are passed by name as
		// strings.
		m_lock = true;

		// APIコール.
		APIAgent.Instance.Access(_id , this ,"apiSuccess" , "apiFail" , _param , false );
	}

	/// <summary>
	/// apiSuccess
	/// API通信成功時.
	/// </summary>
	private void apiSuccess()
	{
		m_lock = false;
		if( m_apiSuccess != null )
		{
			// Each callback is cleared after its one call.
			m_apiSuccess(m_thisComponent);
			m_apiSuccess = null;
		}
	}

	/// <summary>
	/// apiFail
	/// API通信失敗時.
	/// </summary>
	private void apiFail()
	{
		m_lock = false;
		if( m_apiFail != null )
		{
			m_apiFail(m_thisComponent);
			m_apiFail = null;
		}
	}

	/// <summary>
	/// セットアップスクロールビューセクション アイテムのバインド
	/// スクロールビューにアイテムを補充する.
	/// </summary>
	public void SetUpScrollSystem( string _widgetName )
	{
		// Any of the three missing inputs leaves the view untouched.
		if( m_parameterList == null || m_parameterList.Count == 0 )
		{
			// パラメータ辞書がなければ何もしない.
			return;
		}

		if( m_viewSystem == null )
		{
			// ビューシステムがなければ何もしない.
			return;
		}

		if( string.IsNullOrEmpty(_widgetName) )
		{
			// ウィジェット名がnullやブランクなら アイテムをスポーン出来ない（しない）.
			return;
		}
		
		// スクロールビュー用システムの初期化→スクロールビュー用システム にカードデータを設定.
		m_viewSystem.Init();

		// ウィンドウ登録時の深度を設定.
		SetPanelDepthByParent(m_viewSystem.ScrollView.panel, 1);

		// Spawns one _widgetName item per parameter dictionary, then scrolls back to the start.
		m_viewSystem.SetData( _widgetName , m_parameterList );

		m_viewSystem.ScrollView.ResetPosition();
	}

	/// <summary>
	/// OnTapLeftButton
	/// モーダルDOUBLEレイアウト左ボタン専用
	/// </summary>
	public void OnTapLeftButton()
	{
		if( m_lock )
		{
			// リザルト処理等動作中のときは、無視.
			return;
		}

		GetKeyAndAction( "leftAction" );
	}

	/// <summary>
	/// OnTapRightButton
	/// モーダルDOUBLEレイアウト右ボタン専用.
	/// </summary>
	public void OnTapRightButton()
	{
		if( m_lock )
		{
			// リザルト処理等動作中のときは、無視.
			return;
		}

		GetKeyAndAction( "rightAction" );
	}

	/// <summary>
	/// OnTapSingleButton
	/// モーダルSINGLEレイアウト左ボタン専用.
	/// </summary>
	public void OnTapSingleButton()
	{
		if( m_lock )
		{
			// リザルト処理等動作中のときは、無視.
			return;
		}

		GetKeyAndAction( "singleAction" );
	}

	/// <summary>
	/// OnTapHint
	/// ヘルプボタン専用.
	/// </summary>
	public void OnTapHint()
	{
		if( m_lock )
		{
			// リザルト処理等動作中のときは、無視.
			return;
		}
		
		GetKeyAndAction( "hintAction" );
	}

	/// <summary>
	/// GetKeyAndAction
	/// キーに対応するアクションを実行.
	/// </summary>
	private void GetKeyAndAction( string _key )
	{
		SimpleListCallBack action = UIUtil.GetData<SimpleListCallBack>( m_data , _key , null);

		if( action != null )
		{
			action( m_thisComponent );
		}
	}

	/// <summary>
	/// Ignored while an API request is pending.
	/// </summary>
	public override void Hide()
	{
		if (m_lock)
		{
			return;
		}

		base.Hide();
	}
	#endregion
}
