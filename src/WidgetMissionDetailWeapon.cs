/*
 * Shows a weapon reward. Initialize reads the weapon id from Value and the count from Num, sets
 * the name from the weapon master, and loads the texture. The texture comes from the local cache
 * or, if absent, from an asset-bundle request through APIAgent, whose success callback then
 * applies it. The detail button opens ModalWeaponInformation and stays locked until that modal's
 * callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MasterDataTable;
using UnityEngine.SocialPlatforms;

public class WidgetMissionDetailWeapon : UICommonWidget
{
    // アイテムの詳細用画像
    [SerializeField]
    private UITexture WeaponTexture;

    // アイテムの名前用テキスト
    [SerializeField]
    private UILabel WeaponName;

    [SerializeField]
    private UILabel WeaponNum;

    // アイテムIDを保持
    private int m_weaponId;

    // ボタンが2度押しされないようにタイミングをずらす
    private bool m_isLock;

    // Initialize
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // The lock is cleared on every Initialize so a reused widget accepts taps again.
        m_isLock = false;

        UIUtil.LocalizeObject(gameObject);

        // 武器IDを受け取る
        m_weaponId = UIUtil.GetData<int>(data, "Value", 0);

        // 画像読み込み
        LoadWeaponImage();

        // 武器名の表示
        WeaponMasterCache weapon = Singleton<WeaponManager>.Instance.GetWeaponMaster(m_weaponId);
        // If the master lookup fails, the label keeps whatever text it already had.
        if (weapon != null)
        {
            WeaponName.text = weapon.FirstWpnName;
        }

        // 個数
        int num = UIUtil.GetData<int>(data, "Num", 0);
        // Unlike the other detail widget, a count of 0 still shows "x0".
        WeaponNum.text = "x" + string.Format("{0:n0}", num);
    }

    // 武器画像の読み込み
    private void LoadWeaponImage()
    {
        // An id of 0 or less, which is also the default when Value is missing, skips image loading
        // entirely.
        if (m_weaponId <= 0) { return; }

        // キャッシュにあれば
        if (AssetManager.IsWeaponTextureExist(m_weaponId, 1))
        {
            AssetManager.SetWeaponTexture(m_weaponId, WeaponTexture, true, 1);
        }
        else   // ダウンロード
        {
            APIAccessParameter param = new APIAccessParameter();

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("abWpnId", m_weaponId);

            param.m_parameterDictionary = dict;

            // The callbacks are given as method names on this component, so renaming either method
            // requires updating these strings.
            APIAgent.Instance.Access(
                APIAccessId.ID.WEAPON_ASSETBUNDLE,
                this,
                "WeaponAssetReqSuccess",
                "WeaponAssetReqFail",
                param
            );
        }
    }

    // 画像ダウンロード成功コールバック
    private void WeaponAssetReqSuccess()
    {
        AssetManager.SetWeaponTexture(m_weaponId, WeaponTexture, true, 1);
    }

    // 画像ダウンロード失敗コールバック
    private void WeaponAssetReqFail()
    {
    }

    public void OnTapDetailButton()
    {
        // The lock blocks a second modal from a double tap and is cleared only in the modal's
        // close callback.
        if (m_isLock) { return; }

        if (m_weaponId <= 0) { return; }

        m_isLock = true;

        // モーダルウインドウへ詳細ボタンが押要素を渡す
        Dictionary<string, object> uiParam = new Dictionary<string, object>()
        {
            {"WeaponId", m_weaponId},
            // 武器詳細からビジットへ飛ばないためのフラグ
            {"ShopDetail", true},
            // 魔封黎が反映されないためのフラグ
            {"ForceDispSoul", 1}
        };

        UIManager.ShowModal("ModalWeaponInformation", uiParam,
            (data) =>
        {
            m_isLock = false;
        }
        );
    }
}
