/// <summary>
/// The result view (WorldMap/Result_VP) holds these actions: as the view is made (the battle switched to it),
/// the panels are set up and filled from the floor's result.
/// </summary>
public partial class WorldMap_GamePlayResult_Actions
{
	void Start()
	{
		Setup();
		Init();
	}
}
