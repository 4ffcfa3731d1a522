/*
 * Reads the "gacha" flag from the window data, defaulting to false, to show either the
 * single-button or the double-button object, and opens the artifact gacha screen when tapped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ModalWebType2 : ModalWebWindow
{
	[SerializeField]
	protected GameObject m_singleObj;
	[SerializeField]
	protected GameObject m_doubleObj;

	private bool m_gachaBtn;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_gachaBtn = UIUtil.GetData<bool>(m_data, "gacha", false);

		UIUtil.SetActive(m_singleObj, !m_gachaBtn);
		UIUtil.SetActive(m_doubleObj, m_gachaBtn);
	}

	public void OnTapGacha()
	{
		UIManager.ChangeScreenScreenGachaTop(GachaHeader.HEADER_TYPE.ARTIFACT);
	}
}
