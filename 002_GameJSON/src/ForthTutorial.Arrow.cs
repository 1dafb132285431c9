public partial class ForthTutorial {

	/// <summary>The arrow this tutorial's steps point with (the last one made; its transform is kept in arrowT).</summary>
	protected Arrow arrow;
}
