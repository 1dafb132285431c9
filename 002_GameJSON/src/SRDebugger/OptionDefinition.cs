namespace SRDebugger
{
	/// <summary>
	/// One option of the debugger's options panel (what IPinnedUIService pins): its name and the
	/// category it is listed under.
	/// </summary>
	public class OptionDefinition
	{
		public string Name { get; private set; }
		public string Category { get; private set; }

		public OptionDefinition(string name, string category)
		{
			Name = name;
			Category = category;
		}
	}
}
