/// <summary>
/// The battle scene's shared references: the camera mover, the skill effect player and the scene
/// asset holder register themselves here when they wake, and the battle code reads them back.
/// </summary>
public class GamePlay
{
	private static GamePlay _instance;

	public CameraMove CamMove;
	public SkillEffect skillEffect;
	public SamAsset samAsset;

	public static GamePlay getInstance()
	{
		if (_instance == null)
		{
			_instance = new GamePlay();
		}
		return _instance;
	}
}
