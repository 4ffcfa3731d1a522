/*
 * Shows a party's four artifact slots as list parts and lets the player open the party editor on
 * the artifact tab. Initialize reads the caller's dictionary. DataSetUp then builds one ViewData
 * per slot from the first source it finds: a battle artifact array, a deck passed in, or the
 * player's own deck for the party index. LoadParts creates one ListPartEquipArtifact per ViewData
 * under the table, and UISetUp chooses which button wrappers and labels are shown. When the edit
 * modal closes, DataSetUp and UpdateParts refresh the existing parts in place, pairing parts and
 * view data by index.
 */
using System.Collections.Generic;
using UnityEngine;

//SollArtifactDeck装備設定画面
public class WidgetEquipArtifact : UIWindow
{

	//装備ID表
	private BattleArtifactData[] m_btAfData;
	/// <summary>
	/// Deck supplied by the caller. When there is no battle data, this deck is shown instead of the
	/// player's own deck, and m_isMyDeck becomes false.
	/// </summary>
	private UserArtifactDeckData m_uafDeckData;
	/// <summary>
	/// Used to look up the player's own deck and passed on to the party editor.
	/// </summary>
	private int m_partyIdx = -1;
	private bool m_disableEdit = true; // マルチ時は編集不可
	/// <summary>
	/// Number of slots. Whenever DataSetUp finds a source, it builds exactly this many ViewData
	/// entries.
	/// </summary>
	private const int equip_af_num_ = 4; // 装備するアーティファクトの数(左3、右1)

	[SerializeField]
	UITable m_listTable;		// テーブル
	
	// マルチ時に表示するアーティファクト
	[SerializeField] private GameObject wrapOtherDeckBtn;
	[SerializeField] private GameObject wrapMyDeckBtn;
	[SerializeField] private GameObject labelForMulti;
	[SerializeField] private GameObject m_guildWarMark;

	bool m_isMulti;
	bool m_isMyDeck;

	List<ViewData> m_viewData					= new List<ViewData>();
	List<ListPartEquipArtifact> m_listPartEquipArtifact = new List<ListPartEquipArtifact>();

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// Keys that are missing fall back to these defaults: no battle data, no passed deck,
		// single-player, party -1, editable.
		m_btAfData = UIUtil.GetData<BattleArtifactData[]>(m_data, "btAfDatas", null);				
		m_uafDeckData = UIUtil.GetData<UserArtifactDeckData>(m_data, "uafDeckData", null);
		m_isMulti = UIUtil.GetData<bool>(data, "isMulti", false);
		m_partyIdx = UIUtil.GetData<int>(data, "partyIdx", -1);
		m_disableEdit = UIUtil.GetData<bool>(data, "disableEdit", false);

