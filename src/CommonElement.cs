/// <summary>
/// The five attributes, with their master data values (1 to 5).
/// </summary>
public enum CommonElement
{
	fire = 1,
	water,
	wood,
	light,
	dark,
}
