public partial class View {

	// The view's data (viewData) under the other names the views use for it.

	public ViewData fgf {
		get { return viewData; }
		set { viewData = value; }
	}

	public ViewData data {
		get { return viewData; }
		set { viewData = value; }
	}

	public ViewData thisView {
		get { return viewData; }
		set { viewData = value; }
	}

	public ViewData myData {
		get { return viewData; }
		set { viewData = value; }
	}

	public ViewData dataFromOther {
		get { return viewData; }
		set { viewData = value; }
	}

	public ViewData viewbackData {
		get { return viewData; }
		set { viewData = value; }
	}

	/// <summary>The view to go back to, from the view's data (None when there is none).</summary>
	public ViewIndex backViewIndex {
		get { return viewData != null ? viewData.backViewIndex : ViewIndex.None; }
	}
}
