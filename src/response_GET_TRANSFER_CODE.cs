/// <summary>
/// Reply of a new transfer code and its expiry.
/// </summary>
public class response_GET_TRANSFER_CODE : responseBase
{
	private string m_transferCode;
	private string m_expireTime;

	public response_GET_TRANSFER_CODE(JSONObject json)
	{
		m_transferCode = json.GetString("transferCode", string.Empty);
		m_expireTime = json.GetString("expireTime", string.Empty);
	}

	public TransferData CreateTransferData()
	{
		TransferData data = new TransferData();
		data.TransferCode = m_transferCode;
		data.ExpireTime = m_expireTime;
		return data;
	}
}
