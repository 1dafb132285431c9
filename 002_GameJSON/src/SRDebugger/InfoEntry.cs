namespace SRDebugger
{
	/// <summary>
	/// One line of the system information (ISystemInformationService): a title and its value;
	/// private entries are left out of reports unless asked for.
	/// </summary>
	public class InfoEntry
	{
		public string Title { get; private set; }
		public object Value { get; private set; }
		public bool IsPrivate { get; private set; }

		public InfoEntry(string title, object value, bool isPrivate = false)
		{
			Title = title;
			Value = value;
			IsPrivate = isPrivate;
		}
	}
}
