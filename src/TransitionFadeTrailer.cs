/*
 * Transition screen that shows a trailer prefab chosen from TrailerManager.State and fills its
 * reward texts and images from masterDataManager and tutorial flags. StartTransition starts a
 * two-second timer and picks a Resources path with GetPrefabPath. It then instantiates and
 * reparents the prefab. The prefab's FadeTrailerObject component configures it or, when there is
 * none, DoTextureSet does. IsDone stays false until the timer ends, and FinishTransition destroys
 * the instance. State is re-read at several points, each time recomputed from progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TransitionFadeTrailer : UITransitionComponent
{
	/// <summary>
	/// Compared against masterDataManager.Instance.missionCmBalloonStageId to pick the stage-3
	/// variants of textures and texts.
	/// </summary>
	private const int STAGE_3 = 3;

	/// <summary>
	/// The reward box and text belong to this transition, not to the trailer prefab.
	/// StartTransition hides them first, and DoTextureSet may show them again.
	/// </summary>
	[SerializeField]
	private GameObject nextRewardTextObj;

	[SerializeField]
	private GameObject nextRewardBoxObj;

	/// <summary>
	/// Instance of the loaded prefab owned by this component. It is destroyed before a replacement
	/// is created and on finish.
	/// </summary>
	private GameObject TrailerObject;

	/// <summary>
	/// True from each StartTransition until the Wait coroutine clears it two seconds later.
	/// </summary>
	private bool WaitFlag;

	private void Awake()
	{
		this.Init();
	}

	public override void StartTransition(Dictionary<string, object> passingParameters = null)
	{
		// The timer starts before the base transition. A restart within two seconds runs a second
		// coroutine, and the earlier one clears the flag first.
		this.WaitFlag = true;
		base.StartCoroutine(this.Wait());
		base.StartTransition(null);
		UIUtil.LocalizeObject(base.gameObject, false);
		this.nextRewardBoxObj.SetActive(false);
		this.nextRewardTextObj.SetActive(false);
		// Later cast to int for DoTextureSet: FIRST_TRAILER is 0, SECOND 1, THIRD 2, FOURTH 3.
		string prefabPath = this.GetPrefabPath(TrailerManager.State);
		try
		{
			Debug.LogWarning("LOADING TRANSITION STAGE PATH: " + prefabPath);
			UnityEngine.Object @object = Resources.Load(prefabPath);
			// A missing prefab only logs a warning, and no new trailer is created.
			if (@object == null)
			{
				Debug.LogWarning("COULD NOT FIND " + prefabPath);
			}
			else
			{
				// Destroys a trailer left from an earlier start so that only one instance is
				// parented here.
				if (this.TrailerObject != null)
				{
					UnityEngine.Object.Destroy(this.TrailerObject);
					this.TrailerObject = null;
				}
				this.TrailerObject = (UnityEngine.Object.Instantiate(@object) as GameObject);
				this.SetTransformToParent();
				FadeTrailerObject component = this.TrailerObject.GetComponent<FadeTrailerObject>();
				if (component != null)
				{
					// The component receives the state and does its own setup, so DoTextureSet is
					// skipped.
					component.LoadTrailer(TrailerManager.State);
				}
				else
				{
					this.DoTextureSet(this.TrailerObject, (int)TrailerManager.State);
				}
			}
		}
		catch (Exception ex)
		{
			// Any exception while loading or configuring is logged and swallowed. The transition
			// keeps running with whatever was set up so far.
			Debug.Log("<color=green>TransitionError:" + ex + "</color>");
		}
	}

	private string GetPrefabPath(TrailerManager.TRAILER_STATE trailer)
	{
		Debug.LogWarning(">>>>> GetPrefabPath for : " + trailer);
		switch (trailer)
		{
		case TrailerManager.TRAILER_STATE.FIRST_TRAILER:
			return "UIPrefabs/Transitions/TrailerLargeCM";
		case TrailerManager.TRAILER_STATE.SECOND_TRAILER:
			// SECOND_TRAILER uses Stage2 only when both special gacha flags are off and the
			// balloon stage id is 0 or less; otherwise it uses the large CM.
			if (!masterDataManager.Instance.specialMovieGachaOpenFlg && !masterDataManager.Instance.specialGachaOpenFlg)
			{
				return (masterDataManager.Instance.missionCmBalloonStageId <= 0) ? "UIPrefabs/Transitions/Stage2" : "UIPrefabs/Transitions/TrailerLargeCM";
			}
			return "UIPrefabs/Transitions/TrailerLargeCM";
		case TrailerManager.TRAILER_STATE.THIRD_TRAILER:
		case TrailerManager.TRAILER_STATE.FOURTH_TRAILER:
		case TrailerManager.TRAILER_STATE.FIFTH_TRAILER:
		case TrailerManager.TRAILER_STATE.SIXTH_TRAILER:
			return "UIPrefabs/Transitions/TrailerLargeCM";
		case TrailerManager.TRAILER_STATE.SEVENTH_TRAILER:
		case TrailerManager.TRAILER_STATE.EIGHTH_TRAILER:
		case TrailerManager.TRAILER_STATE.NINTH_TRAILER:
		case TrailerManager.TRAILER_STATE.TENTH_TRAILER:
			// Because of the enum order, this holds only for SEVENTH_TRAILER. With the special
			// movie gacha open, SEVENTH gets the large CM and EIGHTH to TENTH get the small one.
			if (masterDataManager.Instance.specialMovieGachaOpenFlg && trailer <= TrailerManager.TRAILER_STATE.SEVENTH_TRAILER)
			{
				return "UIPrefabs/Transitions/TrailerLargeCM";
			}
			return "UIPrefabs/Transitions/TrailerSmallCM";
		}
		// NONE and DONE yield an empty path, which StartTransition still passes to Resources.Load.
		return string.Empty;
	}

	private void SetTransformToParent()
	{
		if (this.TrailerObject == null)
		{
			return;
		}
		// Setting transform.parent keeps the world position, so the prefab's local position is
		// saved first and restored afterwards. This keeps its offset relative to this transition,
		// and scale is forced to one.
		Vector3 localPosition = this.TrailerObject.transform.localPosition;
		this.TrailerObject.transform.parent = base.transform;
		this.TrailerObject.transform.localPosition = localPosition;
		this.TrailerObject.transform.localScale = Vector3.one;
		this.TrailerObject.SetActive(true);
	}

	public override void FinishTransition()
	{
		base.FinishTransition();
		this.nextRewardBoxObj.SetActive(false);
		this.nextRewardTextObj.SetActive(false);
		// The instance is destroyed and unused assets are unloaded only when a trailer exists.
		if (this.TrailerObject != null)
		{
			UnityEngine.Object.Destroy(this.TrailerObject);
			this.TrailerObject = null;
			Resources.UnloadUnusedAssets();
		}
	}

	public override bool IsDone()
	{
		// Both the two-second wait and the base transition must be finished.
		return !this.WaitFlag && base.IsDone();
	}

	private IEnumerator Wait()
	{
		// WaitForSeconds follows scaled time, so a time scale of zero holds the flag.
		yield return new WaitForSeconds(2f);
		this.WaitFlag = false;
		yield break;
	}

	private void DoTextureSet(GameObject TrailerObject, int TrailerID)
	{
		// Switches on the trailer state's integer value. Cases 0 to 3 are FIRST to FOURTH, and
		// every other value only hides the reward objects.
		switch (TrailerID)
		{
		case 0:
			// With the special gacha open, the 70 gacha image and texts are used. The reward
			// objects are hidden only when CM/TextureStage1 exists.
			if (masterDataManager.Instance.specialGachaOpenFlg)
			{
				Transform transform = TrailerObject.transform.FindChild("CM/TextureStage1");
				if (transform != null)
				{
					this.nextRewardBoxObj.SetActive(false);
					this.nextRewardTextObj.SetActive(false);
					UITexture component = transform.GetComponent<UITexture>();
					if (component != null)
					{
						string text = string.Empty;
						text = "cm_mission_image_70";
						this.SetImageTexture(text, component);
					}
				}
				Transform transform2 = TrailerObject.transform.Find("T_RewardLabel");
				if (transform2 != null)
				{
					UILabel component2 = transform2.GetComponent<UILabel>();
					component2.text = UIManager.LocalizeTitleKey("NEXT_REWARD_SUB_TITLE_STAGE01CM_70GACHA", null);
				}
				Transform transform3 = TrailerObject.transform.Find("T_Next_Reward_S1");
				if (transform3 != null)
				{
					UILabel component3 = transform3.GetComponent<UILabel>();
					component3.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01CM_70GACHA", null);
				}
			}
			else
			{
				// Otherwise the reward objects are shown and RewardBG is hidden. The next-reward
				// text depends on whether the balloon stage id equals STAGE_3.
				this.nextRewardBoxObj.SetActive(true);
				this.nextRewardTextObj.SetActive(true);
				Transform transform4 = TrailerObject.transform.Find("T_Next_Reward");
				if (transform4 != null)
				{
					UILabel component4 = transform4.GetComponent<UILabel>();
					if (masterDataManager.Instance.missionCmBalloonStageId == STAGE_3)
					{
						component4.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01_TATGET3", null);
					}
					else
					{
						component4.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01", null);
					}
				}
				Transform transform5 = TrailerObject.transform.Find("cmImage/T_RewardLabel");
				if (transform5 != null)
				{
					UILabel component5 = transform5.GetComponent<UILabel>();
					component5.text = UIManager.LocalizeKey("NEXT_REWARD_NAME_STAGE03CM", null);
				}
				Transform transform6 = TrailerObject.transform.Find("RewardBG");
				if (transform6 != null)
				{
					transform6.gameObject.SetActive(false);
				}
			}
			break;
		case 1:
			// Case 1 only hides the reward objects when the special gacha is open. Otherwise it
			// fills the same labels as the fallback branch of case 0.
			if (masterDataManager.Instance.specialGachaOpenFlg)
			{
				this.nextRewardBoxObj.SetActive(false);
				this.nextRewardTextObj.SetActive(false);
			}
			else
			{
				this.nextRewardBoxObj.SetActive(true);
				this.nextRewardTextObj.SetActive(true);
				Transform transform7 = TrailerObject.transform.Find("T_Next_Reward");
				if (transform7 != null)
				{
					UILabel component6 = transform7.GetComponent<UILabel>();
					if (masterDataManager.Instance.missionCmBalloonStageId == STAGE_3)
					{
						component6.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01_TATGET3", null);
					}
					else
					{
						component6.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01", null);
					}
				}
				Transform transform8 = TrailerObject.transform.Find("cmImage/T_RewardLabel");
				if (transform8 != null)
				{
					UILabel component7 = transform8.GetComponent<UILabel>();
					component7.text = UIManager.LocalizeKey("NEXT_REWARD_NAME_STAGE03CM", null);
				}
				Transform transform9 = TrailerObject.transform.Find("RewardBG");
				if (transform9 != null)
				{
					transform9.gameObject.SetActive(false);
				}
			}
			break;
		case 2:
			// A positive balloon stage id selects the CM mission layout; 0 or less shows the
			// monster piece reward instead.
			if (masterDataManager.Instance.missionCmBalloonStageId > 0)
			{
				Transform transform10 = TrailerObject.transform.FindChild("CM/TextureStage1");
				if (transform10 != null)
				{
					this.nextRewardTextObj.SetActive(false);
					UITexture component8 = transform10.GetComponent<UITexture>();
					if (component8 != null)
					{
						string text2 = string.Empty;
						// Stage id 3 picks cm_mission_image_target3, and any other positive id
						// picks cm_mission_image.
						if (masterDataManager.Instance.missionCmBalloonStageId == STAGE_3)
						{
							text2 = "cm_mission_image_target3";
						}
						else
						{
							text2 = "cm_mission_image";
						}
						this.SetImageTexture(text2, component8);
					}
				}
				Transform transform11 = TrailerObject.transform.Find("T_RewardLabel");
				if (transform11 != null)
				{
					UILabel component9 = transform11.GetComponent<UILabel>();
					if (masterDataManager.Instance.specialGachaOpenFlg)
					{
						component9.text = UIManager.LocalizeTitleKey("NEXT_REWARD_SUB_TITLE_STAGE01CM_70GACHA", null);
					}
					else
					{
						component9.text = UIManager.LocalizeKey("NEXT_REWARD_NAME_STAGE03CM", null);
					}
				}
				Transform transform12 = TrailerObject.transform.Find("T_Next_Reward_S1");
				if (transform12 != null)
				{
					UILabel component10 = transform12.GetComponent<UILabel>();
					if (masterDataManager.Instance.specialGachaOpenFlg)
					{
						component10.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01CM_70GACHA", null);
					}
					else if (masterDataManager.Instance.missionCmBalloonStageId == STAGE_3)
					{
						component10.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01CM_TARGET3", null);
					}
					else
					{
						component10.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01CM", null);
					}
				}
				Transform transform13 = TrailerObject.transform.Find("cmImage");
				if (transform13 != null)
				{
					bool specialGachaOpenFlg = masterDataManager.Instance.specialGachaOpenFlg;
					// State is read again here. While it is THIRD_TRAILER, the whole trailer and
					// both reward objects are hidden, yet the labels below are still filled.
					if (TrailerManager.State == TrailerManager.TRAILER_STATE.THIRD_TRAILER)
					{
						TrailerObject.SetActive(false);
						this.nextRewardTextObj.SetActive(false);
						this.nextRewardBoxObj.SetActive(false);
					}
					Transform transform14 = transform13.transform.Find("CM/Texture");
					if (transform14 != null)
					{
						UITexture component11 = transform14.GetComponent<UITexture>();
						if (component11 != null && specialGachaOpenFlg)
						{
							component11.mainTexture = AssetManager.Tutorial.GetTexture("BnrCmImage_002");
						}
					}
					Transform transform15 = transform13.transform.Find("T_RewardLabel");
					if (transform15 != null)
					{
						UILabel component12 = transform15.GetComponent<UILabel>();
						if (component12 != null)
						{
							if (specialGachaOpenFlg)
							{
								component12.text = UIManager.LocalizeTitleKey("NEXT_REWARD_SUB_TITLE_STAGE01_70GACHA", null);
							}
							else
							{
								component12.text = UIManager.LocalizeKey("NEXT_REWARD_NAME_STAGE03CM", null);
							}
						}
					}
					Transform transform16 = TrailerObject.transform.Find("T_Next_Reward");
					if (transform16 != null)
					{
						UILabel component13 = transform16.GetComponent<UILabel>();
						if (component13 != null)
						{
							if (specialGachaOpenFlg)
							{
								transform13.gameObject.SetActive(true);
								component13.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01_70GACHA", null);
								// T_Title and RewardBG are looked up under this transition's own
								// transform, not under the trailer instance.
								Transform transform17 = base.transform.Find("T_Title");
								if (transform17 != null)
								{
									transform17.gameObject.SetActive(false);
								}
								Transform transform18 = base.transform.Find("RewardBG");
								if (transform18 != null)
								{
									transform18.gameObject.SetActive(false);
								}
							}
							else if (masterDataManager.Instance.missionCmBalloonStageId == STAGE_3)
							{
								// With balloon stage 3, the trailer and reward objects end up
								// hidden whatever IsShowGacha20Balloon returns.
								if (TutorialManager.Instance.IsShowGacha20Balloon)
								{
									this.TrailerObject.SetActive(false);
									this.nextRewardBoxObj.SetActive(false);
									this.nextRewardTextObj.SetActive(false);
								}
								else
								{
									this.TrailerObject.SetActive(false);
									this.nextRewardBoxObj.SetActive(false);
									this.nextRewardTextObj.SetActive(false);
								}
								Transform transform19 = this.TrailerObject.transform.Find("RewardBG");
								if (transform19 != null)
								{
									transform19.gameObject.SetActive(false);
								}
							}
							else
							{
								transform13.gameObject.SetActive(true);
								component13.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE03CM", null);
								Transform transform20 = this.TrailerObject.transform.Find("RewardBG");
								if (transform20 != null)
								{
									transform20.gameObject.SetActive(false);
								}
							}
						}
					}
				}
				UIUtil.LocalizeObject(TrailerObject, false);
			}
			else
			{
				this.nextRewardBoxObj.SetActive(true);
				this.nextRewardTextObj.SetActive(true);
				Transform transform21 = TrailerObject.transform.Find("MonsterPiece");
				if (transform21 != null)
				{
					Transform transform22 = TrailerObject.transform.Find("MonsterPiece/T_Next_Reward");
					if (transform22 != null)
					{
						UILabel component14 = transform22.GetComponent<UILabel>();
						component14.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE03", null);
					}
					transform21.gameObject.SetActive(true);
					// Monster 39 is drawn twice: part 0 into the inner Texture child and part 4
					// into MonsterPieceT itself.
					int monsterId = 39;
					int num = 4;
					Transform transform23 = TrailerObject.transform.Find("MonsterPiece/MonsterPieceT");
					if (transform23 != null)
					{
						Transform transform24 = transform23.transform.Find("Texture");
						if (transform24 != null)
						{
							MonsterManager.SetMonsterChunkPartTexture(monsterId, 0, transform24.GetComponent<UITexture>());
							MonsterManager.SetMonsterChunkPartTexture(monsterId, num, transform23.GetComponent<UITexture>());
						}
					}
				}
			}
			break;
		case 3:
			// Until the SecondGacha sub-tutorial step is flagged, the stage-4 reward text and
			// monster 106's icon are shown. The icon is set only when both MonsterIcon and Border
			// exist.
			if (!DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.SecondGacha])
			{
				this.nextRewardBoxObj.SetActive(true);
				this.nextRewardTextObj.SetActive(true);
				int monsterId2 = 106;
				Transform transform25 = TrailerObject.transform.Find("MonsterIcon");
				Transform transform26 = TrailerObject.transform.Find("Border");
				Transform transform27 = TrailerObject.transform.Find("T_Next_Reward");
				if (transform27 != null)
				{
					UILabel component15 = transform27.GetComponent<UILabel>();
					component15.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE04", null);
				}
				if (transform25 != null && transform26 != null)
				{
					MonsterManager.SetMonsterIconTexture(monsterId2, transform25.GetComponent<UITexture>(), 0);
				}
			}
			else
			{
				// Once that step is flagged, the trailer and reward objects are hidden entirely.
				this.TrailerObject.SetActive(false);
				this.nextRewardBoxObj.SetActive(false);
				this.nextRewardTextObj.SetActive(false);
			}
			break;
		default:
			this.nextRewardBoxObj.SetActive(false);
			this.nextRewardTextObj.SetActive(false);
			break;
		}
	}

	private void SetImageTexture(string File, UITexture Tex)
	{
		// Assigns the result of AssetManager.Tutorial.GetTexture as it is.
		Tex.mainTexture = AssetManager.Tutorial.GetTexture(File);
	}
}
