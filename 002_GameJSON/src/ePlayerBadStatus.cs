/// <summary>
/// Ids of the player's bad statuses (kept in the status id, an int; converts both ways).
/// </summary>
public struct ePlayerBadStatus
{
	public static readonly ePlayerBadStatus NONE = new ePlayerBadStatus(0);
	public static readonly ePlayerBadStatus POISON = new ePlayerBadStatus(1);

	private readonly int _value;

	public ePlayerBadStatus(int value)
	{
		_value = value;
	}

	public static implicit operator int(ePlayerBadStatus status)
	{
		return status._value;
	}

	public static implicit operator ePlayerBadStatus(int value)
	{
		return new ePlayerBadStatus(value);
	}

	public override bool Equals(object obj)
	{
		return obj is ePlayerBadStatus && ((ePlayerBadStatus)obj)._value == _value;
	}

	public override int GetHashCode()
	{
		return _value;
	}

	public override string ToString()
	{
		return _value.ToString();
	}
}
