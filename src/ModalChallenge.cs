/*
 * A stage challenge popup that shows three challenge conditions, which of them the user has met,
 * and the one or two rewards for meeting all of them. Initialize fills the labels, then either
 * shows the standard view or, when completion results are passed in, switches to the result view
 * and starts a timed reveal coroutine. The coroutine ends by opening item-get modals for the
 * rewards, and the m_lockClose flag shared with Hide keeps the window open until that sequence
 * finishes. LoadChallenges, GetAssetName and SetupRewardObject are static and take the widgets as
 * arguments, so other screens can fill their own copies of these widgets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalChallenge : UIWindow
{
	[SerializeField]
	private UILabel m_areaLabel;

	[SerializeField]
	private UILabel m_stageLabel;

	[SerializeField]
	private UILabel[] m_conditionLabels;

	[SerializeField]
	private UISprite[] m_challengeStars;

	[SerializeField]
	private UILabel[] m_challengeStarLabels;

	[SerializeField]
	private GameObject m_challengeComplete;

	[SerializeField]
	private GameObject m_challengeRewardLabel;

	[SerializeField]
	private GameObject m_challengeRewardItemSingle;

	[SerializeField]
	private GameObject[] m_challengeRewardItemDouble;

	[SerializeField]
	private GameObject m_standardWrap;

	[SerializeField]
	private GameObject m_resultWrap;

	[SerializeField]
	private GameObject[] m_resultClearLabels;

	[SerializeField]
	private GameObject[] m_resultBannerStars;

	/// <summary>
	/// Set in Initialize only for the result view. It is cleared by the last reward modal's close
	/// callback, or after a short delay when the complete marker is hidden. While it is true, Hide
	/// does nothing.
	/// </summary>
	private bool m_lockClose;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// Each condition label gets its 1-based position as format argument {0}, so the first
		// label receives 1 and the third receives 3.
		string conditionFormat = UIManager.LocalizeKey("CHALLENGE_STARGAMEPOPUP_TEXT");
		for (int i = 0; i < m_conditionLabels.Length; i++)
		{
			m_conditionLabels[i].text = string.Format(conditionFormat, i + 1);
		}
		int stageId = 0;
		WorldChallengeTable.WorldChallengeData worldChallengeData = null;
		// Without a "stageId" entry, worldChallengeData stays null and the names and challenges
		// are not loaded. The result branch below then cannot run even if "newCompleteStatus" is
		// present.
		if (data != null && data.ContainsKey("stageId"))
		{
			stageId = (int)data["stageId"];
			worldChallengeData = MasterDataAssets.GetStageChallengeData(stageId);
			m_areaLabel.text = QuestManager.Instance.GetAreaName(stageId);
			WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(stageId);
			if (worldStageMasterData != null)
			{
				m_stageLabel.text = worldStageMasterData.Name;
			}
			LoadChallenges(worldChallengeData, stageId, m_challengeStars, m_challengeStarLabels, m_challengeComplete, m_challengeRewardLabel, m_challengeRewardItemSingle, m_challengeRewardItemDouble);
		}
		// The result view needs both the completion statuses and challenge data from the block
		// above; otherwise the standard view is shown.
		if (data != null && data.ContainsKey("newCompleteStatus") && worldChallengeData != null)
		{
			m_standardWrap.SetActive(false);
			m_resultWrap.SetActive(true);
			m_lockClose = true;
			// Holds one status per challenge, read by the coroutine as follows: 0 turns the star
			// off, 1 turns it on, any value above 1 shows the clear label, and exactly 2 also
			// plays the star animation.
			int[] newCompleteStatus = (int[])data["newCompleteStatus"];
			StartCoroutine(PlayRewardAnimations(worldChallengeData, newCompleteStatus, m_challengeComplete));
		}
		else
		{
			m_standardWrap.SetActive(true);
			m_resultWrap.SetActive(false);
		}
	}

	/// <summary>
	/// The reveal runs as a timeline: set the stars, wait 0.2s, show the clear labels, wait 1s,
	/// animate newly cleared stars, then handle rewards. m_resultBannerStars and
	/// m_resultClearLabels are indexed by status position, so both must be at least as long as
	/// newStatus.
	/// </summary>
	private IEnumerator PlayRewardAnimations(WorldChallengeTable.WorldChallengeData challengeData, int[] newStatus, GameObject completeObj)
	{
		for (int z = 0; z < newStatus.Length; z++)
		{
			// Values other than 0 and 1 leave the "staron" child as it already was.
			if (newStatus[z] == 0)
			{
				m_resultBannerStars[z].transform.FindChild("staron").gameObject.SetActive(false);
			}
			else if (newStatus[z] == 1)
			{
				m_resultBannerStars[z].transform.FindChild("staron").gameObject.SetActive(true);
			}
		}
		yield return new WaitForSeconds(0.2f);
		for (int z2 = 0; z2 < newStatus.Length; z2++)
		{
			if (newStatus[z2] > 1)
			{
				m_resultClearLabels[z2].SetActive(true);
			}
			else
			{
				m_resultClearLabels[z2].SetActive(false);
			}
		}
		yield return new WaitForSeconds(1f);
		// The sound plays once, however many stars animate.
		bool playSe = false;
		for (int z3 = 0; z3 < newStatus.Length; z3++)
		{
			if (newStatus[z3] == 2)
			{
				m_resultBannerStars[z3].animation.Play();
				playSe = true;
			}
		}
		if (playSe)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PIECE_BREAK);
		}
		// LoadChallenges activated completeObj only if every stored status was above 0, so reward
		// modals appear only when all three challenges are met.
		if (completeObj.activeSelf)
		{
			yield return new WaitForSeconds(1.5f);
			// A PrizeCategory2 of 0 or less means there is a single reward. That reward's modal
			// close callback releases the lock.
			if (challengeData.PrizeCategory2 <= 0)
			{
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("IsTreasure", false);
				ModalStageClearItemGet modal = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", param, delegate
				{
					m_lockClose = false;
				}).GetComponent<ModalStageClearItemGet>();
				modal.InitDropItem(challengeData.PrizeCategory1, challengeData.PrizeValue1, challengeData.PrizeNum1);
				// Ends the coroutine here; m_lockClose stays true until the modal is closed.
				yield break;
			}
			// With two rewards, the first modal's callback clears this flag. The loop polls it
			// once per frame, and after a 0.3s pause the second modal opens, reusing the same
			// parameters.
			bool waitForModal = true;
			Dictionary<string, object> param2 = new Dictionary<string, object>();
			param2.Add("IsTreasure", false);
			ModalStageClearItemGet modal2 = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", param2, delegate
			{
				waitForModal = false;
			}).GetComponent<ModalStageClearItemGet>();
			modal2.InitDropItem(challengeData.PrizeCategory1, challengeData.PrizeValue1, challengeData.PrizeNum1);
			while (waitForModal)
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.3f);
			ModalStageClearItemGet secondModal = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", param2, delegate
			{
				m_lockClose = false;
			}).GetComponent<ModalStageClearItemGet>();
			secondModal.InitDropItem(challengeData.PrizeCategory2, challengeData.PrizeValue2, challengeData.PrizeNum2);
		}
		else
		{
			// No rewards are shown, so the lock is released after a short pause.
			yield return new WaitForSeconds(0.6f);
			m_lockClose = false;
		}
	}

	/// <summary>
	/// While locked, a Hide call is dropped rather than deferred, so the caller has to call Hide
	/// again after the lock is released.
	/// </summary>
	public override void Hide()
	{
		if (!m_lockClose)
		{
			base.Hide();
		}
	}

	/// <summary>
	/// Reads the user's stored statuses for the stage. A missing array, or one shorter than 3, is
	/// replaced by three zeros, which treats every challenge as unmet. When challengeData is not
	/// null, sprites and labels need at least three entries, and doubleObjects needs two if there
	/// is a second prize.
	/// </summary>
	public static void LoadChallenges(WorldChallengeTable.WorldChallengeData challengeData, int stageId, UISprite[] sprites, UILabel[] labels, GameObject completeObj, GameObject rewardLabel, GameObject singleObj, GameObject[] doubleObjects)
	{
		int[] stageStatus = masterDataManager.Instance.worldQuestData.FindUserStageStatus(stageId);
		if (stageStatus == null || stageStatus.Length < 3)
		{
			stageStatus = new int[3];
		}
		if (challengeData != null && sprites.Length > 0 && stageStatus != null && stageStatus.Length > 0)
		{
			// The pattern value has its braces removed and is split on commas to give the format
			// arguments. For example, "{3,5}" becomes ["3","5"], which fills {0} and {1} of the
			// name.
			labels[0].text = string.Format(challengeData.WorldChallengePatternName1, challengeData.WorldChallengePatternValue1.Replace("{", string.Empty).Replace("}", string.Empty).Split(','));
			labels[1].text = string.Format(challengeData.WorldChallengePatternName2, challengeData.WorldChallengePatternValue2.Replace("{", string.Empty).Replace("}", string.Empty).Split(','));
			labels[2].text = string.Format(challengeData.WorldChallengePatternName3, challengeData.WorldChallengePatternValue3.Replace("{", string.Empty).Replace("}", string.Empty).Split(','));
			bool allCleared = true;
			// A status of 0 or less marks the challenge as unmet: its label is greyed to 0.75 and
			// its star hidden. Met challenges are not touched, so they keep the state set in the
			// prefab.
			if (stageStatus[0] <= 0)
			{
				labels[0].color = new Color(3f / 4f, 3f / 4f, 3f / 4f, 1f);
				sprites[0].gameObject.SetActive(false);
				allCleared = false;
			}
			if (stageStatus[1] <= 0)
			{
				labels[1].color = new Color(3f / 4f, 3f / 4f, 3f / 4f, 1f);
				sprites[1].gameObject.SetActive(false);
				allCleared = false;
			}
			if (stageStatus[2] <= 0)
			{
				labels[2].color = new Color(3f / 4f, 3f / 4f, 3f / 4f, 1f);
				sprites[2].gameObject.SetActive(false);
				allCleared = false;
			}
			// The complete marker and the reward label are shown as exact opposites.
			completeObj.SetActive(allCleared);
			rewardLabel.SetActive(!allCleared);
			// This is the same single-or-double prize test that the coroutine uses.
			if (challengeData.PrizeCategory2 <= 0)
			{
				SetupRewardObject(singleObj, challengeData.PrizeCategory1, challengeData.PrizeValue1, challengeData.PrizeNum1);
			}
			else
			{
				SetupRewardObject(doubleObjects[0], challengeData.PrizeCategory1, challengeData.PrizeValue1, challengeData.PrizeNum1);
				SetupRewardObject(doubleObjects[1], challengeData.PrizeCategory2, challengeData.PrizeValue2, challengeData.PrizeNum2);
			}
			return;
		}
		// Reached when there is no challenge data or no sprites: all widgets passed in are hidden
		// except rewardLabel, which keeps its current state.
		foreach (UISprite sprite in sprites)
		{
			sprite.gameObject.SetActive(false);
		}
		foreach (UILabel label in labels)
		{
			label.gameObject.SetActive(false);
		}
		if (completeObj != null)
		{
			completeObj.SetActive(false);
		}
		if (singleObj != null)
		{
			singleObj.SetActive(false);
		}
		foreach (GameObject doubleObject in doubleObjects)
		{
			doubleObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns a display name for a reward. Categories 2 and 4 are currencies with localized names;
	/// the other known categories look up a master record by assetValue. Any other category returns
	/// null.
	/// </summary>
	public static string GetAssetName(int assetCategory, int assetValue)
	{
		string result = null;
		switch (assetCategory)
		{
		case 2:
			result = UIManager.LocalizeKey("SHOP_CRYSTAL", "クリスタル");
			break;
		case 4:
			result = UIManager.LocalizeKey("SHOP_MANA", "マナ");
			break;
		case 1:
		{
			monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(assetValue);
			result = monsterData.MonsterName;
			break;
		}
		case 12:
		{
			MaterialTable.MaterialData evolutionMaterialRecord = MasterDataAssets.GetEvolutionMaterialRecord(assetValue);
			result = evolutionMaterialRecord.Name;
			break;
		}
		case 11:
		{
			ItemTable.ItemData itemData = MasterDataAssets.GetItemData(assetValue);
			result = itemData.Name;
			break;
		}
		case 13:
		{
			MonsterEvolutionPieceTable.MonsterEvolutionPieceData monsterStone = MasterDataAssets.GetMonsterStone(assetValue);
			result = monsterStone.Name;
			break;
		}
		case 14:
		{
			MonsterSoulPieceTable.MonsterSoulPieceData monsterSeed = MasterDataAssets.GetMonsterSeed(assetValue);
			result = monsterSeed.Name;
			break;
		}
		case 20:
		{
			MonsterSoulBerryTable.MonsterSoulBerryData monsterBerry = MasterDataAssets.GetMonsterBerry(assetValue);
			result = monsterBerry.Name;
			break;
		}
		case 7:
		{
			MonsterChunkTable.MonsterChunkData monsterChunkRecord = MasterDataAssets.GetMonsterChunkRecord(assetValue);
			result = monsterChunkRecord.Name;
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Turns on the shared name, number and "x" children, then the icon child for the category.
	/// Children are only ever activated, never deactivated, so an object reused for another
	/// category keeps the earlier icons visible.
	/// </summary>
	public static void SetupRewardObject(GameObject obj, int assetCategory, int assetValue, int assetNum)
	{
		obj.transform.FindChild("Reward_name").gameObject.SetActive(true);
		obj.transform.FindChild("Reward_name").GetComponent<UILabel>().text = GetAssetName(assetCategory, assetValue);
		obj.transform.FindChild("Reward_number").gameObject.SetActive(true);
		// "n0" adds group separators and no decimals in the current culture, for example 12000
		// becomes "12,000".
		obj.transform.FindChild("Reward_number").GetComponent<UILabel>().text = assetNum.ToString("n0");
		obj.transform.FindChild("Reward_x").gameObject.SetActive(true);
		switch (assetCategory)
		{
		case 2:
		{
			// Optional icon children are checked for null; if a child is absent, that icon is
			// skipped.
			Transform crystalTransform = obj.transform.FindChild("Reward_crystal");
			if (crystalTransform != null)
			{
				crystalTransform.gameObject.SetActive(true);
			}
			break;
		}
		case 4:
		{
			Transform manaTransform = obj.transform.FindChild("Reward_mana");
			if (manaTransform != null)
			{
				manaTransform.gameObject.SetActive(true);
			}
			break;
		}
		case 1:
		{
			Transform borderTransform = obj.transform.FindChild("Reward_border");
			if (borderTransform != null)
			{
				borderTransform.gameObject.SetActive(true);
			}
			obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
			MonsterManager.SetMonsterIconTexture(assetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
			break;
		}
		case 12:
		{
			obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
			MonsterManager.SetEvolutionMaterialIconTexture(assetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
			break;
		}
		case 11:
		{
			obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
			UserItemData.SetItemTexture(assetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
			break;
		}
		case 13:
		{
			// The stone image takes its rank and tribe from the master record and is drawn onto
			// the stone sprite plus a nested tribe texture.
			Transform stoneTransform = obj.transform.FindChild("Reward_Stone");
			if (stoneTransform != null)
			{
				stoneTransform.gameObject.SetActive(true);
				MonsterEvolutionPieceTable.MonsterEvolutionPieceData monsterStone = MasterDataAssets.GetMonsterStone(assetValue);
				UITexture tribeTexture = obj.transform.FindChild("Reward_Stone/Reward_Tribe").GetComponent<UITexture>();
				tribeTexture.gameObject.SetActive(true);
				MonsterManager.SetStoneImage(monsterStone.Rank, monsterStone.Tribe, stoneTransform.GetComponent<UISprite>(), tribeTexture);
			}
			break;
		}
		case 14:
		{
			Transform seedTransform = obj.transform.FindChild("Reward_Seed");
			if (seedTransform != null)
			{
				seedTransform.gameObject.SetActive(true);
				MonsterSoulPieceTable.MonsterSoulPieceData monsterSeed = MasterDataAssets.GetMonsterSeed(assetValue);
				UISprite seedSprite = seedTransform.GetComponent<UISprite>();
				UISprite attributeSprite = obj.transform.FindChild("Reward_Seed/Reward_Attribute").GetComponent<UISprite>();
				UITexture tribeSprite = obj.transform.FindChild("Reward_Seed/Reward_TribeSeed").GetComponent<UITexture>();
				MonsterManager.SetSeedImage(monsterSeed.Rank, monsterSeed.Attribute, monsterSeed.Tribe, seedSprite, attributeSprite, tribeSprite);
			}
			break;
		}
		case 20:
		{
			// Berries reuse the seed child hierarchy and add the SoulAddNum label.
			Transform berryTransform = obj.transform.FindChild("Reward_Seed");
			if (berryTransform != null)
			{
				berryTransform.gameObject.SetActive(true);
				MonsterSoulBerryTable.MonsterSoulBerryData berry = MasterDataAssets.GetMonsterBerry(assetValue);
				UISprite berrySprite = berryTransform.GetComponent<UISprite>();
				UISprite attributeSprite2 = obj.transform.FindChild("Reward_Seed/Reward_Attribute").GetComponent<UISprite>();
				UITexture tribeSprite2 = obj.transform.FindChild("Reward_Seed/Reward_TribeSeed").GetComponent<UITexture>();
				UILabel label = obj.transform.FindChild("Reward_Seed/SoulAddNum").GetComponent<UILabel>();
				// Uses Unity's object-to-bool conversion, which is false for null or destroyed
				// objects.
				if ((bool)label)
				{
					string text = string.Empty;
					// A berry at or above the soul limit minus 1 shows the MAX text. For example,
					// with a limit of 100, a Soul of 120 shows MAX. Otherwise this branch only
					// runs when Soul is at most the limit minus 2, so Min returns Soul, and 50
					// shows "+50".
					if (berry.Soul >= masterDataManager.Instance.getSoulLimit(0) - 1)
					{
						text = UIManager.LocalizeKey("SOULBERRY_MAX_ADD_TEXT", "MAX");
						label.text = text;
					}
					else
					{
						text = UIManager.LocalizeKey("SOULBERRY_ADD_TEXT", "+{0:n0}");
						label.text = string.Format(text, Mathf.Min(berry.Soul, masterDataManager.Instance.getSoulLimit(0) - 2));
					}
					label.gameObject.SetActive(true);
				}
				MonsterManager.SetBerryImage(berry.Rank, berry.Attribute, berry.Tribe, berrySprite, attributeSprite2, tribeSprite2);
			}
			break;
		}
		case 7:
		{
			MonsterChunkTable.MonsterChunkData monsterChunkRecord = MasterDataAssets.GetMonsterChunkRecord(assetValue);
			// If there is no chunk record, Reward_obj stays hidden, leaving only the name and
			// count.
			if (monsterChunkRecord != null)
			{
				obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
				MonsterManager.SetMonsterChunkPartTexture(monsterChunkRecord.MonsterId, monsterChunkRecord.SortId, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
			}
			break;
		}
		}
	}
}
