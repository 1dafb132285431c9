/// <summary>
/// Base of the guild emblem pickers: the emblem being composed (background, pattern, icon and
/// its colour), changed part by part, and handed to the subclass when chosen
/// (OnSelectedCompleted); back goes to GetBackViewIndex. The list position is the subclass's.
/// </summary>
public abstract class Guild_SelectEmblem_View : View
{
	protected GuildEmblem _emblem = new GuildEmblem();

	public abstract void SetStoredPosition(float position);

	public abstract float GetStoredPosition();

	public abstract void OnSelectedCompleted(GuildEmblem data);

	public abstract ViewIndex GetBackViewIndex();

	public override void Setup(View.ViewData data)
	{
		GuildEmblem stored = Game.runtimeData != null ? Game.runtimeData.guildStoredEmblem : null;
		_emblem = stored != null
			? new GuildEmblem(stored.backgroundIndex, stored.patternIndex, stored.iconIndex, stored.iconColorIndex, stored.isLighten)
			: new GuildEmblem();
		base.Setup(data);
	}

	public override void BackPressed()
	{
		ViewController.SwitchView(GetBackViewIndex());
	}
}
