/// <summary>
/// Base of an evolution monster row. The rows add their own material list; nothing is shared yet.
/// </summary>
public class BaseEvolutionMonsterListItem
{
}
