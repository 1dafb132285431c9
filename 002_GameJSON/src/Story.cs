/// <summary>
/// A story of a zone (runtimeData.currentStory, database.stories).
/// </summary>
public partial class Story {
}
