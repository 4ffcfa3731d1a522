/// <summary>
/// Item ids that the client names.
/// </summary>
public enum MasterDataID
{
	COIN,
}
