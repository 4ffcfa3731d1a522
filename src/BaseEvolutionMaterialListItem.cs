/// <summary>
/// Base of an evolution material row: whether the player holds fewer than the evolution needs.
/// </summary>
public class BaseEvolutionMaterialListItem
{
	public bool IsNumShortage { get; set; }
}
