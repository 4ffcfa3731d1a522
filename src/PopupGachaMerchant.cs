/*
 * Shows one row per secret gacha merchant item, as far as there are rows, and lets the player pick
 * one to buy. Picking narrows the shared merchant info to that item and opens PopupMerchant. One
 * frame after PopupMerchant closes, the full list is restored. The popup then closes if the
 * merchant info survived, which marks a roll, or otherwise puts the info back so another item can
 * be chosen. OnFinal clears the shared info unless a roll happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 秘密のガシャ商人：商品が２つ以上のときのラインナップ（１つなら PopupMerchant の SPECIAL_GACHA が出ます）
/// 商品ごとの行に説明・価格・ピックアップモンスターを並べ、選んだ商品をその１つの商人として PopupMerchant で開きます
/// </summary>
public class PopupGachaMerchant : UIWindow
{
	// 商品の行（T_Desc, Cost/price, Monsters の下にモンスター画像, Buy ボタン）
	[SerializeField] GameObject[] m_itemObjects;

	SecretGachaMerchantInfo m_info;
	List<SecretGachaMerchantItem> m_items;
	bool m_isLock;
	// ガシャを回したら商人の情報はガシャの画面が読むので残します
	bool m_isPlayed;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_isLock = false;
		m_isPlayed = false;
		m_info = masterDataManager.Instance.secretGachaMerchantInfo;
		m_items = m_info.ItemList;
		// Rows beyond the item count are hidden, and items beyond the row count get no row.
		for (int i = 0; i < m_itemObjects.Length; i++)
		{
			if (i < m_items.Count)
			{
				SetItem(m_itemObjects[i], m_items[i], i);
			}
			else
			{
				m_itemObjects[i].SetActive(false);
			}
		}
	}

	void SetItem(GameObject itemObj, SecretGachaMerchantItem item, int index)
	{
		itemObj.transform.FindChild("T_Desc").GetComponent<UILabel>().text = item.BuyDescription;
		itemObj.transform.FindChild("Cost/price").GetComponent<UILabel>().text = string.Format("{0:n0}", item.ItemCost);

		// 画像の数より多いピックアップは出しません（PopupMerchant と同じ）
		Transform monsters = itemObj.transform.FindChild("Monsters");
		for (int j = 0; j < monsters.childCount; j++)
		{
			GameObject image = monsters.GetChild(j).gameObject;
			image.SetActive(j < item.pickUpMonsterId.Count);
			if (j < item.pickUpMonsterId.Count)
			{
				MonsterManager.SetMonsterTexture(item.pickUpMonsterId[j], image.GetComponent<UITexture>(), null, true, false, 0);
			}
		}
		// index is the method's parameter, so each button's lambda keeps its own value.
		EventDelegate.Set(itemObj.transform.FindChild("Buy").GetComponent<UIButton>().onClick, () => OnSelect(index));
	}

	/// <summary>
	/// 選んだ商品だけの商人にして PopupMerchant（SPECIAL_GACHA）で購入します
	/// 購入せずに閉じたら商人の情報は消されるので、ラインナップに戻して選び直せるようにします
	/// </summary>
	public void OnSelect(int index)
	{
		if (m_isLock) return;
		m_isLock = true;

		// PopupMerchant is opened with only the merchant type, so the narrowed list reaches it
		// through this shared object.
		m_info.ItemList = new List<SecretGachaMerchantItem> { m_items[index] };
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("MerchantType", (int)PopupMerchant.MERCHANT_TYPE.SPECIAL_GACHA);
		UIManager.ShowModal("PopupMerchant", param, (Dictionary<string, object> x) => {
			StartCoroutine(MerchantClosed());
		});
	}

	// PopupMerchant は閉じる通知のあとで、回さなかった商人の情報を消すので、次のフレームで見ます
	System.Collections.IEnumerator MerchantClosed()
	{
		yield return null;
		m_isLock = false;
		// A non-null info after closing counts as a roll; m_info is kept locally so the full list
		// can be restored either way.
		m_isPlayed = masterDataManager.Instance.secretGachaMerchantInfo != null;
		m_info.ItemList = m_items;
		if (m_isPlayed)
		{
			Hide();
		}
		else
		{
			masterDataManager.Instance.secretGachaMerchantInfo = m_info;
		}
	}

	public override void Hide()
	{
		// Blocked while PopupMerchant is open; MerchantClosed unlocks before it calls Hide.
		if (m_isLock) return;
		base.Hide();
	}

	public override void OnFinal()
	{
		base.OnFinal();
		if (!m_isPlayed)
		{
			masterDataManager.Instance.secretGachaMerchantInfo = null;
		}
	}
}
