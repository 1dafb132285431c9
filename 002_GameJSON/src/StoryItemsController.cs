/*
 * Keeps a lazily created, shared catalogue of story entries as a three-level tree: each
 * StoryItemInfo holds SubStoryInfo groups, and each group holds SubStoryCardInfo pairs of monster
 * id and refine level. Callers build the tree from the bottom up with the Add methods and register
 * top entries with addStoryItemInfo. The getters hand back read-only views.
 */
using System.Collections.Generic;

public class StoryItemsController
{
	public class StoryItemInfo
	{
		private string title;
		private string background;
		private string year;
		private int age;

		private List<SubStoryInfo> subStoryInfos;
		public StoryItemInfo(string title,string background, string year, int age)
		{
			this.title = title;
			this.background = background;
			this.year = year;
			this.age = age;
			this.subStoryInfos = new List<SubStoryInfo>();

		}

		public void Add(SubStoryInfo subStory)
		{
			this.subStoryInfos.Add(subStory);
		}

		public string getTitle()
		{
			return title;
		}
		public string getBackground()
		{
			return background;
		}
		public string getYear()
		{
			return year;
		}
		public int getAge()
		{
			return age;
		}
		public IList<SubStoryInfo> getSubStoryInfos()
		{
			// AsReadOnly wraps the live list, so later Add calls show through a view returned
			// earlier, while callers cannot add or remove items through it.
			return this.subStoryInfos.AsReadOnly();
		}
	}

	public class SubStoryInfo
	{
		private string title;
		private List<SubStoryCardInfo> subStoryCardInfos;

		public SubStoryInfo(string title)
		{
			this.title = title;
			this.subStoryCardInfos = new List<SubStoryCardInfo>();
		}

		public void Add(SubStoryCardInfo storyItem)
		{
			this.subStoryCardInfos.Add(storyItem);
		}

		public string getTitle()
		{
			return title;
		}
		public IList<SubStoryCardInfo> getSubStoryCardInfos()
		{
			return this.subStoryCardInfos.AsReadOnly();
		}
	}

	public class SubStoryCardInfo
	{
		private int monster_id;
		private int refine_level;

		public SubStoryCardInfo(int monster_id, int refine_level)
		{
			this.monster_id = monster_id;
			this.refine_level = refine_level;
		}

		public int getMonsterID()
		{
			return monster_id;
		}

		public int getRefineLevel()
		{
			return refine_level;
		}
	}

	private static StoryItemsController _instance = null;

	/// <summary>
	/// Created on the first call and reused after that; nothing here clears the list, so added
	/// entries accumulate across every caller.
	/// </summary>
	public static StoryItemsController GetInstance()
	{
		if (_instance != null) return _instance;
		_instance = new StoryItemsController();
		return _instance;
	}

	List<StoryItemInfo> storyItemInfos = new List<StoryItemInfo>();

	public IList<StoryItemInfo> getStoryItemInfo()
	{
		return this.storyItemInfos.AsReadOnly();
	}

	public void addStoryItemInfo(StoryItemInfo storyItemInfo)
	{
		storyItemInfos.Add(storyItemInfo);
	}
}
