/*
 * Shows one gacha lineup entry, either a monster or a weapon, as a texture with a rarity rock
 * frame and an optional soul platform, and forwards an info tap to a callback. Awake or SetUp
 * caches the transform and gameObject, and the position properties and SetActive go through these
 * cached references. gachaTopMonster and MonsterNumber must be set before SetUpMonsterData, which
 * picks a loader by the entry's asset category.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ出現モンスター
/// </summary>
public class WidgetGachaTopMonster : UICommonWidget
{
	[SerializeField] private UITexture monsterIMG;
	[SerializeField] private GameObject m_rock;
	[SerializeField] private UIWidget VisibleChecker;
	[SerializeField] private UITexture m_soulPlatform;

	private System.Action monsterInfoCallback;
	/// <summary>
	/// Filled in Awake and again in SetUp; used by localPosition, position and SetActive.
	/// </summary>
	private Transform transform_;
	private GameObject gameObject_;

	public UITexture Image
	{
		get { return monsterIMG; }
	}
	public int MonsterNumber { get; set; }
	public int PageNumber { get; set; }

	public GachaTopMonster gachaTopMonster { get; set; }

	public Vector3 localPosition
	{
		get
		{
			return transform_.localPosition;
		}
		set
		{
			transform_.localPosition = value;
		}
	}

	public Vector3 position
	{
		get
		{
			return transform_.position;
		}
		set
		{
			transform_.position = value;
		}
	}

	public UIWidget Checker
	{
		get
		{
			return VisibleChecker;
		}
	}

	public void SetUp(System.Action cb = null)
	{
		transform_ = base.transform;
		gameObject_ = base.gameObject;

		monsterInfoCallback = cb;
	}

	public void SetActive(bool value)
	{
		gameObject_.SetActive(value);
	}

	/// <summary>
	/// Without gachaTopMonster both textures are cleared; a failed master lookup, or a category
	/// other than MONSTER or WEAPON, leaves the current textures untouched.
	/// </summary>
	public void SetUpMonsterData(bool isSoulPlatform = true)
	{
		//取得マスタ無し
		if (gachaTopMonster == null)
		{
			m_soulPlatform.mainTexture = null;
			monsterIMG.mainTexture = null;
			return;
		}

		if (gachaTopMonster.assetCategory == AssetData.CATEGORY.MONSTER)
		{
			monsterMasterData monster = masterDataManager.Instance.getMonsterMasterData(MonsterNumber);
			if (monster != null)
			{
				MonsterManager.SetMonsterTexture(monster.MonsterId, monsterIMG);
				SetUpRarity(monster.Rare);
				if (isSoulPlatform)
				{
					// The monster's soul limit from master data, together with its attribute and
					// rarity, chooses the platform texture.
					int soulLimit = masterDataManager.Instance.getSoulLimit(monster.MonsterId);
					MonsterManager.SetMonsterSoulPlatform(monster.Attribute, soulLimit, monster.Rare, m_soulPlatform);
				}
				else
				{
					m_soulPlatform.mainTexture = null;
				}
			}
		}
		else if (gachaTopMonster.assetCategory == AssetData.CATEGORY.WEAPON)
		{
			WeaponMasterCache weapon = Singleton<WeaponManager>.Instance.GetWeaponMaster(MonsterNumber);
			if (weapon != null)
			{
				AssetManager.SetWeaponTexture(weapon.WpnId, monsterIMG);
				// A found weapon always clears the soul platform.
				m_soulPlatform.mainTexture = null;
				SetUpRarity(weapon.Rarity);
			}
		}
	}

	public void OnInfo()
	{
		// Does nothing unless SetUp received a callback.
		if (monsterInfoCallback != null)
		{
			monsterInfoCallback();
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

	public void Awake()
	{
		transform_ = base.transform;
		gameObject_ = base.gameObject;
	}

	private void SetUpRarity(int rarity)
	{
		MonsterManager.SetMonsterRockTable(rarity, m_rock.GetComponent<UITexture>());
	}

	/// <summary>
	/// 虹色に光るアニメーション
	/// </summary>
	public void PlayMonsterRareRainbowAnim()
	{
		StartCoroutine(_PlayMonsterRareRainbowAnim());
	}

	/// <summary>
	/// Polls isPlaying only after one frame has passed since Play, then waits one more frame after
	/// it stops; PlayMonsterRareRainbowAnim returns at once without exposing this coroutine, so
	/// callers cannot wait on it.
	/// </summary>
	IEnumerator _PlayMonsterRareRainbowAnim()
	{
		animation.Play("Gacha_scroll_rareRainbow_anime");
		yield return new WaitForEndOfFrame();
		while (animation.isPlaying)
		{
			yield return new WaitForEndOfFrame();  // アニメの終了を待ってから抜ける
		}
		yield return new WaitForEndOfFrame();
	}
}
