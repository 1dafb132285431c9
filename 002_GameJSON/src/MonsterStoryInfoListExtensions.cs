using System.Collections.Generic;

/// <summary>
/// The gallery's filter (Game.GetFilteredGallery: element, race, stars, version) on a list of
/// story entries, callable as list.GetFilteredGallery().
/// </summary>
public static class MonsterStoryInfoListExtensions
{
	public static List<Game.StoryTimeLine.MonsterStoryInfo> GetFilteredGallery(this List<Game.StoryTimeLine.MonsterStoryInfo> storyInfoList)
	{
		return Game.GetFilteredGallery(storyInfoList);
	}
}
