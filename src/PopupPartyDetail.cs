/*
 * Shows a read-only popup of another player's party: monster, artifact and weapon slots, a
 * background, a title and a profile button, all driven by the dictionary passed to Initialize.
 * Initialize hands the data to the base window, and then Setup reads it through the getter
 * properties. Setup fills each slot list by loading a shared widget under the matching anchor
 * object. Monster entries arrive as dictionaries and are converted once into cached
 * userMonsterData objects, while artifact and weapon dictionaries go to their icon widgets as they
 * are. The two equipment groups share one area and are toggled by SwitchTab, which starts on the
 * artifact group.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupPartyDetail : UIWindow {

    /// <summary>
    /// Enums
    /// </summary>
    public enum TAB {
        TAB_ARTIFACT,        /// タブ　神器
        TAB_WEAPON,          /// タブ　禁具
    }

    /// <summary>
    /// Chooses the title and background: TYPE_SIREN gets its own pair, and any other value uses the
    /// PvP title and the round-based background.
    /// </summary>
    public enum VIEW_TYPE{
        TYPE_PVP,       //PvP
        TYPE_SIREN      //セイレーンコロシアム
    }

    /// <summary>
    /// @Keys
    /// </summary>
    public static string KEY_VIEW_TYPE = "ViewType";          /// VIEW_TYPE
    
    /// <summary>
    /// Callers put their values into the Initialize dictionary under these keys; OnTapProfile also
    /// reuses KEY_USER_ID when it opens the profile popup.
    /// </summary>
    public static string KEY_USER_ID = "userId";                      /// キー : ユーザーID
    public static string KEY_MONSTER_LIST = "MonsterDataList";        /// キー : モンスターリスト
    public static string KEY_ARTIFACT_LIST = "ArtifactDataList";      /// キー : 神器リスト
    public static string KEY_WEAPON_LIST = "WeaponDataList";          /// キー : 禁具リスト

    /// <summary>
    /// Its bool value is copied into each artifact dictionary under PopupItemListDetail.KEY_CONFIRM
    /// before that artifact's icon widget is loaded.
    /// </summary>
    public static string KEY_ARTIFACT_CON = "artiCon";                /// キー : 神器合成フラグ
    /// <summary>
    /// Properties
    /// </summary>

    /// ユーザーID
    int UserId {
        get{
            // Falls back to 0 when the key is absent, which SetupProfileButton treats as having no
            // profile to show.
            return UIUtil.GetData<int>(m_data,KEY_USER_ID,0);
        }
    }

    /// CPUフラグ
    bool IsCpu
    {
        get
        {
            return UIUtil.GetData<bool>(m_data, "IsCpu", false);
        }
    }

    /// モンスターリスト
    List<Dictionary<string, object>> MonsterDicList {
        get{
            // Reads the same key as KEY_MONSTER_LIST, written here as a literal, and returns null
            // when no list was passed.
            return UIUtil.GetData<List<Dictionary<string, object>>>(m_data,"MonsterDataList",null);
        }
    }

    /// モンスターリスト
    List<userMonsterData> MonsterDataList
    {
        get
        {
            // Built on first read and cached in _MonsterDataList, so later reads return the same
            // list; it stays null while no monster list was passed. Missing fields default to 0 or
            // false.
            if (_MonsterDataList == null && MonsterDicList != null)
            {
                _MonsterDataList = new List<userMonsterData>();
                foreach (Dictionary<string, object> dic in MonsterDicList)
                {
                    _MonsterDataList.Add(
                        userMonsterData.CreateUserMonsterData(
                            UIUtil.GetData<int>(dic, "MonsterId", 0),
                            UIUtil.GetData<int>(dic, "MonsterLv", 0),
                            UIUtil.GetData<int>(dic, "Soul", 0),
                            UIUtil.GetData<bool>(dic, "IsArousal", false),
                            UIUtil.GetData<bool>(dic, "exUnlock", false),
                            UIUtil.GetData<int>(dic, "MonsterSkinId", 0)
                        )
                     );
                }
            }
            return _MonsterDataList;
        }
    }
    private List<userMonsterData> _MonsterDataList;

    /// 覚醒フラグリスト
    List<bool> IsArousalList
    {
        get
        {
            // Cached like MonsterDataList and filled from the same dictionaries in the same order,
            // so index i in both lists refers to the same monster.
            if (_IsArousalList == null && MonsterDicList != null)
            {
                _IsArousalList = new List<bool>();
                foreach (Dictionary<string, object> dic in MonsterDicList)
                {
                    _IsArousalList.Add(UIUtil.GetData<bool>(dic, "IsArousal", false));
                }
            }
            return _IsArousalList;
        }
    }
    private List<bool> _IsArousalList;

    /// 神器リスト
    List<Dictionary<string, object>> ArtifactDataList {
        get{
            return UIUtil.GetData<List<Dictionary<string, object>>>(m_data,KEY_ARTIFACT_LIST,null);
        }
    }

    /// 禁具リスト
    List<Dictionary<string, object>> WeaponDataList {
        get{
            return UIUtil.GetData<List<Dictionary<string, object>>>(m_data,KEY_WEAPON_LIST,null);
        }
    }

    /// 対戦タイプ
    PvPInfomation.RoundType RoundType {
        get{
            // Defaults to QUALIFYING when absent; only the PvP background branch uses it.
            return UIUtil.GetData<PvPInfomation.RoundType>(m_data,"RoundType",PvPInfomation.RoundType.QUALIFYING);
        }
    }

    /// view type
    PopupPartyDetail.VIEW_TYPE ViewType
    {
        get
        {
            return UIUtil.GetData<PopupPartyDetail.VIEW_TYPE>(m_data,KEY_VIEW_TYPE,PopupPartyDetail.VIEW_TYPE.TYPE_PVP);
        }
    }

    //神器ステータスを合成状態で表示するか
    bool ShowArtifactConnect
    {
        get
        {
            return UIUtil.GetData<bool>(m_data,KEY_ARTIFACT_CON,false);
        }
    }

    /// Properties of ui elements
    [SerializeField] private UILabel Title;
    [SerializeField] private UITexture BgTexture;
    [SerializeField] private List<GameObject> MonsterPointList;
    [SerializeField] private List<GameObject> ArtifactPointList;
    [SerializeField] private List<GameObject> WeaponPointList;
    [SerializeField] private GameObject ProfileButton;

    [SerializeField] private GameObject WrapArtifact;
    [SerializeField] private GameObject WrapWeapon;

    // -------------------------------------------

	#region Implement of UIWindow
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
        // Setup comes after the base call, and each getter reads m_data on demand rather than
        // keeping its own copy.
        base.Initialize(data, cb);
        Setup();
    }
    #endregion

    // -------------------------------------------

    /// <summary>
    /// UIを更新
    /// </summary>
    void Setup() {
        SetTitle();
        SetupBg();
        SetupMonster();
        SetupArtifact();
        SetupWeapon();
        SetupProfileButton();
        // Runs last, so the popup opens on the artifact group whatever state the two wrappers had
        // beforehand.
        SwitchTab(TAB.TAB_ARTIFACT);
    }

    /// <summary>
    /// 画面タイトル更新
    /// </summary>
    void SetTitle()
    {
        if(ViewType == PopupPartyDetail.VIEW_TYPE.TYPE_SIREN)
        {
            UIUtil.SetText(Title, UIManager.LocalizeKey("PARTY_DETAIL"));
        }else{
            UIUtil.SetText(Title, UIManager.LocalizeKey("PVP_ENEMY_PARTY_TITLE"));
        }
    }

    /// <summary>
    /// 背景画像を更新
    /// </summary>
    void SetupBg() {
        Debug.Log("RoundType : " + RoundType);
        // The Siren view uses a fixed general texture and returns without looking at RoundType; a
        // null BgTexture leaves the background unchanged in that branch.
        if(ViewType == PopupPartyDetail.VIEW_TYPE.TYPE_SIREN)
        {
            if(BgTexture != null){
                BgTexture.mainTexture = AssetManager.GetGeneralTexture("Ordeal_Ranking_Bg");
            }
            return;
        }else{
            AssetManager.SetPvPBg (BgTexture, RoundType);
        }
    }

    /// <summary>
    /// モンスターを更新
    /// </summary>
    void SetupMonster() {
        if (MonsterPointList == null) {
            return;
        }
        if (MonsterDataList == null)
        {
            return;
        }

        // Walks only as far as the shorter list: with 3 anchors and 5 monsters, 3 widgets are
        // loaded and the other 2 monsters are dropped. A null anchor or entry skips its slot but
        // keeps the indexes aligned.
        for (int index = 0;
             index < MonsterPointList.Count && index < MonsterDataList.Count;
             index++){
            if (MonsterPointList[index] == null) {
                continue;
            }
            if (MonsterDataList[index] == null) {
                continue;
            }

            // IsArousalList is read at the same index, which relies on it being built from the
            // same dictionaries as MonsterDataList.
            var data = new Dictionary<string, object>{
                                                                         { "MonsterData", MonsterDataList[index] },
                                                                         { "IsArousal", IsArousalList[index] },
                                                                     };
            // Only the Siren view adds this flag, set to false; the PvP view leaves it out of the
            // widget data.
            if(ViewType == PopupPartyDetail.VIEW_TYPE.TYPE_SIREN){
                data["IsUseArenaMagnification"] = false;
            }

            // A MonsterId of 0, which is also the default when the field is missing, leaves the
            // anchor empty.
            if(MonsterDataList[index].MonsterId != 0){
                UIManager.LoadCommonWidget("UIPrefabs/WidgetPartyDetail", data, MonsterPointList[index].transform);
            }
        }
    }

    /// <summary>
    /// 神器を更新
    /// </summary>
    void SetupArtifact() {
        //禁具が開放されているか
        if(masterDataManager.Instance.isEnableWeapon(masterDataManager.CTRL_WEAPON.EQUIP)){
            //タブ表示
            WrapArtifact.transform.FindChild("TabButton").gameObject.SetActive(true);
            WrapArtifact.transform.FindChild("NoTabLabel").gameObject.SetActive(false);
        }else{
            //タブ非表示
            WrapArtifact.transform.FindChild("TabButton").gameObject.SetActive(false);
            WrapArtifact.transform.FindChild("NoTabLabel").gameObject.SetActive(true);
        }

        // The tab and label toggle above runs before these checks, so it applies even when no
        // artifact data was passed.
        if (ArtifactPointList == null)
        {
            return;
        }

        if(ArtifactDataList == null){
            return;
        }

        for (int index = 0;
             index < ArtifactPointList.Count && index < ArtifactDataList.Count;
             index++){
            if (ArtifactPointList[index] == null)
            {
                continue;
            }
            if(ArtifactDataList[index] == null){
                continue;
            }
            // Writes into the caller's dictionary before passing it on, so the widget reads the
            // connected-status flag from its own data, and the caller's list keeps this key
            // afterwards.
            ArtifactDataList[index][PopupItemListDetail.KEY_CONFIRM] = ShowArtifactConnect;
            UIBase icon = UIManager.LoadCommonWidget("UIWidgets/WidgetArtifactIcon", ArtifactDataList[index], ArtifactPointList[index].transform);

            UIWidget w = icon.gameObject.GetComponent<UIWidget>();
            // Depth 4 is set on every loaded icon that has a UIWidget; the weapon icons get the
            // same value.
            if(w != null){ w.depth = 4; }
        }
    }

    /// <summary>
    /// 禁具を更新
    /// </summary>
    void SetupWeapon(){
        //禁具が開放されていない場合は出さない
        if(!masterDataManager.Instance.isEnableWeapon(masterDataManager.CTRL_WEAPON.EQUIP)){
            // Matches SetupArtifact, which hides the tab button and shows NoTabLabel under the
            // same condition, so the weapon anchors stay empty when weapons are not unlocked.
            return;
        }

        if (WeaponPointList == null)
        {
            return;
        }
        
        if(WeaponDataList == null){
            return;
        }
        
        // Uses the same shorter-list rule as the artifact loop but without the confirm flag.
        for (int index = 0; index < WeaponPointList.Count && index < WeaponDataList.Count; index++){
            if (WeaponPointList[index] == null)
            {
                continue;
            }
            if(WeaponDataList[index] == null){
                continue;
            }
            UIBase icon = UIManager.LoadCommonWidget("UIWidgets/WidgetWeaponIcon", WeaponDataList[index], WeaponPointList[index].transform);
            UIWidget w = icon.gameObject.GetComponent<UIWidget>();
            if(w != null){ w.depth = 4; }
        }
    }

    /// <summary>
    /// プロフィールボタンを更新
    /// </summary>
    void SetupProfileButton() {
        // Disabled for CPU opponents and for a missing or non-positive id, for example UserId 0
        // from an absent key.
        UIUtil.SetDisableButtonWithLabel( ProfileButton, IsCpu || UserId <= 0 );
    }

    /// <summary>
    /// タブ切り替え
    /// </summary>
    void SwitchTab(TAB _tab){
        // The default branch matches TAB_ARTIFACT, so any other value falls back to the artifact
        // group.
        switch(_tab){
        case TAB.TAB_ARTIFACT:
            WrapArtifact.SetActive(true);
            WrapWeapon.SetActive(false);
            break;
        case TAB.TAB_WEAPON:
            WrapArtifact.SetActive(false);
            WrapWeapon.SetActive(true);
            break;
        default:
            WrapArtifact.SetActive(true);
            WrapWeapon.SetActive(false);
            break;
        }
    }

    public void OnTapProfile() {
        // Passes only the user id, keyed with the same KEY_USER_ID that this popup reads.
        UIManager.ShowModal("PopupUserProfile", new Dictionary<string, object> { { KEY_USER_ID, UserId }, });
    }

    /// <summary> タブ押下処理 神器 </summary>
    public void OnTapArtifactTab()
    {
        SwitchTab(TAB.TAB_ARTIFACT);
    }

    /// <summary> タブ押下処理 禁具 </summary>
    public void OnTapWeaponTab()
    {
        SwitchTab(TAB.TAB_WEAPON);
    }

}
