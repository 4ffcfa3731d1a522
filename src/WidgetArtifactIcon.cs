/*
 * Renders one artifact slot icon and handles its taps. Initialize and UpdateData feed the same
 * pipeline: _SetData caches the id, master record and level, and _SetArtifactIcon shows or hides
 * the texture. _SetInfoView then toggles overlays from the m_viewBf bit field and the icon type,
 * and _SetTapStatus sets the collider and the tap and long-tap callbacks for that type. OnPress,
 * OnRelease, OnDragOver and Update share m_isPress, m_pressTime and m_isTapLock to tell a tap from
 * a 0.5-second long press, firing at most one of them per touch.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetArtifactIcon : UICommonWidget {
	/// <summary>
	/// コントロールView種類
	/// </summary>
	public enum CTRL_VIEW
	{
		NONE	= 0,			// なし
		RARE	= 1 << 0,		// レア度
		LEVEL	= 1 << 1,		// レベル
		CHECK	= 1 << 2,		// チェックマーク
		NEW		= 1 << 3,		// NEW表示
		LOCK	= 1 << 4,		// 未所持 開放状態
		GRAY	= 1 << 5,		// 暗く表示
		EFTEXT	= 1 << 6,		// エフェクト内容を表示する
		OPENTEXT= 1 << 7,		// スロット開放情報を表示する
		BUSY	= 1 << 8,		// 強化中
		/// <summary>
		/// The aliases share a bit with NEW and LEVEL, and CHECK_GRAY sets two bits. isEnableView
		/// on a combined value is true only when every one of its bits is set.
		/// </summary>
		NEW_ICON = NEW,
		DATA = 1 << 9,
		GROUP = 1 << 10,
		LV = LEVEL,
		OVERLAY = 1 << 11,
		CHECK_GRAY = CHECK | GRAY,
		ADVICE = 1 << 12,
	}

	/// <summary>
	/// アーティファクトアイコンタイプ
	/// </summary>
	public enum TYPE
	{
		/// <summary>
		/// NONE matches no case in _SetTapStatus, so it sets no callbacks and leaves the collider
		/// as it was; UpdateData also reads NONE as keeping the current type.
		/// </summary>
		NONE = 0,					// ぬる
		DEFAULT,					// デフォルト(情報なし)
		QUEST_CONFIRM,				// クエスト確認表示
		PARTY_EDIT_SLOT,			// パーティ編集画面・スロット部分
		PARTY_EDIT_LIST,			// パーティ編集画面・リスト部分
		PARTY_EDIT_LIST_UNSELECTABLE,	// パーティ編集画面・リスト部分・選択不能な場合
		PARTY_TOP,					// パーティ画面上部スロット表示
		MULTI_LOBBY,				// マルチロビー表示
		PARTY_EDIT_MINISLOT,		// パーティ編集画面・編集ミニスロット部分
		PARTY_DETAIL,				// パーティ詳細 / レベルをプロパティに定義してある値にする
	}

	private const float LONG_TAP_SEC = 1f;

	[SerializeField]
	private UITexture textureIcon;				// アイコンTexture

	[SerializeField]
	private GameObject objectRare;				// レア度表示(大)
	[SerializeField]
	private UILabel labelRare;					// レア度表示ラベル(大)

	[SerializeField]
	private GameObject objectRare_L;			// レア度表示(小)
	[SerializeField]
	private UILabel labelRare_L;				// レア度表示ラベル(小)

	[SerializeField]
	private GameObject objectLv;				// レベル表示(大)
	[SerializeField]
	private UILabel labelLvTitle;				// レベル表示ラベル(大)
	[SerializeField]
	private UILabel labelLv;					// レベル表示ラベル(大)

	[SerializeField]
	private GameObject objectLv_L;				// レベル表示(小)
	[SerializeField]
	private UILabel labelLvTitle_L;				// レベル表示ラベル(小)
	[SerializeField]
	private UILabel labelLv_L;					// レベル表示ラベル(小)

	[SerializeField]
	private GameObject objectMark;				// チェックマーク

	[SerializeField]
	private GameObject objectNew;				// NEWマーク

	[SerializeField]
	private GameObject objectLock;				// ロック状態

	[SerializeField]
	private UILabel labelEffText;				// 効果内容

	[SerializeField]
	private UILabel labelOpenText;				// スロット開放情報

	[SerializeField]
	private UILabel labelBusy;					// 強化中

	/// <summary>
	/// Starts at 0, which _SetArtifactIcon and _SetTapStatus treat as an empty slot, as they do any
	/// id of 0 or below.
	/// </summary>
	private int m_artifactId;					// アーティファクトID
	private int m_index;						// オブジェクトが扱うスロットのインデックス

	private int m_lv;
	
	private TYPE m_iconType;					// 表示タイプ
	
	private System.Action<int> m_targetCallback;	// 対象のコールバック

	private System.Action<int> m_tapCallback;		// Tapしたタイミングで発火するコールバック
	private System.Action		 m_longTapingCallback;	//longTapしたタイミングで発火するコールバック
	private bool	m_isPress;						// 押下しているかのフラグ
	private bool m_isTapLock;	// longTapが発生していた場合、releaseからtapを抜くためのフラグ。
	private float m_pressTime;
	/// <summary>
	/// Bit field of CTRL_VIEW values. Initialize replaces it wholesale; UpdateData changes it bit
	/// by bit.
	/// </summary>
	private int	m_viewBf;							// viewビットフラグ

	/// <summary>
	/// Cached master record, fetched again only when the id changes. The rarity, level and effect
	/// overlays stay hidden while it is null.
	/// </summary>
	private ArtifactMasterCache m_afMasterData;
	
	#region property
	public TYPE IconType { get { return m_iconType; } }
	#endregion


	#region LIFE CYCLE
	
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize (data, cb);
		
		// Touch state and the tap callback are cleared before the preload check, so a preloading
		// instance starts with no press pending.
		m_isPress = false;
		m_isTapLock = false;
		m_tapCallback = null;
		m_viewBf = 0;
		m_lv = 0;

		// While preloading, nothing beyond this reset runs: no data, overlay or collider setup
		// happens.
		if (UIManager.IsPreloading ())
			return;

		// アーティファクトデータ
		var data_artifact = this.GetData<UserArtifactData>("UserArtifactData");
		var _artifactId = 0;
		var _level      = 0;
		// A UserArtifactData object takes priority; the artifactId and level keys are read only
		// when it is absent.
		if( data_artifact != null )
		// fromPartyEditからクラスでもらえた場合
		{
			_artifactId = data_artifact.ArtifactId;
			_level		= data_artifact.Level;
		}
		else
		// fromPartyPickerからparametersでもらえた場合
		{
			_artifactId = UIUtil.GetData<int>(data, "artifactId", 0);
			_level 		= UIUtil.GetData<int>(data, "level", 0);
		}

		// インデックス値受け取り
		m_index = UIUtil.GetData<int>(data, "index", 0);

		// タイプ取得
		m_iconType = UIUtil.GetData<TYPE>(data, "iconType", TYPE.DEFAULT);
		
		// ビューフラグ取得
		m_viewBf = UIUtil.GetData<int>(data, "viewBf", 0);
		
		// 対象用コールバック取得
		m_targetCallback = UIUtil.GetData<System.Action<int>>(data, "callback", null);

		// データ設定
		_SetData( _artifactId, _level );
		
		// アーティファクトアイコン設定
		_SetArtifactIcon();
		
		// 情報ビュー設定
		_SetInfoView();
		
		// タップ状態設定
		_SetTapStatus();
	}
	
	public void UpdateData( Dictionary<string, object> _param )
 	{
		// The new dictionary replaces m_data, which the detail popup callback later reads for
		// KEY_CONFIRM.
		m_data = _param;

		// アーティファクト、レベル取得
		var _artifactId = UIUtil.GetData<int>(_param, "artifactId", 0);
		var _level 		= UIUtil.GetData<int>(_param, "level", 0);
		
		// タイプ取得
		var _type = UIUtil.GetData<TYPE>(_param, "iconType", TYPE.NONE);

		// ビュー制御(セット)
		var _setView = UIUtil.GetData<CTRL_VIEW>(_param, "setView", CTRL_VIEW.NONE);

		// ビュー制御(キャンセル)
		var _cancelView = UIUtil.GetData<CTRL_VIEW>(_param, "cancelView", CTRL_VIEW.NONE);

		// ビュー制御(セット)いずれかの値が指定されているなら、ビューを設定する
		if( _setView != CTRL_VIEW.NONE ){
			// Set runs before cancel, so a flag named in both setView and cancelView ends up
			// cleared. Unlike Initialize, the existing bits are kept rather than replaced.
			setView(_setView);
		}
		// ビュー制御(キャンセル)いずれかの値が指定されているなら、ビューをキャンセルする
		if( _cancelView != CTRL_VIEW.NONE ){
			cancelView(_cancelView);
		}

		// タイプ設定
		if( _type != TYPE.NONE ){
			// A missing iconType key yields NONE, which keeps the current type.
			m_iconType = _type;
		}
		
		// データ設定
		_SetData(_artifactId, _level);
		
		// アーティファクトアイコン設定
		_SetArtifactIcon();
		
		// 情報ビュー設定
		_SetInfoView();
		
		// タップ状態設定
		_SetTapStatus();
	}
	
	public void UpdateListIndex( int _index )
	{
		// Only the index changes: the one passed to the tap callback and used for the slot-open
		// lookup. Nothing is redrawn until the next data update.
		m_index = _index;
	}
	
	public int GetArtifactId()
	{
		return this.m_artifactId;
	}
	
	/// <summary>
	/// ボタン押下割り込みイベント
	/// </summary>
	public void OnPress()
	{
		// Presses are ignored while locked by a drag or a long press that already fired; the
		// following release clears the lock.
		if (m_isTapLock) return;

		// タップ開始時間格納
		m_pressTime = Time.time;
		// タップ中フラグ更新
		m_isPress = true;
	}
	

	public void OnRelease()
	{
		// A locked release only clears state, so a touch that was dragged or already long-pressed
		// fires nothing more.
		if (m_isTapLock) {
			m_isPress = false;
			m_pressTime = Time.time;
			m_isTapLock = false;
			return;
		}
		// longTap発生時はtap(push)イベントを抜く
		if( Time.time - m_pressTime > 0.5f ){
			_OnLongTapRelease();
		} else {
			// 押下終了
			_OnTapRelease();
		}
		
		// タップ中フラグ更新
		m_isPress = false;
		// タップ開始時間初期化
		m_pressTime = Time.time;
	}
	
	/// <summary>
	/// ボタンドラッグ割り込みイベント
	/// </summary>
	public void OnDragOver()
	{
		// Marks the touch as a drag, so its release triggers neither a tap nor a long tap.
		m_isTapLock = true;
		m_isPress = false;
	}
	#endregion
	
	#region EVENT FUNCTION
	/// <summary>
	/// 押下終端処理
	/// </summary>
	private void _OnTapRelease()
	{
		// 押下終了時のコールバックあり
		if( m_tapCallback != null ){
			// The slot index is passed so the callback's owner can tell which icon was tapped.
			m_tapCallback.Invoke(m_index);
		}
	}
	
	/// <summary>
	/// 長押し判定からのリリース
	/// </summary>
	private void _OnLongTapRelease()
	{
		// 長押し中のコールバックあり
		if( m_longTapingCallback != null ){
			m_longTapingCallback.Invoke();
		}
	}
	
	
	void Update () {
		// 押下中
		if( m_isPress ){
			// 長押し判定(0.5秒?)
			if( Time.time - m_pressTime > 0.5f ){
				// Checked every frame while pressed. A press at 2.0 fires here in the first frame
				// after 2.5.
				_OnLongTaping();	
			}
		}
	}

	/// <summary>
	/// 長押し処理
	/// </summary>
	private void _OnLongTaping()
	{
		if( !m_isPress ){
			return;
		}
		// 長押し中のコールバックあり
		if( m_longTapingCallback != null ){
			// After the callback the lock is set and the press is cleared. Update therefore does
			// not fire it again, and the later release only unlocks.
			m_longTapingCallback.Invoke();
		}
		
		//強制的にタップ終了時にRelease処理が走らないように、再度OnReleaseを呼んでも無効になるようにする
		m_isTapLock = true;
		// タップ中フラグ更新
		m_isPress = false;
		// タップ開始時間初期化
		m_pressTime = Time.time;
	}
	#endregion

	#region PRIVATE FUNCTION

	/// <summary>
	/// アーティファクトアイコン設定
	/// </summary>
	private void _SetArtifactIcon()
	{
		// Ids of zero or below hide the texture instead of loading one.
		if( m_artifactId <= 0 ){
			_SetEmpty();
			return;
		}
		
		_SetArtifactIconTexture();
	}
	
	/// <summary>
	/// 表示情報設定
	/// </summary>
	private void _SetInfoView()
	{
		// レア度設定
		if( isEnableView( CTRL_VIEW.RARE ) && m_afMasterData != null ){
			// ビッグフォント以外
			if( !_IsBigFont() ){
				// QUEST_CONFIRM and PARTY_TOP use the _L objects and every other type uses the
				// regular ones; only one object of each pair is active.
				objectRare.SetActive(true);
				objectRare_L.SetActive(false);
				labelRare.text = m_afMasterData.Rarity.ToString();
			} else {
				objectRare.SetActive(false);
				objectRare_L.SetActive(true);
				labelRare_L.text = m_afMasterData.Rarity.ToString();
			}
		} else {
			objectRare.SetActive(false);
			objectRare_L.SetActive(false);
		}
		
		// レベル設定
		if( isEnableView( CTRL_VIEW.LEVEL ) && m_afMasterData != null)
		{
			// ビッグフォント以外
			if( !_IsBigFont() ){
				objectLv.SetActive(true);
				objectLv_L.SetActive(false);
				labelLv.text = m_lv.ToString();
			} else {
				objectLv.SetActive(false);
				objectLv_L.SetActive(true);
				labelLv_L.text = m_lv.ToString();
			}
		}else{
			objectLv.SetActive(false);
			objectLv_L.SetActive(false);
		}
		
		// チェック設定
		if( isEnableView( CTRL_VIEW.CHECK ) ){
			objectMark.SetActive(true);
		}else{
			objectMark.SetActive(false);
		}

		// NEW設定
		if( isEnableView( CTRL_VIEW.NEW ) ){
			objectNew.SetActive(true);
		}else{
			objectNew.SetActive(false);
		}

		// 未所持 開放設定
		if( isEnableView( CTRL_VIEW.LOCK ) ){
			objectLock.SetActive(true);
		}else{
			objectLock.SetActive(false);
		}

		// グレー設定
		if( isEnableView( CTRL_VIEW.GRAY ) ){
			// _SetGray also turns the collider off for gray and on otherwise. However,
			// _SetTapStatus runs after this in both entry points and sets the collider again for
			// every type except NONE.
			_SetGray(true);
		}else{
			_SetGray(false);
		}

		// エフェクト内容
		if( isEnableView( CTRL_VIEW.EFTEXT ) && m_afMasterData != null ){
			labelEffText.gameObject.SetActive(true);
			labelEffText.text = m_afMasterData.Name; // 現状、エフェクト内容はMSTアーティファクトテーブルのNameに入っている				
		}else{
			labelEffText.gameObject.SetActive(false);
		}

		// スロット開放内容
		if( isEnableView( CTRL_VIEW.LOCK ) &&		// ロック表示中
			isEnableView( CTRL_VIEW.OPENTEXT ) &&	// 開放情報表示中
			m_index >= 0 ){							// インデックスが有効
			// 開放情報表示
			var _openUserRank = Singleton<ArtifactManager>.Instance.GetSlotOpenUserRank( m_index );
			labelOpenText.gameObject.SetActive(true);
			labelOpenText.text = UIUtil.Format( UIManager.LocalizeKey("ARTIFACT_ICON_SLOT_OPEN_TEXT", "ランク{0}\nで開放"), _openUserRank );
		}else{
			labelOpenText.gameObject.SetActive(false);
		}

		// 強化中マーク
		UIUtil.SetActive( labelBusy, isEnableView( CTRL_VIEW.BUSY ) );
	}
	
	/// <summary>
	/// データ設定
	/// </summary>
	/// <param name="_artifactId">アーティファクトID</param>
	/// <param name="_level">レベル</param>
	private void _SetData( int _artifactId, int _level )
	{
		// The master record is fetched again only when the id changes; an unchanged id keeps the
		// cached record.
		if( _artifactId != m_artifactId ){
			// アーティファクトマスターデータ設定
			m_afMasterData = Singleton<ArtifactManager>.Instance.GetArtifactMaster( _artifactId );
			m_artifactId = _artifactId;
		}

		// A level of zero or below keeps the previous level, so an UpdateData without a level key
		// leaves it unchanged. Initialize has already reset it to 0.
		if( _level > 0 ){
			// レベル
			m_lv = _level;
		}
	}

	/// <summary>
	/// Emptyアイコン設定
	/// </summary>
	private void _SetEmpty()
	{
		// アイコン非表示
		if( textureIcon != null ){
			// Only the texture is hidden; the overlays are handled separately by _SetInfoView.
			textureIcon.enabled = false;
		}
	}
	
	/// <summary>
	/// アーティファクトアイコン設定
	/// </summary>
	private void _SetArtifactIconTexture()
	{
		// アーティファクトアイコンテクスチャー取得
		Texture icon = AssetManager.GetArtifactIconTexture( m_artifactId );
		// If no texture is returned, the previous texture and its enabled state stay as they were.
		if( icon != null && textureIcon != null ){
			textureIcon.mainTexture = icon;
			textureIcon.enabled = true;
		}
	}
	
	/// <summary>
	/// タッチステータス設定
	/// </summary>
	private void _SetTapStatus()
	{
		// 初期化
		m_tapCallback = null;
		// Both callbacks are cleared first, so a type change cannot keep the previous type's
		// handlers.
		m_longTapingCallback = null;
		
		// 詳細情報表示コールバック
		System.Action infoCallback = ( ) =>
		{
			// 表示
			var _window = UIManager.GetWindowLike("PopupItemListDetail");
			// The detail modal opens only when no such window is already shown, so repeated
			// presses do not stack popups.
			if( _window == null ){
				var _param = new Dictionary<string, object> {
					{ "artifactId", m_artifactId }
				};
				// Only PARTY_DETAIL passes the icon's own level, under the artifactLv key.
				if (m_iconType == TYPE.PARTY_DETAIL) {
					_param.Add ("artifactLv", m_lv);
				}

				//確認画面用の表示を使用するか
				_param[PopupItemListDetail.KEY_CONFIRM] = UIUtil.GetData<bool>(m_data, PopupItemListDetail.KEY_CONFIRM, false);

				UIManager.ShowModal("PopupItemListDetail", _param );
			}
		};
		
		// By type: the edit slot and list types send a tap to the target callback and a long press
		// to the details. PARTY_TOP has only the long press, and PARTY_DETAIL opens details on
		// either. The remaining listed types disable the collider. Empty slots with id 0 or below
		// get no collider in any listed type.
		switch( m_iconType ){
			// デフォルト( 操作しない )
			case TYPE.DEFAULT:
				_SetCollider(false);
				break;
			// クエスト確認表示( 操作しない )
			case TYPE.QUEST_CONFIRM:
				_SetCollider(false);
				break;
			//	パーティ編集画面・スロット部分
			case TYPE.PARTY_EDIT_SLOT:
			// パーティ編集画面・リスト部分
			case TYPE.PARTY_EDIT_LIST:
			// パーティ編集画面・リスト部分・非選択可能
			case TYPE.PARTY_EDIT_LIST_UNSELECTABLE:
				// 台紙有り無しでコリジョン制御
				if(m_artifactId <= 0){
					_SetCollider(false);
				}else{
					_SetCollider(true);
					// パーティ選択・アーティファクト画面では、押下はok
					m_tapCallback = m_targetCallback;
					// 長押しウィンドウ表示
					m_longTapingCallback = infoCallback;
				}
				break;
			// パーティ画面上部スロット表示
			case TYPE.PARTY_TOP:
				// 台紙有り無しでコリジョン制御
				if(m_artifactId <= 0){
					_SetCollider(false);
				}else{
					_SetCollider(true);
					// アーティファクトの長押しで詳細
					m_longTapingCallback = infoCallback;
				}
				break;
			// マルチロビー表示
			case TYPE.MULTI_LOBBY:
				_SetCollider(false);
				break;
			// パーティ編集画面・編集ミニスロット部分
			case TYPE.PARTY_EDIT_MINISLOT:
				_SetCollider(false);
				break;
			// パーティ詳細
			case TYPE.PARTY_DETAIL:
				if(m_artifactId <= 0){
					_SetCollider(false);
				}else{
					_SetCollider(true);
					// プロパティ表示はタップ時
					m_tapCallback = x => { if (infoCallback != null) { infoCallback.Invoke(); } };
					// アーティファクトの長押しで詳細
					m_longTapingCallback = infoCallback;
				}
				break;
		}
	}

	private bool isEnableView( CTRL_VIEW ctrlView ){
		// Every bit of the flag must be set. For example, with m_viewBf 5 (RARE|CHECK), RARE is
		// enabled but CHECK_GRAY (36) is not, since 5 & 36 is 4.
		return ( ( m_viewBf & (int)ctrlView ) == (int)ctrlView );
	}

	private void setView( CTRL_VIEW ctrlView ){
		m_viewBf |= (int)ctrlView;
	}

	private void cancelView( CTRL_VIEW ctrlView ){
		// XOR clears the flag's bits within the low 16. For example, m_viewBf 9 (RARE|NEW)
		// cancelled with NEW (8) gives mask 0xFFF7 and result 1. Any bits above the low 16 are
		// cleared as well.
		int bitMask = 0xFFFF; //下位16ビットがすべて1であるビット
		bitMask  ^= (int)ctrlView; //クリアしたいビットだけ反転
		m_viewBf &= bitMask;
	}
	
	/// <summary>
	/// コリジョン設定
	/// </summary>
	/// <param name="_enabled"></param>
	private void _SetCollider( bool _enabled )
	{
		// このゲームオブジェクトのコリジョンを取得して有効無効を設定する
		BoxCollider collider = base.GetComponent<BoxCollider>();
		// Icons without a BoxCollider are left untouched.
		if( collider != null ){
			collider.enabled = _enabled;
		}
	}

	/// <summary>
	/// グレー設定
	/// </summary>
	private void _SetGray( bool _isGray )
	{
		_SetCollider( !_isGray );
		// One colour, white or gray, is applied to every part that is recoloured below.
		Color32 color = Color.white;
		if( _isGray ){
			color = Color.gray;
		}
		if( textureIcon != null ){
			textureIcon.color = color;
		}

		// 階層深すぎて見にくいので分解していく
		if( _IsBigFont() ){ // ビッグフォント版
			// 下地
			UISprite objRareImage = objectRare_L.transform.FindChild("IMAGE").gameObject.GetComponent<UISprite>();
			if( objRareImage != null ){
				objRareImage.color = color;
			}

			// RarityRankの数値ラベル
			UILabel lblRareNum = objectRare_L.transform.FindChild("NUM").gameObject.GetComponent<UILabel>();
			if( lblRareNum != null ){
				lblRareNum.color = color;
			}
		}else{ // 小型アイコン版
			// 下地
			UISprite objRareImage = objectRare.transform.FindChild("IMAGE").gameObject.GetComponent<UISprite>();
			if( objRareImage != null ){
				objRareImage.color = color;
			}

			// RarityRankの数値ラベル
			UILabel lblRareNum = objectRare.transform.FindChild("NUM").gameObject.GetComponent<UILabel>();
			if( lblRareNum != null ){
				lblRareNum.color = color;
			}
		}

		if( _IsBigFont() ){ // ビッグフォント版
			if( labelLvTitle_L != null ){
				labelLvTitle_L.color = color;
			}
			
			if( labelLv_L != null ){
				labelLv_L.color = color;
			}
		} else {
			if( labelLvTitle != null ){
				labelLvTitle.color = color;
			}
			
			if( labelLv != null ){
				labelLv.color = color;
			}
		}

		// The NEW mark and the effect label are tinted too; the lock object keeps its own colour.
		UISprite objNewImage = objectNew.GetComponent<UISprite>();
		if( objNewImage != null ){
			objNewImage.color = color;
		}

		if( labelEffText != null ){
			labelEffText.color = color;
		}

		// ロックは対象外
	}

	/// <summary>
	/// 大きいフォントのアイテムアイコンを切り替えるか
	/// </summary>
	/// <returns><c>true</c>, if font was bigd, <c>false</c> otherwise.</returns>
	private bool _IsBigFont(){
		// Only QUEST_CONFIRM and PARTY_TOP use the large variants; NONE falls through to false.
		switch( m_iconType ){
			case TYPE.DEFAULT:	// デフォルト
			case TYPE.PARTY_EDIT_SLOT:	// パーティ編集画面・スロット部分
			case TYPE.PARTY_EDIT_LIST:	// パーティ編集画面・リスト部分
			case TYPE.PARTY_EDIT_LIST_UNSELECTABLE:	// パーティ編集画面・リスト部分・選択不能
			case TYPE.MULTI_LOBBY:	// マルチロビー表示
			case TYPE.PARTY_EDIT_MINISLOT:	// パーティ編集画面・編集ミニスロット部分
			case TYPE.PARTY_DETAIL: // パーティ詳細
				return false;
			case TYPE.QUEST_CONFIRM:	// クエスト確認
			case TYPE.PARTY_TOP: // パーティ画面・上部スロット部分
				return true;
		}
		return false;
	}
	#endregion
}
