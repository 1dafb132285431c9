/// <summary>
/// Keeps the battle's protected state (Labyrinth.protectedData): one DummyData store, whose layout of the
/// values is chosen at random the first time it is asked for, so the values do not sit at the same place
/// from one run to the next.
/// </summary>
public class ACManager
{
	private static ACManager _instance;

	private DummyData _data;

	public static ACManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new ACManager();
		}
		return _instance;
	}

	public DummyData GetACData()
	{
		if (_data == null)
		{
			_data = CreateData(UnityEngine.Random.Range(1, 11));
		}
		return _data;
	}

	private static DummyData CreateData(int layout)
	{
		switch (layout)
		{
		case 1: return new DummyData1();
		case 2: return new DummyData2();
		case 3: return new DummyData3();
		case 4: return new DummyData4();
		case 5: return new DummyData5();
		case 6: return new DummyData6();
		case 7: return new DummyData7();
		case 8: return new DummyData8();
		case 9: return new DummyData9();
		default: return new DummyData10();
		}
	}
}
