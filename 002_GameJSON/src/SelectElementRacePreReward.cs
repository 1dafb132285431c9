using System;
using UnityEngine;
using TOS;

/// <summary>
/// Pick one element and one race. The OK button stays disabled until both are chosen.
/// </summary>
public class SelectElementRacePreReward : MonoBehaviour {
	// Boxcollider.
	public 	BoxCollider		boxCollider;

	// Gameobjects for ElementCheckBoxs and RaceCheckBoxs.
	public 	GameObject[]	elementArray;
	public	GameObject[]	raceArray;

	// Final selection to keep track of.
	public		int?	selectedElement = null;
	public		int?	selectedRace = null;

	public 	TextContent 		selectElem_Lbl;
	public 	TextContent 		selectRace_Lbl;
	public	TextContent 		instructions_Lbl;

	public 	GameObject			elementGO;
	public	GameObject			raceGO;

	private	float 	elementIconSize;
	private float	raceIconSize;
	private	float	boxColliderCenter;
	private	float	parentScale;

	/// <summary>
	/// Icon x position is (index - n/2) * (size + spacing) - size/2, where n/2 is integer division.
	/// For example, 5 icons of size 100 with spacing 50 give -350, -200, -50, 100 and 250.
	/// </summary>
	private	float	elementIconSpacing = 50;
	private	float	raceIconSpacing = 20;

	private	Color unhighlighted = new Color(0.3f, 0.3f, 0.3f, 1);
	private	Color highlighted = new Color(1f, 1f, 1f, 1);



	public void Init()
	{
		// Labels and icon rows are centred on the collider's x centre. Icon widths are scaled by
		// the collider object's x scale.
		boxColliderCenter = boxCollider.center.x;
		parentScale = boxCollider.gameObject.transform.localScale.x;

		// Center the overheads.
		selectElem_Lbl.gameObject.transform.localPosition = new Vector3(boxColliderCenter, selectElem_Lbl.gameObject.transform.localPosition.y, selectElem_Lbl.gameObject.transform.localPosition.z);
		elementGO.transform.localPosition = new Vector3(boxColliderCenter, elementGO.transform.localPosition.y, elementGO.transform.localPosition.z);

		selectRace_Lbl.gameObject.transform.localPosition = new Vector3(boxColliderCenter, selectRace_Lbl.gameObject.transform.localPosition.y, selectRace_Lbl.gameObject.transform.localPosition.z);
		raceGO.transform.localPosition = new Vector3(boxColliderCenter, raceGO.transform.localPosition.y, raceGO.transform.localPosition.z);

		instructions_Lbl.gameObject.transform.localPosition = new Vector3(boxColliderCenter, instructions_Lbl.gameObject.transform.localPosition.y, instructions_Lbl.gameObject.transform.localPosition.z);

		// The width comes from the first icon only, so every icon is treated as the same width.
		// The arrays must not be empty.
		elementIconSize = elementArray[0].GetComponent<tk2dSprite>().GetBounds().size.x * parentScale;
		raceIconSize = raceArray[0].GetComponent<tk2dSprite>().GetBounds().size.x * parentScale;

		// Get rid of the confirm button!
		PopUpDialog.ModifyButton(0, true);

		// Setting selected back to null.
		selectedElement = null;
		selectedRace = null;

		for (int i = 0; i < elementArray.Length; i++)
		{
			// A per-iteration copy, so each tap handler keeps its own index instead of the shared
			// loop variable.
			int tempI = i;
			elementArray[tempI].GetComponent<tk2dSprite>().color = unhighlighted;
			// Old handlers are cleared first, so calling Init again does not stack tap handlers.
			elementArray[tempI].GetComponent<Button>().CleanEvents();
			elementArray[tempI].GetComponent<Button>().passThrough = false;
			elementArray[tempI].GetComponent<Button>().onTap += () =>
			{
				// Element values are 1-based: the icon at index 0 selects 1.
				selectedElement = tempI + 1;
				SetSelected(tempI, elementArray);
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			};

			// Positioning.
			SetPositioning(elementArray, elementIconSize, elementIconSpacing, tempI);
		}
		for (int i = 0; i < raceArray.Length; i++)
		{
			int tempI = i;
			raceArray[tempI].GetComponent<tk2dSprite>().color = unhighlighted;
			raceArray[tempI].GetComponent<Button>().CleanEvents();
			raceArray[tempI].GetComponent<Button>().passThrough = false;
			raceArray[tempI].GetComponent<Button>().onTap += () =>
			{
				// The race value is parsed from the first two characters of the object name, for
				// example "03" gives 3. Every name must start with two digits, or parsing throws.
				selectedRace = int.Parse(raceArray[tempI].name.Substring(0, 2));
				SetSelected(tempI, raceArray);
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			};

			// Positioning.
			SetPositioning(raceArray, raceIconSize, raceIconSpacing, tempI);
		}

		selectElem_Lbl.Text = Locale.t("LABEL_1444");
		selectElem_Lbl.Commit();

		selectRace_Lbl.Text = Locale.t("LABEL_1445");
		selectRace_Lbl.Commit();

		instructions_Lbl.Text = Locale.t("LABEL_1474");
		instructions_Lbl.Commit();
	}


	/// <summary>
	/// Highlight the selected one and enable 'OK' once both are chosen.
	/// </summary>
	/// <param name="selected">Index of the selected GameObject.</param>
	/// <param name="array">Array.</param>
	private void SetSelected(int selected, GameObject[] array)
	{
		// If we can check 'OK'.

		if (selectedElement != null && selectedRace != null)
		{
			// Once both are chosen, the OK button stays enabled. Later taps only move the
			// highlight.
			PopUpDialog.ModifyButton(0, false);
		}

		// Selecting it.
		for (int i = 0; i < array.Length; i++)
		{
			if (i == selected)
			{
				array[i].GetComponent<tk2dSprite>().color = highlighted;
			}
			else
			{
				array[i].GetComponent<tk2dSprite>().color = unhighlighted;
			}
		}
	}


	/// <summary>
	/// Figuring out where to position the GameObject in the scene.
	/// </summary>
	/// <param name="arr">Array.</param>
	/// <param name="iconSize">Icon size.</param>
	/// <param name="index">The X-axis position of each GameObject.</param>
	private void SetPositioning(GameObject[] arr, float iconSize, float iconSpacing, int index)
	{
		// Spacing will matter so give a little bit extra space for the next object!
		arr[index].transform.localPosition = new Vector3(-((arr.Length/2) - index) * iconSize + iconSpacing * (index - arr.Length/2) - (iconSize/2), arr[index].transform.localPosition.y, arr[index].transform.localPosition.z);
	}
}
