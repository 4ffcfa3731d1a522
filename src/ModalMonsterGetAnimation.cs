/*
 * Plays the modal animation shown when a monster is obtained, driving an Animator whose parameters
 * are set from the dictionary passed to Initialize. Initialize reads the source flags and soul
 * counts, settles the result status (first get, soul or mana), loads the monster textures and
 * writes the Animator parameters. Many private methods here, such as ShowMonster, MonsterUp and
 * the SE_ sound methods, have no caller in this class and are reached by name from outside it. The
 * sequence ends through OnPress or EndMonster, then EndAnimation, and then either Destroy or
 * DisplayMonsterInformation. DisplayMonsterInformation chains the information, soul, mana and item
 * modals before Destroy runs the end callback and hides the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalMonsterGetAnimation : UIWindow
{
	/// <summary>
	/// Upper bound for m_remainingSouls, and so for how many soul-up steps are played. For example,
	/// a ManaSoul of 40 is cut to 15 in Initialize.
	/// </summary>
	private const int LOOPSOULMAX = 15;

	[SerializeField]
	private Animator anim;

	private UIPanel bgPanel;

	[SerializeField]
	[Header("For MonsterTexture")]
	private UITexture m_newMonsterTexture;

	[SerializeField]
	private UITexture m_havingMonsterTexture;

	[SerializeField]
	private UITexture m_monsterSoulTexture1;

	[SerializeField]
	private UITexture m_monsterSoulTexture2;

	[SerializeField]
	private UITexture m_monsterSoulTexture3;

	[Header("For TreasureSprite")]
	[SerializeField]
	private UISprite m_TreasureBoxClosedSprite;

	[SerializeField]
	private UISprite m_TreasureBoxOpenSprite;

	/// <summary>
	/// The plain open and closed names are used for ordinary prizes, and the Ex names for the
	/// categories chosen in InitTreasureBoxTexture.
	/// </summary>
	private string m_TreasureBoxOpenSpriteName = "Foooter_gnavi_mission_empty";

	private string m_TreasureBoxOpenSpriteNameEx = "Foooter_gnavi_mission_empty_special";

	private string m_TreasureBoxClosedSpriteName = "Foooter_gnavi_mission_close";

	private string m_TreasureBoxClosedSpriteNameEx = "Foooter_gnavi_mission_close_special";

	[SerializeField]
	[Header("ソウル系")]
	private GameObject m_SoulsContainer;

	[SerializeField]
	private GameObject m_soulMaxEffect;

	[SerializeField]
	private Transform m_soulPosition;

	[SerializeField]
	private List<GameObject> m_soulSparkEffects = new List<GameObject>();

	[SerializeField]
	private List<GameObject> m_monsterSouls = new List<GameObject>();

	[SerializeField]
	private List<GameObject> m_SoulEffects;

	[SerializeField]
	[Header("文言 Label")]
	private UILabel m_getText;

	[SerializeField]
	private GameObject m_getParts;

	[SerializeField]
	[Header("マナ")]
	private ParticleSystem m_manaEffect;

	[SerializeField]
	private ParticleSystem m_manaEffectCore;

	[SerializeField]
	private ParticleSystem m_manaEffectTrail;

	/// <summary>
	/// Destroy invokes this before hiding. Init overwrites it with its own argument, which is null
	/// when called from Initialize, so a callback passed to SetAnimCallBack before Initialize is
	/// lost.
	/// </summary>
	private Action EndCallback;

	private bool m_isInitialized;

	private bool m_isMana;

	private bool m_isGacha;

	private bool m_isTreasure;

	private bool m_isEvolution;

	private bool m_isSoulMake;

	private bool m_canSkip;

	private bool m_skipMonsterInfo;

	private bool m_isFirstGet;

	private bool m_isSoulMax;

	private bool m_isSkipPlaySoul;

	/// <summary>
	/// Souls gained, read from "SoulNum" with 1 as the default. It feeds the SoulCount parameter,
	/// the spark effect choice, the soul ring layout and the soul total passed to the information
	/// modal.
	/// </summary>
	private int m_soulCount;

	/// <summary>
	/// Number of soul-up steps still to play. It starts from "ManaSoul" (falling back to
	/// m_soulCount), is capped at LOOPSOULMAX and is zeroed on a first get. It is decremented by
	/// FirstMonsterUp and MonsterUp and mirrored to the RemainingSouls parameter.
	/// </summary>
	private int m_remainingSouls;

	private Vector3 m_manaTarget = Vector3.zero;

	private monsterMasterData m_baseMMD;

	private monsterMasterData m_hitMMD;

	private StageResultManager.MONSTER_RESULT_STATUS m_monsterResultStatus;

	/// <summary>
	/// Set by OnPress. PlaySoulAnim checks it to fire Press again and to hide the soul objects
	/// before opening the information modal.
	/// </summary>
	private bool m_isPressed;

	/// <summary>
	/// Reused iTween settings for the mana particle. TweenMana fills in "position", and
	/// "oncomplete" calls ManaFlow again, so the move repeats from the start point until
	/// StopManaFlow stops the tween by this name.
	/// </summary>
	private Hashtable m_manaFlowTween = new Hashtable
	{
		{
			"name",
			"ManaFlowTween"
		},
		{
			"time",
			0.5
		},
		{
			"position",
			Vector3.zero
		},
		{
			"easetype",
			iTween.EaseType.easeOutCirc
		},
		{
			"oncomplete",
			"ManaFlow"
		}
	};

	private Vector3 m_manaStartPosition;

	private int m_havMonsterId;

	private int m_newMonsterId;

	/// <summary>
	/// Polled by DisplayMonsterInformation's waits. Modal close callbacks and ShowRewardMana set it
	/// to release the wait.
	/// </summary>
	private bool isDisplayInformation;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		// The get label stays hidden until ShowMonster turns it on.
		m_getParts.SetActive(value: false);
		base.Initialize(data, cb);
		// "MonsterBaseId" is read before any null check, so data must be non-null and contain this
		// key.
		int num = (int)data["MonsterBaseId"];
		m_baseMMD = masterDataManager.Instance.getMonsterMasterData(num);
		string text = m_baseMMD.MonsterName;
		string format = UIManager.LocalizeKey("RESULT_GET_BODY", "{0}x{1}個");
		m_isPressed = false;
		m_isGacha = false;
		// Only the presence of these keys matters, not their values. The same holds for the flags
		// below.
		if (data != null && data.ContainsKey("IsGacha"))
		{
			m_isGacha = true;
		}
		_setGachaFlg(m_isGacha);
		m_isTreasure = false;
		if (data != null && data.ContainsKey("IsTreasure"))
		{
			m_isTreasure = true;
		}
		_setTreasureFlg(m_isTreasure);
		if (data != null && data.ContainsKey("ScreenEvolve"))
		{
			m_isEvolution = true;
		}
		_setEvolutionFlg(m_isEvolution);
		// Either seed key alone marks a soul-make result.
		if (data != null && (data.ContainsKey("SoulSeed") || data.ContainsKey("SoulBerry")))
		{
			m_isSoulMake = true;
		}
		_setSoulMakeFlg(m_isSoulMake);
		m_isSkipPlaySoul = UIUtil.GetData(data, "SkipPlaySoul", false);
		m_isMana = false;
		if (data != null && data.ContainsKey("ResultItem"))
		{
			ResultItem resultItem = (ResultItem)data["ResultItem"];
			InitTreasureBoxTexture(resultItem);
			// The count is shown only above one. For example, Num 3 formats the name with "x3",
			// while Num 1 shows the bare name.
			if (resultItem.Num > 1)
			{
				if (m_getText != null)
				{
					m_getText.text = string.Format(format, text, resultItem.Num);
				}
			}
			else if (m_getText != null)
			{
				m_getText.text = text;
			}
		}
		if (data != null && data.ContainsKey("SoulNum"))
		{
			m_soulCount = (int)data["SoulNum"];
		}
		else
		{
			m_soulCount = 1;
		}
		// "ManaSoul", when given, overrides how many soul steps play. Otherwise the count equals
		// m_soulCount.
		m_remainingSouls = GetData("ManaSoul", m_soulCount);
		if (data != null && data.ContainsKey("CanSkip"))
		{
			m_canSkip = (bool)data["CanSkip"];
		}
		m_skipMonsterInfo = UIUtil.GetData(data, "SkipMonsterInfo", false);
		// A soul master result forces SOUL status. Further down it also sends a SoulCount of 0 and
		// clears the max-soul flag.
		bool data2 = UIUtil.GetData(data, "SoulMaster", false);
		// Runs as a coroutine because the widget's panel may not be assigned yet in this frame.
		StartCoroutine(SetPanelDepths());
		if (data2)
		{
			m_monsterResultStatus = StageResultManager.MONSTER_RESULT_STATUS.SOUL;
		}
		else
		{
			m_monsterResultStatus = Singleton<StageResultManager>.Instance.getMonsterResultStatus(num);
		}
		Debug.LogWarning("m_monsterResultStatus0 = " + m_monsterResultStatus);
		// This key wins over both the SoulMaster flag and the status taken from
		// StageResultManager.
		if (data != null && data.ContainsKey("ForceFitstGet"))
		{
			m_monsterResultStatus = StageResultManager.MONSTER_RESULT_STATUS.FIRST_GET;
		}
		switch (m_monsterResultStatus)
		{
		case StageResultManager.MONSTER_RESULT_STATUS.FIRST_GET:
			m_isFirstGet = true;
			m_remainingSouls = 0;
			break;
		case StageResultManager.MONSTER_RESULT_STATUS.MANA:
			// When items are granted for souls over the limit, the result is handled as SOUL. That
			// routes the end sequence to the item popup instead of the mana flow.
			if (m_data != null && m_data.ContainsKey("SoulOverItems"))
			{
				m_isMana = false;
				m_monsterResultStatus = StageResultManager.MONSTER_RESULT_STATUS.SOUL;
			}
			else
			{
				m_isMana = true;
			}
			break;
		}
		if (m_remainingSouls > LOOPSOULMAX)
		{
			m_remainingSouls = LOOPSOULMAX;
		}
		// Writes the IsMana and IsFirstGet parameters and marks the window initialized.
		Init(num);
		// Refreshes monster data before the ownership lookup on the next lines.
		MonsterManager.UpdateMonsterData();
		LoadMonsterImage(num, isHaving: false);
		// GetMyMonsterIDFromBaseID also sets m_isSoulMax as a side effect, so it must run before
		// _setMaxSoulFlg below.
		LoadMonsterImage(GetMyMonsterIDFromBaseID(num), isHaving: true);
		// The skip path returns early: SoulCount, IsSoulMaster and anim.speed are left as they
		// were.
		if (m_isSkipPlaySoul)
		{
			HideMonsterSoulTextures();
			_setMaxSoulFlg(isMaxSoul: false);
			return;
		}
		// In the mana flow, the soul icons show the steps still to come. Other flows hide them and
		// report the soul count instead.
		if (m_isMana)
		{
			SetRemainingSouls();
		}
		else
		{
			HideMonsterSoulTextures();
			_setSoulCount(data2 ? 0 : m_soulCount);
		}
		_setMaxSoulFlg(data2 ? false : m_isSoulMax);
		_setSoulMasterFlg(data2);
		// Resets the speed that MonsterUp raises during the soul loop.
		anim.speed = 1f;
	}

	/// <summary>
	/// Returns the owned monster's id for the same base id, or the base id itself when none is
	/// owned. On a hit it also recomputes m_isSoulMax.
	/// </summary>
	private int GetMyMonsterIDFromBaseID(int _baseMonsterID)
	{
		UIMonsterData monsterDataByMonsterID = MonsterManager.GetMonsterDataByMonsterID(_baseMonsterID);
		if (monsterDataByMonsterID == null)
		{
			return _baseMonsterID;
		}
		CheckSoulMax(monsterDataByMonsterID.data.MonsterId, monsterDataByMonsterID.data.Souls);
		return monsterDataByMonsterID.data.MonsterId;
	}

	/// <summary>
	/// Prefers the StageResultManager record for the owned monster of this category and adds this
	/// gain to it. For example, a limit of 10 with 8 pending souls and m_soulCount 2 gives 10 ≤ 10,
	/// so max is reached. Without that record it compares _soulValue alone against the limit of
	/// _monsterID.
	/// </summary>
	private void CheckSoulMax(int _monsterID, int _soulValue)
	{
		userMonsterData monsterByCategory = masterDataManager.Instance.userMonster.getMonsterByCategory(m_baseMMD.MonsterCategoryId);
		if (monsterByCategory != null)
		{
			userMonsterData userMonsterData = Singleton<StageResultManager>.Instance.getUserMonsterData(monsterByCategory.MonsterId);
			if (userMonsterData != null)
			{
				int num = userMonsterData.Souls + m_soulCount;
				if (masterDataManager.Instance.getSoulLimit(userMonsterData.MonsterId) <= num)
				{
					m_isSoulMax = true;
				}
				else
				{
					m_isSoulMax = false;
				}
				return;
			}
		}
		if (masterDataManager.Instance.getSoulLimit(_monsterID) <= _soulValue)
		{
			m_isSoulMax = true;
		}
		else
		{
			m_isSoulMax = false;
		}
	}

	private void InitTreasureBoxTexture(ResultItem _item)
	{
		// Special and requirement-reward prizes get the Ex box sprites; every other category gets
		// the plain ones.
		if (_item.PrizeCategory == ResultItem.PRIZE_CATEGORY.SPECIAL || _item.PrizeCategory == ResultItem.PRIZE_CATEGORY.REQUIREMENT_REWARD)
		{
			m_TreasureBoxOpenSprite.spriteName = m_TreasureBoxOpenSpriteNameEx;
			m_TreasureBoxClosedSprite.spriteName = m_TreasureBoxClosedSpriteNameEx;
		}
		else
		{
			m_TreasureBoxOpenSprite.spriteName = m_TreasureBoxOpenSpriteName;
			m_TreasureBoxClosedSprite.spriteName = m_TreasureBoxClosedSpriteName;
		}
	}

	private IEnumerator SetPanelDepths()
	{
		UIWidget w = GetComponent<UIWidget>();
		// Waits each frame until the widget has a panel, then raises that panel by 3. It then
		// hands the background panel to SetPanelDepthByParent with an offset of -1.
		while (w.panel == null)
		{
			yield return new WaitForEndOfFrame();
		}
		w.panel.depth += 3;
		bgPanel = base.transform.FindChild("Wrap/BGPanel").GetComponent<UIPanel>();
		SetPanelDepthByParent(bgPanel, -1);
	}

	private void Start()
	{
		// The mana particle starts stopped, so it appears only once ManaFlow plays it.
		StopEffect(m_manaEffect);
		StartCoroutine(WaitForInit());
	}

	private IEnumerator WaitForInit()
	{
		while (!m_isInitialized)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	public void SetAnimCallBack(Action callback)
	{
		EndCallback = callback;
	}

	/// <summary>
	/// Sets m_isInitialized, which WaitForInit polls.
	/// </summary>
	private void Init(int monsterId, Action callback = null)
	{
		EndCallback = callback;
		_setManaFlg(m_isMana || m_isSkipPlaySoul);
		_setFirstGetFlg(m_isFirstGet);
		m_isInitialized = true;
	}

	/// <summary>
	/// Shows the mana reward dialog. Mana equals price times count, where the count comes from
	/// ManaSoul, then SoulNum, then 1. The price comes from the owned monster of this category if
	/// there is one, else from the base monster.
	/// </summary>
	private IEnumerator ShowRewardMana()
	{
		yield return new WaitForSeconds(0.3f);
		int getCount = 1;
		if (m_data.ContainsKey("ManaSoul"))
		{
			getCount = (int)m_data["ManaSoul"];
		}
		else if (m_data.ContainsKey("SoulNum"))
		{
			getCount = (int)m_data["SoulNum"];
		}
		int price = m_baseMMD.Price;
		userMonsterData userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(m_baseMMD.MonsterCategoryId);
		if (userMonster != null)
		{
			monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(userMonster.MonsterId);
			if (monsterMasterData != null)
			{
				price = monsterMasterData.Price;
			}
		}
		bool rewardTextAnimationEnds = false;
		UIBase modal = UIManager.ShowModal("ModalStageClearRewardMana", null, delegate
		{
			rewardTextAnimationEnds = true;
		}, isCanClose: false);
		// The dialog's tap area stays disabled until the count-up finishes, so it cannot be closed
		// mid-animation.
		BoxCollider col = modal.transform.FindChild("wrap/TapArea").GetComponent<BoxCollider>();
		col.enabled = false;
		int previousMana2 = Singleton<StageResultManager>.Instance.getPreMana();
		// For example, a price of 200 times 3 souls gives 600. With 1,000 previous mana, the total
		// is 1,600.
		int obtainMana = price * getCount;
		int totalMana = previousMana2 + obtainMana;
		UILabel totalManaLabel = modal.transform.FindChild("wrap/mana_amounts/GetTotalMana/Num_GetTotalMana").GetComponent<UILabel>();
		totalManaLabel.text = totalMana.ToString("N0");
		UILabel obtainedManaLabel = modal.transform.FindChild("wrap/mana_amounts/GetMana/Num_GetMana").GetComponent<UILabel>();
		obtainedManaLabel.text = obtainMana.ToString("N0");
		m_manaTarget = modal.transform.FindChild("wrap/mana_amounts/GetMana/B_Mana").GetComponent<Transform>().position;
		TweenMana();
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT, true, false, 3);
		// Tweens a value from obtainMana down to 0 over 2.5 seconds. The total label shows
		// totalMana minus the value, so it counts up from the previous mana while the gained label
		// counts down to 0.
		iTween.ValueTo(base.gameObject, iTween.Hash("name", "StageClear", "from", obtainMana, "to", 0, "time", 2.5f, "onupdate", new Action<float>(delegate(float value)
		{
			totalManaLabel.text = (totalMana - (int)value).ToString("N0");
			obtainedManaLabel.text = ((int)value).ToString("N0");
		}), "onupdatetarget", base.gameObject, "oncomplete", new Action<float>(delegate(float value)
		{
			GameSoundManager.Instance.stopLoopSe();
			totalManaLabel.text = totalMana.ToString("N0");
			obtainedManaLabel.text = "0";
			col.enabled = true;
		}), "oncompletetarget", base.gameObject));
		// After a short pause, waits until the dialog's close callback fires.
		yield return new WaitForSeconds(0.5f);
		while (!rewardTextAnimationEnds)
		{
			yield return new WaitForEndOfFrame();
		}
		// Adds the mana only after the dialog closes, so the next dialog starts from the updated
		// previous mana.
		Singleton<StageResultManager>.Instance.AddPreMana(obtainMana);
		// In the SOUL path, DisplayMonsterInformation is still waiting on the flag and calls
		// Destroy itself. Otherwise this method closes the window.
		if (m_monsterResultStatus == StageResultManager.MONSTER_RESULT_STATUS.SOUL)
		{
			isDisplayInformation = true;
		}
		else
		{
			Destroy();
		}
	}

	/// <summary>
	/// After a 1.2-second delay, lists the SoulOverItems (null when the key is absent) in a prize
	/// modal. It waits for that modal to close, then closes this window.
	/// </summary>
	private IEnumerator ShowRewardItem()
	{
		yield return new WaitForSeconds(1.20000004768372f);
		List<AssetData> data = UIUtil.GetData(m_data, "SoulOverItems", (List<AssetData>)null);
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("DataList", data);
		args.Add("DispType", ModalPrizeOverview.DISP_TYPE.SHORT_SIMPLE);
		bool _isRewardListPopEnd = false;
		UIManager.ShowModalNoBgmFade("ModalPrizeOverview", args, delegate
		{
			_isRewardListPopEnd = true;
		}, isCanClose: false);
		while (!_isRewardListPopEnd)
		{
			yield return new WaitForEndOfFrame();
		}
		Destroy();
	}

	/// <summary>
	/// Each _set method copies one value into the Animator parameter of the same name. The
	/// Animator's transitions decide what plays.
	/// </summary>
	private void _setManaFlg(bool isMana)
	{
		anim.SetBool("IsMana", isMana);
	}

	private void _setGachaFlg(bool isGacha)
	{
		anim.SetBool("IsGacha", isGacha);
	}

	private void _setTreasureFlg(bool isTreasure)
	{
		anim.SetBool("IsTreasure", isTreasure);
	}

	private void _setEvolutionFlg(bool isEvolution)
	{
		anim.SetBool("IsEvolution", isEvolution);
	}

	private void _setSoulMakeFlg(bool isSoulMake)
	{
		anim.SetBool("IsSoulMake", isSoulMake);
	}

	private void _setMaxSoulFlg(bool isMaxSoul)
	{
		anim.SetBool("IsMaxSoul", isMaxSoul);
	}

	private void _setSoulMasterFlg(bool isSoulMaster)
	{
		anim.SetBool("IsSoulMaster", isSoulMaster);
	}

	private void _setFirstGetFlg(bool isFirstGet)
	{
		anim.SetBool("IsFirstGet", isFirstGet);
	}

	/// <summary>
	/// The Animator receives the counts as integer parameters.
	/// </summary>
	private void _setRemainingSouls(int remainingSouls)
	{
		anim.SetInteger("RemainingSouls", remainingSouls);
	}

	private void _setSoulCount(int soulCount)
	{
		anim.SetInteger("SoulCount", soulCount);
	}

	/// <summary>
	/// The Animator receives these one-shot triggers.
	/// </summary>
	private void _setNextSoulUpTrigger()
	{
		anim.SetTrigger("SoulUp");
	}

	private void _setFirstGetTrigger()
	{
		anim.SetTrigger("FirstGet");
	}

	private void _setNextSoulBlipTrigger()
	{
		anim.SetTrigger("SoulBlip");
	}

	private void _setRestartTrigger()
	{
		anim.SetTrigger("Restart");
	}

	public void OnPress()
	{
		// During the mana flow, a tap is ignored unless "CanSkip" was given.
		if (!m_isMana || m_canSkip)
		{
			m_isPressed = true;
			// Skipping the mana flow credits the same mana ShowRewardMana would (price from the
			// owned monster if any, times ManaSoul, SoulNum or 1) and ends without showing the
			// dialog.
			if (m_isMana)
			{
				int num = 1;
				if (m_data.ContainsKey("ManaSoul"))
				{
					num = (int)m_data["ManaSoul"];
				}
				else if (m_data.ContainsKey("SoulNum"))
				{
					num = (int)m_data["SoulNum"];
				}
				int num2 = m_baseMMD.Price;
				userMonsterData monsterByCategory = masterDataManager.Instance.userMonster.getMonsterByCategory(m_baseMMD.MonsterCategoryId);
				if (monsterByCategory != null)
				{
					monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(monsterByCategory.MonsterId);
					if (monsterMasterData != null)
					{
						num2 = monsterMasterData.Price;
					}
				}
				int obtainValue = num2 * num;
				Singleton<StageResultManager>.Instance.AddPreMana(obtainValue);
				EndMonster();
			}
			else if (m_isSkipPlaySoul)
			{
				EndMonster();
			}
			else
			{
				// In the normal flow, a tap only advances the Animator.
				anim.SetTrigger("Press");
			}
		}
	}

	private void PlayEffect(ParticleSystem effect)
	{
		// Emission is switched on and off together with Play and Stop, so a stopped system emits
		// nothing.
		effect.enableEmission = true;
		effect.Play();
	}

	private void StopEffect(ParticleSystem effect)
	{
		effect.Stop();
		effect.enableEmission = false;
	}

	private void ShowManaDialog()
	{
		// The skip path stops the mana visuals and goes straight to the item popup. Otherwise the
		// mana count dialog runs.
		if (m_isSkipPlaySoul)
		{
			StopManaFlow();
			StopEffect(m_manaEffectCore);
			StopEffect(m_manaEffectTrail);
			ShowSoulOverItemsPopup();
		}
		else
		{
			StartCoroutine(ShowRewardMana());
		}
	}

	private void ShowSoulOverItemsPopup()
	{
		StartCoroutine(ShowRewardItem());
	}

	private void TweenMana()
	{
		// The start point is the soul position. The target must already be set from the dialog
		// before this runs.
		m_manaStartPosition = m_soulPosition.position;
		m_manaFlowTween["position"] = m_manaTarget;
		ManaFlow();
	}

	private void ManaFlow()
	{
		// Completion messages go to this object, so the oncomplete "ManaFlow" restarts the move
		// from the start point.
		m_manaFlowTween["oncompletetarget"] = base.gameObject;
		PlayEffect(m_manaEffect);
		m_manaEffect.transform.position = m_manaStartPosition;
		iTween.MoveTo(m_manaEffect.gameObject, m_manaFlowTween);
	}

	private void StopManaFlow()
	{
		iTween.StopByName(m_manaEffect.gameObject, "ManaFlowTween");
		StopEffect(m_manaEffect);
	}

	private void Wait()
	{
		// Refreshes the remaining-soul parameter and icons only in the mana and skip flows.
		if (m_isMana || m_isSkipPlaySoul)
		{
			SetRemainingSouls();
		}
	}

	private void ShowMonster()
	{
		if (m_isMana)
		{
			// The thresholds are one higher than in SetRemainingSouls. For example, 2 remaining
			// shows only the first icon here.
			m_monsterSoulTexture1.transform.parent.gameObject.SetActive(m_remainingSouls > 1);
			m_monsterSoulTexture2.transform.parent.gameObject.SetActive(m_remainingSouls > 2);
			m_monsterSoulTexture3.transform.parent.gameObject.SetActive(m_remainingSouls > 3);
		}
		// Outside gacha, the get label appears with the bare monster name, replacing any count
		// text set in Initialize.
		if (!m_isGacha)
		{
			m_getParts.SetActive(value: true);
			SE_MonsterGet();
			m_getText.text = m_baseMMD.MonsterName;
		}
	}

	private void FirstMonsterUp()
	{
		m_getParts.SetActive(value: false);
		// Uses up one soul step and triggers the SoulUp transition.
		m_remainingSouls--;
		_setNextSoulUpTrigger();
		SetRemainingSouls();
	}

	private void MonsterUp()
	{
		m_remainingSouls--;
		SetRemainingSouls();
		// Multiplies speed by 1.1 while below 2 (1, 1.1, 1.21, …). The eighth step reaches about
		// 2.14, and growth stops there.
		if (anim.speed < 2f)
		{
			anim.speed *= 1.1f;
		}
	}

	private void MonsterUpMiddle()
	{
		_setNextSoulBlipTrigger();
	}

	private void SetRemainingSouls()
	{
		_setRemainingSouls(m_remainingSouls);
		// Icons shown equal the remaining steps, up to three. For example, 2 remaining shows the
		// first two.
		m_monsterSoulTexture1.transform.parent.gameObject.SetActive(m_remainingSouls > 0);
		m_monsterSoulTexture2.transform.parent.gameObject.SetActive(m_remainingSouls > 1);
		m_monsterSoulTexture3.transform.parent.gameObject.SetActive(m_remainingSouls > 2);
	}

	private void HideMonsterSoulTextures()
	{
		m_monsterSoulTexture1.transform.parent.gameObject.SetActive(value: false);
		m_monsterSoulTexture2.transform.parent.gameObject.SetActive(value: false);
		m_monsterSoulTexture3.transform.parent.gameObject.SetActive(value: false);
	}

	private void GrowWithSouls()
	{
		m_getParts.SetActive(value: false);
		ShowMonsterSouls();
	}

	/// <summary>
	/// Spreads up to m_monsterSouls.Count soul objects evenly on a 320-unit circle, starting on the
	/// +x axis. For example, 4 souls sit at 0, 90, 180 and 270 degrees. Objects beyond that count
	/// are hidden.
	/// </summary>
	private void ShowMonsterSouls()
	{
		int count = m_monsterSouls.Count;
		int num = m_soulCount;
		if (num > count)
		{
			num = count;
		}
		float num2 = 320f;
		float num3 = 360f / (float)num;
		// Scale grows with the soul count between the list size and 98, from 1 up to 1.5.
		float factor = CalcFactor(m_soulCount, count, 98, 1f, 1.5f);
		for (int i = 0; i < num; i++)
		{
			if (!(m_monsterSouls[i] == null))
			{
				float num4 = (float)i * num3 * ((float)Math.PI / 180f);
				m_monsterSouls[i].transform.localPosition = new Vector3(num2 * Mathf.Cos(num4), num2 * Mathf.Sin(num4), 0f);
				m_monsterSouls[i].transform.localScale *= factor;
				m_monsterSouls[i].SetActive(value: true);
			}
		}
		for (int j = num; j < count; j++)
		{
			if (!(m_monsterSouls[j] == null))
			{
				m_monsterSouls[j].SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Linear ramp clamped at both ends, with 0 returning 0. For example, val 54, min 10, max 98
	/// and factors 1 to 1.5 give 44 × 0.5/88 + 1 = 1.25.
	/// </summary>
	private float CalcFactor(int val, int min, int max, float minFactor, float maxFactor)
	{
		if (val == 0)
		{
			return 0f;
		}
		if (val <= min)
		{
			return minFactor;
		}
		if (val >= max)
		{
			return maxFactor;
		}
		float num = (maxFactor - minFactor) / (float)(max - min);
		return (float)(val - min) * num + minFactor;
	}

	private void PlaySoulSparkEffect()
	{
		int num = 0;
		// One soul picks spark 0, two to four pick spark 1 and five or more pick spark 2. Zero or
		// negative counts keep index 0.
		if (m_soulCount == 1)
		{
			num = 0;
		}
		else if (m_soulCount >= 2 && m_soulCount <= 4)
		{
			num = 1;
		}
		else if (m_soulCount >= 5)
		{
			num = 2;
		}
		// The effect is skipped when the list is too short or the slot is empty.
		if (!(num >= m_soulSparkEffects.Count) && !(m_soulSparkEffects[num] == null))
		{
			m_soulSparkEffects[num].SetActive(value: true);
		}
	}

	private void ShowSoulMaxEffect()
	{
		if (!(m_soulMaxEffect == null))
		{
			m_soulMaxEffect.SetActive(value: true);
		}
	}

	private void HideSoulMaxEffect()
	{
		if (!(m_soulMaxEffect == null))
		{
			m_soulMaxEffect.SetActive(value: false);
		}
	}

	private void EndMonster()
	{
		// Hides the label, starts the end sequence and resets the speed MonsterUp may have raised.
		m_getParts.SetActive(value: false);
		EndAnimation();
		anim.speed = 1f;
	}

	private void EndMana()
	{
		StopManaFlow();
	}

	private void EndAnimation()
	{
		// With "SkipMonsterInfo", the window closes without the information modal.
		if (m_skipMonsterInfo)
		{
			Destroy();
		}
		else
		{
			StartCoroutine(DisplayMonsterInformation());
		}
	}

	private void Destroy()
	{
		// The callback runs before Hide.
		if (EndCallback != null)
		{
			EndCallback();
		}
		Hide();
	}

	/// <summary>
	/// Picks the follow-up screen by result status, then waits for it (FIRST_GET and SOUL) before
	/// closing. MANA closes at once.
	/// </summary>
	private IEnumerator DisplayMonsterInformation()
	{
		isDisplayInformation = false;
		Dictionary<string, object> param = new Dictionary<string, object>();
		switch (m_monsterResultStatus)
		{
		case StageResultManager.MONSTER_RESULT_STATUS.FIRST_GET:
		{
			userMonsterData uMonsterData = masterDataManager.Instance.userMonster.GetUserMonsterData(m_baseMMD.MonsterId);
			// For a first get, a copy of the user's monster gets its souls from MaxSoul, else from
			// m_soulCount when a ResultItem was given, else its current value. The copy is then
			// registered with StageResultManager for later lookups.
			userMonsterData tmpUserMonsterData = new userMonsterData();
			if (uMonsterData != null)
			{
				tmpUserMonsterData.Copy(uMonsterData);
				if (m_data.ContainsKey("MaxSoul"))
				{
					tmpUserMonsterData.Souls = (int)m_data["MaxSoul"];
				}
				else if (m_data.ContainsKey("ResultItem"))
				{
					tmpUserMonsterData.Souls = m_soulCount;
				}
				else
				{
					tmpUserMonsterData.Souls = uMonsterData.Souls;
				}
				Singleton<StageResultManager>.Instance.addUserMonsterData(tmpUserMonsterData);
				param.Add("monster:userMonsterData", tmpUserMonsterData);
				param.Add("BattleResult", true);
				// For gacha with the skip limit enabled and a rarity at or above the threshold,
				// the information modal cannot be closed for the configured time.
				if (m_isGacha && masterDataManager.Instance.gachaData.GachaSkipLimitEnable && m_baseMMD.Rare >= masterDataManager.Instance.gachaData.GachaTapLimitRare)
				{
					param.Add("UncloseableTime", masterDataManager.Instance.gachaData.GachaTapTimeDetail);
				}
				UIManager.ShowModal("ModalMonsterInformation", param, delegate
				{
					isDisplayInformation = true;
				}, isCanClose: false);
				while (!isDisplayInformation)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			else
			{
				// If the user's monster record is absent, the modal is opened by monster id
				// instead.
				param.Add("MonsterId", m_baseMMD.MonsterId);
				UIManager.ShowModal("ModalMonsterInformation", param, delegate
				{
					isDisplayInformation = true;
				}, isCanClose: false);
				while (!isDisplayInformation)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			break;
		}
		case StageResultManager.MONSTER_RESULT_STATUS.SOUL:
		{
			// Before the soul tutorial has been seen, it is shown first and leads into
			// PlaySoulAnim.
			bool IsDone = DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Soul];
			if (IsDone)
			{
				// The skip path shows the item popup if there are items, else it finishes straight
				// away.
				if (m_isSkipPlaySoul)
				{
					if (m_data.ContainsKey("SoulOverItems"))
					{
						ShowSoulOverItemsPopup();
					}
					else
					{
						isDisplayInformation = true;
					}
				}
				else
				{
					PlaySoulAnim();
				}
			}
			else
			{
				ShowSoulTutorial();
			}
			while (!isDisplayInformation)
			{
				yield return new WaitForEndOfFrame();
			}
			break;
		}
		case StageResultManager.MONSTER_RESULT_STATUS.MANA:
			break;
		}
		Destroy();
	}

	private void ShowSoulTutorial()
	{
		// Shows two tutorial boards in turn. Only the second tap saves the tutorial step and
		// starts the soul animation.
		TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		string boardImageKey = "tutorial_Soul";
		TOM.ShowCommonBoardSmall(boardImageKey, UIManager.LocalizeKey("TUTORIAL_SOUL_MESSAGE"));
		TOM.OnTap = delegate
		{
			TOM.HideBoard();
			TOM.ShowCommonBoardSmall("tutorial_soul_result", UIManager.LocalizeKey("TUTORIAL_SOUL_RESULT"));
			TOM.OnTap = delegate
			{
				TOM.HideBoard();
				SaveSubTutorial();
				PlaySoulAnim();
			};
		};
	}

	private void SaveSubTutorial()
	{
		// Marks the step locally and reserves a server call recording the tutorial step.
		DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.Soul);
		APIAccessParameter aPIAccessParameter = new APIAccessParameter();
		aPIAccessParameter.m_nTutorialStep = 65600;
		APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_SET_STEP, aPIAccessParameter);
	}

	/// <summary>
	/// Opens the information modal in soul mode. It uses the StageResultManager copy of the owned
	/// monster if present, else the stored record, with its level refreshed from the stored user
	/// monster.
	/// </summary>
	private void PlaySoulAnim()
	{
		userMonsterData monsterByCategory = masterDataManager.Instance.userMonster.getMonsterByCategory(m_baseMMD.MonsterCategoryId);
		userMonsterData userMonsterData = Singleton<StageResultManager>.Instance.getUserMonsterData(monsterByCategory.MonsterId);
		bool flag = false;
		if (userMonsterData == null)
		{
			flag = true;
			userMonsterData = monsterByCategory;
		}
		userMonsterData temp = masterDataManager.Instance.userMonster.getMonsterData(userMonsterData.UserMonsterId);
		userMonsterData.Level = temp.Level;
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("monster:userMonsterData", userMonsterData);
		dictionary.Add("BattleResult", true);
		dictionary.Add("AnimationMode", ModalMonsterInformation.MIAnimationMode.SOUL);
		// m_soulCount is added only when a StageResultManager copy was found.
		if (!flag)
		{
			userMonsterData.Souls += m_soulCount;
		}
		if (m_data.ContainsKey("ScreenEvolve"))
		{
			dictionary["AnimationMode"] = ModalMonsterInformation.MIAnimationMode.SOULEVO;
		}
		dictionary.Add("SoulNum", m_soulCount);
		if (m_data.ContainsKey("MaxSoul"))
		{
			dictionary.Add("MaxSoul", (int)m_data["MaxSoul"]);
		}
		dictionary.Add("SoulMaster", UIUtil.GetData(m_data, "SoulMaster", false));
		if (m_isPressed)
		{
			anim.SetTrigger("Press");
			if (m_SoulsContainer != null)
			{
				m_SoulsContainer.SetActive(value: false);
			}
			if (m_SoulEffects != null && m_SoulEffects.Count > 0)
			{
				for (int i = 0; i < m_SoulEffects.Count; i++)
				{
					if (!(m_SoulEffects[i] == null))
					{
						m_SoulEffects[i].SetActive(value: false);
					}
				}
			}
		}
		// Any information modal already open is closed at once before the soul version is opened.
		UIBase windowLike = UIManager.GetWindowLike("ModalMonsterInformation");
		if (windowLike != null)
		{
			windowLike.HideImmediately();
		}
		UIManager.ShowModal("ModalMonsterInformation", dictionary, delegate
		{
			// After the modal closes, the sequence continues with the item popup, then the mana
			// dialog, and otherwise finishes.
			if (m_data.ContainsKey("SoulOverItems"))
			{
				ShowSoulOverItemsPopup();
			}
			else if (m_data.ContainsKey("ManaSoul"))
			{
				ShowManaDialog();
			}
			else
			{
				isDisplayInformation = true;
			}
		}, isCanClose: false);
	}

	private void LoadMonsterImage(int monsterId, bool isHaving)
	{
		// Ids are zero-padded to four digits; for example, id 12 becomes monster_0012.
		string image = "Images/QuestMonster/monster_" + monsterId.ToString("D4");
		if (isHaving)
		{
			m_havMonsterId = monsterId;
			// If the image exists locally it is applied directly. Otherwise the texture is cleared
			// and an asset bundle is requested, with the success callback named by string.
			if (AssetManager.IsImageExists(image))
			{
				MonsterManager.SetMonsterTexture(monsterId, m_havingMonsterTexture, null);
				return;
			}
			m_havingMonsterTexture.mainTexture = null;
			List<int> list = new List<int>();
			list.Add(monsterId);
			APIAccessParameter aPIAccessParameter = new APIAccessParameter();
			aPIAccessParameter.m_naMonsterIdsForConsume = list.ToArray();
			APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "HavingMonsterTextureSuccess", "MonsterFail", aPIAccessParameter);
			return;
		}
		// The new monster's image also fills the three soul textures.
		m_newMonsterId = monsterId;
		if (AssetManager.IsImageExists(image))
		{
			MonsterManager.SetMonsterTexture(m_newMonsterId, m_newMonsterTexture, null);
			MonsterManager.SetMonsterTexture(m_newMonsterId, m_monsterSoulTexture1, null);
			MonsterManager.SetMonsterTexture(m_newMonsterId, m_monsterSoulTexture2, null);
			MonsterManager.SetMonsterTexture(m_newMonsterId, m_monsterSoulTexture3, null);
			return;
		}
		m_newMonsterTexture.mainTexture = null;
		m_monsterSoulTexture1.mainTexture = null;
		m_monsterSoulTexture2.mainTexture = null;
		m_monsterSoulTexture3.mainTexture = null;
		List<int> list2 = new List<int>();
		list2.Add(monsterId);
		APIAccessParameter aPIAccessParameter2 = new APIAccessParameter();
		aPIAccessParameter2.m_naMonsterIdsForConsume = list2.ToArray();
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "NewMonsterTextureSuccess", "MonsterFail", aPIAccessParameter2);
	}

	private void HavingMonsterTextureSuccess()
	{
		// Applies the texture once the bundle arrives, and only for a positive id.
		if (m_havMonsterId > 0)
		{
			MonsterManager.SetMonsterTexture(m_havMonsterId, m_havingMonsterTexture, null);
		}
	}

	private void NewMonsterTextureSuccess()
	{
		if (m_newMonsterId > 0)
		{
			MonsterManager.SetMonsterTexture(m_newMonsterId, m_newMonsterTexture, null);
			MonsterManager.SetMonsterTexture(m_newMonsterId, m_monsterSoulTexture1, null);
			MonsterManager.SetMonsterTexture(m_newMonsterId, m_monsterSoulTexture2, null);
			MonsterManager.SetMonsterTexture(m_newMonsterId, m_monsterSoulTexture3, null);
		}
	}

	private void MonsterFail()
	{
	}

	/// <summary>
	/// Each SE_ method plays one fixed sound effect and has no caller in this class.
	/// </summary>
	private void SE_OpenTreasure()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_TREASURE_LIST);
	}

	private void SE_MonsterGet()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET, false, false, 3);
	}

	private void SE_SoulChange()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE);
	}

	private void SE_SoulUp()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_UP);
	}

	private void SE_SoulFall()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_FALL);
	}

	private void SE_SoulIn()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_IN);
	}

	private void SE_SoulGrow1()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_GROW_1);
	}

	private void SE_SoulGrow2()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_GROW_2);
	}

	private void SE_SoulGrow3()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_GROW_3);
	}

	private void SE_SoulGrow4()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_GROW_4);
	}

	private void SE_SoulUpText()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_UP_TEXT);
	}

	private void SE_SoulMax()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_MAX);
	}

	private void SE_Jiggle()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_JIGGLE, false, true, 3);
	}

	/// <summary>
	/// Calls to this method are removed unless the DEBUG_MONSTER_GET_ANIMATION symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_MONSTER_GET_ANIMATION")]
	private void _DebugLog(object message)
	{
		Debug.Log("<color=lightblue>[MonsterGetAnim]" + message + "</color>");
	}
}
