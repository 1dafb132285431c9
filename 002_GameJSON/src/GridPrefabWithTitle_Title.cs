using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One titled section of a titled grid (the ingredient lists): its title text over the card icons of the
/// section (DataCardIcons), which the grid lays out below it.
/// </summary>
public class GridPrefabWithTitle_Title : GridOption {

	public TextContent title_TC;

	public List<DataCardIcon> DataCardIcons = new List<DataCardIcon>();

	string _title = string.Empty;

	public string Title {
		get { return _title; }
		set {
			_title = value ?? string.Empty;
			if (title_TC != null) {
				title_TC.Text = _title;
			}
		}
	}

	public override void Setup() {
		Title = _title;
	}

	public override void Init(object data) {
		this.data = data;
	}

	public override void Show() {
		gameObject.SetActive(true);
	}

	public override void Hide() {
		gameObject.SetActive(false);
	}
}
