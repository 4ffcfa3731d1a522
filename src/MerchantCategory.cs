/// <summary>
/// Kinds of merchant popup.
/// </summary>
public class MerchantCategory
{
	// PopupMerchant.MERCHANT_TYPE と同じ値
	public enum MerchantType
	{
		VIP_CARD_SHOP = (int)PopupMerchant.MERCHANT_TYPE.VIPCARD_CAMPAIGN,
	}
}
