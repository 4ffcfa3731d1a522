/*
 * Builds a popup that lists the bonuses active for a quest stage, in an experience group and an
 * item drop group. Initialize reads the stage and the drop booster state from the passed data.
 * Each group method then clones a group widget under the grid and adds one row for each valid
 * campaign whose area list contains the stage's world area. It may add one extra row: the VIP card
 * for experience, or the drop booster when it is switched on. It then grows the group's background
 * to fit and shows the product of the multipliers as the group total; a group with no rows is
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupQuestCampaignDetail : UIWindow
{
	/// <summary>
	/// Values of a campaign's boostEffectType setting. They are compared as strings, so only an
	/// exact match puts a campaign in a group.
	/// </summary>
	public const string BOOST_EXP = "1"; 	// 経験値
	public const string BOOST_DROP = "2";	// ドロップ
	
	[SerializeField] private UIPanel m_scrollPanel;
	[SerializeField] private UIPanel m_scrollBarPanel;
	[SerializeField] private Transform m_gridTransform;
	[SerializeField] private UITable m_table;
	[SerializeField] private bool Reposition = false;

	private WorldStageMasterData m_stageData = null;
	/// <summary>
	/// Only BOOST_ON adds the drop booster row. NONE is the default when the data has no
	/// boostStatus key.
	/// </summary>
	private PopupQuestConfirm.BoostItemStatus m_boostStatus = PopupQuestConfirm.BoostItemStatus.NONE;
	
	public override void Initialize(Dictionary<string,object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		this.m_stageData = UIUtil.GetData<WorldStageMasterData>(data, "stageData", null);
		this.m_boostStatus = UIUtil.GetData<PopupQuestConfirm.BoostItemStatus>(data, "boostStatus", PopupQuestConfirm.BoostItemStatus.NONE);

		// The scroll contents and the scrollbar are placed above this window's panel, with the
		// scrollbar on top. This runs before the stage check, so the depths are set even when
		// there is no stage.
		SetPanelDepthByParent(m_scrollPanel, 1);
		SetPanelDepthByParent(m_scrollBarPanel, 2);

		// Without stage data there is no world area to match against, so no groups are built.
		if (this.m_stageData == null) {
			return;
		}

		CreateExpGroup();
		CreateDropGroup();

		StartCoroutine(updateTable());
	}
	
	/// <summary>
	/// Waits for the end of the frame so the groups created or destroyed in Initialize are settled
	/// before the table lays them out.
	/// </summary>
	private IEnumerator updateTable() {
		yield return new WaitForEndOfFrame();
		m_table.Reposition();
	}

	private void CreateExpGroup() {
		UIBase _obj = UIManager.LoadCommonWidget("UIWidgets/WidgetQuestCampaignDetail", null, m_gridTransform, true);
		_obj.transform.localPosition = Vector3.zero;
		_obj.name = "00000000";
		Transform _subtitle = _obj.transform.FindChild("Wrap/SubTitle/T_SubTitle");
		if (_subtitle != null) {
			UILabel _subtitleLabel = _subtitle.GetComponent<UILabel>();
			_subtitleLabel.text = UIManager.LocalizeKey("GET_MONSTER_EXP");
		}
		Transform _parent = _obj.transform.FindChild("Campaigns");
		int _height = 0;
		// Rows are sized in the group's space, but the background sprite is scaled. Dividing by
		// its Y scale converts a row height into sprite units; for example, a scale of 0.5 turns a
		// 40-unit row into 80 units of added sprite height.
		float _campaignScaleY = 1f;
		Transform _partsBg = _obj.transform.FindChild("Wrap/PartsBg");
		if (_partsBg != null) {
			_campaignScaleY = 1f / (_partsBg.localScale.y);
		}
		int _count = 0;
		// Running product of every multiplier shown in this group. It starts at 1 so that each
		// factor simply multiplies in.
		int _total = 1;
		if( masterDataManager.Instance.userEtcData.campaignList==null ) return;
		foreach (KeyValuePair<int, CampaignListItem> _pair in masterDataManager.Instance.userEtcData.campaignList) {	
			// A campaign counts only when it is valid, its effect type is the experience type and
			// its area list includes this stage's world area.
			if (_pair.Value.GetSetting("boostEffectType") != null && _pair.Value.GetSetting("boostEffectType") == BOOST_EXP && _pair.Value.IsValid) {
				int[] _areaList = _pair.Value.GetIntArray("areaList");
				if (_areaList != null) {
					foreach (int _areaId in _areaList) {
						if (_areaId == m_stageData.WorldAreaID) {
							Dictionary<string, object> _data = new Dictionary<string, object>();
							_data.Add("Title", _pair.Value.GetSetting("shortMsg"));
							// The row shows the raw rate text, but the total only includes rates
							// that parse as whole numbers. A rate such as "1.5" still gets a row,
							// yet leaves the total unchanged.
							_data.Add("Bonus", _pair.Value.GetSetting("rate") + UIManager.LocalizeKey("MULTI_LOBBY_GETTIMES"));
							try {
								int _rate = int.Parse(_pair.Value.GetSetting("rate"));
								_total *= _rate;
							} catch {}
							GameObject _go = UIManager.LoadCommonWidget("ListpartQuestCampaignDetail", _data, _parent, true).gameObject;
							UIWidget _widget = _go.GetComponent<UIWidget>();
							// Rows stack downward: row n, counting from 0, sits n widget heights
							// below the container's origin.
							_go.transform.localPosition = Vector3.zero - Vector3.up * _widget.height * _count;
							_height += (int)(_widget.height * _campaignScaleY);
							_count++;
							// Stops at the first matching area, so a campaign that lists the same
							// area twice still adds only one row and one factor.
							break;
						}
					}
				}
			}
		}
		// An active VIP card adds its experience multiplier as a row after the campaigns. For
		// example, campaign rates 2 and 3 with a card Exp of 2 give a total of 12.
		VipData vip = masterDataManager.Instance.userDataInfo.Vip;
		if (vip != null && vip.IsValid) {
			VipCardData card = masterDataManager.Instance.userDataInfo.Vip.GetCard( masterDataManager.Instance.userDataInfo.Vip.TicketType);
			if (card != null) {
				Dictionary<string, object> _data = new Dictionary<string, object>();
				_data.Add("Title", UIManager.LocalizeKey("CAMPAIGN_BOOST_EXP"));
				_data.Add("Bonus", card.Exp.ToString("n0") + UIManager.LocalizeKey("MULTI_LOBBY_GETTIMES"));
				_total *= card.Exp;
				GameObject _go = UIManager.LoadCommonWidget("ListpartQuestCampaignDetail", _data, _parent, true).gameObject;
				UIWidget _widget = _go.GetComponent<UIWidget>();
				_go.transform.localPosition = Vector3.zero - Vector3.up * _widget.height * _count;
				_height += (int)(_widget.height * _campaignScaleY);
				_count++;
			}
		}
		
		// With no campaign row and no VIP row, the whole group is removed instead of showing an
		// empty section.
		if (_count == 0) {
			Destroy(_obj.gameObject);
			return;
		}

		if (_partsBg != null) {
			UISprite _sprite = _partsBg.GetComponent<UISprite>();
			// The background grows by the summed, converted row heights so that it covers every
			// row added.
			_sprite.height = _sprite.height + _height;
		}

		Transform _total_txt = _obj.transform.FindChild("Wrap/SubTitle/T_SubTitle_Num");
		if (_total_txt != null) {
			UILabel _subtitleLabel = _total_txt.GetComponent<UILabel>();
			// The "n0" format prints the product with group separators and no decimals.
			_subtitleLabel.text = _total.ToString("n0") + UIManager.LocalizeKey("MULTI_LOBBY_GETTIMES");
		}
	}

	/// <summary>
	/// Built the same way as the experience group, but for drop campaigns. Its extra row comes from
	/// the drop booster instead of the VIP card.
	/// </summary>
	private void CreateDropGroup() {
		UIBase _obj = UIManager.LoadCommonWidget("UIWidgets/WidgetQuestCampaignDetail", null, m_gridTransform, true);
		_obj.transform.localPosition = Vector3.zero;
		_obj.name = "00000001";
		Transform _subtitle = _obj.transform.FindChild("Wrap/SubTitle/T_SubTitle");
		if (_subtitle != null) {
			UILabel _subtitleLabel = _subtitle.GetComponent<UILabel>();
			_subtitleLabel.text = UIManager.LocalizeKey("DROP_MAGNIFICATION");
		}
		Transform _parent = _obj.transform.FindChild("Campaigns");
		int _height = 0;
		float _campaignScaleY = 1f;
		Transform _partsBg = _obj.transform.FindChild("Wrap/PartsBg");
		if (_partsBg != null) {
			_campaignScaleY = 1f / (_partsBg.localScale.y);
		}
		int _count = 0;
		int _total = 1;
		if( masterDataManager.Instance.userEtcData.campaignList==null ) return;
		foreach (KeyValuePair<int, CampaignListItem> _pair in masterDataManager.Instance.userEtcData.campaignList) {	
			if (_pair.Value.GetSetting("boostEffectType") != null && _pair.Value.GetSetting("boostEffectType") == BOOST_DROP && _pair.Value.IsValid) {
				int[] _areaList = _pair.Value.GetIntArray("areaList");
				if (_areaList != null) {
					foreach (int _areaId in _areaList) {
						if (_areaId == m_stageData.WorldAreaID) {
							Dictionary<string, object> _data = new Dictionary<string, object>();
							_data.Add("Title", _pair.Value.GetSetting("shortMsg"));
							_data.Add("Bonus", _pair.Value.GetSetting("rate") + UIManager.LocalizeKey("MULTI_LOBBY_GETTIMES"));
							try {
								int _rate = int.Parse(_pair.Value.GetSetting("rate"));
								_total *= _rate;
							} catch {}
							GameObject _go = UIManager.LoadCommonWidget("ListpartQuestCampaignDetail", _data, _parent, true).gameObject;
							UIWidget _widget = _go.GetComponent<UIWidget>();
							_go.transform.localPosition = Vector3.zero - Vector3.up * _widget.height * _count;
							_height += (int)(_widget.height * _campaignScaleY);
							_count++;
							break;
						}
					}
				}
			}
		}
		// The booster row needs both BOOST_ON status and a DROP_BOOSTER_MULTIPLIER constant in
		// master data. Its value multiplies the total like a campaign rate.
		if (m_boostStatus == PopupQuestConfirm.BoostItemStatus.BOOST_ON) {
			ConstantNumberTable.ConstantNumberData _Val = MasterDataAssets.GetConstantNumber("DROP_BOOSTER_MULTIPLIER");
			if (_Val != null) {
				Dictionary<string, object> _data = new Dictionary<string, object>();
				_data.Add("Title", UIManager.LocalizeKey("CAMPAIGN_BOOST_DROP"));
				_data.Add("Bonus", _Val.Value.ToString("n0") + UIManager.LocalizeKey("MULTI_LOBBY_GETTIMES"));
				_total *= _Val.Value;
				GameObject _go = UIManager.LoadCommonWidget("ListpartQuestCampaignDetail", _data, _parent, true).gameObject;
				UIWidget _widget = _go.GetComponent<UIWidget>();
				_go.transform.localPosition = Vector3.zero - Vector3.up * _widget.height * _count;
				_height += (int)(_widget.height * _campaignScaleY);
				_count++;
			}
		}
		
		if (_count == 0) {
			Destroy(_obj.gameObject);
			return;
		}
		
		if (_partsBg != null) {
			UISprite _sprite = _partsBg.GetComponent<UISprite>();
			_sprite.height = _sprite.height + _height;
		}

		Transform _total_txt = _obj.transform.FindChild("Wrap/SubTitle/T_SubTitle_Num");
		if (_total_txt != null) {
			UILabel _subtitleLabel = _total_txt.GetComponent<UILabel>();
			_subtitleLabel.text = _total.ToString("n0") + UIManager.LocalizeKey("MULTI_LOBBY_GETTIMES");
		}
	}
}