		// The order matters: LoadParts creates one part per m_viewData entry, and UISetUp reads
		// the m_isMyDeck value that DataSetUp sets.
		DataSetUp();
		LoadParts();
		UISetUp();
	}


	//Dataセットアップ
	private void DataSetUp()
	{
		// Cleared so that running again after the editor closes rebuilds the list instead of
		// appending to it.
		m_viewData.Clear();
		if (m_btAfData != null)
		{
			m_isMyDeck = false;
			for (int i = 0; i < equip_af_num_; i++)
			{
				ViewData viewData = new ViewData();
				// A short battle array locks the missing slots. For example, a length of 2 locks
				// slots 2 and 3.
				if (i >= m_btAfData.Length)
				{
					// データがない場合はロック扱いにする
					viewData.IsLock = true;
				}
				else
				{
					// A null entry or an id of 0 or less keeps the default ViewData: unlocked, id
					// 0, level 0, which is an empty slot.
					if (m_btAfData[i] != null && m_btAfData[i].ArtifactId > 0)
					{
						viewData.ArtifactId = m_btAfData[i].ArtifactId;
						viewData.Level = m_btAfData[i].Level;
						viewData.IsLock = false;
					}
				}

				m_viewData.Add(viewData);
			}
		}
		else
		{
			UserArtifactDeckData data = null;
			if (m_uafDeckData != null)
			{
				m_isMyDeck = false;
				data = m_uafDeckData;
			}
			else
			{
				m_isMyDeck = true;
				data = ArtifactManager.Instance.GetUserArtifactDeck(m_partyIdx);
			}

			if (data == null)
			{
				// Leaves m_viewData empty, so LoadParts creates no parts.
				return;
			}
			UserArtifactData[] id = data.RefUserArtifactDatas;

			for (int i = 0; i < equip_af_num_; i++)
			{
				ViewData viewData = new ViewData();
				// Only for the player's own deck, slots past the unlocked slot count are also
				// locked. For example, with ArtifactSlotNum 2, slots 2 and 3 are locked even if
				// the deck holds entries there.
				if (i >= id.Length || (i >= masterDataManager.Instance.userDataInfo.ArtifactSlotNum && m_isMyDeck))
				{
					// データがない場合はロック扱いにする
					viewData.IsLock = true;
				}
				else
				{
					if (id[i] != null && id[i].ArtifactId > 0)
					{
						viewData.ArtifactId = id[i].ArtifactId;
						viewData.Level = id[i].Level;
						viewData.IsLock = false;
					}
				}
				m_viewData.Add(viewData);
			}
		}

	}


	private void LoadParts()
	{
		//depth設定用
		int depth = 0;
		// Parts take the table widget's depth as their base depth, or 0 if the table has no
		// widget.
		UIWidget thisWidget = m_listTable.GetComponent<UIWidget>();
		if (thisWidget != null)
		{
			depth = thisWidget.depth;
		}

		for (int i = 0; i < m_viewData.Count; i++)
		{
			Dictionary<string, object> listData = new Dictionary<string, object>();
			listData.Add("slotIdx"	, i);
			listData.Add("lock"		, m_viewData[i].IsLock);
			listData.Add("artifact_id"	, m_viewData[i].ArtifactId);
			listData.Add("level"	, m_viewData[i].Level);
			listData.Add("isMyDeck"	, m_isMyDeck);

			UIBase obj = UIManager.LoadCommonWidget("ListPartEquipArtifact", listData, m_listTable.transform, true);
			m_listPartEquipArtifact.Add((ListPartEquipArtifact)obj);

			// Zero-padded names such as "002" keep string order the same as slot order.
			obj.gameObject.name = i.ToString("D3");
			UIUtil.SetBaseDepth(obj.gameObject, depth);
		}
		// Lays out the table once, after all parts are added.
		m_listTable.Reposition();
	}


	//Part更新
	private void UpdateParts()
	{
		// Multi mode never refreshes parts; OnTapPartyEdit also does nothing in multi mode.
		if (m_isMulti)
		{
			return;
		}

		int objIdx = 0;

		// Part i is updated from m_viewData[i], so both lists must keep the same length and order.
		for (int i = 0; i < m_listPartEquipArtifact.Count; i++)
		{
			// 装備データ取得
			m_listPartEquipArtifact[objIdx].UpdateData(m_viewData[objIdx].IsLock, m_viewData[objIdx].ArtifactId, m_viewData[objIdx].Level);
			objIdx++;
		}
	}


	private void UISetUp()
	{
		// Multi mode shows the other-deck wrapper plus the multi label. An editable own deck shows
		// the my-deck wrapper. A non-editable own deck or another deck shows the other-deck
		// wrapper.
		if (m_isMulti)
		{
			wrapOtherDeckBtn.SetActive(true);
			wrapMyDeckBtn.SetActive(false);
			labelForMulti.SetActive(true);
		}
		else if (m_isMyDeck)
		{
			if (m_disableEdit)
			{
				wrapOtherDeckBtn.SetActive(true);
				wrapMyDeckBtn.SetActive(false);
			}
			else
			{
				wrapOtherDeckBtn.SetActive(false);
				wrapMyDeckBtn.SetActive(true);
			}
			labelForMulti.SetActive(false);
		}
		else
		{
			wrapOtherDeckBtn.SetActive(true);
			wrapMyDeckBtn.SetActive(false);
			labelForMulti.SetActive(false);
		}
		UIUtil.SetActive(m_guildWarMark, GuildWarManager.InGuildWar);
	}


	/// <summary>
	/// 戻るボタンイベント
	/// </summary>
	public void OnTapClose()
	{
		this.Hide();
	}

	/// <summary>
	/// 変更ボタンイベント
	/// </summary>
	public void OnTapPartyEdit()
	{
		if (m_isMulti)
		{
			return;
		}
		int editMode = 5;

		Dictionary<string, object> argData = new Dictionary<string, object>();
		argData.Add("CurrentEditParty", m_partyIdx);
		argData.Add("EditMonsterMode", editMode);
		argData.Add("SaveImmediately", true);
		argData.Add("tabType", WindowMonsterPartyEdit.TAB_TYPE.ARTIFACT);
		// Set while the modal is open and cleared in its close callback.
		GestureManager.Instance.IsOtherUI = true;
		UIManager.ShowModal("WindowMonsterPartyEdit", argData, (Dictionary<string, object> data) =>
		{
			GestureManager.Instance.IsOtherUI = false;
			// Rebuilds the slot data from the deck source, now possibly changed, and pushes it
			// into the existing parts.
			DataSetUp();
			UpdateParts();
		});
	}
}


/// <summary>
/// Display state of one slot. The constructor defaults make an unlocked, empty slot.
/// </summary>
public class ViewData
{
	private int _ArtifactId;
	private int _Level;
	private bool _IsLock;

	public ViewData()
	{
		_ArtifactId 	= 0;
		_Level			= 0;
		_IsLock			= false;
	}

	//アーティファクトID
	public int ArtifactId
	{
		get
		{
			return _ArtifactId;
		}
		set
		{
			_ArtifactId = value;
		}
	}

	//Lv
	public int Level
	{
		get
		{
			return _Level;
		}
		set
		{
			_Level = value;
		}
	}

	//Lock状態
	public bool IsLock
	{
		get
		{
			return _IsLock;
		}
		set
		{
			_IsLock = value;
		}
	}

}
