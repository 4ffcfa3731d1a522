/*
 * Asks the player to confirm a purchase at a shown price in crystals or mana, and adds "Confirmed"
 * = true to the return data only when they accept.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchaseConfirm : UIWindow
{
	[SerializeField]
	private UILabel m_currencyLabel ;

	[SerializeField]
	private UILabel m_priceLabel ;

	[SerializeField]
	private GameObject m_crystalIcon ;

	[SerializeField]
	private GameObject m_manaIcon ;

	/// <summary>
	/// Set on the first accept so repeated taps add the return value and call Hide only once; reset
	/// in Initialize.
	/// </summary>
	private bool isLock ;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data,cb) ;
		isLock = false ;
		if(data != null && data.ContainsKey("Price"))
		{
			// The value is unboxed with a cast, so "Price" must hold an int; "n0" groups thousands
			// and shows no decimals.
			m_priceLabel.text = string.Format("{0:n0}",(int)data["Price"]) ;
		}
		// Only the key's presence is checked; any value, even false, selects the crystal display.
		if(data != null && data.ContainsKey("Crystal"))
		{
			m_crystalIcon.SetActive(true) ;
			m_manaIcon.SetActive(false) ;
			m_currencyLabel.text = UIManager.LocalizeKey("SHOP_CRYSTALTITLE2") ;
		}
		else
		{
			m_crystalIcon.SetActive(false) ;
			m_manaIcon.SetActive(true) ;
			m_currencyLabel.text = UIManager.LocalizeKey("GACHA_POPUPMESSAGE_CONSUME_MANA") ;
		}
	}

	public void OnPurchase()
	{
		if(isLock)
		{
			return ;
		}
		isLock = true ;
		AddToReturnData("Confirmed", true);
		Hide();
	}

	public void OnCancel()
	{
		Hide() ;
	}
}
