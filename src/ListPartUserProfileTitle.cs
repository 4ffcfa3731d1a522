/*
 * Shows one selectable user title in a profile-edit list, with a badge for how many are owned and
 * a selected marker. Initialize and OnUpdateData both read the title data, the parent popup and
 * the count from the data dictionary. They rebuild the visuals through SetupUI only when a
 * non-null title arrives that differs from the stored one. Tapping changes the shared current
 * title id in masterDataManager's user data, then calls the parent popup's OnTitleListPartSelected
 * when a parent was supplied.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListPartUserProfileTitle : UICommonWidget {
	private const int TITLE_COUNT_MAX = 99;

	[SerializeField] private UILabel m_titleLbl;
	[SerializeField] private UISprite m_mainSprite;
	[SerializeField] private UITexture m_eventTexture;
	[SerializeField] private UITexture m_subTexture;
	[SerializeField] private UITexture m_freeTexture;
	[SerializeField] private UILabel m_countLbl;
	[SerializeField] private GameObject m_selectedWrap;

	private TitleTable.TitleData m_titleData;
	private PopupUserProfileEdit m_profileEdit;
	/// <summary>
	/// The default of -1 hides the count badge, as does any value of 1 or less.
	/// </summary>
	private int m_count = -1;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		TitleTable.TitleData titleData = UIUtil.GetData<TitleTable.TitleData>(data, "TitleData");
		m_profileEdit = UIUtil.GetData<PopupUserProfileEdit>(data, "Parent");
		m_count = UIUtil.GetData<int>(data, "Count", -1);
		// The count and parent are stored on every call, but SetupUI runs only for a different
		// title object, so a new count with the same title does not redraw the badge.
		if(titleData != m_titleData && titleData != null)
		{
			m_titleData = titleData;
			SetupUI();
		}
	}

	protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);
		TitleTable.TitleData titleData = UIUtil.GetData<TitleTable.TitleData>(data, "TitleData");
		m_profileEdit = UIUtil.GetData<PopupUserProfileEdit>(data, "Parent");
		m_count = UIUtil.GetData<int>(data, "Count", -1);
		if(titleData != m_titleData && titleData != null)
		{
			m_titleData = titleData;
			SetupUI();
		}
	}

	private void SetupUI()
	{
		UITexture eventTexture = m_eventTexture;
		UserTitle.SetupTitle(m_titleLbl, m_mainSprite, m_subTexture, m_titleData, false, eventTexture, m_freeTexture);

		// Example: count 150 shows "99+", count 5 shows "5", and count 1 or -1 hides the badge's
		// parent object.
		if(m_count > TITLE_COUNT_MAX)
		{
			m_countLbl.transform.parent.gameObject.SetActive(true);
			m_countLbl.text = TITLE_COUNT_MAX.ToString("n0") + "+";
		}
		else if(m_count > 1)
		{
			m_countLbl.transform.parent.gameObject.SetActive(true);
			m_countLbl.text = m_count.ToString("n0");
		}
		else
		{
			m_countLbl.transform.parent.gameObject.SetActive(false);
		}

		CheckSelected();
	}

	public void CheckSelected()
	{
		// Reads the shared current title id, so the marker follows the global selection rather
		// than any flag kept in this part.
		if(masterDataManager.Instance.userDataInfo.TitleId == m_titleData.TitleId)
		{
			m_selectedWrap.SetActive(true);
		}
		else
		{
			m_selectedWrap.SetActive(false);
		}
	}

	public void OnClick_Select()
	{
		// Tapping the title that is already selected clears the selection to 0; otherwise this
		// title replaces whatever was selected. Only the shared id changes here; the selected
		// marker is left as it is.
		if(masterDataManager.Instance.userDataInfo.TitleId == m_titleData.TitleId)
		{
			masterDataManager.Instance.userDataInfo.TitleId = 0;
		}
		else
		{
			masterDataManager.Instance.userDataInfo.TitleId = m_titleData.TitleId;
		}

		if(m_profileEdit != null)
		{
			m_profileEdit.OnTitleListPartSelected();
		}
	}
}
