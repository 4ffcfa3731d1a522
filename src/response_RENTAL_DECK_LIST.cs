using System.Collections.Generic;

/// <summary>
/// The parties the player may borrow ("rentalDeckList"), as last sent; each screen asks for those
/// of its event type.
/// </summary>
public class response_RENTAL_DECK_LIST : responseBase
{
	private List<RentalDeckDetail> m_deckList = new List<RentalDeckDetail>();

	public void UpdateData(JSONObject json)
	{
		m_deckList = new List<RentalDeckDetail>();
		JSONObject list = json.GetJSONObject("rentalDeckList");
		if (list != null && list.IsProperArray("rentalDeckId"))
		{
			for (int i = 0; i < list.Count; i++)
			{
				m_deckList.Add(new RentalDeckDetail(list[i]));
			}
		}
	}

	public List<RentalDeckDetail> GetList(EventData.EVENT_TYPE eventType)
	{
		return m_deckList.FindAll(x => x.IsFor(eventType));
	}

	public bool ExistsList(EventData.EVENT_TYPE eventType)
	{
		return m_deckList.Exists(x => x.IsFor(eventType));
	}

	public bool ExistsNew(EventData.EVENT_TYPE eventType)
	{
		return m_deckList.Exists(x => x.IsFor(eventType) && x.IsNew(eventType));
	}

	/// <summary>
	/// Marks the parties of the event type as seen now.
	/// </summary>
	public void UpdateNewTime(EventData.EVENT_TYPE eventType)
	{
		RentalDeckDetail.SetSeenTime(eventType, UIUtil.UtcNowTime);
	}
}
