/*
 * Profile row with a title and a count label, both set by SetLabels.
 */
using UnityEngine;

public class ListPartUserProfile : UICommonWidget
{
	[SerializeField]
	private UILabel m_title = null;
	[SerializeField]
	private UILabel m_count = null;

	public void SetLabels(string title, string count)
	{
		m_title.text = title;
		m_count.text = count;
	}
}
