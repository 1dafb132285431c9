/*
 * Wraps a RadioButton, a Button and three text labels into one selectable row. A title is shown
 * either in a single one-column label or split across two second-column labels, and choosing one
 * layout hides the other. Selection and tap handling are handed straight to the wrapped
 * components.
 */
using UnityEngine;
using System;

public class RadioButtonControl : MonoBehaviour 
{
	public RadioButton radioButton;
	public Button button;

	public TextContent title_col1_TC;

	public TextContent title_col2_TC1;	
	public TextContent title_col2_TC2;	

	public void SetUp( string tilte, bool isSelected = false )
	{
		SetTitle(tilte);
		SetSelected(isSelected);
	}

	/// <summary>
	/// Both second-column labels are hidden so that a row switching from the two-title form shows
	/// only this label.
	/// </summary>
	public void SetTitle( string tilte )
	{
		title_col1_TC.Text = tilte;
		title_col1_TC.gameObject.SetActive(true);
		title_col2_TC1.gameObject.SetActive(false);
		title_col2_TC2.gameObject.SetActive(false);
	}

	public void SetUp( string title1, string title2, bool isSelected = false )
	{
		SetTitle(title1, title2);
		SetSelected(isSelected);
	}

	public void SetTitle( string title1, string title2 )
	{
		// This hides the one-column label. The two second-column labels are reactivated
		// here.
		title_col1_TC.gameObject.SetActive(false);
		title_col2_TC1.Text = title1;
		title_col2_TC2.Text = title2;
		title_col2_TC1.gameObject.SetActive(true);
		title_col2_TC2.gameObject.SetActive(true);
	}	

	public void SetSelected( bool isSelected )
	{
		radioButton.selected = isSelected;
	}

	public void SetOnTap( Action OnTap )
	{
		// The handler is assigned, not added with +=, so each call replaces the earlier one.
		button.onTap = OnTap;
	}

}
