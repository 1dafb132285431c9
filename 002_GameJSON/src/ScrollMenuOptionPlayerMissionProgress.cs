/// <summary>
/// A mission row of the mission progress list: its title, progress (current/target) and, on the
/// shortcut button, a jump to where it is done (the floor's stage for a floor mission).
/// </summary>
public class ScrollMenuOptionPlayerMissionProgress : ScrollMenuOption
{
	public TextContent title_TC;
	public TextContent progress_TC;

	public PlayerMissionProgressController.MissionProgressWithPayload mission
	{
		get { return data as PlayerMissionProgressController.MissionProgressWithPayload; }
	}

	protected override void _Init()
	{
		PlayerMissionProgressController.MissionProgressWithPayload item = mission;
		if (item == null || item.progress == null)
		{
			return;
		}
		if (title_TC != null)
		{
			title_TC.Text = item.floor != null ? item.floor.name : item.progress.title;
		}
		if (progress_TC != null)
		{
			progress_TC.Text = item.progress.current + "/" + item.progress.target;
		}
	}

	/// <summary>
	/// Goes to the floor's stage of a floor mission that is not done yet.
	/// </summary>
	public void OnMissionShortCutButtonClick()
	{
		PlayerMissionProgressController.MissionProgressWithPayload item = mission;
		if (item == null || item.progress == null || item.progress.isCompleted || item.floor == null || item.floor.stage == null)
		{
			return;
		}
		Flow.ToStage(item.floor.stage);
	}
}
