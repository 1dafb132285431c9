/// <summary>
/// A floor's row (also shown alone, as in the refine confirmation): the floor's name and stamina,
/// and a status mark (new, cleared…).
/// </summary>
public class ScrollMenuOptionFloor : ScrollMenuOption
{
	public enum Status
	{
		NONE,
		NEW,
		CLEARED,
		LOCKED,
	}

	public TextContent name_TC;
	public TextContent stamina_TC;

	public Status status = Status.NONE;

	public Floor floor
	{
		get { return data as Floor; }
	}

	/// <summary>
	/// Shows floor at once (not through a list).
	/// </summary>
	public void Init(Floor floor)
	{
		data = floor;
		_Init();
	}

	protected override void _Init()
	{
		Floor item = floor;
		if (item == null)
		{
			return;
		}
		if (name_TC != null)
		{
			name_TC.Text = item.name;
		}
		if (stamina_TC != null)
		{
			stamina_TC.Text = item.stamina.ToString();
		}
	}
}
