/// <summary>
/// A story of a zone (runtimeData.currentStory, database.stories).
/// </summary>
public class Story {
}
