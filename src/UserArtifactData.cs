/*
 * Holds a player's artifacts, artifact decks and a collabo score stage's settings, read from
 * server JSON. Artifact entries are built from parallel arrays, and each one gets its master
 * record from ArtifactManager. Decks map slots to user artifact ids and look each id up as an
 * artifact entry through the same manager; an id the manager can't resolve leaves that slot null
 * and logs an error. Each deck keeps a lazily built editable copy: edits go there, SyncFromWork
 * copies them back and IsDirty compares the two.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class UserArtifactData
{
	private UserArtifactData(){}
	public static int MAX_ARTIFACT_NUM = 4;

	public int ArtifactId{ get; private set; }
	public int UserArtifactId{ get; private set; }
	public int Level{ get; private set; }
	public int Exp{ get; private set; }
	public ArtifactMasterCache Master{ get; private set; }
	public bool IsNew{ get; private set; }

	/// <summary>
	/// Refuses the update, logging an error, when either id differs. Otherwise it copies level, exp
	/// and master; IsNew and UserArtifactId are not changed.
	/// </summary>
	public void UpdateData(UserArtifactData uad

	)
	{
		if(UserArtifactId != uad.UserArtifactId)
		{
			Debug.LogError("UserArtifactData NotMatch UsrAfId update " + UserArtifactId);
			return;
		}

		if(ArtifactId != uad.ArtifactId)
		{
			Debug.LogError("UserArtifactData NotMatch AfId update " + ArtifactId);
			return;
		}
		ArtifactId = uad.ArtifactId;
		Level = uad.Level;
		Exp = uad.Exp;
		Master = uad.Master;
	}

	/// <summary>
	/// UserArtifactId and Exp stay 0 here, unlike entries built from JSON.
	/// </summary>
	public static UserArtifactData Create(int artifactId, int level)
	{
		var uad = new UserArtifactData();
		uad.ArtifactId = artifactId;
		uad.Level = level;
		uad.Master = Singleton<ArtifactManager>.Instance.GetArtifactMaster(uad.ArtifactId);
		return uad;
	}


	/// <summary>
	/// Element i of each of the four arrays under "userArtifactList" forms one entry; for example,
	/// artifactIds [10,11] with levels [3,5] give two entries. The list comes back empty when the
	/// object or its "artifactIds" field is missing, or when any array length differs from
	/// artifactIds.
	/// </summary>
	public static List<UserArtifactData> CreateListByJson(JSONObject json
	)
	{
		var result = new List<UserArtifactData>();
		var listObj = json.GetJSONObject("userArtifactList");
		if (listObj != null && listObj.HasField("artifactIds"))
		{
			var artifactIds = listObj.GetIntArray("artifactIds");
			var userArtifactIds = listObj.GetIntArray("userArtifactIds");
			var levels = listObj.GetIntArray("levels");
			var exps = listObj.GetIntArray("exps");

			var count = artifactIds.Length;
			if(userArtifactIds.Length != count || levels.Length != count || exps.Length != count)
			{
				Debug.LogError("UserArtifactData NoMatch arr length");
				return result;
			}

			for (int i = 0; i < count; i++) {
				var uad = new UserArtifactData();
				uad.ArtifactId = artifactIds[i];
				uad.Level = levels[i];
				uad.UserArtifactId = userArtifactIds[i];
				uad.Exp = exps[i];
				uad.Master = Singleton<ArtifactManager>.Instance.GetArtifactMaster(uad.ArtifactId);
				result.Add(uad);
			}
		}
		else
		{
			return result;
		}
		return result;
	}

	/// <summary>
	/// No factory here sets IsNew, so every entry starts false until this is called.
	/// </summary>
	public void SetNew(bool _isNew)
	{
		IsNew = _isNew;
	}

	/// <summary>
	/// Calls to this are removed at compile time unless DEBUG_USER_ARTIFACT_DATA is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_USER_ARTIFACT_DATA")]
	private static void _DebugLog(object message)
	{
		Debug.Log("<color=lightblue>[UsrAfData]"+message+"</color>");
	}
}



public class UserArtifactDeckData
{
	private UserArtifactDeckData() { }
	public UserArtifactDeckData(int _deckIdx)
	{
		DeckIdx = _deckIdx;
		Init();
	}
	/// <summary>
	/// Init must run first, because OverWrite copies into the arrays that Init allocates.
	/// </summary>
	public UserArtifactDeckData(EditableUserArtifactDeckData editUadd)
	{
		Init();
		OverWrite(editUadd);
	}

	private EditableUserArtifactDeckData workDeck;

	public static int MAX_SLOT = 4;

	public int DeckIdx {get; private set;}
	public int[] UserArtifactIds{get; private set;}
	public UserArtifactData[] RefUserArtifactDatas {get; private set;}

	/// <summary>
	/// The getter builds a fresh copy of the deck whenever none exists. So after ClearWorkDeck
	/// throws away edits, the next read starts again from the current deck.
	/// </summary>
	public EditableUserArtifactDeckData WorkDeck
	{
		get
		{
			if (workDeck == null) {
				workDeck = new EditableUserArtifactDeckData();
				workDeck.Copy(this);
			}
			return workDeck;
		}
		private set
		{
			this.workDeck = value;
		}
	}

	public void ClearWorkDeck()
	{
		WorkDeck = null;
	}


	/// <summary>
	/// Reading WorkDeck creates it if needed, so calling this with no edits just rewrites the same
	/// values.
	/// </summary>
	public void SyncFromWork()
	{
		OverWrite(WorkDeck);
	}

	/// <summary>
	/// Reading this also creates the work deck if none exists yet.
	/// </summary>
	public bool IsDirty
	{
		get
		{
			return !WorkDeck.IsEqual(this);
		}
	}

	/// <summary>
	/// Each element of "artifactDeckList" becomes one deck, with "deckNum" (default 0) as its
	/// index. slots[i] names the slot that userArtifactIds[i] goes into. For example, ids [501,0]
	/// with slots [2,0] put 501 and its data in slot 2, and id 0 with null in slot 0. Slots 1 and 3
	/// keep the 0 and null set by Init.
	/// </summary>
	public static List<UserArtifactDeckData> CreateListByJson(JSONObject json
	)
	{
		var result = new List<UserArtifactDeckData>();
		var listArray = json.GetJSONObject("artifactDeckList");
		if (listArray != null && !listArray.IsEmpty)
		{
			int deckCount = listArray.Count;
			for (int deckIdx = 0; deckIdx < deckCount; deckIdx++)
			{
				var afDeckObj = listArray[deckIdx];
				var afd = new UserArtifactDeckData(afDeckObj.GetInt("deckNum", 0));
				var userArtifactIds = afDeckObj.GetIntArray("userArtifactIds");
				var slots = afDeckObj.GetIntArray("slots");

				var count = userArtifactIds.Length;
				for (int i = 0; i < count; i++) {
					var slotInt = slots[i];
					// A slot outside 0..MAX_SLOT-1 is logged and skipped rather than stopping the
					// whole deck.
					if(slotInt < 0 || slotInt >= MAX_SLOT)
					{
						Debug.LogError("UserArtifactDeckData irregular slot " + slotInt);
						continue;
					}

					var userAfId = userArtifactIds[i];
					afd.UserArtifactIds[slotInt] = userAfId;
					if(userAfId == 0)
					{
						afd.RefUserArtifactDatas[slotInt] = null;
					}
					else
					{
						afd.RefUserArtifactDatas[slotInt] = Singleton<ArtifactManager>.Instance.GetUserArtifactData(userAfId
						);
						if(afd.RefUserArtifactDatas[slotInt] == null)
						{
							Debug.LogError("RefUserArtifactDatas is null " + userAfId);
						}
					}
				}
				result.Add(afd);
			}
		}
		else
		{
			return result;
		}

		return result;
	}

	private void Init()
	{
		UserArtifactIds = new int[MAX_SLOT];
		RefUserArtifactDatas = new UserArtifactData[MAX_SLOT];
	}

	/// <summary>
	/// A length mismatch is only logged; the copy still goes ahead.
	/// </summary>
	public void OverWrite(EditableUserArtifactDeckData editUadd)
	{
		DeckIdx = editUadd.DeckIdx;

		var count = editUadd.UserArtifactIds.Length;
		if(  count != UserArtifactIds.Length)
		{
			Debug.LogError("OW " + count +" != "+ UserArtifactIds.Length);
		}
		editUadd.UserArtifactIds.CopyTo(UserArtifactIds, 0);

		for (int i = 0; i < count; i++) {
			var uaId = UserArtifactIds[i];

			// An id of 0 marks an empty slot, so no lookup is made.
			if(uaId == 0)
			{
				RefUserArtifactDatas[i] = null;
			}
			else
			{
				RefUserArtifactDatas[i] = Singleton<ArtifactManager>.Instance.GetUserArtifactData(uaId);
				if(RefUserArtifactDatas[i] == null)
				{
					Debug.LogError("RefUserArtifactDatas is null " + uaId);
				}
			}
		}
	}

	[System.Diagnostics.Conditional("DEBUG_USER_ARTIFACT_DECK_DATA")]
	private static void _DebugLog(object message)
	{
		Debug.Log("<color=lightblue>[UsrAfDeckData]"+message+"</color>");
	}
}




public class BattleCollaboScoreStageInfo
{
	private bool collaboScoreStageFlag;
	private int numId;
	private int borderScore;
	private int clearTurn;
	private int pieceSelectBaseTime;
	private response_WORLD_START_DUNGEON_BGM resultBgmInfo;
	private DungeonBgmData resultBgmData;
	/// <summary>
	/// A null json means this is not a collabo score stage. The flag then stays false, numbers stay
	/// 0 and the BGM fields stay null.
	/// </summary>
	public BattleCollaboScoreStageInfo(JSONObject json)
	{
		collaboScoreStageFlag = false;
		numId = 0;
		borderScore = 0;
		clearTurn = 0;
		pieceSelectBaseTime = 0;
		resultBgmInfo = null;
		resultBgmData = null;
		if (json != null) {
			collaboScoreStageFlag = true;
			numId = json.GetInt ("numId", 0);
			borderScore = json.GetInt ("borderScore", 0);
			clearTurn = json.GetInt ("clearTurn", 0);
			pieceSelectBaseTime = json.GetInt ("pieceSelectBaseTime", 0);
			JSONObject resultBgm = json.GetJSONObject ("resultBgm");
			// resultBgm counts as absent when it is missing, serializes as "null", or is empty.
			// Only otherwise are the BGM info and its data built.
			if (resultBgm != null && resultBgm.ToString () != "null" && !resultBgm.IsEmpty) {
				resultBgmInfo = new response_WORLD_START_DUNGEON_BGM (resultBgm);
				resultBgmData = resultBgmInfo.CreateDungeonBgmData ();
			}
		}
	}
	public bool CollaboScoreStageFlag
	{
		get 
		{
			return collaboScoreStageFlag;
		}
	}
	public int NumId
	{
		get 
		{
			return numId;
		}
	}
	public int BorderScore
	{
		get 
		{
			return borderScore;
		}
	}
	public int ClearTurn
	{
		get 
		{
			return clearTurn;
		}
	}
	public int PieceSelectBaseTime
	{
		get 
		{
			return pieceSelectBaseTime;
		}
	}
	public response_WORLD_START_DUNGEON_BGM ResultBgmInfo
	{
		get 
		{
			return resultBgmInfo;
		}
	}
	public DungeonBgmData ResultBgmData
	{
		get 
		{
			return resultBgmData;
		}
	}
}
