/*
 * Shows a weapon's action skill: name, description, remaining uses, cooldown, skill type icon, and
 * a two-tab area switching between the skill pattern and an ability description. Initialize and
 * UpdateData both run InterpretParam, _SetInfoView and InitCategoryTab in that order.
 * InterpretParam fills the growth and skill masters and the use and cooldown counters from a
 * UserWeaponData or loose keys, and _SetInfoView draws from them and decides whether the battle
 * tab rotation runs. In BATTLE view with an ability, Update flips between the two tabs every three
 * seconds until the player touches a tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// クラス定義
/// </summary>
public class WidgetWeaponSkillComponent : UICommonWidget
{
	const float LONG_TAP_SEC = 1.0f;        // 長押しと判断する秒数
	/// <summary>
	/// Seconds each tab stays visible during the automatic battle rotation in Update.
	/// </summary>
	const float m_changeDispCategoryTabTimerMax = 3.0f;

	/// <summary>
	/// タイプ一覧
	/// </summary>
	public enum TYPE : int
	{
		 /// <summary>
		 /// BATTLE changes the use-count text and enables the equip-aware cooldown display; NONE in
		 /// UpdateData parameters keeps the previous type.
		 /// </summary>
		 NONE = 0
		,DEFAULT
		,BATTLE
	}

    /// <summary>
    /// カテゴリタブタイプ
    /// </summary>
    private enum CATEGORY_TAB_TYPE : int
    {
        /// <summary>
        /// Values double as indexes into the tab arrays, so each array needs at least two entries.
        /// </summary>
        SKILL = 0
        ,ABILITY
    }


	//----------------------------------------
	// member data
	//----------------------------------------
	[SerializeField]
	private GameObject m_rootWidgetSkillPattern;
	[SerializeField]
	private UILabel m_wpnName;			// 武器名の表示設定
	[SerializeField]
	private UILabel m_description;			// 説明の表示設定
	[SerializeField]
	private UILabel m_skillUseCnt;			// スキル使用回数回復の表示設定
	[SerializeField]
	private UILabel m_skillCooldownTurn;			// スキルクールタイム回復の表示設定
	[SerializeField]
	private UILabel m_skillTypeIconText;			// スキルタイプアイコン表示設定（テキスト）
	[SerializeField]
	private UISprite m_skillTypeIconImg;			// スキルタイプアイコン表示設定（画像）
	[SerializeField]
	private GameObject m_cooldownObj;			// アクションスキルのクールダウン表示
	[SerializeField]
	private GameObject m_cooldownUsableObj;			// アクションスキルのクールダウン表示、使用可能（もろちん武器にスキルが設定されていない場合はこれも表示しない）
	[SerializeField]
	private GameObject m_cooldownUnUsableObj;		// アクションスキルのクールダウン表示、使用不可：武器にスキルが設定されていない場合の表示物
	[SerializeField, Header("Skill&AbilityCategoryInfo")]
	private GameObject[] goCategoryTabWraps = null;
	[SerializeField]
	private GameObject[] goCategoryTabsOn = null;
	[SerializeField]
	private GameObject[] goCategoryTabsOff = null;
	[SerializeField]
	private UILabel[] lbCategoryTabsOff = null;	

	private int m_index;				// データに対するindex
	private TYPE m_viewType;			// 表示タイプ
	private Action< int > m_targetCallback;		// 押されたときのコールバック
	private WidgetSkillPattern m_widgetSkillPattern;
	private WeaponActionSkillMasterCache m_wpSkillMaster;
	private WeaponGrowthMasterCache m_wpGrowthMaster;
	/// <summary>
	/// Set from the master or from caller parameters; when InterpretParam finds no usable weapon it
	/// keeps its value from the previous call.
	/// </summary>
	private int m_wpSkillLimitNum;
	private int m_wpSkillChargeTurn;
	private bool m_wpSkillEquip;
	private bool m_changeDispCategoryTabFlag;
	private float m_changeDispCategoryTabTimer;
	private int m_changeDispCategoryTabIdx;

	// =============================================================
	// function
	// =============================================================

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="data">初期化パラメータ</param>
	/// <param name="cb">コールバック</param>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		if( UIManager.IsPreloading() ) {
			return;
		}

		// 表示タイプを取得
		m_viewType = UIUtil.GetData<TYPE>( data, "viewType", TYPE.DEFAULT );

		InterpretParam( data );
		_SetInfoView();
        InitCategoryTab();
	}


    /// <summary>
    /// 毎フレーム処理.
    /// </summary>
    void Update()
    {
        if (m_changeDispCategoryTabFlag)
        {
            m_changeDispCategoryTabTimer += UnityEngine.Time.deltaTime;
            if (m_changeDispCategoryTabTimer >= m_changeDispCategoryTabTimerMax)
            {
                m_changeDispCategoryTabTimer = 0.0f;
                // Alternates between the two tabs, e.g. index 1 becomes (1 + 1) % 2 = 0.
                m_changeDispCategoryTabIdx = (m_changeDispCategoryTabIdx + 1) % 2;
                ChangeDispCategoryTab(m_changeDispCategoryTabIdx);
            }
        }
    }

	/// <summary>
	/// パラメータを更新
	/// </summary>
	/// <param name="_param"></param>
	public void UpdateData(Dictionary<string, object> _param)
	{
		// 表示タイプを取得
		TYPE tmpType = UIUtil.GetData<TYPE>( _param, "viewType", TYPE.NONE );
		if( tmpType != TYPE.NONE ) {
			m_viewType = tmpType;
		}

		InterpretParam( _param );
		_SetInfoView();
        InitCategoryTab();
	}

	/// <summary>
	/// 取得したデータを解釈します
	/// </summary>
	/// <param name="_param"></param>
	private void InterpretParam(Dictionary<string, object> _param)
	{
		// When user data is present it is used, and any "weaponId" key is ignored; counts come
		// straight from the skill master and the equip flag is forced false.
		UserWeaponData userWpnData = UIUtil.GetData<UserWeaponData>( _param, "UserWeaponData", null );
        // 武器Idが指定されている場合はユーザーデータよりも優先して武器Idを使う
        if( userWpnData != null )
		{
			m_wpGrowthMaster = userWpnData.GrowthMaster;
			m_wpSkillMaster = userWpnData.SkillMaster;
			m_wpSkillLimitNum = m_wpSkillMaster.LimitNum;
			m_wpSkillChargeTurn = m_wpSkillMaster.ChargeTurn;
			m_wpSkillEquip = false;
		} else {
			int wpnId = UIUtil.GetData<int>( _param, "weaponId", 0 );
			int soul = UIUtil.GetData<int>(_param, "soul", 0);
			
			int limitNum = UIUtil.GetData<int>( _param, "limitNum", -1 );			// スキル所持数
			int chargeTurn = UIUtil.GetData<int>( _param, "chargeTurn", -1 );			// クールタイム
			bool equip = UIUtil.GetData<bool>( _param, "skillEquip", false );			// スキル設定フラグ
			// A missing or non-positive id leaves the masters and counters from the previous call
			// untouched.
			if( wpnId > 0 ) {
				m_wpGrowthMaster = WeaponManager.Instance.GetWeaponGrowthMaster( wpnId, soul );
				m_wpSkillMaster = WeaponManager.Instance.GetWeaponSkillMaster( m_wpGrowthMaster != null ? m_wpGrowthMaster.SkillId : 0 );
				// If either count is negative, both come from the master, e.g. limitNum 2 with
				// chargeTurn -1 still uses the master's values, and BATTLE view logs an error.
				if( limitNum < 0 || chargeTurn < 0 ) {
					if( m_wpSkillMaster != null ) {
						m_wpSkillLimitNum = m_wpSkillMaster.LimitNum;			// スキル所持数
						m_wpSkillChargeTurn = m_wpSkillMaster.ChargeTurn;			// クールタイム
					}
					
					if( m_viewType == TYPE.BATTLE ) {
						Debug.LogError( "TYPE.BATTLE shortage param ln=" + limitNum + " ct=" + chargeTurn );
					}
				} else {
					m_wpSkillLimitNum = limitNum;			// スキル所持数
					m_wpSkillChargeTurn = chargeTurn;			// クールタイム
				}
				m_wpSkillEquip = equip;
			}
		}
	}

	/// <summary>
	/// 情報表示.
	/// </summary>
	private void _SetInfoView()
	{
		// Without both masters nothing is redrawn and the labels keep their old text;
		// InitCategoryTab still runs afterwards.
		if(m_wpGrowthMaster == null)
			return;
		if(m_wpSkillMaster == null)
			return;

		// スキルパターン－アイコン作成
		if(m_widgetSkillPattern == null) {
			// The skill pattern widget is created once and parented under the root, then reused on
			// later refreshes.
			WidgetSkillPattern widgetSkillPattern = (WidgetSkillPattern)UIManager.LoadCommonWidget("WidgetSkillPattern", null, null );
			NGUITools.AddChildWithoutInstantiate( m_rootWidgetSkillPattern, widgetSkillPattern.gameObject );
			m_widgetSkillPattern = widgetSkillPattern;
		}

		m_widgetSkillPattern.SetSkillPatternForWeapon(m_wpSkillMaster, true);

		// 武器名の設定
		m_wpnName.text = m_wpGrowthMaster.WpnName;

		// 説明の設定
		m_description.text = m_wpSkillMaster.Description;

        // スキル表示用
        m_changeDispCategoryTabFlag = false;
        m_changeDispCategoryTabTimer = 0.0f;
        m_changeDispCategoryTabIdx = 0;

        if (m_wpGrowthMaster.AbilityId > 0)
        {
            AbilityTable.AbilityData abilityTableRecord = MasterDataAssets.GetAbilityRecord(m_wpGrowthMaster.AbilityId);
            if (abilityTableRecord != null)
            {
                // The ability text goes into the UILabel on the ability tab's wrapper object.
                UIUtil.SetText(goCategoryTabWraps[(int)CATEGORY_TAB_TYPE.ABILITY].GetComponent<UILabel>(), abilityTableRecord.Description);
            }

            // スキル描画用
            if (m_viewType == TYPE.BATTLE)
            {
                m_changeDispCategoryTabFlag = true;
            }
        }

		// スキルの制限回数　有効β
		if( m_viewType == TYPE.BATTLE ) {
			m_skillUseCnt.text = m_wpSkillMaster.LimitNumStringForBattle( m_wpSkillLimitNum );
		} else {
			m_skillUseCnt.text = WeaponActionSkillMasterCache.LimitNumString( m_wpSkillLimitNum );
		}
		
		// スキルのクールタイム
		if( m_viewType == TYPE.BATTLE ) {
			if( m_wpSkillEquip ) {
				// In battle an equipped skill counts as usable when it is unlimited (master
				// LimitNum 0) or has uses left, and is charged; e.g. LimitNum 3 with 0 left shows
				// the cooldown even at charge 0.
				if( m_wpSkillMaster.LimitNum == 0 || m_wpSkillLimitNum > 0 ) {
					if( m_wpSkillChargeTurn <= 0 ) {
						m_cooldownObj.SetActive(false);
						m_cooldownUsableObj.SetActive(true);
						m_cooldownUnUsableObj.SetActive(false);
						
					} else {
						m_cooldownObj.SetActive(true);
						m_cooldownUsableObj.SetActive(false);
						m_cooldownUnUsableObj.SetActive(false);
					}
				} else {
					m_cooldownObj.SetActive(true);
					m_cooldownUsableObj.SetActive(false);
					m_cooldownUnUsableObj.SetActive(false);
				}
			} else {
				// An unequipped skill in battle shows only the unusable marker.
				m_cooldownUnUsableObj.SetActive(true);
				m_cooldownObj.SetActive(false);
				m_cooldownUsableObj.SetActive(false);
			}
		} else {
			m_cooldownObj.SetActive(true);
			m_cooldownUsableObj.SetActive(false);
			m_cooldownUnUsableObj.SetActive(false);
		}
		// The turn text is written in every view, including when the cooldown object is hidden.
		m_skillCooldownTurn.text = m_wpSkillChargeTurn.ToString();

		// スキルタイプ
		WeaponManager.SetSkillIconTexture( m_wpSkillMaster, m_skillTypeIconImg, m_skillTypeIconText );
	}

    /// <summary>
    /// Re-enables both tab buttons with their default colours; when there is no skill widget or no
    /// ability, it disables the ability button and shows the skill tab, otherwise it returns
    /// without changing which tab is shown.
    /// </summary>
    private void InitCategoryTab()
    {
        var idx = 0;

        // Pairs each button with its index to colour the matching label, so lbCategoryTabsOff must
        // be at least as long as goCategoryTabsOff.
        foreach (var tuple in goCategoryTabsOff.Select((v, i) => new { v, i }))
        {
            tuple.v.GetComponent<UIButton>().enabled = true;
            tuple.v.GetComponent<UISprite>().color = tuple.v.GetComponent<UIButton>().defaultColor;
            lbCategoryTabsOff[tuple.i].color = tuple.v.GetComponent<UIButton>().defaultColor;
        }

        if (m_widgetSkillPattern == null)
        {
            idx = (int)CATEGORY_TAB_TYPE.ABILITY;
        }
        else if (m_wpGrowthMaster == null || m_wpGrowthMaster.AbilityId == 0)
        {
            idx = (int)CATEGORY_TAB_TYPE.ABILITY;
        }

        if (idx <= 0)
        {
            return;
        }

        var button = goCategoryTabsOff[idx].GetComponent<UIButton>();
        var sprite = goCategoryTabsOff[idx].GetComponent<UISprite>();

        sprite.color = button.disabledColor;
        button.enabled = false;
        lbCategoryTabsOff[idx].color = button.disabledColor;

        switch ((CATEGORY_TAB_TYPE)idx)
        {
            case CATEGORY_TAB_TYPE.SKILL:
                ChangeDispCategoryTab(1);
                break;
            case CATEGORY_TAB_TYPE.ABILITY:
                ChangeDispCategoryTab(0);
                break;
        }
    }

    /// <summary>
    /// カテゴリタブのタッチイベント
    /// </summary>
    /// <param name="idx"></param>
    public void OnTouchCategoryTab(int idx)
    {
        // Touching a tab during the battle rotation stops it for good on this redraw.
        if (m_viewType == TYPE.BATTLE && m_changeDispCategoryTabFlag)
        {
            m_changeDispCategoryTabTimer = 0.0f;
            m_changeDispCategoryTabIdx = idx;
            m_changeDispCategoryTabFlag = false;
        }

        ChangeDispCategoryTab(idx);
    }

    private void ChangeDispCategoryTab(int idx)
    {
        // Only the target tab's "on" object is checked; if it is already active, nothing changes,
        // so repeated calls are harmless.
        if (goCategoryTabsOn[idx].activeSelf)
        {
            return;
        }

        goCategoryTabsOn[idx].SetActive(true);
        goCategoryTabWraps[idx].SetActive(true);

        switch ((CATEGORY_TAB_TYPE)idx)
        {
            case CATEGORY_TAB_TYPE.SKILL:
                goCategoryTabsOn[(int)CATEGORY_TAB_TYPE.ABILITY].SetActive(false);
                goCategoryTabWraps[(int)CATEGORY_TAB_TYPE.ABILITY].SetActive(false);              
                break;
            case CATEGORY_TAB_TYPE.ABILITY:
                goCategoryTabsOn[(int)CATEGORY_TAB_TYPE.SKILL].SetActive(false);
                goCategoryTabWraps[(int)CATEGORY_TAB_TYPE.SKILL].SetActive(false);
                break;
        }
    }

    /// <summary>
    /// ログ出力（条件付）.
    /// </summary>
    /// <param name="message">メッセージ</param>
    [System.Diagnostics.Conditional("DEBUG_WIDGET_WEAPON_SKILL_COMPO")]
	private void _DebugLog( object message )
	{
		// Because of the Conditional attribute, calls to this method compile away unless
		// DEBUG_WIDGET_WEAPON_SKILL_COMPO is defined.
		Debug.Log( "<color=#e6add8ff>[WpnSkillCompo] " + message + "</color>" );
	}
}
