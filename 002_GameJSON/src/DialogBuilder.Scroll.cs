/// <summary>What AddLinearSubView_V(.., scrollY:) asked for; kept, nothing in the builder scrolls its linear list.</summary>
public partial class DialogBuilder
{
	public bool linearSubViewScrollY;
}
