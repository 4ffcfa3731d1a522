/*
 * Builds and runs a filter popup for a monster list. Initialize gives every selectable entry an
 * ObjectState in one dictionary, m_DictOfRefine, under a running integer key. That key is also
 * stored in each visible button's ButtonValue, so a click hands the key back and the handler looks
 * the state up. Entries come from fixed button arrays (attributes, rarities, two main ability
 * groups) and from grouped master-data lists through InitObjects, which registers one visible root
 * button per group and one hidden child state per group item. Clicking a root button opens a
 * detail modal, and the selections it returns are written back into the child states. DoRefine
 * gathers the selected values by kind, passes them to MonsterManager.SetGrep and caches the
 * selection map and free word so the next Initialize restores them; m_IsClicking is a re-entry
 * guard shared by the click handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ObjStateDic = System.Collections.Generic.Dictionary<int, PopupViewSettings.ObjectState>;

/// <summary>
/// Popup window whose whole selection state lives in m_DictOfRefine; every public method below
/// reads or changes that state and then refreshes the matching widgets and tab badges.
/// </summary>
public class PopupViewSettings : UIWindow
{

    // 表示ページタイプ
    //  AbilityTab：特性と特技を並べて表示
    //  SkillsTab ：種族特技と形態特技を並べて表示
    //  OtherTab  ：属性、レアリティ、特技以外の項目を表示
    public enum TAB_TYPE
    {
        ABILITY = 0,
        SKILLS,
        OTHER,

        /// <summary>
        /// MAX is the number of tabs, not a tab itself; it sizes the tab arrays and bounds the
        /// badge loop in UpdateTabNotice.
        /// </summary>
        MAX
    }

    /// <summary>
    /// Kind of each entry in m_DictOfRefine. ROOT* kinds are group buttons whose Value is the
    /// group's position in its master list, or ALLVAL. Their child kinds, as returned by
    /// GetChildType, are hidden entries whose Value is the genre id searched on. SKILLFORM is a
    /// visible button kind with no child entries.
    /// </summary>
    public enum TypeOfRefine
    {
        NONE = 0,
        ATTRIBUTE,      // 属性
        RARITY,         // レアリティ
        ABILITY,        // 特技
        SKILL,          // 種族特技
        SKILLFORM,      // 形態特技
        ROOTABILITY,    // 特技（大項目）
        ROOTSKILL,      // 種族特技（大項目）
        REBIRTH,        // 転生
        GENDER,         // 性別
        ROOTREBIRTH,    // 転生（大項目）
        ROOTGENDER,     // 性別（大項目）
        ROOTTRIBE,      // 部族（大項目）
        TRIBE,          // 部族
        ROOTSOULBURST,  // ソウルバースト（大項目）
        SOULBURST       // ソウルバースト
    }

    /// <summary>
    /// Selection flag, kind and value for one dictionary entry, plus the widgets that show it for
    /// visible entries. Child entries created in InitObjects never get widgets, so Button, Sprite
    /// and GObject stay null for them.
    /// </summary>
    public class ObjectState
    {
        public bool IsSelected;
        public TypeOfRefine ObjectType;
        public int Value;
        public UIButton Button;
        public UISprite Sprite;
        public GameObject GObject;

        /// <summary>
        /// Stores only the flag, kind and value; widgets are attached later through
        /// SetButtonSprite.
        /// </summary>
        public ObjectState(bool _isSelect, TypeOfRefine _type, int _value, int _index)
        {
            IsSelected = _isSelect;
            ObjectType = _type;
            Value = _value;
        }

        /// <summary>
        /// Attaches the widgets and forces the off look with the check mark hidden, without
        /// touching IsSelected. The look can differ from the flag until SetONOFF runs, which
        /// Initialize does for every entry through _allReset.
        /// </summary>
        public void SetButtonSprite(UIButton _button, UISprite _sprite, GameObject _go)
        {
            Button = _button;
            Sprite = _sprite;
            GObject = _go;
            Sprite.spriteName = OFF_SpriteName;
            Button.normalSprite = OFF_SpriteName;
            GObject.SetActive(false);
        }

        /// <summary>
        /// Sets IsSelected first, then redraws only when Sprite is set, so child entries without
        /// widgets change just the flag. Only Sprite is null-checked; Button and GObject are
        /// attached together with it in SetButtonSprite.
        /// </summary>
        public void SetONOFF(bool _isSelect)
        {
            if (_isSelect == false)
            {
                IsSelected = _isSelect;
                if (Sprite == null) return;

                Sprite.spriteName = OFF_SpriteName;
                Button.normalSprite = OFF_SpriteName;
                GObject.SetActive(false);
            }
            else
            {
                IsSelected = _isSelect;
                if (Sprite == null) return;

                // ABILITY entries take ON_AbilitySpriteName and all other kinds take
                // ON_SpriteName; the name goes to both the sprite and the button's normalSprite.
                if (ObjectType == TypeOfRefine.ABILITY)
                {
                    Sprite.spriteName = ON_AbilitySpriteName;
                    Button.normalSprite = ON_AbilitySpriteName;
                    GObject.SetActive(true);
                }
                else
                {
                    Sprite.spriteName = ON_SpriteName;
                    Button.normalSprite = ON_SpriteName;
                    GObject.SetActive(true);
                }
            }
        }
    }

	private const string ON_SpriteName = "Button_Square_Alt";
    private const string ON_AbilitySpriteName = "Button_Square_Alt";
	private const string OFF_SpriteName = "Button_Square_Normal";

    // -1≡全て
    private const int ALLVAL = -1;
    /// <summary>
    /// Horizontal shift, in local units, added to each shown rarity button when the maximum rarity
    /// is 6.
    /// </summary>
    private const float RARE6_BTN_OFFSET_X = 50f;

    #region SerializeField

    /// <summary>
    /// Attribute buttons; entry i gets Value i + 1, so with the default five buttons the Values run
    /// from 1 to 5.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject[] m_AttributeObjects = new UnityEngine.GameObject[5];    // 属性のボタン

    /// <summary>
    /// Rarity buttons; only indices below the maximum rarity minus one become entries, and entry i
    /// gets Value i + 2.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject[] m_RarityObjects = new UnityEngine.GameObject[6]; // レアリティのボタン

    /// <summary>
    /// Heading for the first main ability group, set from the name of that group's first root
    /// genre.
    /// </summary>
    [SerializeField]
    private UILabel m_AbilityMain1Label = null;
    [SerializeField]
    private UILabel m_AbilityMain2Label = null;
    /// <summary>
    /// Buttons for the first main ability group; buttons beyond the group's genre count are hidden
    /// and get no entry.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject[] m_AbilityMain1Objects = new UnityEngine.GameObject[8]; // 特性のボタン
    [SerializeField]
    private UnityEngine.GameObject[] m_AbilityMain2Objects = new UnityEngine.GameObject[8]; // 特技のボタン
    /// <summary>
    /// Filled by InitObjects from index 0 with no all button, one button per skill root genre.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject[] m_SkillObjects = new UnityEngine.GameObject[6];        // 種族特技のボタン
    [SerializeField]
    private UnityEngine.GameObject[] m_SkillFormObjects = new UnityEngine.GameObject[10];    // 形態特技のボタン
    /// <summary>
    /// Shared by the tribe, other ability, rebirth, gender and soulburst groups, each taking the
    /// slots right after the previous group's roots. Each InitObjects call hides every slot after
    /// its own roots, and the next call shows again the slots it fills.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject[] m_OtherObjects = new UnityEngine.GameObject[15]; // その他のボタン

    [SerializeField]
    private UIInput m_FreeWordInput = null;
    /// <summary>
    /// Toggle for the free word option; its look follows
    /// MonsterManager.Instance.ViewSettingFreeWordOption through _UpdateFreewordOption.
    /// </summary>
    [SerializeField]
    private UIButton m_FreeWordOptionBtn = null;
    [SerializeField]
    private UnityEngine.GameObject m_FreeWordOptionCheck;

    // Tab : [0] : Abilities, [1] : Skills, [2] : Other
    [SerializeField]
    private UnityEngine.GameObject[] m_Tabs = new UnityEngine.GameObject[(int)TAB_TYPE.MAX];
    /// <summary>
    /// Indexed like m_Tabs: ChangeTab shows m_Tabs and m_TabGroupRoots for the chosen index and
    /// m_TabsOff for every other index.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject[] m_TabsOff = new UnityEngine.GameObject[(int)TAB_TYPE.MAX];

    /// <summary>
    /// One badge per tab, shown by UpdateTabNotice when any selected entry counts toward that tab.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject[] m_TabBadges = new UnityEngine.GameObject[(int)TAB_TYPE.MAX];
    [SerializeField]
    private UnityEngine.GameObject[] m_TabGroupRoots = new UnityEngine.GameObject[(int)TAB_TYPE.MAX];

    #endregion SerializeField

    /// <summary>
    /// Re-entry guard: each guarded handler returns at once while it is true. OnClickObject leaves
    /// it set while the detail modal is open and clears it in the modal callback.
    /// </summary>
    private bool m_IsClicking;
    /// <summary>
    /// Every selectable entry under the running key. Keys start at 1. The key is also written to
    /// each visible button's ButtonValue, and to GenreData.viewSettingKeyId for child entries, so
    /// both can find their state again.
    /// </summary>
    private ObjStateDic m_DictOfRefine;

    // ----------------------------------------------

    // 各オブジェクトの初期値と情報を設定して保持
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        m_IsClicking = false;

        m_DictOfRefine = new ObjStateDic();

        // Keys are handed out in a fixed order: attributes, rarities, main abilities 1 and 2,
        // skills, skill forms, then the other groups. A cached selection from ViewSettingCache
        // therefore maps back to the same entries only while the master data and button counts
        // stay the same.
        int keyIdx = 1;

        // ---------------------
        // 属性
        for (int i = 0; i < m_AttributeObjects.Length; i++)
        {
            // Value i + 1: the first attribute button has Value 1 and the fifth has Value 5.
            var objState = new ObjectState(false, TypeOfRefine.ATTRIBUTE, (i + 1), i);
            UIButton btn = m_AttributeObjects[i].GetComponent<UIButton>();
            btn.ButtonValue = keyIdx;

            UISprite sprite = m_AttributeObjects[i].GetComponent<UISprite>();
            // Each button needs a child named check; if FindChild finds none, reading .gameObject
            // throws.
            GameObject goCheck = m_AttributeObjects[i].transform.FindChild("check").gameObject;
            objState.SetButtonSprite(btn, sprite, goCheck);
            m_DictOfRefine.Add(keyIdx, objState);

            keyIdx++;
        }

        // ---------------------
        // レアリティ
        int maxMonsterLanke = masterDataManager.Instance.ViewSettingMaxMonsterRare;
        for (int i = 0; i < m_RarityObjects.Length; i++)
        {
            // Only indices below max - 1 become entries. With max 6 and six buttons, i 0 to 4 are
            // shown with Values 2 to 6 and i 5 is hidden. With max 5, i 0 to 3 are shown with
            // Values 2 to 5. Hidden buttons get no key.
            if ((maxMonsterLanke - 1) <= i)
            {
                // 最大レアリティを超える分は非表示
                UIUtil.SetActive(m_RarityObjects[i], false);
            }
            else
            {
                // ☆6表示時はボタン位置をずらす
                if (maxMonsterLanke == 6)
                {
                    // Adds the offset to the button's current local position, moving each shown
                    // button right by RARE6_BTN_OFFSET_X.
                    Vector3 offset = m_RarityObjects[i].transform.localPosition;
                    offset.x += RARE6_BTN_OFFSET_X;
                    m_RarityObjects[i].transform.localPosition = offset;
                }

                UIUtil.SetActive(m_RarityObjects[i], true);

                var objState = new ObjectState(false, TypeOfRefine.RARITY, i + 2, i);
                UIButton btn = m_RarityObjects[i].GetComponent<UIButton>();
                btn.ButtonValue = keyIdx;

                UISprite sprite = m_RarityObjects[i].GetComponent<UISprite>();
                GameObject goCheck = m_RarityObjects[i].transform.FindChild("check").gameObject;
                objState.SetButtonSprite(btn, sprite, goCheck);
                m_DictOfRefine.Add(keyIdx, objState);

                keyIdx++;
            }
        }

        // ---------------------
        // 特性
        var rootGenres_MainAbility1 = MonsterManager.monsterGrepMaster.GetAbilityRootGenres(MonsterGrepMaster.GREP_ABILITY_TYPE.ABILITY_MAIN_1);
        // Only the first root genre of the group is read; its genreDatas fill the buttons in
        // order.
        m_AbilityMain1Label.text = rootGenres_MainAbility1[0].name;
        var AbilityData = rootGenres_MainAbility1[0].genreDatas;

        for (int i = 0; i < m_AbilityMain1Objects.Length; i++)
        {
            // Count >= i + 1 means a genre exists at index i. With 5 genres, buttons 0 to 4 are
            // used and the rest are hidden.
            if (AbilityData.Count >= (i + 1))
            {
                // Value is the genre id, which DoRefine passes to
                // MonsterManager.AddAbilitySearchId when the entry is selected.
                var objState = new ObjectState(false, TypeOfRefine.ABILITY, AbilityData[i].genreId, i);
                // ラベル変更
                UILabel label = m_AbilityMain1Objects[i].transform.FindChild("Label").GetComponent<UILabel>();
                label.text = AbilityData[i].name;

                UIButton btn = m_AbilityMain1Objects[i].GetComponent<UIButton>();
                btn.ButtonValue = keyIdx;

                UISprite sprite = m_AbilityMain1Objects[i].GetComponent<UISprite>();
                GameObject goCheck = m_AbilityMain1Objects[i].transform.FindChild("check").gameObject;
                // The icon is set only when a master record exists for the genre id; the button is
                // registered with or without one.
                var record = MasterDataAssets.GetAbilityRecordBySearchGrpId(AbilityData[i].genreId);
                // nullが残っているのでチェック入れてる
                if (null != record)
                {
                    var icon = m_AbilityMain1Objects[i].transform.FindChild("icon").gameObject;
                    if (icon != null)
                    {
                        MonsterManager.SetAbilityIconTexture(record.AbilityId, icon.GetComponent<UITexture>());
                    }
                }
                objState.SetButtonSprite(btn, sprite, goCheck);
                m_AbilityMain1Objects[i].SetActive(true);
                m_DictOfRefine.Add(keyIdx, objState);

                keyIdx++;
            }
            else
            {
                m_AbilityMain1Objects[i].SetActive(false);
            }
        }

        // ---------------------
        // 特技
        var rootGenres_MainAbility2 = MonsterManager.monsterGrepMaster.GetAbilityRootGenres(MonsterGrepMaster.GREP_ABILITY_TYPE.ABILITY_MAIN_2);
        m_AbilityMain2Label.text = rootGenres_MainAbility2[0].name;
        var AbilityData2 = rootGenres_MainAbility2[0].genreDatas;
        // Same steps as the first main ability group, continuing the same key sequence so the two
        // groups never share a key.
        for (int i = 0; i < m_AbilityMain2Objects.Length; i++)
        {
            if (AbilityData2.Count >= (i + 1))
            {
                var objState = new ObjectState(false, TypeOfRefine.ABILITY, AbilityData2[i].genreId, i);
                // ラベル変更
                UILabel label = m_AbilityMain2Objects[i].transform.FindChild("Label").GetComponent<UILabel>();
                label.text = AbilityData2[i].name;

                UIButton btn = m_AbilityMain2Objects[i].GetComponent<UIButton>();
                btn.ButtonValue = keyIdx;

                UISprite sprite = m_AbilityMain2Objects[i].GetComponent<UISprite>();
                GameObject goCheck = m_AbilityMain2Objects[i].transform.FindChild("check").gameObject;
                var record = MasterDataAssets.GetAbilityRecordBySearchGrpId(AbilityData2[i].genreId);
                // nullが残っているのでチェック入れてる
                if (null != record)
                {
                    var icon = m_AbilityMain2Objects[i].transform.FindChild("icon").gameObject;
                    if (icon != null)
                    {
                        MonsterManager.SetAbilityIconTexture(record.AbilityId, icon.GetComponent<UITexture>());
                    }
                }
                objState.SetButtonSprite(btn, sprite, goCheck);
                m_AbilityMain2Objects[i].SetActive(true);
                m_DictOfRefine.Add(keyIdx, objState);

                keyIdx++;
            }
            else
            {
                m_AbilityMain2Objects[i].SetActive(false);
            }
        }

        // ---------------------
        // 種族特技
        keyIdx = InitObjects(keyIdx, TypeOfRefine.ROOTSKILL, TypeOfRefine.SKILL, MonsterManager.monsterGrepMaster.GetSkillRootGenres, m_SkillObjects, 0, false);

        // ---------------------
        // 形態特技
        keyIdx = InitObjects(keyIdx, TypeOfRefine.SKILLFORM, TypeOfRefine.NONE, MonsterManager.monsterGrepMaster.GetSkillFormRootGenres, m_SkillFormObjects, 0, false);


        List<MonsterGrepMaster.RootGenre> rootGenresList;

        // Next free slot in m_OtherObjects, advanced by each group's root count. For example, 2
        // tribe roots and 3 other ability roots put the first rebirth button at slot 5. A null
        // list adds nothing.
        int onlyOtherObjectsIdx = 0;

        // 部族
        rootGenresList = MonsterManager.monsterGrepMaster.GetOtherRootGenres(MonsterGrepMaster.GREP_OTHER_TYPE.TRIBE);
        keyIdx = InitObjects(keyIdx, TypeOfRefine.ROOTTRIBE, TypeOfRefine.TRIBE, rootGenresList, m_OtherObjects, onlyOtherObjectsIdx, false);
        if (rootGenresList != null) onlyOtherObjectsIdx += rootGenresList.Count;

        // 一般能力
        rootGenresList = MonsterManager.monsterGrepMaster.GetAbilityRootGenres(MonsterGrepMaster.GREP_ABILITY_TYPE.ABILITY_OTHER);
        // Children of the other ability groups use the ABILITY kind like the main ability buttons
        // but have no Button, which UpdateTabNotice uses to badge them on the OTHER tab.
        keyIdx = InitObjects(keyIdx, TypeOfRefine.ROOTABILITY, TypeOfRefine.ABILITY, rootGenresList, m_OtherObjects, onlyOtherObjectsIdx, false);
        if (rootGenresList != null) onlyOtherObjectsIdx += rootGenresList.Count;

        // 転生
        rootGenresList = MonsterManager.monsterGrepMaster.GetOtherRootGenres(MonsterGrepMaster.GREP_OTHER_TYPE.REBIRTH);
        keyIdx = InitObjects(keyIdx, TypeOfRefine.ROOTREBIRTH, TypeOfRefine.REBIRTH, rootGenresList, m_OtherObjects, onlyOtherObjectsIdx, false);
        if (rootGenresList != null) onlyOtherObjectsIdx += rootGenresList.Count;

        // 性別
        rootGenresList = MonsterManager.monsterGrepMaster.GetOtherRootGenres(MonsterGrepMaster.GREP_OTHER_TYPE.GENDER);
        keyIdx = InitObjects(keyIdx, TypeOfRefine.ROOTGENDER, TypeOfRefine.GENDER, rootGenresList, m_OtherObjects, onlyOtherObjectsIdx, false);
        if (rootGenresList != null) onlyOtherObjectsIdx += rootGenresList.Count;

        // ソウルバースト
        rootGenresList = MonsterManager.monsterGrepMaster.GetOtherRootGenres(MonsterGrepMaster.GREP_OTHER_TYPE.SOULBURST);
        keyIdx = InitObjects(keyIdx, TypeOfRefine.ROOTSOULBURST, TypeOfRefine.SOULBURST, rootGenresList, m_OtherObjects, onlyOtherObjectsIdx, false);
        if (rootGenresList != null) onlyOtherObjectsIdx += rootGenresList.Count;


        // ---------------------
        // 初期化

        // リセットする    
        _allReset();
        // The _allReset just before this turns attributes and rarities on, turns everything else
        // off and clears the free word; tab 0 is then shown.
        ChangeTab(0);

        // Restores the free word cached by the last DoRefine, or clears the input when none is
        // cached.
        if (string.IsNullOrEmpty(MonsterManager.Instance.ViewSettingFreeWordCache))
        {
            _freewordReset();
        }
        else
        {
            _freewordReset(MonsterManager.Instance.ViewSettingFreeWordCache);
        }
        // The change listener is added after the first value is set; _freewordReset has already
        // called _onFreewordChenged directly for that value.
        m_FreeWordInput.onChange.Add(new EventDelegate(this, "_onFreewordChenged"));

        // Applies the stored option flag to the option button's look.
        _UpdateFreewordOption(MonsterManager.Instance.ViewSettingFreeWordOption);

        // A selection map cached by the last DoRefine overrides the defaults from _allReset, and
        // keys missing from the current dictionary are skipped. Both branches end by refreshing
        // the tab badges.
        if (null != MonsterManager.Instance.ViewSettingCache)
        {
            LoadSettingFromCache(MonsterManager.Instance.ViewSettingCache);
        }
        else
        {
            UpdateTabNotice();
        }
    }

    public override void Hide() 
    {
        base.Hide();
    }


    // すべて・以外項目初期化（共通関数区別用）
    // _rtype  : ルートの部位タイプ指定
    // _gobjs  : ボタンオブジェクト配列
    // _keyIdx : オブジェクトキー
    private void InitZeroButton(TypeOfRefine rtype, GameObject[] gobjs, int keyIdx)
    {
        // Creates an all entry on slot 0 with Value ALLVAL and starts it selected; OnClickObject
        // treats an entry with Value ALLVAL as the exclusive all option of its kind.
        var objState = new ObjectState(false, rtype, ALLVAL, 0);

        // シルバー版TextLocalizeコンポーネントが入っているのでなるべく動的な変化はつけれないように
        gobjs[0].transform.FindChild("Label").GetComponent<UILabel>().text = UIManager.LocalizeKey("VIEW_SETTING_ALL", "全て");

        UIButton btn = gobjs[0].GetComponent<UIButton>();
        btn.ButtonValue = keyIdx;

        UISprite sprite = gobjs[0].GetComponent<UISprite>();
        GameObject goCheck = gobjs[0].transform.FindChild("check").gameObject;
        objState.SetButtonSprite(btn, sprite, goCheck);
        objState.SetONOFF(true);
        m_DictOfRefine.Add(keyIdx, objState);
    }

    // ルートオブジェクト設定初期化
    //  子要素がある場合は_childType設定 ない場合はTypeOfRefine.NONE →　ROOTXXXの場合は関係ない
    private int InitObjects(int _dictKey, TypeOfRefine _rootType, TypeOfRefine _childType, List<MonsterGrepMaster.RootGenre> _rootGenres, GameObject[] _btnRootObjs, int _btnRootObjIdx = 0, bool _initZeroBtn = true)
    {
        // Fills _btnRootObjs from _btnRootObjIdx onward. Each root genre gets one visible button,
        // followed in key order by hidden child entries for its genreDatas, and every remaining
        // slot is hidden; the next unused key is returned. For example, starting at key 20 with
        // two roots of 3 and 2 genres gives root 20, children 21 to 23, root 24, children 25 and
        // 26, and returns 27.
        int objIdx = _btnRootObjIdx;
        if (_initZeroBtn)
        {
            InitZeroButton(_rootType, _btnRootObjs, _dictKey);
            _dictKey++;
            objIdx++;
        }

        int onlyChildIndex = 0;
        int onlyRootIndex = 0;
        for (int i = objIdx; i < _btnRootObjs.Length; i++)
        {
            // onlyRootIndex walks the roots, and once all of them are placed the else branch hides
            // the leftover slots.
            if (_rootGenres != null && _rootGenres.Count >= (onlyRootIndex + 1))
            {
                int root_id = onlyRootIndex; // IdがNewTableでvarcharなので一時的にIndexとして用いている

                // 通常は先頭のみによって設定されるので無視
                if (IsRootType(_rootType) == false)
                {
                    // Non-root kinds, SKILLFORM here, take the root's first genre id, so the
                    // button filters on that id directly.
                    root_id = _rootGenres[onlyRootIndex].genreIds[0];
                }

                // For root kinds, Value is the position in _rootGenres, and OnClickObject uses it
                // to index the same list again.
                var objState = new ObjectState(false, _rootType, root_id, i);

                // ラベル変更
                UILabel label = _btnRootObjs[i].transform.FindChild("Label").GetComponent<UILabel>();
                label.text = _rootGenres[onlyRootIndex].name;

                UIButton btn = _btnRootObjs[i].GetComponent<UIButton>();
                btn.ButtonValue = _dictKey;

                UISprite sprite = _btnRootObjs[i].GetComponent<UISprite>();
                GameObject goCheck = _btnRootObjs[i].transform.FindChild("check").gameObject;
                objState.SetButtonSprite(btn, sprite, goCheck);
                _btnRootObjs[i].SetActive(true);
                m_DictOfRefine.Add(_dictKey, objState);

                _dictKey++;

                List<MonsterGrepMaster.GenreData> genreDatas = _rootGenres[onlyRootIndex].genreDatas;

                onlyRootIndex++;

                // Roots with no genre list, or calls with _childType NONE, add no child entries.
                if (genreDatas == null || _childType == TypeOfRefine.NONE) continue;


                foreach (var data in genreDatas)
                {
                    var childObjState = new ObjectState(false, _childType, data.genreId, onlyChildIndex);
                    m_DictOfRefine.Add(_dictKey, childObjState);

                    // Storing the key on the master-data GenreData lets OnClickObject copy each
                    // child's state onto the genre before opening the detail modal.
                    data.viewSettingKeyId = _dictKey;
                    _dictKey++;
                    onlyChildIndex++;
                }
            }
            else
            {
                _btnRootObjs[i].SetActive(false);
            }
        }

        return _dictKey;
    }

    // ---------------------------------------------
    // 属性・レアリティ・一般能力・転生・性別／ボタンを押したとき
    public void OnClickObject(int _keyValue) 
    {
        // Ignores the click while another guarded handler or the detail modal is still in
        // progress.
        if (m_IsClicking) { return; }
        m_IsClicking = true;

        // A key that is not in the dictionary only clears the guard.
        if (m_DictOfRefine.ContainsKey(_keyValue) == true)
        {
            bool isOn = m_DictOfRefine[_keyValue].IsSelected;

            // Root group buttons and SKILLFORM take the group path; every other kind just toggles
            // in the else branch below.
            if (m_DictOfRefine[_keyValue].ObjectType == TypeOfRefine.ROOTABILITY
                || m_DictOfRefine[_keyValue].ObjectType == TypeOfRefine.ROOTSKILL
                || m_DictOfRefine[_keyValue].ObjectType == TypeOfRefine.SKILLFORM
                || m_DictOfRefine[_keyValue].ObjectType == TypeOfRefine.ROOTTRIBE
                || m_DictOfRefine[_keyValue].ObjectType == TypeOfRefine.ROOTREBIRTH
                || m_DictOfRefine[_keyValue].ObjectType == TypeOfRefine.ROOTGENDER
                || m_DictOfRefine[_keyValue].ObjectType == TypeOfRefine.ROOTSOULBURST
                )
            {
                // An all entry can only be turned on here, so clicking it while it is on leaves it
                // on. Turning it on switches off every other entry of the same kind.
                if (m_DictOfRefine[_keyValue].Value == ALLVAL)
                {
                    // 全ての項目がクリックされた場合は排他で全ての項目以外をOFFにする
                    if (isOn == false)
                    {
                        // 状態変更
                        m_DictOfRefine[_keyValue].SetONOFF(!isOn);

                        // 排他ボタン更新
                        UpdateExclusiveButton(m_DictOfRefine[_keyValue].ObjectType, _keyValue);

                    }

                    m_IsClicking = false;
                }
                else
                {
                    // SKILLFORM buttons toggle in place without the detail modal, since
                    // InitObjects gave them no child entries.
                    if (m_DictOfRefine[_keyValue].ObjectType == TypeOfRefine.SKILLFORM)
                    {
                        // 状態変更 特殊処理は行わない（天候（なし）の排他制御を行わない）
                        m_DictOfRefine[_keyValue].SetONOFF(!isOn);

                        UpdateTabNotice();
                        m_IsClicking = false;
                    }
                    else
                    {
                        Dictionary<string, object> data = new Dictionary<string, object>();

                        List<MonsterGrepMaster.RootGenre> rootGenrelist = null;
                        ListPartViewSettingsDetail.PART_TYPE partType = ListPartViewSettingsDetail.PART_TYPE.NONE;

                        // Fetches the same list InitObjects used for this kind, so Value, the
                        // root's list position, picks the matching root genre.
                        switch (m_DictOfRefine[_keyValue].ObjectType)
                        {
                            case TypeOfRefine.ROOTSKILL:
                                rootGenrelist = MonsterManager.monsterGrepMaster.GetSkillRootGenres;
                                partType = ListPartViewSettingsDetail.PART_TYPE.SKILL;
                                break;
                            case TypeOfRefine.ROOTABILITY:
                                rootGenrelist = MonsterManager.monsterGrepMaster.GetAbilityRootGenres(MonsterGrepMaster.GREP_ABILITY_TYPE.ABILITY_OTHER);
                                partType = ListPartViewSettingsDetail.PART_TYPE.ABILITY;
                                break;
                            case TypeOfRefine.ROOTREBIRTH:
                                rootGenrelist = MonsterManager.monsterGrepMaster.GetOtherRootGenres(MonsterGrepMaster.GREP_OTHER_TYPE.REBIRTH);
                                partType = ListPartViewSettingsDetail.PART_TYPE.REBIRTH;
                                break;
                            case TypeOfRefine.ROOTGENDER:
                                rootGenrelist = MonsterManager.monsterGrepMaster.GetOtherRootGenres(MonsterGrepMaster.GREP_OTHER_TYPE.GENDER);
                                partType = ListPartViewSettingsDetail.PART_TYPE.GENDER;
                                break;
                            case TypeOfRefine.ROOTTRIBE:
                                rootGenrelist = MonsterManager.monsterGrepMaster.GetOtherRootGenres(MonsterGrepMaster.GREP_OTHER_TYPE.TRIBE);
                                partType = ListPartViewSettingsDetail.PART_TYPE.TRIBE;
                                break;
                            case TypeOfRefine.ROOTSOULBURST:
                                rootGenrelist = MonsterManager.monsterGrepMaster.GetOtherRootGenres(MonsterGrepMaster.GREP_OTHER_TYPE.SOULBURST);
                                partType = ListPartViewSettingsDetail.PART_TYPE.SOULBURST;
                                break;
                            default:
                                Debug.LogError("irregular RootType=" + m_DictOfRefine[_keyValue].ObjectType);
                                m_IsClicking = false;
                                return;
                        }

                        // 絞り込み画面の表示状態をキー項目に反映する
                        foreach (MonsterGrepMaster.GenreData gd in rootGenrelist[m_DictOfRefine[_keyValue].Value].genreDatas)
                        {
                            // Copies each child's current flag onto its GenreData through
                            // viewSettingKeyId, so the modal starts from the present selection.
                            gd.isSelected = m_DictOfRefine[gd.viewSettingKeyId].IsSelected;
                        }
                        data.Add("RootGenre", rootGenrelist[m_DictOfRefine[_keyValue].Value]);
                        data.Add("partType", partType);
                        data.Add("rootKeyId", _keyValue);

                        // The callback reads selectDict (entry key to selected flag) and rootKeyId
                        // from the result. It acts only when both are present and the key is above
                        // 0, and it clears the guard whether it acts or not.
                        UIManager.ShowModal("PopupViewSettingsDetail", data, (dict) =>
                        {
                            Dictionary<int, bool> exchangedict = UIUtil.GetData<Dictionary<int, bool>>(dict, "selectDict", null);
                            int currentRootKeyId = UIUtil.GetData<int>(dict, "rootKeyId", 0);

                            if (exchangedict != null && currentRootKeyId > 0)
                            {
                                // 絞り込み詳細画面で全選択されたか
                                var childType = GetChildType(m_DictOfRefine[currentRootKeyId].ObjectType);
                                bool childTypeIsZERO_SELECT_ENABLE = false;
                                if (childTypeIsZERO_SELECT_ENABLE)
                                {
                                    // 排他ボタン更新
                                    UpdateExclusiveButton(childType, 0);
                                }

                                // 絞り込み詳細画面から全OFFで戻ってきたか
                                bool isAllOff = true;
                                // Flags are written straight to IsSelected without SetONOFF.
                                // isAllOff stays true only if every returned flag is false.
                                foreach (KeyValuePair<int, bool> item in exchangedict)
                                {
                                    // 設定情報を絞り込み画面に渡す
                                    m_DictOfRefine[item.Key].IsSelected = item.Value;
                                    if (item.Value)
                                    {
                                        isAllOff = false;
                                    }
                                }

                                // If any returned flag is on, the root button is turned on and any
                                // ALLVAL entry of the root kind is turned off.
                                if (isAllOff == true)
                                {
                                    if (childTypeIsZERO_SELECT_ENABLE)
                                    {
                                        // 全てのチェックがない場合は全てのON/OFFの制御をする
                                        UpdateOnOnlyAll(m_DictOfRefine[currentRootKeyId].ObjectType);
                                    }
                                    else
                                    {
                                        // Nothing was picked in the modal. If no entry of the
                                        // child kind is selected anywhere, UpdateOnOnlyAll turns
                                        // on any ALLVAL entry of the root kind and turns off every
                                        // other root button of that kind; otherwise only this root
                                        // button is turned off. For ROOTABILITY the child kind
                                        // ABILITY also covers the main ability buttons, so any of
                                        // them being on takes the second path.
                                        if (IsOff(childType))
                                        {
                                            // 全ての状態がOFFだったらONにする
                                            UpdateOnOnlyAll(m_DictOfRefine[currentRootKeyId].ObjectType);
                                        }
                                        else
                                        {
                                            // 他の項目がONのときはルートボタンをOFFにする
                                            m_DictOfRefine[currentRootKeyId].SetONOFF(false);
                                        }
                                    }
                                }
                                else
                                {
                                    // ON OFFの状態設定
                                    m_DictOfRefine[currentRootKeyId].SetONOFF(true);

                                    if (childTypeIsZERO_SELECT_ENABLE)
                                    {
                                        // 排他ボタン更新
                                        UpdateExclusiveButton(m_DictOfRefine[currentRootKeyId].ObjectType, currentRootKeyId);
                                    }
                                    else
                                    {
                                        // 全てのチェックがあったら全てをOFF
                                        UpdateOffOnlyAll(m_DictOfRefine[currentRootKeyId].ObjectType);
                                    }
                                }
                                // Badges are refreshed only when the modal returned usable data.
                                UpdateTabNotice();
                            }
                            m_IsClicking = false;
                        }, false);
                    }
                }
            }
            else
            {
                // 状態変更
                m_DictOfRefine[_keyValue].SetONOFF(!isOn);

                UpdateTabNotice();

                m_IsClicking = false;
            }
        }
        else
        {
            m_IsClicking = false;
        }
    }

    public void OnClickFreewordOption()
    {
        // Flips the stored option in MonsterManager and redraws the button; this handler does not
        // check m_IsClicking.
        _UpdateFreewordOption(!MonsterManager.Instance.ViewSettingFreeWordOption);
    }

    private void _UpdateFreewordOption(bool isEnable)
    {
        UISprite freewordOptionSprite = null;
        if (m_FreeWordOptionBtn != null)
        {
            freewordOptionSprite = m_FreeWordOptionBtn.GetComponent<UISprite>();
        }
        // The flag is saved to MonsterManager even when the button or its sprite is missing; only
        // the redraw is skipped then.
        MonsterManager.Instance.ViewSettingFreeWordOption = isEnable;
        if (m_FreeWordOptionBtn != null && freewordOptionSprite != null)
        {
            if (isEnable)
            {
                UIUtil.SetActive(m_FreeWordOptionCheck, true);
                freewordOptionSprite.spriteName = ON_SpriteName;
                m_FreeWordOptionBtn.normalSprite = ON_SpriteName;
            }
            else
            {
                UIUtil.SetActive(m_FreeWordOptionCheck, false);
                freewordOptionSprite.spriteName = OFF_SpriteName;
                m_FreeWordOptionBtn.normalSprite = OFF_SpriteName;
            }
        }
    }

    // 「 全解除 」　ボタンを押したとき
    public void InitSelect()
    {
        if (m_IsClicking) { return; }
        m_IsClicking = true;

        // Full reset: attributes and rarities on, everything else off, free word cleared, tab 0
        // shown, badges updated, and the free word option set back to on.
        _allReset();
        ChangeTab(0);

        // タブのバッジ更新
        UpdateTabNotice();

        // フリーワードオプション初期化
        _UpdateFreewordOption(true);

        m_IsClicking = false;
    }

    // 「 全ON 」　ボタンを押したとき
    public void AllSelect()
    {
        if (m_IsClicking) { return; }
        m_IsClicking = true;

        // Turns every entry on, including hidden child entries and any ALLVAL entries; the free
        // word is left as it is.
        _allSelection(true);

        m_IsClicking = false;
    }

    // 「 全OFF 」　ボタンを押したとき
    public void AllRelease()
    {
        if (m_IsClicking) { return; }
        m_IsClicking = true;        

        // Turns every entry off, attributes and rarities included, unlike InitSelect, then clears
        // the free word and turns the option back on.
        _allSelection(false);
        _freewordReset();
        _UpdateFreewordOption(true);

        m_IsClicking = false;
    }

    // 全て選択状態にするかどうか
    private void _allSelection(bool _isAllSelect)
    {
        // SetONOFF redraws visible buttons and changes only the flag on child entries.
        foreach (int key in m_DictOfRefine.Keys)
        {
            m_DictOfRefine[key].SetONOFF(_isAllSelect);
        }

        UpdateTabNotice();
    }

    private void _allReset()
    {
        // Does not refresh the tab badges; both callers follow with UpdateTabNotice, directly or
        // through LoadSettingFromCache.
        foreach (int key in m_DictOfRefine.Keys)
        {
            if (m_DictOfRefine[key].ObjectType == TypeOfRefine.ATTRIBUTE
                || m_DictOfRefine[key].ObjectType == TypeOfRefine.RARITY)
            {
                m_DictOfRefine[key].SetONOFF(true);
            }
            else
            {
                m_DictOfRefine[key].SetONOFF(false);
            }
        }

        // フリーワードの初期化
        _freewordReset();
    }

    private void _freewordReset(string _value = "")
    {
        if (m_FreeWordInput != null)
        {
            // UpdateLabel makes the shown text follow the new value, and the placeholder is then
            // worked out again from it.
            m_FreeWordInput.value = _value;
            m_FreeWordInput.UpdateLabel();
        }
        _onFreewordChenged();
    }

    private void _onFreewordChenged()
    {
        string value = m_FreeWordInput.value;
        // Empty input shows the localized prompt as defaultText; otherwise defaultText takes the
        // typed value.
        if (string.IsNullOrEmpty(value))
        {
            m_FreeWordInput.defaultText = UIManager.LocalizeKey("KEYWORDS_INPUT", "請輸入關鍵字");
        }
        else
        {
            m_FreeWordInput.defaultText = value;
        }
    }

    private void UpdateTabNotice()
    {
        // One flag per TAB_TYPE, set as soon as any selected entry maps to that tab.
        bool[] tabBadges = new bool[3];
        //indexed by TAB_TYPE enum
        //  0:特性と特技
        //  1:種族特技と形態特技
        //  2:他のタブ

        foreach (int key in m_DictOfRefine.Keys)
        {
            switch (m_DictOfRefine[key].ObjectType)
            {
                case TypeOfRefine.ABILITY: // 特性
                    // Main ability buttons have a Button; ABILITY children from the other ability
                    // groups have none, so a selected child badges the OTHER tab instead.
                    if (m_DictOfRefine[key].Button != null)
                    {
                        if (tabBadges[(int)TAB_TYPE.ABILITY] == false && m_DictOfRefine[key].IsSelected)
                        {
                            tabBadges[(int)TAB_TYPE.ABILITY] = true;
                        }
                    }
                    else
                    {
                        // 特技
                        if (tabBadges[(int)TAB_TYPE.OTHER] == false && m_DictOfRefine[key].IsSelected)
                        {
                            tabBadges[(int)TAB_TYPE.OTHER] = true;
                        }
                    }
                    break;
                // Root buttons, attributes and rarities never raise a badge; a root group's
                // selection counts through its children.
                case TypeOfRefine.NONE:
                case TypeOfRefine.ATTRIBUTE:   // 属性
                case TypeOfRefine.RARITY:      // レアリティ
                case TypeOfRefine.ROOTABILITY: // 一般能力（大項目）
                case TypeOfRefine.ROOTSKILL:   // 種族特技（大項目）
                case TypeOfRefine.ROOTREBIRTH: // 転生（大項目）
                case TypeOfRefine.ROOTGENDER:  // 性別（大項目）
                case TypeOfRefine.ROOTTRIBE:   // 部族
                case TypeOfRefine.ROOTSOULBURST:// ソウルバースト（大項目）
                    // 大項目
                    break;
    

                case TypeOfRefine.SKILL:      // 種族特技
                case TypeOfRefine.SKILLFORM:  // 形態特技
                    if (tabBadges[(int)TAB_TYPE.SKILLS] == false && m_DictOfRefine[key].IsSelected)
                    {
                        tabBadges[(int)TAB_TYPE.SKILLS] = true;
                    }
                    break;

                // TRIBE, REBIRTH, GENDER and SOULBURST children land here and badge the OTHER tab.
                default: // その他
                    if (tabBadges[(int)TAB_TYPE.OTHER] == false && m_DictOfRefine[key].IsSelected)
                    {
                        tabBadges[(int)TAB_TYPE.OTHER] = true;
                    }
                    break;
            }
        }

        // Bounded by both the array length and MAX, so a shorter m_TabBadges array just skips the
        // missing tabs.
        for (int i = 0; i < m_TabBadges.Length && i < (int)TAB_TYPE.MAX; i++)
        {
            m_TabBadges[i].SetActive(tabBadges[i]);
        }
    }

    // 実行ボタン押したとき
    public void DoRefine()
    {
        // The guard is set and left set here; the window hides at the end.
        if (m_IsClicking) { return; }
        m_IsClicking = true;

        // Each list stays null until a selected entry of its kind is found, so a kind with nothing
        // selected reaches SetGrep as null rather than as an empty list.
        List<int> valArr = null; ;//属性
        List<int> rareArr = null; ;//レアリティ
        List<int> skillArr = null; ;//種族特技
        List<int> formArr = null; ;//形態特技
        List<int> rebirthArr = null;
        List<int> genderArr = null;
        List<int> tribeArr = null;
        List<int> soulburstArr = null;

        // 絞り込みデータ初期化
        MonsterManager.ClearGrepData();

        // 現在の設定状態コピー（絞り込み条件的には同義だが、チェック状態が違う分を検索で排除されてしまう見た目へのズレが危惧されるため渡すgrepデータはフィルタリング）
        Dictionary<int, bool> copyObjectState = new Dictionary<int, bool>();

        // チェックされている条件をリストに格納する
        foreach (int key in m_DictOfRefine.Keys)
        {
            // Every entry's flag, selected or not, goes into the copy that the next Initialize
            // restores.
            copyObjectState.Add(key, m_DictOfRefine[key].IsSelected);

            if (m_DictOfRefine[key].IsSelected == false)
            {
                // 未選択は無視
                continue;
            }

            switch (m_DictOfRefine[key].ObjectType)
            {
                case TypeOfRefine.ATTRIBUTE:
                    if (valArr == null) { valArr = new List<int>(); }
                    valArr.Add(m_DictOfRefine[key].Value);
                    break;
                case TypeOfRefine.RARITY:
                    if (rareArr == null) { rareArr = new List<int>(); }
                    rareArr.Add(m_DictOfRefine[key].Value);//選択したものをリストに格納
                    // ☆6表示中は　☆5 の選択に☆6も加える
                    if (m_DictOfRefine[key].Value == 2)
                    {
                        // A selected rarity entry with Value 2 also adds Value 1, so that one
                        // button filters on both; rareArr gets 2 and then 1.
                        rareArr.Add(1);
                    }
                    break;
                case TypeOfRefine.ABILITY: // 特性
                    // Ability ids go straight to MonsterManager instead of into a list;
                    // ClearGrepData above runs before any of them are added.
                    MonsterManager.AddAbilitySearchId(m_DictOfRefine[key].Value);//選択したものをリストに格納
                    break;
                case TypeOfRefine.SKILL: // 種族特徴
                    if (skillArr == null) { skillArr = new List<int>(); }
                    skillArr.Add(m_DictOfRefine[key].Value);//選択したものをリストに格納
                    break;
                case TypeOfRefine.SKILLFORM: // 形態特徴
                    // SKILLFORM values of 0 or below are left out of formArr.
                    if (m_DictOfRefine[key].Value > 0)
                    {
                        // MEMO: 絞込時に天候絞込みが反映されなかったよって
                        if (formArr == null) { formArr = new List<int>(); }
                        formArr.Add(m_DictOfRefine[key].Value);//選択したものをリストに格納
                    }
                    break;
                case TypeOfRefine.REBIRTH:
                    if (rebirthArr == null) { rebirthArr = new List<int>(); }
                    rebirthArr.Add(m_DictOfRefine[key].Value);//選択したものをリストに格納
                    break;
                case TypeOfRefine.GENDER:
                    if (genderArr == null) { genderArr = new List<int>(); }
                    genderArr.Add(m_DictOfRefine[key].Value);//選択したものをリストに格納
                    break;
                case TypeOfRefine.TRIBE:
                    if (tribeArr == null) { tribeArr = new List<int>(); }
                    tribeArr.Add(m_DictOfRefine[key].Value);//選択したものをリストに格納
                    break;
                case TypeOfRefine.SOULBURST:
                    if (soulburstArr == null) { soulburstArr = new List<int>(); }
                    soulburstArr.Add(m_DictOfRefine[key].Value);//選択したものをリストに格納
                    break;
                default:
                    break;
            }
        }

        // An empty or missing input leaves string.Empty.
        string freeWord = string.Empty;
        if (m_FreeWordInput != null && string.IsNullOrEmpty(m_FreeWordInput.value) == false) 
        {
            freeWord = m_FreeWordInput.value;
        }

        // ----------------
        // 検索実行
		string fwOption = freeWord;
        // The lists are passed by position: attributes, rarities, skills, forms, rebirth, gender,
        // tribe and soulburst, then null, the free word and 0.
        MonsterManager.SetGrep(valArr, rareArr, skillArr, formArr, rebirthArr, genderArr, tribeArr, soulburstArr, null, fwOption, 0);


        // ----------------
        // メモリ内にも状態を保存
        MonsterManager.Instance.ViewSettingCache = copyObjectState;
        // These caches feed the next Initialize: the selection map through LoadSettingFromCache
        // and the word through _freewordReset.
        MonsterManager.Instance.ViewSettingFreeWordCache = freeWord;

        // ---------------------
        // 画面処理終了
        AddToReturnData("GO", 1);
        Hide();
    }

    // タブを押したとき
    public void OnTab(int _btnVal)
    {
        if (m_IsClicking) { return; }
        m_IsClicking = true;

        // The button value is used directly as the tab index; an index outside 0 to MAX - 1 hides
        // every tab page and shows every off tab.
        int tabIdx = _btnVal;

        ChangeTab(tabIdx);

        UpdateTabNotice();

        m_IsClicking = false;
    }

    private void ChangeTab(int _tabIdx)
    {
        // Walks m_Tabs and indexes m_TabsOff and m_TabGroupRoots with the same counter, so both
        // need at least as many elements as m_Tabs.
        int tabNo = 0;
        foreach (GameObject go in m_Tabs)
        {
            // タブGO表示
            go.SetActive(tabNo == _tabIdx);

            // 非タブGO表示
            m_TabsOff[tabNo].SetActive(!(tabNo == _tabIdx));
            m_TabGroupRoots[tabNo].SetActive(tabNo == _tabIdx);

            tabNo++;
        }
    }

    private void LoadSettingFromCache(Dictionary<int, bool> _cacheData)
    {        
        if (_cacheData == null)
        {
            return;
        }
        
        foreach (int key in _cacheData.Keys)
        {
            // Only keys that exist now are applied; entries not in the cache keep the state
            // _allReset gave them.
            if (m_DictOfRefine != null && m_DictOfRefine.ContainsKey(key))
            {
                m_DictOfRefine[key].SetONOFF(_cacheData[key]);
            }
        }

        UpdateTabNotice();
    }

    // 自身以外のボタンをOFFにする
    private void UpdateExclusiveButton(TypeOfRefine btnType, int _selectedKey)
    {
        // Matches by kind across the whole dictionary, not by group, so every other entry of
        // btnType is turned off whichever root it belongs to.
        foreach (int key in m_DictOfRefine.Keys)
        {
            if (m_DictOfRefine[key].ObjectType == btnType && key != _selectedKey)
            {
                // 他の項目をOFF
                m_DictOfRefine[key].SetONOFF(false);
            }
        }
    }

    // 全ての項目以外の項目のONを確認して全ての項目をON/OFFする
    private void UpdateAllableButton(TypeOfRefine btnType)
    {
        // Finds the ALLVAL entry of btnType and sets it on only when no other entry of that kind
        // is selected, off otherwise. Keys start at 1, so -1 cannot clash with a real key; with no
        // ALLVAL entry nothing changes.
        int btnAll = -1;
        bool needAllableCheck = true;
        foreach (int key in m_DictOfRefine.Keys)
        {
            if (m_DictOfRefine[key].ObjectType == btnType)
            {
                if (m_DictOfRefine[key].Value == ALLVAL)
                {
                    //　全てが含まれていたら
                    btnAll = key;
                }
                else
                {
                    //　他の項目がONだったらチェックしない
                    if (m_DictOfRefine[key].IsSelected)
                    {
                        needAllableCheck = false;
                    }
                }
            }
        }
        
        if (btnAll >= 0)
        {
            m_DictOfRefine[btnAll].SetONOFF(needAllableCheck);
        }
    }

    // 全ての項目をONにし、それ以外の項目をOFFにする
    private void UpdateOnOnlyAll(TypeOfRefine btnType, bool _otherOff = true)
    {
        // With _otherOff false, only the ALLVAL entries are turned on and the other entries keep
        // their state.
        foreach (int key in m_DictOfRefine.Keys)
        {
            if (m_DictOfRefine[key].ObjectType == btnType)
            {
                if (m_DictOfRefine[key].Value == ALLVAL)
                {
                    m_DictOfRefine[key].SetONOFF(true);
                }
                else if (_otherOff)
                {
                    m_DictOfRefine[key].SetONOFF(false);
                }
            }
        }
    }

    // 子要素に相当するタイプを返却する
    private TypeOfRefine GetChildType(TypeOfRefine _rootType)
    {
        // SKILLFORM and the non-root kinds map to NONE.
        switch (_rootType)
        {
            case TypeOfRefine.ROOTABILITY:
                return TypeOfRefine.ABILITY;
            case TypeOfRefine.ROOTSKILL:
                return TypeOfRefine.SKILL;
            case TypeOfRefine.ROOTGENDER:
                return TypeOfRefine.GENDER;
            case TypeOfRefine.ROOTREBIRTH:
                return TypeOfRefine.REBIRTH;
            case TypeOfRefine.ROOTTRIBE:
                return TypeOfRefine.TRIBE;
            case TypeOfRefine.ROOTSOULBURST:
                return TypeOfRefine.SOULBURST;
            default:
                return TypeOfRefine.NONE;
        }
    }

    // ルートタイプかどうか
    private bool IsRootType(TypeOfRefine _type)
    {
        // SKILLFORM is not a root kind here, which is why InitObjects gives it a genre id as Value
        // rather than a list position.
        switch (_type)
        {
            case TypeOfRefine.ROOTABILITY:
            case TypeOfRefine.ROOTSKILL:
            case TypeOfRefine.ROOTREBIRTH:
            case TypeOfRefine.ROOTGENDER:
            case TypeOfRefine.ROOTTRIBE:
            case TypeOfRefine.ROOTSOULBURST:
                return true;
            default:
                return false;
        }
    }

    // 全ての項目をOFFにする
    private void UpdateOffOnlyAll(TypeOfRefine btnType)
    {
        // Only the ALLVAL entries of btnType are turned off; every other entry keeps its state.
        foreach (int key in m_DictOfRefine.Keys)
        {
            if (m_DictOfRefine[key].ObjectType == btnType
                && m_DictOfRefine[key].Value == ALLVAL)
            {
                m_DictOfRefine[key].SetONOFF(false);
            }
        }
    }

    // 指定タイプが全てOFFかどうか
    private bool IsOff(TypeOfRefine btnType)
    {
        // Also returns true when no entry of btnType exists at all.
        foreach (int key in m_DictOfRefine.Keys)
        {
            if (m_DictOfRefine[key].ObjectType == btnType
                && m_DictOfRefine[key].IsSelected)
            {
                return false;
            }
        }

        return true;
    }

    #region Debug
    /// <summary>
    /// The Conditional attribute removes calls to this method, argument evaluation included, unless
    /// DEBUG_VIEW_SETTINGS is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_VIEW_SETTINGS")]
    private void _DebugLog(object message)
    {
        Debug.Log("<color=lightblue>[ViewSetting]" + message + "</color>");
    }
    #endregion Debug
}
