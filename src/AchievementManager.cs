/*
 * Maps a cleared stage id to an achievement id and asks the game service singleton to unlock it,
 * but only while the cloud data manager reports that the player is signed in. The singleton
 * component remembers the last id it requested, so the failure callback can name it in its log.
 * The success callback does nothing. ShowAchievementUI opens the achievement list through the same
 * game service.
 */
using UnityEngine;
using System.Diagnostics;

using Neptune;
using Neptune.GameService;

public sealed class AchievementManager : MonoBehaviour
{
	/// <summary>
	/// These five ids are matched in StageClear to stage ids 211 through 215, in declaration order.
	/// </summary>
	const string AID_STAGE_CLEAR_MIRAGE_FIRE     = "YOUR_ACHIEVEMENT_ID_MIRAGE_FIRE";
	const string AID_STAGE_CLEAR_MIRAGE_WATER    = "YOUR_ACHIEVEMENT_ID_MIRAGE_WATER";
	const string AID_STAGE_CLEAR_MIRAGE_WOOD     = "YOUR_ACHIEVEMENT_ID_MIRAGE_WOOD";
	const string AID_STAGE_CLEAR_MIRAGE_SHINE    = "YOUR_ACHIEVEMENT_ID_MIRAGE_SHINE";
	const string AID_STAGE_CLEAR_MIRAGE_DARK     = "YOUR_ACHIEVEMENT_ID_MIRAGE_DARK";
	
	/// <summary>
	/// These five ids are matched in StageClear to stage ids 410, 420, 430, 440 and 450.
	/// </summary>
	const string AID_STAGE_CLEAR_40_FIRE     = "YOUR_ACHIEVEMENT_ID_40_FIRE";
	const string AID_STAGE_CLEAR_40_WATER    = "YOUR_ACHIEVEMENT_ID_40_WATER";
	const string AID_STAGE_CLEAR_40_WOOD     = "YOUR_ACHIEVEMENT_ID_40_WOOD";
	const string AID_STAGE_CLEAR_40_SHINE    = "YOUR_ACHIEVEMENT_ID_40_SHINE";
	const string AID_STAGE_CLEAR_40_DARK     = "YOUR_ACHIEVEMENT_ID_40_DARK";

	static AchievementManager instance;
	/// <summary>
	/// Lazily builds a GameObject and adds this component to it; the added component's Awake also
	/// assigns instance to itself.
	/// </summary>
	public static AchievementManager Instance
	{
		get
		{
			if (instance == null)
			{
				CreateNewInstance();
			}
			return instance;
		}
	}

	/// <summary>
	/// Calls to this method are compiled in only when the DEBUG_ACHIEVEMENT symbol is defined, so
	/// the string building in the argument disappears with them.
	/// </summary>
	[Conditional("DEBUG_ACHIEVEMENT")]
	void _DebugLogACHIEVEMENT(object message)
	{
		UnityEngine.Debug.Log("<color=orange>ACHIEVEMENT " + message + "</color>");
	}

	/// <summary>
	/// Holds only one id, so when two unlock requests overlap, a failure log names whichever id was
	/// requested last.
	/// </summary>
	string m_lastAchievementId;

	void Awake()
	{
		// A component placed in a scene becomes the singleton, and any later Awake replaces the
		// earlier instance.
		instance = this;
	}

	static void CreateNewInstance()
	{
		GameObject go = new GameObject("SINGLETON::AchievementManager");
		instance = go.AddComponent<AchievementManager>();
	}

	//１ステージクリアするたびにこれを呼んで下さい
	public void StageClear(int stageId)
	{
		// Zero and negative ids return before the sign-in check is made.
		if(stageId <= 0)
			return;

		if(!Singleton<CloudDataManager>.Instance.IsSignedIn())
			return;

		// The id stays empty for any stage that has no case below, for example 216 or 400, so no
		// unlock request is sent.
		string achievementId = string.Empty;
		switch (stageId)
		{
			case 211:
			{
				achievementId = AID_STAGE_CLEAR_MIRAGE_FIRE;
                break;
			}
			case 212:
			{
				achievementId = AID_STAGE_CLEAR_MIRAGE_WATER;
                break;
			}
            case 213:
			{
				achievementId = AID_STAGE_CLEAR_MIRAGE_WOOD;
                break;
			}
            case 214:
			{
				achievementId = AID_STAGE_CLEAR_MIRAGE_SHINE;
                break;
			}
            case 215:
			{
				achievementId = AID_STAGE_CLEAR_MIRAGE_DARK;
                break;
			}
			case 410:
			{
				achievementId = AID_STAGE_CLEAR_40_FIRE;
                break;
			}
			case 420:
			{
				achievementId = AID_STAGE_CLEAR_40_WATER;
                break;
			}
            case 430:
			{
				achievementId = AID_STAGE_CLEAR_40_WOOD ;
                break;
			}
            case 440:
			{
				achievementId = AID_STAGE_CLEAR_40_SHINE;
                break;
			}
            case 450:
			{
				achievementId = AID_STAGE_CLEAR_40_DARK ;
                break;
			}

			default:
			{
				break;
			}
		}
			
		if(!string.IsNullOrEmpty(achievementId))
		{
			// The id is stored before the call, so cbUnlockFail can report it even if the failure
			// callback runs right away.
			m_lastAchievementId = achievementId;
			NpSingleton<NpGameService>.Instance.UnlockAchievements(achievementId, cbUnlockSuccess, cbUnlockFail);
		}
	}

    // 一括解除成功時のハンドラ
    private void cbUnlockSuccess()
    {
    }

    // 解除失敗時のハンドラ
    private void cbUnlockFail(string errCode)
    {
		// The error is logged only when master data enables ACHIEVE_SEND_ERROR; otherwise a
		// failure leaves no trace.
		if(masterDataManager.Instance.isEnableFastConfReport(masterDataManager.FC_SB_REPORT_BF.ACHIEVE_SEND_ERROR))
		{
			string errMsg = "ACHIEVE_UNLOCK errCode:" + errCode + " aId:" + m_lastAchievementId;
	        UnityEngine.Debug.LogError(errMsg);
		}

    }

	public void ShowAchievementUI()
	{
		NpSingleton<NpGameService>.Instance.ShowAchievements();
	}

}
