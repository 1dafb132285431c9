/*
 * Story links a story id and name to a related floor id and a story index.
 */
namespace GameJSON
{
	public class Story
	{
		public int storyId;
		public string name;
		public int relatedFloorId;
		public int storyIndex;
	}
}
