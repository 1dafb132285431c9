/*
 * Lays out one collapsible entry of a story timeline: a header with title, age icon and time text,
 * plus an info container with the background text and one child row per substory. SetUp builds the
 * children, sums their heights into total_size and returns the item's current height, which
 * callers can later read through getContainerSize. listItemOnclick toggles the container with two
 * chained iTween animations. In one, the vertical connector made by setUpLine grows or shrinks; in
 * the other, the background and the substories fade one after another.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoryItemInfo_Prefab : MonoBehaviour {
	public Transform substory_container;
	public GameObject info_container;
	public tk2dSprite bot_line_sprite;
	public tk2dSprite age_icon_sprite;
	public TextContent age_time_TC;
	public TextContent background_TC;
    public TextContent title_TC;
	public GameObject line_GO;
	public Transform lineup_T;

	/// <summary>
	/// Story icon values 1 to 7 select sprites age_icon1 to age_icon7; any other value leaves the
	/// sprite unchanged.
	/// </summary>
	public enum AgeType:int{
		age_1 =1,
		age_2 = 2,
		age_3 = 3,
		age_4 = 4,
		age_5 = 5,
		age_6 = 6,
		age_7 = 7,
	};

    Game.StoryTimeLine.StoryInfo storyitemdata = null;

    // 展開按鈕
    public tk2dSprite title_btn_sprite;
    public Button title_btn;

	/// <summary>
	/// Height reported for a collapsed item.
	/// </summary>
	public static float closed_size = 135f;
	static float title_size = 65f;

	float total_size = 65f;
	/// <summary>
	/// Local height of one connector segment at full scale; segments are stacked downward this far
	/// apart.
	/// </summary>
	float line_size = 43.6f;
	float line_resize = 0.5f;

	float bot_padding = 10f;
	float animation_cast_time = 0.3f;//substorys count * this value = animation cast time
	/// <summary>
	/// Stagger, in tween units, between successive substory fades: substory i starts fading
	/// OFFSETPEREACH*(i+1) after the background.
	/// </summary>
	public static float OFFSETPEREACH = 0.5f;

	List<SubStoryInfo_Prefab> substorys = null;
	List<GameObject> lines = null;
	/// <summary>
	/// Negative length the connector must cover when fully open, computed in SetUp.
	/// </summary>
	float needLinePart = 0;
	bool isShowing = false;
	float old_offset = 0;
	int mappingToData = 0;

	/// <summary>
	/// Sets up the information.
	/// </summary>
	/// <returns>The size of this item.</returns>
	/// <param name="storyitemdata">Storyitemdata.</param>
	public float SetUp(Game.StoryTimeLine.StoryInfo storyitemdata, float offsetY, bool isShow, Transform parent, int mappingToData, Action<Card, string[]> storyAction){
		this.storyitemdata = storyitemdata;
		this.transform.parent = parent;
		this.transform.localPosition = new Vector3 (0f, offsetY, 0f);
		this.transform.localScale = Vector3.one;
		this.mappingToData = mappingToData;

		title_TC.Text = storyitemdata.storyTitle;

		background_TC.Text = storyitemdata.storyBackground;
		age_time_TC.Text = storyitemdata.timeText;
		age_time_TC.textmesh.fontStyle = FontStyle.Bold;
		switch ((AgeType)storyitemdata.storyIcon) {
		case AgeType.age_1:
			age_icon_sprite.SetSprite ("age_icon1");
			break;
		case AgeType.age_2:
			age_icon_sprite.SetSprite ("age_icon2");
			break;
		case AgeType.age_3:
			age_icon_sprite.SetSprite ("age_icon3");
			break;
		case AgeType.age_4:
			age_icon_sprite.SetSprite ("age_icon4");;
			break;
		case AgeType.age_5:
			age_icon_sprite.SetSprite ("age_icon5");;
			break;
		case AgeType.age_6:
			age_icon_sprite.SetSprite ("age_icon6");;
			break;
		case AgeType.age_7:
			age_icon_sprite.SetSprite ("age_icon7");;
			break;
		}

		// 切換按鈕效果
		title_btn.enableHover = true;
		title_btn._tk2dHoverSpriteId = title_btn_sprite.GetSpriteIdByName (_HOVER_NAME);

		float tempOffsetY = 0;

		info_container.SetActive (true);

		tempOffsetY += -Common.GetAccurateBoundHeight(background_TC.textmesh);


		if (isShow) {
			BuildInfoIcons (1f);
		} else {
			info_container.SetActive (false);
		}

		isShowing = isShow;

		tempOffsetY += -40f;
		// Calling SetUp again destroys the previous substory rows and line segments before
		// rebuilding them.
		if (substorys == null) {
			substorys = new List<SubStoryInfo_Prefab> ();
		} else {
			foreach (SubStoryInfo_Prefab b in substorys) {
				Destroy (b.gameObject);
			}
			substorys.Clear ();
		}

		//rebuild lines
		if (lines == null) {
			lines = new List<GameObject> ();
		} else {
			foreach (GameObject line in lines) {
				Destroy (line.gameObject);
			}
			lines.Clear ();
		}


		foreach (var ssi in storyitemdata.subStory) {
			SubStoryInfo_Prefab tempSSIP = ResourcesManager.PrefabLoader.Load<SubStoryInfo_Prefab>(ResourcesManager.PrefabLoader.ID.SubStoryInfo_Prefab);
			tempOffsetY += -tempSSIP.SetUp (ssi, tempOffsetY, substory_container,storyAction);
			substorys.Add (tempSSIP);
		}

		tempOffsetY += -title_size;

		tempOffsetY += -35f;//bot padding
		total_size = tempOffsetY;
		// The line runs from the line anchor down to the bottom offset, shortened by bot_padding.
		needLinePart = tempOffsetY - lineup_T.localPosition.y + bot_padding;

		if (isShow) {
			setUpLine (needLinePart);
		}
		return info_container.GetActive () ? Mathf.Abs (total_size) : Mathf.Abs (closed_size);
	}

	/// <summary>
	/// Makes the segments under lineup_T cover needLine, a zero or negative length. Surplus
	/// segments are destroyed and the rest are reset to full scale. New segments are added until
	/// less than one segment's length remains, and that last one gets a partial vertical scale.
	/// Example: a need of -100 with two existing segments (87.2) leaves -12.8, so one segment is
	/// added at -87.2 with a y scale of 0.5 × 12.8/43.6 ≈ 0.147.
	/// </summary>
	private void setUpLine(float needLine){
		//Should Delete Lines
		while(Mathf.Abs (lines.Count * line_size) > Mathf.Abs (needLine)){
			Destroy (lines [lines.Count-1].gameObject);
			lines.RemoveAt (lines.Count-1);
		}
		// resize part lines
		foreach (var line in lines) {
			line.transform.localScale = new Vector3 (line_resize, line_resize, 1);
		}

		needLine += lines.Count * line_size;

		// build new line part
		while(needLine != 0){
			GameObject newLine = GameObject.Instantiate (line_GO);

			newLine.transform.parent = lineup_T;
			newLine.transform.localPosition = new Vector3 (0, -lines.Count * line_size, 0);
			if (Mathf.Abs (needLine) < Mathf.Abs (line_size)) {
				newLine.transform.localScale = new Vector3 (line_resize, line_resize *Mathf.Abs(needLine / line_size), 1);
				needLine = 0;
			} else {
				newLine.transform.localScale = new Vector3 (line_resize, line_resize, 1);
				needLine += line_size;
			}
			lines.Add (newLine);
		}
	}

	public void setOnTap(Action ontap){
		if (ontap != null) {
			this.title_btn.onTap = ontap;
		}
	}

	/// <summary>
	/// Fades the header parts and the line template, and fades the content only while expanded; the
	/// line_GO colour is copied into segments instantiated from it afterwards.
	/// </summary>
	public void SetAlphaToAllAllComponents(float alpha){
		age_icon_sprite.color = new Color (1, 1, 1, alpha);
		age_time_TC.textmesh.color = new Color (age_time_TC.textmesh.color.r, age_time_TC.textmesh.color.g, age_time_TC.textmesh.color.b, alpha);
		title_TC.textmesh.color = new Color (title_TC.textmesh.color.r, title_TC.textmesh.color.g, title_TC.textmesh.color.b, alpha);
		title_btn_sprite.color = new Color (1, 1, 1, alpha);
		tk2dSprite lineSprite = line_GO.GetComponent<tk2dSprite> ();
		lineSprite.color = new Color (1, 1, 1, alpha);
		bot_line_sprite.color = new Color (1, 1, 1, alpha);
		if (isShowing) {
			background_TC.textmesh.color = new Color (background_TC.textmesh.color.r, background_TC.textmesh.color.g, background_TC.textmesh.color.b, alpha);
			foreach (SubStoryInfo_Prefab substory in substorys) {
				substory.SetAlphaToAllComponents (alpha);
			}
		}
	}

	/// <summary>
	/// Fades only the expandable content, leaving the header untouched.
	/// </summary>
	public void SetAlphaToAllComponents(float alpha){
		background_TC.textmesh.color = new Color (background_TC.textmesh.color.r, background_TC.textmesh.color.g, background_TC.textmesh.color.b, alpha);

		foreach (var substory in substorys) {
			substory.SetAlphaToAllComponents (alpha);
		}
	}

	/// <summary>
	/// Acts only when the container is hidden, so repeated calls do not rebuild the substory icons;
	/// ReleaseIcons is the matching teardown.
	/// </summary>
	public void BuildInfoIcons(float alpha){
		// If Container originally Inactive
		// Build substory Action Icon Image
		if (!info_container.GetActive ()) {
			info_container.SetActive (true);
			foreach (var ssp in substorys) {
				ssp.BuildInfoIcons (alpha);
			}

		}
	}

	public void ReleaseIcons(){
		// Set timeline information icon_action inactive
		if(info_container.GetActive()){
			info_container.SetActive (false);
			foreach (var ssp in substorys) {
				ssp.ReleaseIcons ();
			}
		}
	}

	/// <summary>
	/// Opening first grows the line from 0 to full over animation_cast_time and then fades the
	/// content in. Closing runs the fade backwards first and then shrinks the line to nothing.
	/// Before opening, the content is set transparent and activated.
	/// </summary>
	public void listItemOnclick()               
	{
		bool isOpen = info_container.GetActive ();
		isShowing = !isOpen;
		if(!isOpen) {
			SetAlphaToAllComponents (0);
			BuildInfoIcons (0);
		}

		System.Action<object> LineAction = delegate(object newVal) {
			setUpLine ((float)newVal * needLinePart);
		};
		System.Action<object> FadeAction = delegate(object newVal) {
			float all_alpha = (float)newVal;
			if(all_alpha > 1){
				all_alpha = 1;
			}else if(all_alpha < 0){
				all_alpha = 0;
			}
			background_TC.textmesh.color = new Color (background_TC.textmesh.color.r, background_TC.textmesh.color.g, background_TC.textmesh.color.b, all_alpha);
			
			for (int i = 0; i < substorys.Count; i++) {
				// Staggered alpha: with two substories the value runs from 0 to 2, and at 1.5 the
				// background and first substory are opaque while the second is at 0.5.
				float alpha = (float)newVal - (OFFSETPEREACH * (i+1));
				if(alpha > 1){
					alpha = 1;
				}else if(alpha < 0){
					alpha = 0;
				}
				substorys [i].SetAlphaToAllComponents (alpha);
			}
		};
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", isOpen ? 1f + (substorys.Count * OFFSETPEREACH) : 0f,
			"to", isOpen ? 0f : 1f,
			"looptype", iTween.LoopType.none,
			"time", isOpen ? animation_cast_time * (1f + (substorys.Count * OFFSETPEREACH)) : animation_cast_time,
			"onupdate", isOpen ? FadeAction : LineAction,
			"oncomplete",(Action<object>)((newVal) => {
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", isOpen ? 1f : 0f,
					"to", isOpen ? 0f : 1f + (substorys.Count * OFFSETPEREACH),
					"looptype", iTween.LoopType.none,
					"time", isOpen ? animation_cast_time : animation_cast_time*(1f + (substorys.Count * OFFSETPEREACH)),
					"oncomplete",(Action<object>)((newVal2) => {
					  	// After closing, the container is deactivated; in both directions all
					  	// content alphas end at 1.
					  	if(isOpen){
							ReleaseIcons();
						}  	
						SetAlphaToAllComponents (1);
						background_TC.textmesh.color = new Color (background_TC.textmesh.color.r, background_TC.textmesh.color.g, background_TC.textmesh.color.b, 1);
					}),
					"onupdate",isOpen ? LineAction : FadeAction));
			})
		));
	}

	/// <summary>
	/// Reads isShowing, which flips at the start of a toggle, so the reported size changes before
	/// the animation finishes.
	/// </summary>
	public float getContainerSize(){
		return isShowing ? Mathf.Abs (total_size) : Mathf.Abs (closed_size);
	}

    public bool isInfoContainerShown() {
        return isShowing;
    }

	public float getOldOffset(){
		return old_offset;
	}

	public float getMappingToData(){
		return mappingToData;
	}

	public void setOldOffset(float f){
		old_offset = f;
	}

    static string _HOVER_NAME = "storyline_button_over";
}
