/// <summary>
/// Base of the guild emblem pickers: back goes to GetBackViewIndex. The picking itself (the list of
/// emblem parts) is not in the tree; SetStoredPosition, GetStoredPosition and OnSelectedCompleted
/// stay declared because the first-commit Guild_Create_SelectEmblem_View overrides them.
/// </summary>
public abstract class Guild_SelectEmblem_View : View
{
	public abstract void SetStoredPosition(float position);

	public abstract float GetStoredPosition();

	public abstract void OnSelectedCompleted(GuildEmblem data);

	public abstract ViewIndex GetBackViewIndex();

	public override void BackPressed()
	{
		ViewController.SwitchView(GetBackViewIndex());
	}
}
