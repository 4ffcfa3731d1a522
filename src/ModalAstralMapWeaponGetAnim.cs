/*
 * Shows a weapon-acquired modal. Initialize reads WeaponId from the data (default 0), then
 * InitCommon fills the name label and the texture from the weapon master. After that it plays the
 * ModalAstralMapWeaponGetAnim clip. The modal closes on a tap or on OnFinishAnim, and it hides
 * straight away when there is no animation or no master entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalAstralMapWeaponGetAnim : UIWindow {
	[SerializeField]
	private UILabel WeaponNameLabel = null;

	[SerializeField]
	private UITexture WeaponTexture = null;

	private int m_weaponId = 0;

	//--------------------
	// メソッド
	//--------------------
	private void Awake () {
    }

	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		m_weaponId = GetData<int>("WeaponId", 0);

		InitCommon();

		if( m_animation != null )
		{
			m_animation.Play("ModalAstralMapWeaponGetAnim");
		}
		else
		{
			Hide();
		}
	}

	private void InitCommon()
	{
		WeaponMasterCache weaponMaster = Singleton<WeaponManager>.Instance.GetWeaponMaster(m_weaponId);
		if (weaponMaster == null) {
			Debug.LogError("WeaponMaster is not found. id = " + m_weaponId);
			Hide();
			return;
		}

		AssetManager.SetWeaponTexture(m_weaponId, WeaponTexture, true, 1);
		UIUtil.SetText(WeaponNameLabel, weaponMaster.FirstWpnName);
	}

	public void OnTap () {
		Hide();
    }

	//アニメーションで呼ぶように
	public void OnFinishAnim ()
	{
		Hide();
	}
}
