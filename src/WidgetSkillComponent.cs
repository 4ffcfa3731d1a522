/*
 * Fills a monster detail panel with three skill slots and a row of ability boxes, either for one
 * owned monster or, when only a monster id is given, for that monster at its soul limit.
 * Initialize (or OnUpdateData) stores the ids and soul count, then SetCommonUI redraws everything.
 * SetSkillsData picks one display mode per skill slot, SetSkillView applies those modes to the UI,
 * and one setter per ability slot fills abilityBoxes. The remaining public methods run unlock
 * animations or open modals, passing on entries from m_data. A soul change reported by the soul
 * window is applied only the next time that window is opened.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// モンスター詳細で表示するスキル/アビリティのウィジェットの実装.
/// </summary>
public class WidgetSkillComponent : UIWindow
{
	// 子ウィジットのUI、本当はもっとこの親UIティンクで制御したいができなかったので、無理やりロジックを設置.
	[SerializeField]
	private UISprite[] SkillIcons;
	[SerializeField]
	private UILabel[] SkillIconsText;
	[SerializeField]
	private UILabel[] skillNames;
	[SerializeField]
	private UILabel[] skillDescriptions;
	[SerializeField]
	private GameObject[] GOSkillPattern;
	[SerializeField]
	private GameObject[] SkillUnlocks = null;
	[SerializeField]
	private GameObject[] SkillHint;
	[SerializeField]
	private GameObject[] SkillHintText;
	[SerializeField]
	private GameObject[] SkillHintButton;
	[SerializeField]
	private GameObject SkillHintUnlockButton;

	/// <summary>アビリティのタイトル</summary>
	[SerializeField]
	private UILabel abilityTitle;

	[SerializeField]
	private AbilityBox[] abilityBoxes = null;

	public bool isAnimationmode{ get; set; }

	/// <summary>
	/// Display plan for one skill slot. skill may belong to a later evolution rather than to the
	/// shown monster. EvoCount is the number of evolutions until that skill appears.
	/// HintButtonMonsterId is the monster the hint button opens, and 0 means the button does
	/// nothing.
	/// </summary>
	private struct SkillInfo
	{
		public actionSkillMasterData skill;
		public SKILL_VIEW_TYPE viewType;
		public int EvoCount;	// 何回進化後のスキルか
		public int HintButtonMonsterId;

		public SkillInfo(actionSkillMasterData _skill,SKILL_VIEW_TYPE _viewType,int _EvoCount,int _HintButtonMonsterId)
		{
			skill = _skill;
			viewType = _viewType;
			EvoCount = _EvoCount;
			HintButtonMonsterId = _HintButtonMonsterId;
		}
	}

	/// <summary>
	/// Each value is an index into abilityBoxes. SLOT_EX is 4, so the setters that index without a
	/// bounds check need at least five boxes.
	/// </summary>
	enum ABILITY_SLOT : int {
		SLOT_EVO = 0, // 進化アビリティ.
		SLOT_SOUL, // ソウルアビリティ.
		SLOT_ARO,
		SLOT_REBIRTH,
		SLOT_EX,
	}

	/// <summary>
	/// Normal is the view of an owned monster. Max is the view built from a monster id alone, which
	/// also sets m_UserMonsterID to 0.
	/// </summary>
	enum VIEW_MODE : int {
		VIEWMODE_NORMAL = 0,
		VIEWMODE_MAX = 1,
	}

	// ヒントボタンの表示方法
	enum SKILL_HINT_TYPE : int {
		SKILLHINT_NONE = 0,
		SKILLHINT_TEXT = 1,		// テキストで表示する
		SKILLHINT_BUTTON= 2		// ボタンで表示（アルゴ）
	}

	// スキル文章の表示方法
	enum SKILL_VIEW_TYPE : int {
		NONE = 0,				// 表示しない
		NORMAL,					// 通常表示
		LOCKED,					// 未開放のスキルロック表示
		EVO_HINT_ONLY			// 進化先の未開放スキルヒント表示
	}

  	/// <summary>
  	/// One entry per skill position (0 to 2). It is reset only in Initialize, and SetSkillsData
  	/// overwrites skill and viewType on every redraw.
  	/// </summary>
  	private SkillInfo[] m_skillinfo = new SkillInfo[3];

	userMonsterData		m_monster = null;						//モンスター個別パラメータ
	ModalMonsterInformation.FROM_WHERE m_FromWhere;				//より大元の画面
	
	UISprite[,]		m_skillPattern_base;
	UISprite[,]		m_skillPattern_figure;
	int				m_monsterID = 0 ;
	int				m_MonsterSoulNum = 0 ;
	int				m_UserMonsterID = 0 ;

	/// <summary>パネルによって表示メッセージを好きに変えられるように.</summary>
	string			m_secretAbilityPercentText = null;
	/// <summary>
	/// Holds a VIEW_MODE value as an int. SetHintInfo reads it to suppress text hints in the max
	/// view.
	/// </summary>
	int				m_viewMode = 0;
	/// <summary>
	/// Holds a SKILL_HINT_TYPE value. Initialize maps any unknown SkillHintMode to SKILLHINT_NONE.
	/// </summary>
	int				m_skillhinttype = 0;
	/// <summary>PRELOAD用の特殊な初期化が行われているか.</summary>
	bool			m_isPreloadInit = false;
	/// <summary>
	/// Set while the soul level window is open and cleared in that window's close callback, so
	/// repeated presses open only one window.
	/// </summary>
	bool			m_isLock = false;
	/// <summary>ソウル強化から戻って来た時、表示データをリフレッシュする必要があるかどうか.</summary>
	bool			m_requiresAbilityRefresh = false;

	/// <summary>
	/// Pattern widgets created on the first redraw and reused afterwards. Entry i is parented under
	/// GOSkillPattern[i].
	/// </summary>
	List<WidgetSkillPattern> m_widgetSkillPatternList = new List<WidgetSkillPattern>();

	/// <summary>
	/// The shown monster's own three skills, with null for an empty slot. Skill patterns are drawn
	/// from this array, while m_skillinfo can also hold skills of later evolutions.
	/// </summary>
	actionSkillMasterData[]		m_skill = new actionSkillMasterData[3];
	/// <summary>
	/// Static, so it is shared by every instance. It is not cleared after it runs.
	/// </summary>
	public static System.Action closeButtonCallBack = null;
	// Use this for initialization
	void Awake () {

	}

	/// <summary>
	/// The data dictionary selects the mode. A null dictionary marks a preload and draws nothing.
	/// An owned monster gives the normal view. A bare monster id gives the max view, with the soul
	/// count taken from the soul limit. Any other dictionary returns before hint mode, origin or
	/// drawing are set.
	/// </summary>
	public override void Initialize(Dictionary<string,object> data ,Action<Dictionary<string,object>> cb)
	{			
		base.Initialize(data,cb);

		m_secretAbilityPercentText = null;

		// Clears all three slot plans before any early return, so a preload instance never keeps
		// plans from an earlier monster.
		for ( var i = 0 ; i < 3 ; ++i)
		{
			m_skillinfo[i] = new SkillInfo(null,SKILL_VIEW_TYPE.NONE,0,0);
		}

		m_viewMode = (int)VIEW_MODE.VIEWMODE_NORMAL;
		m_monster = null;
		if (data == null)
		{
			//初期化メッセージPRELOADの時に来るパターン.
			m_isPreloadInit = true;
			return;
		}
		m_isPreloadInit = false;
		if(data.ContainsKey("monster:userMonsterData"))
		{
			m_monster = data["monster:userMonsterData"] as userMonsterData; //個別モンスターパラメータ保持
			m_monsterID = m_monster.MonsterId;
			m_MonsterSoulNum =m_monster.Souls;
			m_UserMonsterID = m_monster.UserMonsterId;
			m_secretAbilityPercentText = m_monster.SecretAbilityPercent;
			m_viewMode = (int)VIEW_MODE.VIEWMODE_NORMAL;
		}
		else if(data.ContainsKey("monster:monsterID"))
		{
			// 図鑑のみここに入るはず
			m_monsterID = (int)data["monster:monsterID"];	//モンスターIDパラメータ保持
			m_MonsterSoulNum = masterDataManager.Instance.getSoulLimit(m_monsterID);
			m_UserMonsterID = 0;
			m_viewMode = (int)VIEW_MODE.VIEWMODE_MAX;
		}
		else
		{
			return;
		}
		if ( data.ContainsKey( "SkillHintMode" ) )
		{
			var hintType = (int)data["SkillHintMode"];
			if ( hintType == (int)SKILL_HINT_TYPE.SKILLHINT_BUTTON )
			{
				m_skillhinttype = (int)SKILL_HINT_TYPE.SKILLHINT_BUTTON;
			}
			else if ( hintType == (int)SKILL_HINT_TYPE.SKILLHINT_TEXT )
			{
				m_skillhinttype = (int)SKILL_HINT_TYPE.SKILLHINT_TEXT;
			}
			else
			{
				m_skillhinttype = (int)SKILL_HINT_TYPE.SKILLHINT_NONE;
			}
		}
		else
		{
			m_skillhinttype = (int)SKILL_HINT_TYPE.SKILLHINT_NONE;
		}
		if (data != null && data.ContainsKey("fromWhere"))
		{
			m_FromWhere = (ModalMonsterInformation.FROM_WHERE)(int)data["fromWhere"];
		}
		// Unity runs a coroutine's body up to its first yield inside StartCoroutine, so
		// SetCommonUI completes before the anchor is set below.
		StartCoroutine(this.SetCommonUISub());
		if(data != null && data.ContainsKey("AnchorTransform"))
		{
			var widget = this.GetComponent<UIWidget>();
			widget.mFitToParent = false;
			widget.SetAnchor((Transform)data["AnchorTransform"]);
		}
	}

	/// <summary>
	/// Replaces only m_monster, and the dictionary must contain "monster:userMonsterData". The
	/// monster id, soul count and user monster id are kept from the last Initialize and are used by
	/// the redraw.
	/// </summary>
	protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> callback)
	{
		base.OnUpdateData(data, callback);

		m_isPreloadInit = false;
		m_monster = data["monster:userMonsterData"] as userMonsterData; 
		SetCommonUI();
	}

	/// <summary>
	/// Wraps SetCommonUI so Initialize can start it as a coroutine. The yield only ends the
	/// coroutine one frame later.
	/// </summary>
	System.Collections.IEnumerator SetCommonUISub()
	{
		SetCommonUI();
		yield return null;
	}

	// 進化後の Monster の情報一覧を作成する
	private List<monsterMasterData> GetMonsterDatasWithEvoAfter( int _monsterId )
	{
		// Starts with the monster itself and follows EvolutionAfterID until that id is 0 or has no
		// master record, so index j is the number of evolutions from the shown form. Example: A
		// evolves into B and B into C, which gives [A, B, C].
		var evoMonsterList = new List<monsterMasterData>();

		int nextMonsterId = _monsterId;
		while ( nextMonsterId > 0 )
		{
			var monsterMaster = masterDataManager.Instance.getMonsterMasterData(nextMonsterId);
			if ( monsterMaster != null )
			{
				evoMonsterList.Add( monsterMaster );
				nextMonsterId = monsterMaster.EvolutionAfterID;
			}
			else
			{
				break;
			}
		}
		return evoMonsterList;
	}

	/// <summary>
	/// Requires a master record for m_monsterID. The three skill id lookups and monsterMaster below
	/// all use that record.
	/// </summary>
	void SetSkillsData()
	{
		//スキル格納
		m_skill[0] = masterDataManager.Instance.getActionSkillMasterData( masterDataManager.Instance.getMonsterMasterData(m_monsterID).ActionSkillId1);
		m_skill[1] = masterDataManager.Instance.getActionSkillMasterData( masterDataManager.Instance.getMonsterMasterData(m_monsterID).ActionSkillId2);
		m_skill[2] = masterDataManager.Instance.getActionSkillMasterData(masterDataManager.Instance.getMonsterMasterData(m_monsterID).ActionSkillId3);

		var monsterMaster = masterDataManager.Instance.getMonsterMasterData(m_monsterID);
		var nullSkillCount = 0;

		// 進化後のモンスター一覧
		var evoMonsterList = GetMonsterDatasWithEvoAfter(m_monsterID);

		for ( var i = 0 ; i < 3 ; ++i)
		{
			m_skillinfo[i].skill = m_skill[i];
			if ( m_skillinfo[i].skill != null )
			{
				m_skillinfo[i].viewType = SKILL_VIEW_TYPE.NORMAL;
				continue;
			}
			// Counts the empty slots so far, including this one. The hint branch below uses it
			// both as an evolution count and as an index into the chain.
			nullSkillCount++;

			// スキルが何も無いので、進化後に開放するスキルがないかチェック
			var evoCount = 0;
			// j starts at 0, the shown monster, whose own slot is already known to be empty, so
			// the first possible match is at j = 1.
			for ( int j = 0 ; j < evoMonsterList.Count ; ++j )
			{
				// Example: A has only skill 1, B adds skill 2 and C adds skill 3. Slot 1 matches B
				// at j = 1 and slot 2 matches C at j = 2, so both are shown LOCKED with EvoCount 1
				// and 2.
				m_skillinfo[i].skill = getActionSkillMasterDataByMonsterIdAndStep( evoMonsterList[j], i );
				if ( m_skillinfo[i].skill != null )
				{
					evoCount = j;
					break;
				}
			}

			// 進化後のスキルがあったので、ロック表示
			if ( m_skillinfo[i].skill != null )
			{
				m_skillinfo[i].viewType = SKILL_VIEW_TYPE.LOCKED;
				m_skillinfo[i].EvoCount = evoCount;
				// EvolutionBeforeID of the matched form is the form that evolves into it. In the
				// example above, slot 1 points to A and slot 2 points to B.
				m_skillinfo[i].HintButtonMonsterId = evoMonsterList[evoCount].EvolutionBeforeID;
				continue;
			}

			// The chain has no entry at index nullSkillCount. Example: with one empty slot and a
			// chain of only [A], 0 < 1, so the slot is hidden.
			if ( evoMonsterList.Count - 1 < nullSkillCount )
			{
				// 表示を出せる進化先がもうないとき
				m_skillinfo[i].viewType = SKILL_VIEW_TYPE.NONE;
				continue;
			}

			// 次の進化先で一つ先の位置にスキルがあるか確認する
			var monsterEvo = masterDataManager.Instance.getMonsterMasterData(monsterMaster.EvolutionAfterID);
			// Step i + 1 is 3 for the last slot, which always gives null, so this check can only
			// hide slots 0 and 1.
			actionSkillMasterData skill = ( monsterEvo != null ) ? getActionSkillMasterDataByMonsterIdAndStep( monsterEvo, i + 1) : null;
			if ( skill != null )
			{
				m_skillinfo[i].viewType = SKILL_VIEW_TYPE.NONE;
				continue;
			}

			// ヒントのみ表示する
			m_skillinfo[i].viewType = SKILL_VIEW_TYPE.EVO_HINT_ONLY;
			m_skillinfo[i].HintButtonMonsterId = evoMonsterList[nullSkillCount].EvolutionBeforeID;
			m_skillinfo[i].EvoCount = nullSkillCount;
		}
	}

	// skill位置からスキル情報を取得
	actionSkillMasterData getActionSkillMasterDataByMonsterIdAndStep( monsterMasterData _monsterMaster, int _step )
	{
		// Steps 0 to 2 map to ActionSkillId1 to 3. Any other step returns null, which callers
		// treat as having no skill.
		if ( _step == 0 )
		{
			return masterDataManager.Instance.getActionSkillMasterData( _monsterMaster.ActionSkillId1 );
		}
		if ( _step == 1)
		{
			return masterDataManager.Instance.getActionSkillMasterData( _monsterMaster.ActionSkillId2 );
		}

		if ( _step == 2)
		{
			return masterDataManager.Instance.getActionSkillMasterData( _monsterMaster.ActionSkillId3 );
		}
		return null;
	}

	/// <summary>
	/// Any value outside the four known cases only raises the debug assertion, and the slot's UI
	/// keeps its previous state.
	/// </summary>
	void SetSkillView()
	{
		for ( var pos = 0 ; pos < 3 ; ++pos )
		{
			var viewType = m_skillinfo[pos].viewType;
			switch( viewType)
			{
				// なし
				case SKILL_VIEW_TYPE.NONE:
					SetSkillViewNone( pos );
					break;

				// 通常表示
				case SKILL_VIEW_TYPE.NORMAL:
					SetSkillViewNormal( pos );
					break;

				// 進化で開放されるスキルのロック表示
				case SKILL_VIEW_TYPE.LOCKED:
					SetSkillViewLocked( pos );
					break;

				// ヒントのみ表示
				case SKILL_VIEW_TYPE.EVO_HINT_ONLY:
					SetSkillViewHintOnly( pos );
					break;
				default:
					DebugEx.Assert( false, "enumのSkillViewTypeを追加して下さい" );
					break;
			}
		}
	}

	/// <summary>
	/// Leaves SkillHintButton as it was. Only the none view turns it off.
	/// </summary>
	void SetSkillViewNormal( int pos )
	{
		SkillIcons[pos].gameObject.SetActive( true );
		SkillIconsText[pos].gameObject.SetActive( true );
		MonsterManager.SetSkillIconTexture( m_skillinfo[pos].skill.SkillID, SkillIcons[pos], SkillIconsText[pos] );
		SkillIcons[pos].color = Color.white;
		skillNames[pos].gameObject.SetActive( true );
		skillNames[pos].text = m_skillinfo[pos].skill.SkillName;
		skillDescriptions[pos].gameObject.SetActive( true );
		skillDescriptions[pos].text = m_skillinfo[pos].skill.SkillDescription;
		SkillUnlocks[pos].SetActive( false );
		GOSkillPattern[pos].SetActive( true );
		SkillHint[pos].SetActive( false );
	}

	/// <summary>
	/// Same content as the normal view, but with a gray icon and the unlock overlay shown. Example:
	/// a skill gained on the next evolution appears here with the "unlock by evolution" hint.
	/// </summary>
	void SetSkillViewLocked( int pos )
	{

		SkillIcons[pos].gameObject.SetActive( true );
		SkillIconsText[pos].gameObject.SetActive( true );
		MonsterManager.SetSkillIconTexture( m_skillinfo[pos].skill.SkillID, SkillIcons[pos], SkillIconsText[pos] );
		SkillIcons[pos].color = Color.gray;
		skillNames[pos].gameObject.SetActive( true );
		skillNames[pos].text = m_skillinfo[pos].skill.SkillName;
		skillDescriptions[pos].gameObject.SetActive( true );
		skillDescriptions[pos].text = m_skillinfo[pos].skill.SkillDescription;

		SkillUnlocks[pos].SetActive( true );
		GOSkillPattern[pos].SetActive( true );
		SetHintInfo( pos );
	}

	// 進化先で使えるスキルなど、ヒントのみを表示
	void SetSkillViewHintOnly( int pos )
	{
		// Turns on the hint container first. SetHintInfo can then turn it off again when the hint
		// mode is none, or when text mode is used in the max view.
		SkillIcons[pos].gameObject.SetActive( false );
		SkillIconsText[pos].gameObject.SetActive( false );
		skillNames[pos].gameObject.SetActive( false );
		skillDescriptions[pos].gameObject.SetActive( false );
		SkillUnlocks[pos].SetActive( false );
		GOSkillPattern[pos].SetActive( false );
		SkillHint[pos].SetActive( true );
		SetHintInfo( pos );
	}

	// スキルを表示しない
	void SetSkillViewNone( int pos )
	{
		// Hides every object in the slot, including the hint button that the other views may leave
		// active.
		SkillIcons[pos].gameObject.SetActive( false );
		SkillIconsText[pos].gameObject.SetActive( false );
		skillNames[pos].gameObject.SetActive( false );
		skillDescriptions[pos].gameObject.SetActive( false );
		SkillUnlocks[pos].SetActive( false );
		GOSkillPattern[pos].SetActive( false );
		SkillHint[pos].SetActive( false );
		SkillHintButton[pos].SetActive( false );
	}

	// ヒントの設定
	void SetHintInfo( int pos )
	{
		// Button mode shows the button and hides the text. Text mode does the reverse, except in
		// the max view, where the whole hint stays hidden.
		if ( m_skillhinttype == (int)SKILL_HINT_TYPE.SKILLHINT_BUTTON )
		{
			SkillHint[pos].SetActive( true );
			SkillHintText[pos].SetActive( false );
			SkillHintButton[pos].SetActive( true );
			SetHitButton( pos );
		}
		else if ( m_skillhinttype == (int)SKILL_HINT_TYPE.SKILLHINT_TEXT )
		{
			if( m_viewMode == (int)VIEW_MODE.VIEWMODE_MAX )
			{
				// ヒントは表示しない
				SkillHint[pos].SetActive( false );
				return;
			}
			SkillHint[pos].SetActive( true );
			SkillHintText[pos].SetActive( true );
			SkillHintButton[pos].SetActive( false );
			SetHintText( pos );
		}
		else
		{
			SkillHint[pos].SetActive( false );
		}
	}

	// text
	void SetHintText( int pos )
	{
		// Only EvoCount 1 and 2 have text. For any other count, the "Label" child keeps whatever
		// text it had.
		Transform child = SkillHintText[pos].transform.FindChild( "Label");
		if ( child != null )
		{
			UILabel lb = child.gameObject.GetComponent<UILabel>();
			if( m_skillinfo[pos].EvoCount == 1)
			{
				lb.text = UIManager.LocalizeKey("SKILL_UNLOCK_EVO1","進化で開放");
			}
			else if( m_skillinfo[pos].EvoCount == 2)
			{
				lb.text = UIManager.LocalizeKey("SKILL_UNLOCK_EVO2","2回進化で開放");
			}
		}
	}

	// button
	void SetHitButton( int pos )
	{
		// Hint-only slots get the SKILL_UNLOCK_EVO3 key with no fallback text. Locked slots get
		// the same one- or two-evolution keys as the text hint.
		Transform child = SkillHintButton[pos].transform.FindChild( "Label");
		if ( child != null )
		{
			UILabel lb = child.gameObject.GetComponent<UILabel>();
			if( m_skillinfo[pos].EvoCount == 1)
			{
				if ( m_skillinfo[pos].viewType == SKILL_VIEW_TYPE.EVO_HINT_ONLY )
				{
					lb.text = UIManager.LocalizeKey("SKILL_UNLOCK_EVO3",null);
				}
				else if ( m_skillinfo[pos].viewType == SKILL_VIEW_TYPE.LOCKED )
				{
					lb.text = UIManager.LocalizeKey("SKILL_UNLOCK_EVO1","進化で開放");
				}
			}
			else if( m_skillinfo[pos].EvoCount == 2)
			{
				if ( m_skillinfo[pos].viewType == SKILL_VIEW_TYPE.EVO_HINT_ONLY )
				{
					lb.text = UIManager.LocalizeKey("SKILL_UNLOCK_EVO3",null);
				}
				else if ( m_skillinfo[pos].viewType == SKILL_VIEW_TYPE.LOCKED )
				{
					lb.text = UIManager.LocalizeKey("SKILL_UNLOCK_EVO2","2回進化で開放");
				}
			}
		}
	}

	/// <summary>
	/// Full redraw from the stored ids. Ability setters assume every box was hidden first, so the
	/// SetHidden pass must stay before them.
	/// </summary>
	void SetCommonUI()
	{
		// Stops a tween that uses this instance's hash code as its name, so an animation from an
		// earlier redraw does not keep running over the new state.
		iTween.StopByName(this.gameObject, this.GetHashCode().ToString());


		SetSkillsData();

		// スキルパターン更新

		for ( int i = 0 ;i < 3 ; ++i)
		{
			WidgetSkillPattern widget = null;

			//必ずm_widgetSkillPatternListとGOSkillPatternは数が一緒になるようにしてください
			if ( m_widgetSkillPatternList.Count > i )
			{
				widget = m_widgetSkillPatternList[i];
			}
			else
			{
				widget = (WidgetSkillPattern)UIManager.LoadCommonWidget( "WidgetSkillPattern",null,null ,true );
				NGUITools.AddChildWithoutInstantiate(GOSkillPattern[i], widget.gameObject );
				m_widgetSkillPatternList.Add( widget );
			}

			// Patterns follow m_skill, so a slot shown LOCKED from a later evolution gets its
			// pattern hidden.
			if ( m_skill[i] != null )
			{
				widget.SetSkillPattern( m_skill[i].SkillID, true );
				widget.SetSkillPatternActive( true );
			}
			else
			{
				widget.SetSkillPatternActive( false) ;
			}
		}

		// Rewinds every unlock overlay to the first frame before SetSkillView decides which
		// overlays stay active.
		resetSkillLocks();

		monsterMasterData MonsterData = masterDataManager.Instance.getMonsterMasterData(m_monsterID);

		SetSkillView();

		// アビリティ解放情報をリセットする
		foreach (var abilityBox in abilityBoxes)
		{
			abilityBox.SetHidden();
		}

		// 進化アビリティをセットする
		SetEvoluationAbility(MonsterData, (int)ABILITY_SLOT.SLOT_EVO);

		// ソウルアビリティをセットする
		SetSoulAbility(MonsterData, m_MonsterSoulNum);

		// 覚醒アビリティをセットする
		SetArousalAbility(MonsterData, (int)ABILITY_SLOT.SLOT_ARO);

		// 転生アビリティをセットする
		SetRebirthAbility(MonsterData, (int)ABILITY_SLOT.SLOT_REBIRTH);

		// エクストラアビリティをセットする
		SetExAbility(MonsterData, (int)ABILITY_SLOT.SLOT_EX);

		// In the max view, the soul box message is forced on and the arousal box message is forced
		// off, overriding the setters above, and the title switches to the max label.
		if(m_UserMonsterID == 0)
		{
			var ability = abilityBoxes[(int)ABILITY_SLOT.SLOT_SOUL];
			ability.ShowMessage( true ); 
			abilityBoxes[(int)ABILITY_SLOT.SLOT_ARO].ShowMessage( false );
			abilityTitle.text = UIManager.LocalizeKey("SKILLCOMPONENT_ABILITY_MAX","MAXアビリティ");
		}
		else
		{
			abilityTitle.text = UIManager.LocalizeKey("SKILLCOMPONENT_ABILITY","アビリティ");
		}
	}

	/// <summary>
	/// Walks the evolution chain to the first later form with a nonzero AbilityId. Forms with
	/// AbilityId 0 are skipped and counted. abilityFlg is set when that form's ability differs from
	/// the current one. The message and the box state are derived from that result.
	/// </summary>
	void SetEvoluationAbility(monsterMasterData _monsterMasterData, int _boxIndex)
	{
		// 進化アビリティのセット
		int abilityId = _monsterMasterData.AbilityId;
		int nextMonsterId = _monsterMasterData.EvolutionAfterID;
		AbilityTable.AbilityData abilityData = MasterDataAssets.GetAbilityRecord(abilityId);

		bool abilityFlg = false;
		bool rebirthFlg = false;
		int addEvoCountForNewAbility = 0;
		while( nextMonsterId != 0 )
		{
			// 進化モンスターのID、次の進化先を取得
			var nextMonsterData = masterDataManager.Instance.getMonsterMasterData( nextMonsterId );
			if (nextMonsterData == null)
				break;

			// 進化モンスターのアビリティIDを比較して進化前と後のアビリティが違うか判定
			if (nextMonsterData.AbilityId != 0)
			{
				if (nextMonsterData.AbilityId != abilityId)
				{
					abilityFlg = true;
				}
				else
				{
					abilityFlg = false;
				}

				rebirthFlg = nextMonsterData.RebirthAbilityId > 0;
				// After this break, nextMonsterId still holds the id of the form that has the
				// ability. The fallback display below reads that form first.
				break;
			}
			++addEvoCountForNewAbility;
			nextMonsterId = nextMonsterData.EvolutionAfterID;
		}

		string message = string.Empty;
		// With a current ability, the message is an enhancement (rebirth or evolve). Without one,
		// it counts skipped forms: 0 skipped gives "evolve to unlock" and 1 or more gives "evolve
		// twice to unlock".
		if (abilityFlg)
		{
			if(abilityData != null)
			{
				if ( rebirthFlg )
				{
					message = UIManager.LocalizeKey("MONSTER_PARTY_ENHANCE_ABILITY_REBIRTH");
				}
				else
				{
					message = UIManager.LocalizeKey("MONSTER_PARTY_ENHANCE_ABILITY_EVOLVE");
				}
			}
			else if ( addEvoCountForNewAbility >= 1 )
			{
				message = UIManager.LocalizeKey("MONSTER_PARTY_NEW_ABILITY_EVOLVE2","２回進化で解放");
			}
			else
			{
				message = UIManager.LocalizeKey("MONSTER_PARTY_NEW_ABILITY_EVOLVE","進化で解放");
			}
		}

		abilityBoxes[_boxIndex].SetMessage(message);

		// アビリティテーブル内の表示
		if(abilityData != null)
		{
			abilityBoxes[_boxIndex].SetActive(abilityData, !abilityFlg);
		}
		else if(nextMonsterId != 0)
		{
			monsterMasterData nextMonsterData = masterDataManager.Instance.getMonsterMasterData(nextMonsterId);
			monsterMasterData nextMonsterData2 = null;

			int tempAblityId = nextMonsterData != null ? nextMonsterData.AbilityId : 0;
			int tempNextMonsterId = nextMonsterData != null ? nextMonsterData.EvolutionAfterID : 0;
			if(tempNextMonsterId != 0)
			{
				nextMonsterData2 = masterDataManager.Instance.getMonsterMasterData(tempNextMonsterId);
			}

			if(tempAblityId != 0 && m_MonsterSoulNum == 0)
			{
				AbilityTable.AbilityData tempAbilityData = MasterDataAssets.GetAbilityRecord(tempAblityId);
				abilityBoxes[_boxIndex].SetActive(tempAbilityData, !abilityFlg);
			}
			else if(tempAblityId != 0)
			{
				AbilityTable.AbilityData tempAbilityData = MasterDataAssets.GetAbilityRecord(tempAblityId);
				abilityBoxes[_boxIndex].SetInactive(tempAbilityData);
			}
			else if(nextMonsterData2 != null && nextMonsterData2.AbilityId != 0 && m_MonsterSoulNum == 0)
			{
				AbilityTable.AbilityData tempAbilityData = MasterDataAssets.GetAbilityRecord(nextMonsterData2.AbilityId);
				abilityBoxes[_boxIndex].SetActive(tempAbilityData, !abilityFlg);
			}
			else if(nextMonsterData2 != null && nextMonsterData2.AbilityId != 0)
			{
				AbilityTable.AbilityData tempAbilityData = MasterDataAssets.GetAbilityRecord(nextMonsterData2.AbilityId);
				abilityBoxes[_boxIndex].SetInactive(tempAbilityData);
			}
		}
		else
		{
			abilityBoxes[_boxIndex].SetHidden();
		}
	}

	/// <summary>
	/// Looks up the soul ability for _soulNum. If there is none, the next growth record is shown
	/// inactive as a preview. The message compares that record's GrowthPoint with the soul count
	/// and the soul limit.
	/// </summary>
	public void SetSoulAbility(monsterMasterData _monsterMasterData, int _soulNum,bool _grayOut=false)
	{
		var soulAbilityData = masterDataManager.Instance.getSoulAbilityMasterData(_monsterMasterData.SoulAbilityGroupId ,_soulNum );
		// A soul count of 0 in a view with no individual monster shows the ability at the soul
		// limit instead.
		if( _soulNum == 0 && m_UserMonsterID == 0 )
		{
			 soulAbilityData = masterDataManager.Instance.getSoulAbilityMasterData(_monsterMasterData.SoulAbilityGroupId ,masterDataManager.Instance.getSoulLimit(m_monsterID) );
		}

		var isSoulUnlockChecked = false;
		var ability = abilityBoxes[(int)ABILITY_SLOT.SLOT_SOUL];

		// ソウルアビリティのセット
		if (soulAbilityData != null)
		{
			if(_grayOut)
			{
				ability.SetInactive( soulAbilityData );
			}
			else
			{
				ability.SetActive( soulAbilityData, false );
			}
		}
		else
		{
			AbilityGrowthTable.AbilityGrowthData grothData = MasterDataAssets.GetNextAbilityGrowthRecord(_monsterMasterData.SoulAbilityGroupId, _soulNum);
			if (grothData != null)
			{
				// ソウル上げると解放されるアビリティの表示
				AbilityTable.AbilityData abilitytbl = MasterDataAssets.GetAbilityRecord(grothData.AbilityId);
				ability.SetInactive( abilitytbl ); 
				isSoulUnlockChecked = true;
			}
			else
			{
				ability.SetHidden();
			}
		}

		// 解放条件のSoul数を表示
		var message = string.Empty;
		var soulAbilityGroupMaxData = MasterDataAssets.GetNextAbilityGrowthRecord(_monsterMasterData.SoulAbilityGroupId, _soulNum);
		// Example: 3 souls and a next GrowthPoint of 5 give 5 - 3 > 0. If the current ability
		// exists and 5 is within the limit, the message is "SOUL 5 power up".
		if ( soulAbilityGroupMaxData != null && soulAbilityGroupMaxData.GrowthPoint - _soulNum > 0 )
		{
			if ( isSoulUnlockChecked )
			{
				var unlockMessage = UIManager.LocalizeKey("MONSTER_PARTY_NEW_ABILITY_SOUL", "SOUL {0}で解放" );
				message = UIUtil.Format( unlockMessage, soulAbilityGroupMaxData.GrowthPoint.ToString() );
			}
			else
			{
				// The next step lies beyond the soul limit. Monsters that can soul burst get the
				// soul master message. Other monsters get SOUL MAX only once the limit is reached,
				// and otherwise the message stays empty.
				if ( soulAbilityGroupMaxData.GrowthPoint > masterDataManager.Instance.getSoulLimit(_monsterMasterData.MonsterId) )
				{
					if ( _monsterMasterData.CanSoulBurst )
					{
						var burstMessage = UIManager.LocalizeKey("MONSTER_PARTY_MASTER_ABILITY_SOUL", "ソウルマスター\nでさらに解放" );
						message = UIUtil.Format( burstMessage, soulAbilityGroupMaxData.GrowthPoint.ToString() );
					}
					else if ( masterDataManager.Instance.getSoulLimit(m_monsterID) <= m_MonsterSoulNum )
					{
						message = UIManager.LocalizeKey("MONSTER_PARTY_ABILITY_SOUL_MAX", "SOUL MAX" );
					}
				}
				else
				{
					var upMessage = UIManager.LocalizeKey("MONSTER_PARTY_ENHANCE_ABILITY_SOUL", "SOUL {0}でパワーUP" );
					message = UIUtil.Format( upMessage, soulAbilityGroupMaxData.GrowthPoint.ToString() );
				}
			}
		}
		else if ( masterDataManager.Instance.getSoulLimit(m_monsterID) <= m_MonsterSoulNum )
		{
			message = UIManager.LocalizeKey("MONSTER_PARTY_ABILITY_SOUL_MAX", "SOUL MAX" );
		}
		// In the max view, SOUL MAX replaces any message chosen above.
		if ( m_UserMonsterID == 0 )
		{
			message = UIManager.LocalizeKey("MONSTER_PARTY_ABILITY_SOUL_MAX", "SOUL MAX" );
		}
		ability.SetMessage( message );
	}

	/// <summary>
	/// Uses SecretAbilityId1. Without an owned monster, the ability counts as unlocked. A locked
	/// ability is shown inactive, with its percent text only when that text is non-empty.
	/// </summary>
	void SetArousalAbility(monsterMasterData _monsterMasterData, int _boxIndex)
	{
		// 覚醒アビリティのセット
		var abilityId = _monsterMasterData.SecretAbilityId1;
		AbilityTable.AbilityData abilityData = MasterDataAssets.GetAbilityRecord(abilityId);

		var isUnlocked = false;
		if ( m_monster != null )
		{
			// 個別モンスター詳細
			isUnlocked = MonsterManager.IsAbilityUnlocked( m_monster, abilityId );
		}
		else
		{
			// マスターデータからみたいパターン
			isUnlocked = true;
		}

		var ability = abilityBoxes[_boxIndex];
		// Hides the percent first, so a value from an earlier redraw never stays visible on an
		// unlocked or hidden box.
		ability.ShowSecretAbilityPercent( false );
		if ( abilityData != null && isUnlocked )
		{
			ability.SetActive( abilityData, true );
			ability.ShowMessage( false );
		}
		else if ( abilityData != null && !isUnlocked )
		{
			ability.SetInactive( abilityData );
			ability.ShowMessage( true ) ;
			if ( m_secretAbilityPercentText != null && m_secretAbilityPercentText.Length > 0)
			{
				ability.SetSecretAbilityPercentText( m_secretAbilityPercentText );
				ability.ShowSecretAbilityPercent(true);
			}
		}
		else
		{
			ability.SetHidden();
		}
	}

	/// <summary>
	/// The state is COMPLETE when the monster has its own rebirth ability. It is NEED_REQUIREMENTS
	/// when another monster in the same category has one, and then the first such monster's ability
	/// is shown inactive. Otherwise the state is NONE.
	/// </summary>
	void SetRebirthAbility(monsterMasterData _monsterMasterData, int _boxIndex)
	{
		// 転生アビリティのセット
		if( abilityBoxes.Length <= _boxIndex ||  abilityBoxes[_boxIndex] == null)return;

		var isUnlocked = UserMonster.REBIRTH_STATE.NONE;
		var abilityId = _monsterMasterData.RebirthAbilityId;

		if( abilityId > 0 )
		{
			isUnlocked = UserMonster.REBIRTH_STATE.COMPLETE;
		}
		else
		{
			// 同じカテゴリに転生アビリティを持つモンスターがいれば付与条件型
			var lstMonsterMaster = MasterDataAssets.GetMonsterRecordsByCategory(_monsterMasterData.MonsterCategoryId);

			foreach( var monsterMaster in lstMonsterMaster )
			{
				if ( monsterMaster.RebirthAbilityId > 0 )
				{
					isUnlocked = UserMonster.REBIRTH_STATE.NEED_REQUIREMENTS;
					abilityId = monsterMaster.RebirthAbilityId;
					break;
				}
			}
		}

		if( isUnlocked == UserMonster.REBIRTH_STATE.COMPLETE )
		{	// 解放済み
			AbilityTable.AbilityData data = MasterDataAssets.GetAbilityRecord(abilityId);
			if(data != null)
			{
				abilityBoxes[_boxIndex].SetActive(data, true);
				abilityBoxes[_boxIndex].ShowMessage( false );
			}
			else
			{
				abilityBoxes[_boxIndex].Show_NoAbility();
			}
		}
		else if( isUnlocked != UserMonster.REBIRTH_STATE.NONE )
		{	// 未解放状態（付与条件クリア済 or 未クリア）の表示
			// 条件未クリア状態に転生モンスの存在を表示する
			AbilityTable.AbilityData data = MasterDataAssets.GetAbilityRecord(abilityId);
			if(data != null)
			{
				abilityBoxes[_boxIndex].SetInactive(data);
				abilityBoxes[_boxIndex].ShowMessage( true );
			}
			else
			{
				abilityBoxes[_boxIndex].Show_NoAbility();
			}
		}
		else
		{	// モンスターに転生アビリティが割り当てられていない
			abilityBoxes[_boxIndex].Show_NoAbility();
		}
	}

	/// <summary>
	/// Unlike the other setters, this one checks the array and the index before use, so a missing
	/// box is skipped.
	/// </summary>
	void SetExAbility(monsterMasterData _monsterMasterData, int _boxIndex)
	{
		if ( abilityBoxes == null ) return;
		if ( _boxIndex < 0 ) return;
		if ( abilityBoxes.Length <= _boxIndex ) return;

		// An owned monster is unlocked when it carries an ExAbilityId. Otherwise MonsterManager
		// decides from the master id. The max view always counts as unlocked.
		var isExAbilityLockRelease = m_monster != null ? m_monster.ExAbilityId > 0 :
			MonsterManager.IsExAbilityUnlock( _monsterMasterData.MonsterId );

		if( m_UserMonsterID == 0 ) isExAbilityLockRelease = true;

		var hasExAbility = _monsterMasterData.ExAbilityId > 0;
		if ( hasExAbility )
		{
			// Passes the ability id together with its locked state (the negation of
			// isExAbilityLockRelease).
			abilityBoxes[_boxIndex].SetActive( _monsterMasterData.ExAbilityId, !isExAbilityLockRelease );
		}
		else
		{
			abilityBoxes[_boxIndex].Show_NoAbility();
		}
	}

	/// <summary>
	/// 閉じるボタンが押下されたときの処理.
	/// </summary>
	public void CloseButtonPressed()
	{
		// Runs the shared static callback, if one is set, before hiding the window.
		if(closeButtonCallBack != null)
		{
			closeButtonCallBack();
		}
		Hide();
	}

	/// <summary>
	/// Plays the "SkillUnlock" clip, sets it to time 0 and samples it, then disables and stops it.
	/// This leaves each overlay posed at its first frame without playing. Null entries are skipped,
	/// and any other entry needs an Animation component with that clip.
	/// </summary>
	public void resetSkillLocks()
	{
		for(int i= 0 ;i < 3 ; ++i)
		{
			if( SkillUnlocks[i] == null)continue;
			SkillUnlocks[i].animation.Play();
			SkillUnlocks[i].animation["SkillUnlock"].time = 0;
			SkillUnlocks[i].animation["SkillUnlock"].enabled = true;
			SkillUnlocks[i].animation.Sample();
			SkillUnlocks[i].animation["SkillUnlock"].enabled = false;
			SkillUnlocks[i].animation.Stop();
		}
	}

	/// <summary>
	/// The skill pattern sits under the lock overlay, so it is hidden here whatever isActive is.
	/// UnlockSkill shows it again when its animation callback fires.
	/// </summary>
	public void setActivateSkillUnlock(int lockIdx,bool isActive)
	{
		SkillUnlocks[lockIdx].gameObject.SetActive(isActive);

		//スキルロックの子階層にスキルアイコンがあるのでロック中は非表示に
		var skillIconObj = GOSkillPattern[lockIdx].transform.GetComponentInChildren<WidgetSkillPattern>();
		if ( skillIconObj != null) skillIconObj.SetSkillPatternActive(false);
	}

	/// <summary>
	/// Out-of-range indexes and null entries are ignored. The pattern under the lock is shown again
	/// only when the SkillUnlock component calls back. Without that component the animation still
	/// plays, but neither callback runs.
	/// </summary>
	public void UnlockSkill(int lockNum, Action callback)
	{
		if(lockNum < 0 || SkillUnlocks.Length <= lockNum )return ;
		GameObject unlock = SkillUnlocks[lockNum];
		if(unlock == null )return;

		var skillUnlock = unlock.GetComponent<SkillUnlock>();
		if ( skillUnlock != null )
		{
			skillUnlock.SetCallback( ()=>{

				if( callback != null )callback();
				var skillIocnObj = GOSkillPattern[lockNum].transform.GetComponentInChildren<WidgetSkillPattern>();
				if ( skillIocnObj != null) skillIocnObj.SetSkillPatternActive(true);

			});
		}

		unlock.animation.Play();
	}

	/// <summary>
	/// Out-of-range or null boxes are ignored. This puts the box into its inactive state with no
	/// ability data, and _changePos is passed through.
	/// </summary>
	public void PrepareAbilityForActivation(int abilityNum, bool _changePos = false )
	{
		if ( abilityNum < 0 || abilityNum >= abilityBoxes.Length ) return;
		var ability = abilityBoxes[abilityNum];

		if ( ability == null ) return;
		ability.SetInactive( null , _changePos );
	}

	/// <summary>
	/// Same bounds and null checks as PrepareAbilityForActivation, then the box's Activate runs.
	/// </summary>
	public void AbilityAnimation(int abilityNum)
	{
		if ( abilityNum < 0 || abilityNum >= abilityBoxes.Length ) return;
		var ability = abilityBoxes[abilityNum];

		if ( ability == null ) return;
		ability.Activate();
	}

	/// <summary>
	/// Fixed to skill slot 1. Does nothing when that slot has no hint monster. The window
	/// references are copied only when both are present in m_data.
	/// </summary>
	public void SkillHintButton1Pressed()
	{
		Debug.Log( "button1 monsterid:" + m_skillinfo[1].HintButtonMonsterId );
		if ( m_skillinfo[1].HintButtonMonsterId == 0 )
		{
			return;
		}

		var data = new Dictionary<string, object>() { 
			{ "EvoMonterId",
				m_skillinfo[1].HintButtonMonsterId }
		};

		if ( m_data.ContainsKey("window:WidgetQuestParty") &&
			m_data.ContainsKey("window:ModalMonsterInformation"))
		{
			data.Add("window:WidgetQuestParty", m_data["window:WidgetQuestParty"]);
			data.Add("window:ModalMonsterInformation", m_data["window:ModalMonsterInformation"]);
		}
			
		if(m_data.ContainsKey("QuestPartyEdit"))
		{
			data.Add("QuestPartyEdit",m_data["QuestPartyEdit"]);
		}

		data.Add( "HideInfoButton", true );
		UIManager.ShowModal( "PopupEvolveInfo", data, null, false );
	}

	/// <summary>
	/// Same as SkillHintButton1Pressed for slot 2. It can also add the HideExchageFotter flag.
	/// </summary>
	public void SkillHintButton2Pressed()
	{
		Debug.Log( "button2 monsterid:" + m_skillinfo[2].HintButtonMonsterId );
		if ( m_skillinfo[2].HintButtonMonsterId == 0 )
		{
			return;
		}

		var data = new Dictionary<string, object>() { 
			{ "EvoMonterId",
				m_skillinfo[2].HintButtonMonsterId }
		};

		if ( m_data.ContainsKey("window:WidgetQuestParty") &&
			m_data.ContainsKey("window:ModalMonsterInformation"))
		{
			data.Add("window:WidgetQuestParty", m_data["window:WidgetQuestParty"]);
			data.Add("window:ModalMonsterInformation", m_data["window:ModalMonsterInformation"]);
		}
			
		if(m_data.ContainsKey("QuestPartyEdit"))
		{
			data.Add("QuestPartyEdit",m_data["QuestPartyEdit"]);
		}

		// Applies to an owned monster at EvolutionStep 1 whose master has no second skill id, when
		// the user does not have the master's MaterialId.
		if ( m_monster != null && m_monster.EvolutionStep == 1 )
		{
			var monsterMaster = masterDataManager.Instance.getMonsterMasterData( m_monster.MonsterId );
			if( monsterMaster != null )
			{
				if ( monsterMaster.ActionSkillId2 == 0 && !masterDataManager.Instance.userMonster.hasMaterial( monsterMaster.MaterialId ) )
				{
					data.Add( "HideExchageFotter", 1 );
				}
			}
		}

		data.Add( "HideInfoButton", true );
		UIManager.ShowModal( "PopupEvolveInfo", data, null, false );
	}

	/// <summary>
	/// When the global preload guard is set, an instance that was initialized for preload ignores
	/// the press.
	/// </summary>
	public void SoulAbilityHintPressed()
	{
		if( masterDataManager.Instance.isPreloadSoulAbiPopGuard )
		{
			if ( m_isPreloadInit )
			{
				return;
			}
		}
		showAbilitySoulLevel();
	}

	/// <summary>
	/// Returns without opening anything when there is no monster id, an animation is running or the
	/// window is already open. m_isLock stays set until the modal's callback clears it.
	/// </summary>
	void showAbilitySoulLevel()
	{
		if( m_monsterID == 0 )return;
		if( isAnimationmode)return;
		if (m_isLock)return;
		m_isLock = true;

		// Applies a soul change reported by the previous soul window before opening a new one. The
		// object is deactivated and reactivated, which makes Unity run its disable and enable
		// handlers again.
		if (m_requiresAbilityRefresh)
		{
			m_requiresAbilityRefresh = false;
			gameObject.SetActive(false);
			gameObject.SetActive(true);
			// A soul update replaces the user monster objects, so the current one is looked up again.
			if (m_monster != null) m_monster = masterDataManager.Instance.userMonster.getMonsterData(m_UserMonsterID) ?? m_monster;
			if (m_monster != null) m_MonsterSoulNum = m_monster.Souls;
			SetCommonUI();
		}

		var data = new Dictionary<string, object>() { { "monsterId", m_monsterID } };
		data.Add( "soulNum", m_MonsterSoulNum );

		data.Add("userMonsterData",m_monster);

		var isShowSoul = false;
		// During the tutorial, soul controls are hidden when the user's gems cover the 10-pull
		// price of the default rare gacha list.
		if (TutorialManager.NeedCmGacha())
		{
			var list = masterDataManager.Instance.gachaData.gachaLists[masterDataManager.Instance.gachaData.GetDefaultIndex(GachaData.GachaCategory.Rare, true)];
			int gem = masterDataManager.Instance.userDataInfo.Gamemoney;
			if (gem >= list.Price10)
			{
				isShowSoul = true;
			}
			else
			{
				isShowSoul = false;

			}
		}

		// Origins where leaving for soul enhancement is not allowed also suppress the soul button.
		if (m_FromWhere == ModalMonsterInformation.FROM_WHERE.MULTI || m_FromWhere == ModalMonsterInformation.FROM_WHERE.GACHA ||
			m_FromWhere == ModalMonsterInformation.FROM_WHERE.GACHA_TOP || m_FromWhere == ModalMonsterInformation.FROM_WHERE.BATTLE_RESULT ||
			m_FromWhere == ModalMonsterInformation.FROM_WHERE.MONSTER_CAMP || m_FromWhere == ModalMonsterInformation.FROM_WHERE.RENTAl_PARTY || isShowSoul)
		{
			//行動制御上ソウル表示を非表示に
			data.Add("NoSoulButton", true);
		}
			
		UIManager.ShowModal( "WindowAbilitySoulLevel", data, dict =>
			{
				//戻ってきたらソウル量が変更されているかチェック.
				if (dict != null && dict.ContainsKey("SoulUpdated") == true)
				{
					// Only marks the refresh. The redraw happens the next time this method runs.
					m_requiresAbilityRefresh = true;
				}
				m_isLock = false;
			}, false);
	}
}
