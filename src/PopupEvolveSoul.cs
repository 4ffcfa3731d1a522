/*
 * Shows the soul step of monster evolution: the player picks how many souls to add, sees the mana
 * cost and the resulting HP, attack and soul total, then confirms the evolution. Initialize reads
 * the monster, requests the soul list from the server and computes the evolved base stats. Both
 * soul buttons stay disabled until EvolveSoulSuccess sets the selectable maximum. The plus and
 * minus handlers move m_addSoul between 0 and m_soulMax and refresh the cost and stat labels
 * through SetupStatus. OnSoulEvolution either offers the mana shop when the cost can't be paid or
 * sends the evolution request, and a successful request switches to the evolution animation
 * screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//進化-魂の交換画面
public class PopupEvolveSoul : UIWindow
{
	//UI設定
	//魂数表示ラベル
	[SerializeField]
	private UILabel m_addSoulLabel;

	//魂数表示ボタンラベル
	[SerializeField]
	private UILabel m_addSoulButtonLabel;

	//マナ表示ラベル
	[SerializeField]
	private UILabel m_costManaLabel;

	//現在HP表示ラベル
	[SerializeField]
	private UILabel m_nowHpLabel;

	//魂込みHP表示ラベル
	[SerializeField]
	private UILabel m_newHpLabel;

	//上昇HP表示ラベル
	[SerializeField]
	private UILabel m_diffHpLabel;

	//現在攻撃力表示ラベル
	[SerializeField]
	private UILabel m_nowAtkLabel;

	//魂込み攻撃力表示ラベル
	[SerializeField]
	private UILabel m_newAtkLabel;

	//上昇攻撃力表示ラベル
	[SerializeField]
	private UILabel m_diffAtkLabel;

	//現在の魂数表示ラベル
	[SerializeField]
	private UILabel m_nowSoulLabel;

	//魂込みの魂数表示ラベル
	[SerializeField]
	private UILabel m_newSoulLabel;

	//魂込みの増加魂数表示ラベル
	[SerializeField]
	private UILabel m_diffSoulLabel;

	//進化先スキル名
	[SerializeField]
	private UILabel m_skillNameLabel;

	//進化先スキル説明
	[SerializeField]
	private UILabel m_skillDescriptionLabel;

	//進化決定ボタン
	[SerializeField]
	private UISprite m_evolButton;

	//魂数＋
	[SerializeField]
	private UISprite m_addSoulButton;

	//魂数－
	[SerializeField]
	private UISprite m_minusSoulButton;

	//魂数＋不可
	[SerializeField]
	private GameObject m_warningObject;

	//魂数不可ラベル
	[SerializeField]
	private UILabel m_notSoulUpMessageLabel;

	//獲得アビリティ表示Widgetオブジェクト
	[SerializeField]
	private WidgetSoulAbilityInfo m_abilitySoulWidget;

	/// <summary>
	/// Set while the hint modal or the evolution request is pending; OnHint, OnSoulEvolution,
	/// OnAddSoul and OnBack return early while it is true, and the modal close or the API callbacks
	/// clear it.
	/// </summary>
	private bool m_isLock;

	/// <summary>
	/// Number of souls the player has chosen to add. It is also the key into m_soulList and the
	/// value sent in the fusion-partner field of the evolution request.
	/// </summary>
	private int m_addSoul;
	/// <summary>
	/// Largest selectable m_addSoul, set in EvolveSoulSuccess: the soul list's count, cut so the
	/// monster's souls plus the addition stay at most 99, or 0 when no souls can be added.
	/// </summary>
	private int m_soulMax;

	/// <summary>
	/// Base HP and attack of the evolved form at the level the monster would reach, computed once
	/// in Initialize; SetupStatus adds the soul bonus on top.
	/// </summary>
	private int m_evolutionHp;
	private int m_evolutionAttack;

	/// <summary>
	/// Soul-based rise in HP and attack at the monster's current soul count on the evolved form;
	/// SetupStatus subtracts these so only the extra from the added souls counts.
	/// </summary>
	private int m_soulHp;
	private int m_soulAttack;

	/// <summary>
	/// Replaced in Initialize by the monster passed in; its Souls, Hp, Attack and EvolutionAfterID
	/// feed every stat calculation here.
	/// </summary>
	private userMonsterData m_userMonster = new userMonsterData();

	/// <summary>
	/// Localized reason why more souls can't be added; it reaches the warning label only in the
	/// blocked branches of EvolveSoulSuccess.
	/// </summary>
	private string m_notSoulUpMessage = string.Empty;

	/// <summary>
	/// Mana cost per soul count, keyed by the number of souls to add; a count with no entry, such
	/// as 0 or any count before the list arrives, shows a cost of 0.
	/// </summary>
	private Dictionary<int, AssetData> m_soulList = new Dictionary<int, AssetData>();

	/// <summary>
	/// Semi-transparent white tint for disabled soul buttons.
	/// </summary>
	private Color m_offColor = new Color(1.0f, 1.0f, 1.0f, 0.4f);

	/// <summary>
	/// Orange tint for the cost label when the player's mana is below the cost.
	/// </summary>
	private Color m_shortColor = new Color(1.0f, 0.4f, 0f, 1.0f);

	//ヒントポップアップ
	public void OnHint()
	{
		// Locking first keeps a second tap from opening another hint while one is shown; the
		// modal's close callback releases it.
		if (m_isLock == true)
		{
			return;
		}
		m_isLock = true;

		//お魂UPヒントポップアップを表示
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("TipsTitle", UIManager.LocalizeKey("SOUL_UP_TITLE"));
		data.Add("TipsMessage", UIManager.LocalizeKey("IN_GUIDE_SOUL_UP_CHANCE"));
		UIManager.ShowModal("PopupHint", data, x =>
		{
			m_isLock = false;
		});
	}

	//ラベル更新
	private void RefreshLabel()
	{
		//初期化
		if (m_soulList.ContainsKey(m_addSoul))
		{
			// Applies the same cost, colour and button-text rules as the plus and minus handlers;
			// it runs when the mana shop closes, so the labels reflect the new balance. When mana
			// is short, the button label switches to the mana-buy text.
			m_costManaLabel.text = m_soulList[m_addSoul].AssetNum.ToString("N0");
			if(masterDataManager.Instance.userDataInfo.Gamemoney < m_soulList[m_addSoul].AssetNum)
			{
				m_addSoulButtonLabel.text = UIManager.LocalizeKey("MANA_BUY_TITLE");
				m_costManaLabel.color = m_shortColor;
			}
			else
			{
				m_addSoulButtonLabel.text = UIManager.LocalizeKey("TEXT_EVOLVE");
				m_costManaLabel.color = Color.white;
			}
		}
		else
		{
			// With no cost entry for the count nothing is charged, so the cost shows 0 in white
			// and the button keeps the evolve text.
			m_costManaLabel.text = 0.ToString();
			m_costManaLabel.color = Color.white;
			m_addSoulButtonLabel.text = UIManager.LocalizeKey("TEXT_EVOLVE");
		}
	}

	//進化ボタン（魂あり）
	public void OnSoulEvolution()
	{
		if (m_isLock == true)
		{
			return;
		}

		//	必要なアビリティがマナ不足であれば警告を出す
		bool isMoneyLack = false;
		// Only a count with a cost entry can be short of mana; a count without one goes straight
		// to the request.
		if (m_soulList.ContainsKey(m_addSoul))
		{
			isMoneyLack = (masterDataManager.Instance.userDataInfo.Gamemoney < m_soulList[m_addSoul].AssetNum);
		}

		// When the cost exceeds the player's mana, a two-button message offers the shop and the
		// method returns without locking or sending anything.
		if (isMoneyLack == true)
		{
			Dictionary<string, object> data = new Dictionary<string, object> ();
			data.Add ("Title", UIManager.LocalizeTitleKey ("EVOLVE_SOUL_REQUIRE_MANA"));
			data.Add ("Message", UIManager.LocalizeKey ("EVOLVE_SOUL_REQUIRE_MANA"));
			data.Add ("Layout", ModalMessage.Layout.TWO_BUTTON);

			//ショップから戻ったらラベル更新
			System.Action cbAction = () =>
			{
				// Passed as both shop callbacks, so whichever way the shop closes, the cost colour
				// and button text are recomputed against the new balance.
				this.RefreshLabel ();
			};

			UIManager.ShowModal ("ModalMessage", data, message => { 
				if (message.ContainsKey ("Response") && (string)message ["Response"] == "success") {
					// The current cost is read again inside the callback and passed to the shop
					// call as viewAssetNum.
					int viewAssetNum = this.m_soulList [this.m_addSoul].AssetNum;
					ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.MANASHOP, false, cbAction, cbAction, null, false, false,
					                     ShopManager.FromWhrere.NONE, viewAssetNum, false);
				} else {
					//close
				}
			});
			return;
		}


		// Locks input until EvolveError clears it; on success the screen changes instead.
		m_isLock = true;
		APIAccessParameter prm = new APIAccessParameter ();
		prm.m_nMonsterTargetId = m_userMonster.UserMonsterId;
		// The chosen soul count travels in the fusion-partner field of the request.
		prm.m_nMonsterIdForFusionPartner = m_addSoul;
		prm.m_nMonsterId = m_userMonster.MonsterId;

		// The success and error handlers are passed as method-name strings, so they must match
		// EvolveSuccess and EvolveError exactly.
		APIAgent.Instance.Access (APIAccessId.ID.MONSTER_EVOLUTION,this,"EvolveSuccess","EvolveError", prm);
	}

	private void EvolveSoulSuccess()
	{
		// Runs when the soul-list request from Initialize succeeds; it clears the lock and decides
		// how many souls may be added.
		m_isLock = false;

		//魂素材データ取得
		m_soulList = masterDataManager.Instance.userMonster.m_monsterEvolutionSoulList;
		m_soulMax = m_soulList.Count;

		//魂数が上限の99に達した場合。
		MonsterTable.MonsterData monsterRecord = MasterDataAssets.GetMonsterRecord(m_userMonster.MonsterId);
		// A monster already at 99 souls can take none, so the plus button is disabled and the
		// limit message shown; this check comes before the soul-group check.
		if (m_userMonster.Souls == 99)
		{
			m_soulMax = 0;
			m_notSoulUpMessage = UIManager.LocalizeKey("DONT_SOUL_2");
			m_warningObject.SetActive (true);
			m_notSoulUpMessageLabel.text = m_notSoulUpMessage;
			m_addSoulButton.color = m_offColor;
			m_addSoulButton.collider.enabled = false;
		}

		//魂素材グループIDが0、または魂素材がない場合
		else if(monsterRecord.SoulPieceGroupId == 0 || m_soulMax == 0)
		{
			// Reached when the monster has no soul piece group or the server returned no soul
			// entries; adding is blocked with a different message.
			m_soulMax = 0;
			m_notSoulUpMessage = UIManager.LocalizeKey("DONT_SOUL_1");
			m_warningObject.SetActive (true);
			m_notSoulUpMessageLabel.text = m_notSoulUpMessage;
			m_addSoulButton.color = m_offColor;
			m_addSoulButton.collider.enabled = false;
		}

		//魂素材あり。上限を超えない場合。
		else if(m_userMonster.Souls < 99)
		{
			//上限チェック
			if (m_soulMax > 99 - m_userMonster.Souls)
			{
				// Caps the choice so the total stays at 99: with 95 souls and 10 list entries,
				// m_soulMax becomes 99 - 95 = 4.
				m_soulMax = 99 - m_userMonster.Souls;
			}
			m_notSoulUpMessage = UIManager.LocalizeKey("DO_NOT_SOUL_UP_CHANCE_LIMIT");
			// The limit message is stored but the warning stays hidden and plus is enabled; minus
			// stays disabled until a soul is added.
			m_warningObject.SetActive(false);
			m_addSoulButton.color = Color.white;
			m_addSoulButton.collider.enabled = true;
		}
		else
		{
			// Only a soul count above 99 lands here, and it is handled like the full case.
			m_soulMax = 0;
			m_notSoulUpMessage = UIManager.LocalizeKey("DONT_SOUL_2");
			m_warningObject.SetActive (true);
			m_notSoulUpMessageLabel.text = m_notSoulUpMessage;
			m_addSoulButton.color = m_offColor;
			m_addSoulButton.collider.enabled = false;
		}
	}

	private void EvolveSoulError()
	{
		// On failure only the lock is cleared, so both soul buttons keep the disabled state set by
		// Initialize.
		m_isLock = false;
	}

	//＋ボタン
	public void OnAddSoul()
	{
		if (m_isLock == true)
		{
			return;
		}

		//現在の魂数が上限より少ない場合
		if (m_addSoul < m_soulMax)
		{
			//魂数+1
			m_addSoul++;
			m_addSoulLabel.text = m_addSoul.ToString();

			//コスト額表示更新
			if (m_soulList.ContainsKey(m_addSoul))
			{
				m_costManaLabel.text = m_soulList[m_addSoul].AssetNum.ToString("N0");
				if(masterDataManager.Instance.userDataInfo.Gamemoney < m_soulList[m_addSoul].AssetNum)
				{
					m_addSoulButtonLabel.text = UIManager.LocalizeKey("MANA_BUY_TITLE");
					m_costManaLabel.color = m_shortColor;
				}
				else
				{
					m_addSoulButtonLabel.text = UIManager.LocalizeKey("TEXT_EVOLVE");
					m_costManaLabel.color = Color.white;
				}
				// SetupStatus and the widget update run only when the new count has a cost entry;
				// otherwise the stat labels keep showing the previous count.
				SetupStatus ();
				m_abilitySoulWidget.UpdateSoulNum (m_addSoul);
			}
			else
			{
				// Unlike RefreshLabel, this branch leaves the button text as it was.
				m_costManaLabel.text = 0.ToString();
				m_costManaLabel.color = Color.white;
			}

			//魂数ー
			if(m_addSoul > 0)
			{
				m_minusSoulButton.color = Color.white;
				m_minusSoulButton.collider.enabled = true;
			}

			//魂数＋
			if(m_addSoul >= m_soulMax)
			{
				// Reaching m_soulMax disables plus: with m_soulMax 4, the fourth tap greys it out.
				m_addSoulButton.color = m_offColor;
				m_addSoulButton.collider.enabled = false;
			}
		}

	}

	//ーボタン
	public void OnMinusSoul()
	{
		//現在の魂数が1以上の場合
		if (m_addSoul > 0)
		{
			//魂数-1
			m_addSoul--;
			m_addSoulLabel.text = m_addSoul.ToString();

			//コスト額表示更新
			if (m_soulList.ContainsKey(m_addSoul))
			{
				m_costManaLabel.text = m_soulList[m_addSoul].AssetNum.ToString("N0");
				if(masterDataManager.Instance.userDataInfo.Gamemoney < m_soulList[m_addSoul].AssetNum)
				{
					m_addSoulButtonLabel.text = UIManager.LocalizeKey("MANA_BUY_TITLE");
					m_costManaLabel.color = m_shortColor;
				}
				else
				{
					m_addSoulButtonLabel.text = UIManager.LocalizeKey("TEXT_EVOLVE");
					m_costManaLabel.color = Color.white;
				}
			}
			else
			{
				m_costManaLabel.text = 0.ToString();
				m_costManaLabel.color = Color.white;
				m_addSoulButtonLabel.text = UIManager.LocalizeKey("TEXT_EVOLVE");
			}

			// Stats and the ability widget are refreshed whatever the cost lookup finds, so
			// returning to 0 restores the evolved values without soul bonus.
			SetupStatus ();
			m_abilitySoulWidget.UpdateSoulNum (m_addSoul);

			//魂数ー
			if(m_addSoul <= 0)
			{
				// At 0 nothing can be removed, so minus is disabled.
				m_minusSoulButton.color = m_offColor;
				m_minusSoulButton.collider.enabled = false;
			}

			//魂数＋
			if(m_addSoul < m_soulMax)
			{
				// Any count below the cap re-enables plus, undoing the disable done at the
				// maximum.
				m_addSoulButton.color = Color.white;
				m_addSoulButton.collider.enabled = true;
			}
		}
	}

	//初期化
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		//データ取得
		m_userMonster = (userMonsterData)data["userMonsterData"];

		//API送信
		APIAccessParameter prm = new APIAccessParameter ();
		prm.m_nMonsterTargetId = m_userMonster.UserMonsterId;

		// The soul list and the cap arrive later in EvolveSoulSuccess; until then m_soulList is
		// empty and the disabled buttons keep the count at 0.
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_EVOLUTION_SOUL,this,"EvolveSoulSuccess","EvolveSoulError",prm);

		//獲得アビリティ表示Widget生成
		GameObject wrap = base.transform.FindChild("wrap/WrapSoul").gameObject;
		Dictionary< string,object > cdata = new Dictionary<string, object>();

		cdata.Add("monsterData",m_userMonster);
		// The ability widget is created under wrap/WrapSoul and is later given the chosen soul
		// count through UpdateSoulNum.
		m_abilitySoulWidget = (WidgetSoulAbilityInfo)UIManager.LoadCommonWidget("UIPrefabs/WidgetSoulAbilityInfo",cdata,wrap.transform);

		//現在価値等
		m_nowHpLabel.text = m_userMonster.Hp.ToString();
		m_nowAtkLabel.text = m_userMonster.Attack.ToString();
		m_nowSoulLabel.text = m_userMonster.Souls.ToString();

		//魂分増加の基礎ステータス取得
		m_soulHp = masterDataManager.Instance.getRiseHp(m_userMonster.Souls,m_userMonster.EvolutionAfterID);
		m_soulAttack = masterDataManager.Instance.getRiseAttack(m_userMonster.Souls,m_userMonster.EvolutionAfterID);

		//素材再表示用
		int bonusExp = 0;
		m_costManaLabel.text = 0.ToString();
		m_addSoulLabel.text = 0.ToString();

		// Bonus experience comes from a constant keyed by the rarity of the category's first
		// evolution stage; rarity 4, for example, looks up EVOLUTION_ADD_EXP_4. If that constant
		// is missing, the bonus stays 0.
		monsterMasterData baseMonster = masterDataManager.Instance.getMonsterMasterData (m_userMonster.MonsterId);
		monsterMasterData preEvolveMonster = masterDataManager.Instance.getEvolutionMonsterMasterData
			(baseMonster.MonsterCategoryId, 1);
		ConstantNumberTable.ConstantNumberData expBonus = MasterDataAssets.GetConstantNumber(
			"EVOLUTION_ADD_EXP_" + preEvolveMonster.Rare);
		
		if(expBonus != null)
		{
			bonusExp = expBonus.Value;
		}

		//ステータス
		monsterMasterData evolutionMonsterData = masterDataManager.Instance.getMonsterMasterData(m_userMonster.EvolutionAfterID);
		int level = 0;
		// The level uses the monster's exp plus the bonus, plus totalExpAdded when the caller
		// supplied it: exp 5000, totalExpAdded 1200 and bonus 300 give 6500 exp for the level
		// lookup on the evolved form.
		if(data.ContainsKey("totalExpAdded") == true)
		{
			level = CalcMonster.CalcLevel(evolutionMonsterData, m_userMonster.Exp + (int)data["totalExpAdded"] + bonusExp);

		}
		else
		{
			level = CalcMonster.CalcLevel(evolutionMonsterData, m_userMonster.Exp + bonusExp);
		}
		// Evolved HP and attack at that level, before any soul bonus.
		m_evolutionHp = CalcMonster.CalcHp(evolutionMonsterData,level);
		m_evolutionAttack = CalcMonster.CalcAttack(evolutionMonsterData,level);

		//進化先スキル
		int newAdvStageMonsterSkillId = Singleton<MonsterManager>.Instance.GetSkillListEvoAfterLearnLast (m_userMonster.MonsterId);
		// The skill labels are filled only for a positive skill id; otherwise they keep their
		// prefab text.
		if(newAdvStageMonsterSkillId > 0)
		{
			actionSkillMasterData skillData = masterDataManager.Instance.getActionSkillMasterData(newAdvStageMonsterSkillId);
			m_skillNameLabel.text = skillData.SkillName;
			m_skillDescriptionLabel.text = skillData.SkillDescription;
		}

		//ラベルセット
		this.SetupStatus ();

		//魂数系の再表示等
		m_addSoulButton.color = m_offColor;
		// Both buttons start disabled; EvolveSoulSuccess enables plus once the cap is known.
		m_addSoulButton.collider.enabled = false;
		m_minusSoulButton.color = m_offColor;
		m_minusSoulButton.collider.enabled = false;
	}
	
	//戻る
	public override void OnBack()
	{
		// Back is ignored while a hint or an evolution request holds the lock.
		if (m_isLock == false)
		{
			base.OnBack();
		}
	}
	
	//ウィンドウ破棄時処理
	public override void OnFinal()
	{
		base.OnFinal();
	}

	//ステータス
	private void SetupStatus()
	{
		// Example: evolved HP 1000 with soul rise 50 at the current 10 souls, and 3 souls added
		// giving 65 at 13 souls, yields diffHp 15 and new HP 1015. With current HP 800, the
		// difference label then reads (+215).
		string templateParam = "(+{0})";

		//更新
		int diffHp = masterDataManager.Instance.getRiseHp(m_userMonster.Souls + m_addSoul, m_userMonster.EvolutionAfterID) - m_soulHp;
		int diffAtk = masterDataManager.Instance.getRiseAttack(m_userMonster.Souls + m_addSoul, m_userMonster.EvolutionAfterID) - m_soulAttack;
		
		m_newHpLabel.text = (m_evolutionHp + diffHp).ToString();
		m_newAtkLabel.text = (m_evolutionAttack + diffAtk).ToString();
		m_newSoulLabel.text = (m_userMonster.Souls + m_addSoul).ToString();
		
		//上昇分
		m_diffHpLabel.text = string.Format(templateParam, m_evolutionHp + diffHp - m_userMonster.Hp);
		m_diffAtkLabel.text = string.Format(templateParam, m_evolutionAttack + diffAtk - m_userMonster.Attack);
		m_diffSoulLabel.text = string.Format(templateParam, m_addSoul);
	}

	//API送信処理：成功
	private void EvolveSuccess()
	{
		//リロード処理
		MonsterManager.UpdateMonsterData();

		//データ取得
		monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData(m_userMonster.MonsterId);
		
		//パラメータ取得
		Dictionary< string,object > data = new Dictionary<string, object>();
		// The IDs come from the pre-evolution monster's master record and go to the animation
		// screen along with the pre-evolution user data.
		data.Add("MonsterID",masterData.MonsterId);						//進化前ID
		data.Add("EvolveMonsterID",masterData.EvolutionAfterID);		//進化後ID

		data.Add("OldUserMonster",m_userMonster);						//進化前のデータ

		// The lock isn't released here because the screen changes.
		UIManager.ChangeScreen("ScreenEvolveAnimation",data);
	}

	//API送信処理：失敗
	private void EvolveError()
	{
		// Releases the lock so the player can try again or leave.
		m_isLock = false;
	}
}
