/*
 * Icon cell for an evolution stone. It takes stone user data and master data from the dictionary,
 * looking the master up by StoneID when it is not supplied. It shows a count badge capped at 999,
 * a sprite named by rank and a tribe texture. ShowUI caches each shown value, so only the parts
 * that changed are redrawn. A click opens "PopupItemListDetail" with both the user data and the
 * master.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 『封印の石碑』 吸収済みストーン表示アイコン.
/// </summary>
public class StoneIcon : DRVColumn {

	/// <summary> 所持数. </summary>
	private UILabel m_lblCount;

	/// <summary> 必要Stone数. </summary>
	private UILabel m_requiredStones;

	/// <summary> Sprite画像. </summary>
	private UISprite m_sprite;

	/// <summary> 所持数. </summary>
	private int count = -1;

	/// <summary> レア度ID. </summary>
	private int rank = -1;

	/// <summary> タイプID. </summary>
	private UITexture m_tribe;

	/// <summary> 種族ID. </summary>
	private int tribe = -1;

	/// <summary>
	/// Stone user data; it supplies the count and the popup payload.
	/// </summary>
	private userStoneData m_stoneData = null;
	public userStoneData StoneData { get {
		return m_stoneData;
	}}

	/// <summary> ストーンテーブル. </summary>
	private MonsterEvolutionPieceTable.MonsterEvolutionPieceData m_stoneMaster = null;
	public MonsterEvolutionPieceTable.MonsterEvolutionPieceData StoneMasterData { get { return m_stoneMaster; } }

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// 各表示Component取得
		this.m_lblCount = transform.FindChild("wrap/Badge/Num").GetComponent<UILabel>();
		// Each path must exist under this transform, otherwise GetComponent is called on null.
		this.m_requiredStones = transform.FindChild("wrap/Required_count").GetComponent<UILabel>();
		this.m_sprite = transform.FindChild("wrap/StoneTexture").GetComponent<UISprite>();
		this.m_tribe = transform.FindChild("wrap/TribeTexture").GetComponent<UITexture>();
	}

	/// <summary>
	/// Aライブラリからのデータ引数
	/// </summary>
	/// <param name="data">Data.</param>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// The master is cleared only when a "StoneData" key is present; otherwise an earlier
		// master stays unless "StoneMaster" replaces it.
		if(m_data.ContainsKey("StoneData")) {
			m_stoneData = m_data["StoneData"] as userStoneData;
			m_stoneMaster = null;
		}

		if(m_data.ContainsKey("StoneMaster")) {
			m_stoneMaster = m_data["StoneMaster"] as MonsterEvolutionPieceTable.MonsterEvolutionPieceData;
		}

		if(m_stoneMaster == null) {
			if(m_stoneData != null) {
				m_stoneMaster = MasterDataAssets.GetMonsterStone(m_stoneData.StoneID);
			}
		}

		// 必要数情報の表示.
		m_requiredStones.enabled = false;

		// 詳細表示処理追加.
		if(m_stoneMaster != null) {
			// The click handler is added only when a master entry exists, and the EventDelegate
			// calls OnIconRelease by name.
			UIEventTrigger evt = this.gameObject.AddComponent<UIEventTrigger>();
			EventDelegate evdel = new EventDelegate();
			evdel.Set(this, "OnIconRelease");
			evt.onClick.Add(evdel);
		}

		ShowUI();

		// Starts unclickable; setTouchEnabled(true) is needed before taps reach OnIconRelease.
		setTouchEnabled(false);
	}

	public void setTouchEnabled (bool value) {
		transform.GetComponent<Collider>().enabled = value ;
	}

	/// <summary>
	/// Ons the update data.
	/// </summary>
	/// <param name="data">Data.</param>
	protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb = null)
	{
		base.OnUpdateData(data, cb);

		// Without a "StoneData" key the previous user data is kept, but the master is always
		// worked out again.
		if(m_data.ContainsKey("StoneData")) {
			m_stoneData = m_data["StoneData"] as userStoneData;
		}

		m_stoneMaster = null;
		if(m_data.ContainsKey("StoneMaster")) {
			m_stoneMaster = m_data["StoneMaster"] as MonsterEvolutionPieceTable.MonsterEvolutionPieceData;
		}

		if(m_stoneMaster == null) {
			if(m_stoneData != null) {
				m_stoneMaster = MasterDataAssets.GetMonsterStone(m_stoneData.StoneID);
			}
		}

		ShowUI();
	}

	/// <summary>
	/// Ons the icon press.
	/// </summary>
	public void OnIconPress()
	{
	}

	/// <summary>
	/// Ons the icon release.
	/// </summary>
	public void OnIconRelease()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// Both keys are added together, and either value may be null when only the other one is
		// set.
		if(m_stoneData != null || m_stoneMaster != null) {
			param.Add("userStoneData", m_stoneData);
			param.Add("StoneMaster", m_stoneMaster);
		}

		UIManager.ShowModal("PopupItemListDetail", param, null, false);
	}

	public void ReleaseTexture() {
		if(m_sprite != null) {
			m_sprite.mainTexture = null;
		}
	}

	/// <summary>
	/// The label stays hidden unless a master exists. Initialize hides it again, but OnUpdateData
	/// does not.
	/// </summary>
	public void ShowRequiredStones(int stones) {
		if(m_stoneMaster != null) {
			// 必要数の表示.
			m_requiredStones.enabled = true;
			m_requiredStones.text = "x" + stones;
		}
	}

	/// <summary>
	/// UI情報設定.
	/// </summary>
	private void ShowUI()
	{
		// The locals shadow the cached fields. With no master the rank and tribe default to 1, and
		// with no user data the count is 0.
		int count = 0;

		// マスターデータのAttribute合わせとく.
		int rank = 1;
		int tribe = 1;

		if(m_stoneMaster != null) {
			rank = m_stoneMaster.Rank;
			tribe = m_stoneMaster.Tribe;
		}

		if(m_stoneData == null) {
			count = 0;
		} else {
			count = m_stoneData.StoneCount;
		}

		// 表示数.
		if (this.count != count)
		{
			this.count = count;

			if (0 < this.count) {
				transform.FindChild("wrap/Badge").gameObject.SetActive(true);
				// Example: 1000 shows "999+", while 999 shows "999".
				m_lblCount.text = Mathf.Min(count, 999).ToString() + ((999 < count) ? "+" : string.Empty);
			} else {
				transform.FindChild("wrap/Badge").gameObject.SetActive(false);
			}
		}

		// レア度フレーム.
		if (this.rank != rank)
		{
			this.rank = rank;
			// Example: rank 3 sets the sprite to "evolve_stone_3"; a sprite with that name must
			// exist in the atlas.
			m_sprite.spriteName = "evolve_stone_" + rank;
		}

		if (this.tribe != tribe) {
			this.tribe = tribe;
			// Reloads the tribe texture only when the tribe differs from the cached value, which
			// starts at -1 so the first call always loads it.
			MonsterManager.SetTribeTexture(tribe, m_tribe);
		}
	}
}
