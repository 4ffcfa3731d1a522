/// <summary>
/// Kinds of reservation (push notice) the client asks for.
/// </summary>
public enum ReserveType
{
	ARENA_MATCH_STATUS,
}
