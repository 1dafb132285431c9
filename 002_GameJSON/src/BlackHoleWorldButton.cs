/// <summary>
/// A world's stone on the black-hole map: the world it opens (the map view wires the tap).
/// </summary>
public class BlackHoleWorldButton : Button
{
	private World _world;

	public World world
	{
		get { return _world; }
	}

	public void Setup(World world)
	{
		_world = world;
	}
}
