/*
 * Drives one monster icon on an NGUI screen: it fills the portrait, collector border, awakening
 * sprite, attribute sprites, soul and level readouts, weapon slot, entry-limit marker and blinking
 * status marks from either a bare monster id or user monster data, and routes taps to the owner.
 * Initialize hides the optional parts and shifts widget depths under the parent widget, so it
 * should run before any setup call. The SetMonster overloads and SetupMultiplayerMonster share
 * m_monsterID, MonsterSkinId and MonsterData, and OpenInformationPopup later reads them. A tap
 * goes through OnClicked to an index callback, a skin callback or the information modal, in that
 * order of preference.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterIconLight : UIWindow
{
	[SerializeField] protected UITexture m_MonsterTexture;
	public UITexture MonsterTexture { get { return m_MonsterTexture; } }				// モンスター画像
	[SerializeField] protected UISprite m_MonsterBorder;
	public UISprite MonsterBorder { get { return m_MonsterBorder; } }					// コレクターフレーム(ボーダー)

	[SerializeField]
	private UISprite m_MonsterKakusei;
	public UISprite MonsterKakusei { get { return m_MonsterKakusei; } }					//覚醒スプライト
    [SerializeField]
    private UISprite SP_Attribute;
    public UISprite attributeSprite{ get { return SP_Attribute; } }	// モンスター属性
    [SerializeField]
    private UISprite SP_SubAttribute;
    public UISprite subAttributeSprite{ get { return SP_SubAttribute; } }	// モンスター属性(サブ)

    [SerializeField]
    private GameObject GO_EventRibon;
	// ソウル表示関係
	[SerializeField] private GameObject m_SoulContainer;
	public GameObject SoulContainer { get { return m_SoulContainer; } }					// ソウル表示部分 
	[SerializeField] private UILabel m_SoulNumLabel;
	public UILabel SoulNumLabel { get { return m_SoulNumLabel; } }					// ソウル数
    [SerializeField]
    private GameObject GO_SoulWrap;
    [SerializeField]
    private GameObject GO_CanSoulBurst;
    [SerializeField]
    private GameObject GO_SoulBurst;

	// レベル表示関係
	[SerializeField] private GameObject m_LvContatiner;
	public GameObject LvContainer { get { return m_LvContatiner; } }					// レベル表示部分
	[SerializeField] private UILabel m_LvNumLabel;
	public UILabel LvNumLabel { get { return m_LvNumLabel; } }						// レベル数
	private UILabel m_LvTextLabel; 													// LvラベルのUILabel 
	
	// 選択している表示
	[SerializeField] protected GameObject m_SelectIcon;	// 選択しているアイコンにつけるエフェクト


    // MainMenu用追加データ
	[SerializeField] protected Animation m_SetIconAnimation; // セット画面切り替え用
	public Animation SetIconAnimation { get { return m_SetIconAnimation; } }

	// 武器表示用変数
	[SerializeField] protected UISprite m_weaponFrame;
	public UISprite WeaponFrame { get { return m_weaponFrame; } }					// 武器枠
	[SerializeField] protected UITexture m_weaponTexture;
	public UITexture WeaponTexture { get { return m_weaponTexture; } }			// 武器画像

    [SerializeField]
    protected UIWidget m_killerMark;
    [SerializeField]
    protected UIWidget m_beginnerMark;
    [SerializeField]
    protected GameObject m_entryLimitWrap;
    [SerializeField]
    protected GameObject m_entryLimitNG;
    [SerializeField]
    protected GameObject m_entryLimitOK;
    /// <summary>
    /// Bit set of extra marks last passed to SetRotatingIcons; only the bits with value 2 and 4 are
    /// read.
    /// </summary>
    int m_rotatingMask;
    /// <summary>
    /// Marks currently shown; rebuilt on every SetRotatingIcons call and handed to UIUtil.Blink
    /// when it holds two or more.
    /// </summary>
    List<UIWidget> m_rotatingIcons = new List<UIWidget>();


	// クリック時のイベントトリガー
	private UIEventTrigger m_EventTrigger;
	private BoxCollider m_BoxCollider = null;
	private UIWidget m_UIWidget = null;
    private int m_monsterID = -1;
    public int MonsterID { get { return m_monsterID; } }
    private int m_index = -1;
    public int Index { get { return m_index;  } }
	private System.Action<ReturnDataStruct> m_ClickedCallBack;							// Clickイベント時のコールバック 
    private System.Action<MonsterIconLight> m_ClickedCallBackForSkin;
	private bool m_IsClicking = false;
    public bool IsClicking { get { return m_IsClicking; } set { m_IsClicking = value; } }

	/// <summary>
	/// 返すためのデータ
	/// </summary>
	public struct ReturnDataStruct
	{
		public int MonsterID;
		public int Index;
	}

    public int MonsterSkinId
    {
        get;
        set;
    }

    public UIMonsterData MonsterData { get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        if (m_SoulContainer != null)
        {
            m_SoulContainer.SetActive(false);
        }
        if (m_LvContatiner != null)
        {
            m_LvContatiner.SetActive(false);
            // Cached here only, so ChangeLvTextColor can recolour the "Lv" caption only after
            // Initialize has run with a level container assigned.
            m_LvTextLabel = m_LvContatiner.transform.FindChild("LV_TEXT").GetComponent<UILabel>();
        }

		if (m_weaponFrame != null) 
		{
			m_weaponFrame.gameObject.SetActive(false);
		}

        UIUtil.SetActive(m_entryLimitWrap, false);

        // Runs after the parts are hidden; it changes the depth of inactive widgets too.
        OffsetDepth();

        // -1 marks "no monster", the same value SetupDefaultIcon uses.
        m_monsterID = -1;
    }

	/// <summary>
	/// NGUIのデータを書き換えます
	/// </summary>
	public void OffsetDepth()
	{
		if (transform.parent != null)
		{
			UIWidget[] widgets = this.gameObject.GetComponentsInChildren<UIWidget>(true);
			
			UIWidget parentWidget = transform.parent.GetComponent<UIWidget>();
			if (parentWidget != null)
			{
				if (widgets != null && widgets.Length > 0)
				{
					foreach (var widget in widgets)
					{
						widget.depth += parentWidget.depth;
					}
				}
			}
		}
	}

    /// <summary>
    /// Shows the empty-slot look by loading id 0 for both the portrait and the border, hiding the
    /// attribute sprites and marks, and clearing the id and user data. The select effect, soul
    /// readout and level readout change only when _SetSelectActive is true, and then all three are
    /// set to _isActive.
    /// </summary>
    public void SetupDefaultIcon(bool _SetSelectActive = false, bool _isActive = false)
    {
        SP_Attribute.gameObject.SetActive(false);
        SP_SubAttribute.gameObject.SetActive(false);
        MonsterManager.SetMonsterIconTexture(0, m_MonsterTexture, 0);
        MonsterManager.SetMonsterBorderTexture(0, m_MonsterBorder, m_MonsterKakusei, false);
        SetRotatingIcons(0);
        m_monsterID = -1;
        MonsterData = null;
        if (_SetSelectActive)
        {
            if (m_SelectIcon != null)
            {
				m_SelectIcon.SetActive(_isActive);
            }

            if (m_SoulContainer != null)
            {
                m_SoulContainer.SetActive(_isActive);
            }

            if (m_LvContatiner != null)
            {
                m_LvContatiner.SetActive(_isActive);
            }
        }
    }

	public void SetMonster(LeaderMonsterData leader)
	{
		// The awakened flag picks the attribute border; attribute sprites are not shown for
		// leaders.
		SetMonster(leader.MonsterId, false, leader.MonsterAwakend, leader.MonsterExUnlock, leader.MonsterSkinId);
	}

    public void SetMonster(UIMonsterData monster, bool withSoulsAndLv = false)
    {
        // Stored after drawing so OpenInformationPopup can send the full user data rather than
        // only the id.
        SetMonster(monster.data.MonsterId, false, monster.data.Unlock, monster.data.ExUnlock, monster.data.MonsterSkinId);
        MonsterData = monster;
        // Without this flag the soul and level readouts keep whatever state they had before.
        if (withSoulsAndLv==true)
        {
            SetMonsterSoul(monster.data.Souls);
            SetMonsterLv(monster.data.Level);
        }
    }

    /// <summary>
    /// Only a positive id with a portrait texture assigned changes anything beyond clearing the
    /// extra marks; otherwise the id, skin and data from the previous monster stay. The id path
    /// always clears MonsterData, which is why the UIMonsterData overload assigns it after calling
    /// here. An id with no master data loads the portrait but leaves the border and attribute
    /// sprites as they were.
    /// </summary>
    public void SetMonster(int _monsterID, bool _setAttribute = false, bool _isKakusei = false, bool isExUnlock = false, int _skinID = 0)
    {
        SetRotatingIcons(0);
        if (_monsterID > 0 && m_MonsterTexture != null)
        {
            m_monsterID = _monsterID;
            MonsterData = null;
            MonsterSkinId = _skinID;
            MonsterManager.SetMonsterIconTexture(_monsterID, m_MonsterTexture, _skinID);

            monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(_monsterID);
            if (monsterMaster != null)
            {
                // 属性の設定(属性情報が必要ない場合はそもそも引数に変更を渡してくる)
                if (_setAttribute && SP_Attribute != null && SP_SubAttribute != null)
                {
                    MonsterManager.SetAttributeSprite(monsterMaster.Attribute, SP_Attribute, monsterMaster.AttributeSub, SP_SubAttribute);
                    SP_Attribute.gameObject.SetActive(true);
                    SP_SubAttribute.gameObject.SetActive(true);
                }

                // The awakened border is drawn with the monster's main attribute; any other case
                // draws the attribute-0 border used by the empty slot, and isExUnlock is passed
                // either way.
                if (_isKakusei && m_MonsterBorder != null && m_MonsterKakusei != null)
                {
                    MonsterManager.SetMonsterBorderTexture(monsterMaster.Attribute, m_MonsterBorder, m_MonsterKakusei, isExUnlock);
                }
                else
                {
                    MonsterManager.SetMonsterBorderTexture(0, m_MonsterBorder, m_MonsterKakusei, isExUnlock);
                }
            }
        }
    }

    /// <summary>
    /// Example: mask 6 shows both the beginner and killer marks and makes them blink at the given
    /// timings; mask 2 shows only the beginner mark at full alpha with no blinking; mask 0 or 1
    /// hides both. If either mark is unassigned the list is cleared and visibility is left
    /// untouched.
    /// </summary>
    public void SetRotatingIcons(int mask)
    {
        m_rotatingMask = mask;
        m_rotatingIcons.Clear();
        if (m_beginnerMark == null || m_killerMark == null)
            return;
        m_beginnerMark.gameObject.SetActive(false);
        m_killerMark.gameObject.SetActive(false);
        // Alpha is reset to 1 because a previous blink may have left the mark faded.
        if ((m_rotatingMask & 2) > 0)
        {
            m_beginnerMark.gameObject.SetActive(true);
            m_beginnerMark.alpha = 1f;
            m_rotatingIcons.Add(m_beginnerMark);
        }
        if ((m_rotatingMask & 4) > 0)
        {
            m_killerMark.gameObject.SetActive(true);
            m_killerMark.alpha = 1f;
            m_rotatingIcons.Add(m_killerMark);
        }
        if (m_rotatingIcons.Count >= 2)
        {
            UIUtil.Blink(m_rotatingIcons, 1.4f, 0.3f);
        }
    }

    public void SetIndex(int index)
    {
        m_index = index;
    }

	/// <summary>
	/// Lvのテキスト色を変更する
	/// </summary>
	/// <param name="_color">変更する色</param>
	/// <param name="_IsLvTextChange">LVのラベルを変更する場合：TRUE,LVのラベルを変更せず、LVの数値のだけは変更したい:FALSE</param>
	public void ChangeLvTextColor(Color _color,bool _IsLvTextChange = true, bool _IsLvNumChange = true)
	{
		if (m_LvTextLabel != null && _IsLvTextChange)
		{
			m_LvTextLabel.color = _color;
		}

		if (m_LvNumLabel != null && _IsLvNumChange)
		{
			m_LvNumLabel.color = _color;
		}
	}

	/// <summary>
	/// ソウル数を設定
	/// </summary>
	/// <param name="_soulNum">設定するソウル数</param>
	public void SetMonsterSoul(int _soulNum, bool _active = true, bool dispArrow = false)
	{
        UIUtil.SetActive(m_SoulContainer, _active);
        UIUtil.SetText(m_SoulNumLabel, _soulNum.ToString());
        if (_soulNum > masterDataManager.Instance.LIMIT_OVERLAPS) {
            UIUtil.SetActive(GO_SoulWrap, false);
            UIUtil.SetActive(GO_CanSoulBurst, false);
            UIUtil.SetActive(GO_SoulBurst, true);
        } else if (_soulNum >= masterDataManager.Instance.LIMIT_OVERLAPS && dispArrow) {
            UIUtil.SetActive(GO_SoulWrap, true);
            UIUtil.SetActive(GO_CanSoulBurst, true);
            UIUtil.SetActive(GO_SoulBurst, false);
        } else {
            UIUtil.SetActive(GO_SoulWrap, true);
            UIUtil.SetActive(GO_CanSoulBurst, false);
            UIUtil.SetActive(GO_SoulBurst, false);
        }
	}

	/// <summary>
	/// レベルを設定
	/// </summary>
	/// <param name="_lvNum">設定するレベル数</param>
	public void SetMonsterLv(int _lvNum, bool _active = true)
	{
		// The number is written only for an active, positive level, so hiding or passing 0 keeps
		// the old text while the container is toggled to _active.
		if (m_LvContatiner != null && m_LvNumLabel != null)
		{
			if (_active && _lvNum > 0)
			{
				m_LvNumLabel.text = _lvNum.ToString();
			}
			m_LvContatiner.SetActive(_active);
		}
	}

	/// <summary>
	/// ユーザーモンスターデータの元に表示設定する(run_to_battle等)
	/// </summary>
    public void SetupMultiplayerMonster(userMonsterData data, bool _showDetail = false, LobbyUser lobbyUserData = null)
    {
        Debug.LogWarning(">>>>>>>SetupMultiplayerMonster");
		monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(data.MonsterId);
        // Clears marks first so a reused icon never keeps the previous user's marks when
        // lobbyUserData is null.
        SetRotatingIcons(0);

        if (monsterMaster == null)
        {
            SetMonsterSoul(0,false);
            SetMonsterLv(0,false);
            return;
        }

        {
            bool unlock = MonsterManager.IsAbilityUnlocked(data, monsterMaster.SecretAbilityId1);
            if (unlock)
            {
                MonsterManager.SetMonsterBorderTexture(monsterMaster.Attribute, m_MonsterBorder, m_MonsterKakusei, data.ExUnlock);
            }
            else
            {
                MonsterManager.SetMonsterBorderTexture(0, m_MonsterBorder, m_MonsterKakusei, data.ExUnlock);
            }
        }

		// Only a positive id re-enables the border and portrait and stores the id; m_monsterID
		// keeps its earlier value otherwise.
		if(data.MonsterId >0)
		{
            m_MonsterBorder.gameObject.SetActive(true);
            m_MonsterTexture.gameObject.SetActive(true);

			m_monsterID = data.MonsterId;
            SP_Attribute.gameObject.SetActive(true);
            SP_SubAttribute.gameObject.SetActive(true);
			MonsterManager.SetAttributeSprite(monsterMaster.Attribute, SP_Attribute, monsterMaster.AttributeSub, SP_SubAttribute);
		}
        else
		{
			SP_Attribute.gameObject.SetActive(false);
            SP_SubAttribute.gameObject.SetActive(false);
		}

		if (m_MonsterTexture == null)
		{
			m_MonsterTexture = new UITexture();
		}

        MonsterManager.SetMonsterIconTexture(data, m_MonsterTexture, 0);

		if (_showDetail)
		{
            SetMonsterSoul(data.Souls);
            SetMonsterLv(data.Level);
		}
		else
		{
			SetMonsterSoul(0,false);
			SetMonsterLv(0,false);
		}

        if (lobbyUserData != null)
            SetRotatingIcons(lobbyUserData.userStatus.userStatDispBf);
    }

	public void SetActiveWeaponEquip(int _weaponId = 0)
	{
		// A positive weapon id with a texture assigned loads the weapon icon and shows the frame;
		// any other id hides the frame. Nothing happens when the frame is unassigned.
		if (m_weaponFrame != null) {
			if(m_weaponTexture != null && _weaponId >0)
			{
				AssetManager.SetWeaponIconTexture (_weaponId, m_weaponTexture,1);

				m_weaponFrame.gameObject.SetActive (true);
			} 
			else
			{
				m_weaponFrame.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// クリックイベントの初期化
	/// </summary>
	private void SetUpEventTrigger()
	{
		// 色々な情報を入手
		m_UIWidget = this.gameObject.GetComponent<UIWidget>();
		m_EventTrigger = this.gameObject.GetComponent<UIEventTrigger>();

        if (m_EventTrigger == null)
        {
            m_EventTrigger = this.gameObject.AddComponent<UIEventTrigger>();
        }

        m_BoxCollider = this.gameObject.GetComponent<BoxCollider>();

        if (m_BoxCollider == null)
        {
            m_BoxCollider = this.gameObject.AddComponent<BoxCollider>();
        }

		m_BoxCollider.enabled = true;

		if (m_BoxCollider != null && m_UIWidget != null)
		{
			Vector3 _setBoxColliderSize = new Vector3(m_UIWidget.localSize.x, m_UIWidget.localSize.y, 1f);

			m_BoxCollider.size = _setBoxColliderSize;	
		}
    }

	/// <summary>
	/// クリック設定(コールバック(引数に選択したモンスターのデータを入れたい場合は入れる))
	/// </summary>
    public void SetUpClickedEventTriggir(System.Action<ReturnDataStruct> _ClickedCallBack)
    {
		SetUpEventTrigger();

        if (m_EventTrigger != null)
        {
			// A null callback keeps any callback set earlier instead of clearing it.
			if (_ClickedCallBack != null)
            {
                this.m_ClickedCallBack = _ClickedCallBack;
            }

            EventDelegate OnClickedEvent = new EventDelegate(OnClicked);

            m_EventTrigger.onClick.Add(OnClickedEvent);
        }
    }

    public void SetUpClickedEventTriggirForSkin(System.Action<MonsterIconLight> _ClickedCallBack)
    {
        SetUpEventTrigger();

        // The drag scroll view lets a drag that starts on the icon still scroll an enclosing
        // scroll view.
        this.gameObject.AddComponent<UIDragScrollView>();

        if (m_EventTrigger != null)
        {
            if (_ClickedCallBack != null)
            {
                this.m_ClickedCallBackForSkin = _ClickedCallBack;
            }

            EventDelegate OnClickedEvent = new EventDelegate(OnClicked);

            this.m_EventTrigger.onClick.Add(OnClickedEvent);
        }
    }

    public void SetUpDefaultEventTrigger()
    {
        SetUpEventTrigger();

        this.gameObject.AddComponent<UIDragScrollView>();

        if (m_EventTrigger != null)
        {
            // Clearing both callbacks makes OnClicked fall through to the information modal.
            m_ClickedCallBack = null;
            m_ClickedCallBackForSkin = null;

            EventDelegate OnClickedEvent = new EventDelegate(OnClicked);

            m_EventTrigger.onClick.Add(OnClickedEvent);
        }
    }


	/// <summary>
	/// クリック時の処理
	/// </summary>
	void OnClicked()
	{
        Debug.Log("onClicked!!");

        // Guards against a tap arriving while a callback from this same tap is still running; the
        // flag is cleared once the callback returns, and other code can set it through IsClicking
        // to block taps.
        if (IsClicking)
        {
            //クリック中として処理を行わないことにする。
            return;
        }

        IsClicking = true;

        // The index callback wins when both callbacks are set.
        if (m_ClickedCallBack != null)
		{
			ReturnDataStruct _returnData = new ReturnDataStruct();
			_returnData.MonsterID = m_monsterID;
			_returnData.Index = this.m_index;

            m_ClickedCallBack(_returnData);
        }
        else if (m_ClickedCallBackForSkin != null)
        {
            m_ClickedCallBackForSkin(this);
        }
        else
        {
            OpenInformationPopup();
        }

        IsClicking = false;
	}

    /// <summary>
    /// Sends the full user data when it is known; otherwise sends the id and skin override, so an
    /// icon set by id alone (or by the leader overload) shows that skin. The keys and the modal
    /// name are strings the modal must match.
    /// </summary>
    public void OpenInformationPopup()
    {
        Dictionary<string, object> _dicData = new Dictionary<string, object>();

        if (MonsterData != null && MonsterData.data != null)
        {
            _dicData.Add("monster:userMonsterData", MonsterData.data);
        }
        else
        {
            // モンスターＩＤを入れて開く形になる
            _dicData.Add("MonsterId", m_monsterID);

            // スキンID
            _dicData.Add("OverrideSkinId", MonsterSkinId);
        }
        UIManager.ShowModal("ModalMonsterInformation", _dicData, null, false);
    }

	/// <summary>
	/// モンスターアイコン部が選択された時に、選択枠を付ける場合に使ってください
	/// </summary>
	/// <param name="_flag">活性:true、非活性:false</param>
	public void SetSelectIcon(bool _flag)
	{
		if (m_SelectIcon != null)
		{
			m_SelectIcon.SetActive(_flag);
		}
	}

	/// <summary>
	/// モンスターアイコン部が選択所かどうかの状態を返す
	/// </summary>
	/// <returns>選択されていればTRUE</returns>
	public bool IsSelected()
	{
		if (m_SelectIcon == null)
		{
			return false;
		}

		// activeSelf reads only the effect's own flag, so a selected icon under a hidden parent
		// still counts as selected.
		return m_SelectIcon.activeSelf;
	}

	/// <summary>
	/// 味方ではない状態にする(味方ではないので表情欄をグレーに)
	/// </summary>
	public void SetGray()
	{	
		Color _AssetFalseColor = new Color(0f, 0.35f, 1f, 1f);
		Color _SetAllColorOffsetNoMonster = new Color(0.35f, 1f, 1f, 1f);
		
		if (MonsterTexture != null)
		{
			MonsterTexture.color = _AssetFalseColor;
		}
		
		if(MonsterBorder != null)
		{
			MonsterBorder.color = _SetAllColorOffsetNoMonster;
		}

		if(MonsterKakusei != null)
		{
			MonsterKakusei.color = _SetAllColorOffsetNoMonster;
		}

        if (SP_Attribute != null)
		{
			SP_Attribute.color = _AssetFalseColor;
		}

        if (SP_SubAttribute != null)
        {
            SP_SubAttribute.color = _AssetFalseColor;
        }
	}

    public void SetUseMonsterLevel(bool isActive)
    {
        UIUtil.SetActive(LvContainer, isActive);
    }

    public void SetUseMonsterSoul(bool isActive)
    {
        UIUtil.SetActive(SoulContainer, isActive);
    }

    /// <summary>
    /// The wrap is shown and exactly one of the OK and NG markers is active; Initialize is the only
    /// place here that hides the wrap again.
    /// </summary>
    public void SetEntryLimit(bool isOK)
    {
        UIUtil.SetActive(m_entryLimitWrap, true);
        UIUtil.SetActive(m_entryLimitOK, isOK);
        UIUtil.SetActive(m_entryLimitNG, !isOK);
    }


    /// <summary>
    /// スキンモード表記
    /// </summary>
    public void SetSkinView(bool isSkin)
    {
        // The border sprite is swapped by name, so both names must exist in the border's atlas;
        // this replaces whatever SetMonster drew.
        if (isSkin)
        {
            MonsterBorder.spriteName = "Border_Skin";
        }
        else
        {
            MonsterBorder.spriteName = "Border_Normal";
        }
    }
}
