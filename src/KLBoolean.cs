/// <summary>
/// A flag held as a value of its own, converting to and from bool both ways.
/// </summary>
public struct KLBoolean
{
	private bool m_value;

	public KLBoolean(bool value)
	{
		m_value = value;
	}

	public static implicit operator KLBoolean(bool value)
	{
		return new KLBoolean(value);
	}

	public static implicit operator bool(KLBoolean value)
	{
		return value.m_value;
	}
}
