/*
 * Builds a filter dialog for the album from toggle buttons for attribute, rarity, tribe and
 * gender. Initialize gives every shown button a sequential key, starting at 1, in its ButtonValue.
 * Each key maps in m_DictOfRefine to an ObjectState holding the button's type and filter value.
 * OnClickObject and the select-all or release-all handlers flip these states. OnTapRefine groups
 * the selected values by type, passes them to the AlbumMonsterList from the data, and returns a
 * key-to-selected map under "_cache". A later Initialize can restore that map, but only correctly
 * when the same buttons are built in the same order, because the keys depend on that order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupAlbumViewSettings : UIWindow
{
		const string ON_SpriteName = "Button_Square_Alt";
		const string ON_AbilitySpriteName = "Button_Square_Alt";
		const string OFF_SpriteName = "Button_Square_Normal";
		const int ALLVAL = -1;
		const float RARE6_BTN_OFFSET_X = 50.0f;

		/// <summary>
		/// Container x positions, chosen by tribe count through TRIBE_LOCATES.
		/// </summary>
		const float TRIBE_5 = 0.0f;
		const float TRIBE_4 = 65.0f;
		const float TRIBE_3 = 128.0f;
		const float TRIBE_2 = 190.0f;
		const float TRIBE_1 = 250.0f;

		[SerializeField]
		private GameObject[] m_AttributeObjects = new GameObject[5];
		[SerializeField]
		private GameObject[] m_RarityObjects = new GameObject[6];
		[SerializeField]
		private GameObject[] m_TribeObjects = new GameObject[10];
		[SerializeField]
		private GameObject[] m_GenderObjects = new GameObject[4];
		[SerializeField]
		private GameObject m_Tribe2Container;

		/// <summary>
		/// The index is the tribe count minus 6. For example, 6 tribes give 250, 7 give 190 and 10
		/// give 0. Counts of 5 or fewer, or 11 or more, leave the container where it is.
		/// </summary>
		private float[] TRIBE_LOCATES = new float[]{TRIBE_1, TRIBE_2, TRIBE_3, TRIBE_4, TRIBE_5};

		private bool m_IsClicking = false;
		/// <summary>
		/// Keyed by the ButtonValue set on each button, so keys are unique across all four groups.
		/// </summary>
		private Dictionary<int, PopupViewSettings.ObjectState> m_DictOfRefine = null;

		public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
		{
				base.Initialize (data, cb);

				m_DictOfRefine = new Dictionary<int, PopupViewSettings.ObjectState> ();

				// テーブル側のインデックスを排他制御かけやすくするためにネ
				int _dictKey = 1;

				// 属性ボタンの初期化
				for (int _i = 0; _i < m_AttributeObjects.Length; ++_i) {
						PopupViewSettings.ObjectState _objstate = new PopupViewSettings.ObjectState (
																								   false,
																								   PopupViewSettings.TypeOfRefine.ATTRIBUTE,
																								   _i + 1, /* スタブの属性値SLCFRHの内容でやる */
																								   _i);
						UIButton _btn_cmp = m_AttributeObjects [_i].GetComponent<UIButton> ();
						_btn_cmp.ButtonValue = _dictKey;
						UISprite _img_cmp = m_AttributeObjects [_i].GetComponent<UISprite> ();
						GameObject _checkMark = m_AttributeObjects [_i].transform.FindChild ("check").gameObject;
						_objstate.SetButtonSprite (_btn_cmp, _img_cmp, _checkMark);
						m_DictOfRefine.Add (_dictKey, _objstate);
						_dictKey++;
				}

				// レアリティのボタンの初期化
				int _rare6_btn_offset = masterDataManager.Instance.ViewSettingMaxMonsterRare;
				for (int _i = 0; _i < m_RarityObjects.Length; ++_i) {
						// Buttons from index max−1 up are hidden and get no key. With a max of 6,
						// indices 0–4 show values 2–6 and shift right by 50, and index 5 is
						// hidden. With a max of 5, indices 0–3 show values 2–5 with no shift.
						if (_rare6_btn_offset - 1 <= _i) {
								UIUtil.SetActive (m_RarityObjects [_i], false);
						} else {
								if (_rare6_btn_offset == 6) {
										Vector3 _pos = m_RarityObjects [_i].transform.localPosition;
										_pos.x += RARE6_BTN_OFFSET_X;
										m_RarityObjects [_i].transform.localPosition = _pos;
								}
								UIUtil.SetActive (m_RarityObjects [_i], true);
								PopupViewSettings.ObjectState _objstate = new PopupViewSettings.ObjectState (
																										   false,
																										   PopupViewSettings.TypeOfRefine.RARITY,
																										   _i + 2, /* スタブにSLCFRHの内容でやる */
																										   _i);
								UIButton _btn_cmp = m_RarityObjects [_i].GetComponent<UIButton> ();
								_btn_cmp.ButtonValue = _dictKey;
								UISprite _img_cmp = m_RarityObjects [_i].GetComponent<UISprite> ();
								GameObject _checkMark = m_RarityObjects [_i].transform.FindChild ("check").gameObject;
								_objstate.SetButtonSprite (_btn_cmp, _img_cmp, _checkMark);
								m_DictOfRefine.Add (_dictKey, _objstate);
								_dictKey++;
						}
				}

				// 種族のボタンの初期化
				Action<GameObject,int> _extension_action = (_obj,_val ) => {
						if( _obj == null ) return;
						Transform _tribe_texture_trans = _obj.transform.FindChild( "Tribe" );
						if( _tribe_texture_trans == null ) return;
						UITexture _tribe_ui_texture = _tribe_texture_trans.GetComponent<UITexture>();
						if( _tribe_ui_texture == null ) return;
						MonsterManager.SetTribeTexture( _val , _tribe_ui_texture );
				};

				List<MonsterGrepMaster.RootGenre> _tribesnGroup = MonsterManager.monsterGrepMaster.GetOtherRootGenres (MonsterGrepMaster.GREP_OTHER_TYPE.TRIBE);
				if (_tribesnGroup != null && _tribesnGroup.Count > 0) {
						int _index = _tribesnGroup[0].genreDatas.Count - 5 - 1;
						if( _index > -1 && _index < TRIBE_LOCATES.Length ){
								Vector3 _set_pos = this.m_Tribe2Container.transform.localPosition;
								_set_pos.x = this.TRIBE_LOCATES[ _index ];
								m_Tribe2Container.transform.localPosition = _set_pos;
						}
						// InitObjects returns the next free key so the gender buttons continue the
						// sequence.
						_dictKey = InitObjects(_dictKey, PopupViewSettings.TypeOfRefine.TRIBE, _tribesnGroup[0].genreDatas, m_TribeObjects, _extension_action );
				}

				List<MonsterGrepMaster.RootGenre> _gendersGroup = MonsterManager.monsterGrepMaster.GetOtherRootGenres (MonsterGrepMaster.GREP_OTHER_TYPE.GENDER);
				if (_gendersGroup != null && _gendersGroup.Count > 0) {
						_dictKey = InitObjects(_dictKey, PopupViewSettings.TypeOfRefine.GENDER, _gendersGroup[0].genreDatas, m_GenderObjects );
				}

				if (data != null && data.ContainsKey ("_cache")) {
						LoadSettingFromCache (GetData<Dictionary<int, bool>> ("_cache", null));
				}
				
		}

		/// <summary>
		/// Slot i is shown, with genre i's genreId, while i is below the genre count. The counter
		/// stops growing at the first missing genre, so every slot after it is hidden. For example,
		/// 3 genders and 4 slots show 3 buttons and hide the last, while genres beyond the slot
		/// count are ignored.
		/// </summary>
		private int InitObjects(int _dictKey , PopupViewSettings.TypeOfRefine _Type , List<MonsterGrepMaster.GenreData> _rootGenres , GameObject[] _btnRootObjs , Action<GameObject,int> _extAct = null )
		{
				int _genreArrIndex = 0;
				for (int _i = 0; _i < _btnRootObjs.Length; ++_i) {
						if(_rootGenres != null && _rootGenres.Count >= _genreArrIndex + 1 ) {
								PopupViewSettings.ObjectState _objstate = new PopupViewSettings.ObjectState (
																										false,
																										_Type,
																										_rootGenres [_i].genreId,
																										_i);
								UIButton _btn_cmp = _btnRootObjs [_i].GetComponent<UIButton> ();
								_btn_cmp.ButtonValue = _dictKey;
								UISprite _img_cmp = _btnRootObjs [_i].GetComponent<UISprite> ();
								GameObject _checkMark = _btnRootObjs [_i].transform.FindChild ("check").gameObject;
								if( _extAct != null ) {
										_extAct( _btnRootObjs[_i] , _rootGenres [_i].genreId );	
								}
								_objstate.SetButtonSprite (_btn_cmp, _img_cmp, _checkMark);
								_btnRootObjs[_i].SetActive(true);
								m_DictOfRefine.Add (_dictKey, _objstate);
								_dictKey++;
								_genreArrIndex++;
						} else {
								_btnRootObjs[_i].SetActive(false);
						}
				}
				return _dictKey;
		}

		public void OnClickObject (int _keyValue)
		{
				// The value comes from the button's ButtonValue, so it is a key in m_DictOfRefine.
				if (m_IsClicking) // 多重クリック防止の対応
						return;

				m_IsClicking = true;

				if (m_DictOfRefine.ContainsKey (_keyValue)) {
						bool _reverse = m_DictOfRefine [_keyValue].IsSelected;
						m_DictOfRefine [_keyValue].SetONOFF (!_reverse);

						m_IsClicking = false;
				}
		}
		
		public void OnTapRefine ()
		{
				AlbumMonsterList _albumMonsters = GetData<AlbumMonsterList> ("albumList", null);
				// Without an album list, the popup closes and returns no cache.
				if (_albumMonsters == null) {
						Hide ();
						return;
				}

				// 初期化
				List<int>			_att = null;
				List<int>			_rare = null;
				List<int>			_gender = null;
				List<int>			_tribe = null;
				Dictionary<int,bool>	_tmpCache = new Dictionary<int, bool> ();
				// Every key goes into the cache, selected or not, so a reload can also turn
				// buttons off.
				foreach (int _keyVal in m_DictOfRefine.Keys) {
						_tmpCache.Add( _keyVal , m_DictOfRefine[_keyVal].IsSelected );
						if( !m_DictOfRefine[_keyVal].IsSelected ) {
								continue;
						}
						switch (m_DictOfRefine [_keyVal].ObjectType) {
						case PopupViewSettings.TypeOfRefine.ATTRIBUTE:
								// A type's list stays null when none of its buttons is selected,
								// and that null is what gets passed on.
								if (_att == null) {
										_att = new List<int> ();
								}
								_att.Add (m_DictOfRefine [_keyVal].Value);
								break;
						case PopupViewSettings.TypeOfRefine.RARITY:
								if (_rare == null) {
										_rare = new List<int> ();
								}
								_rare.Add (m_DictOfRefine [_keyVal].Value);
								// Rarity buttons start at value 2, so 1 has no button of its own.
								if (m_DictOfRefine [_keyVal].Value == 2) {
										// レアリティ2だったら1を暗黙的に追加しておく
										_rare.Add (1);
								}
								break;
						case PopupViewSettings.TypeOfRefine.GENDER:
								if (_gender == null) {
										_gender = new List<int> ();
								}
								_gender.Add (m_DictOfRefine [_keyVal].Value);
								break;
						case PopupViewSettings.TypeOfRefine.TRIBE:
								if (_tribe == null) {
										_tribe = new List<int> ();
								}
								_tribe.Add (m_DictOfRefine [_keyVal].Value);
								break;
						}
				}

				AddToReturnData ("_cache", _tmpCache);
				// The arguments go in the order attribute, rarity, tribe, gender.
				_albumMonsters.SetRefineMonster(_att, _rare, _tribe, _gender);

				Hide();
		}

		private void LoadSettingFromCache( Dictionary<int,bool> _cacheData )
		{
				if (_cacheData == null) {
						return;
				}

				// Keys missing from the current dictionary, for example hidden rarity buttons, are
				// skipped.
				foreach (int _Key in _cacheData.Keys) {
						if (m_DictOfRefine != null && m_DictOfRefine.ContainsKey (_Key)) {
								m_DictOfRefine [_Key].SetONOFF (_cacheData [_Key]);
						}
				}
		}
	
		public void OnTapAllSelect ()
		{
				_allSelection (true);
		}

		public void OnTapAllRelease ()
		{
				_allSelection (false);
		}

		/// <summary>
		/// Sets every built button, across all four groups, on or off.
		/// </summary>
		private void _allSelection (bool _isAllSelect)
		{
				if (m_DictOfRefine == null) {
						return;
				}

				foreach (int _Key in m_DictOfRefine.Keys) {
						m_DictOfRefine[_Key].SetONOFF( _isAllSelect );
				}
		}

		/// <summary>
		/// Calls to this method are removed at compile time unless DEBUG_VIEW_SETTINGS is defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_VIEW_SETTINGS")]
		private void _DebugLog( object message )
		{
				Debug.Log ("<color=lightblue>[ViewSetting]" + message + "</color>");
		}
}
