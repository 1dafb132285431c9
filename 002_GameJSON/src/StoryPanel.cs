/*
 * A tappable story panel that shows a story's cover and one item sprite per available stage, with
 * iTween helpers for press, fade, darken and slide animations. SetStory stores the story, enables
 * the collider and calls activateCover. activateCover hides every sprite in panel_Sprites, puts
 * the cover in slot 0 and fills slots 1 onward in the order of the story's availableStages. Each
 * item sprite name is the stage's requiredItemId plus a suffix picked from its cleared flags and
 * the story index. Disable hides all the sprites and turns the collider off again.
 */
using UnityEngine;

public class StoryPanel : Button 
{
	public static bool ran = false;
	public TextContent tc;
	public Story story;	
	public GameObject panel_Obj;
	public tk2dSpriteCollectionData[] Story_Collections;
	public tk2dSpriteCollectionData[] Story_Item_Collections;
	public tk2dSprite[] panel_Sprites;
	public GameObject p_extra;

	/// <summary>
	/// Plays the click sound, then shrinks panel_Obj to 0.98 over 0.05 s and grows it back to 1
	/// when that finishes, giving a press bounce of about 0.1 s.
	/// </summary>
	public void Tapped()
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		ScaleDown(delegate() {
			ScaleUp();
		});
	}

	/// <summary>
	/// Without a callback the Vector3 overload sets z to 1. With a callback the Hash form passes
	/// only x and y, so the oncomplete action can be attached.
	/// </summary>
	public void ScaleDown( System.Action onComplete = null )
	{
		if(onComplete == null){
			iTween.ScaleTo(panel_Obj, new Vector3(0.98f, 0.98f, 1), 0.05f);		
		}else{
			iTween.ScaleTo(panel_Obj, iTween.Hash("x", 0.98f,"y",0.98f, "time",0.05f, "oncomplete", (System.Action<object>)((newVal) => {
				onComplete();
			})) );
		}
	}

	/// <summary>
	/// Returns panel_Obj to full scale over 0.05 s, undoing ScaleDown.
	/// </summary>
	public void ScaleUp()
	{
		iTween.ScaleTo(panel_Obj, new Vector3(1f, 1f, 1f), 0.05f);
	}

	/// <summary>
	/// Alpha is forced to 0 first so the tween always starts from transparent. Each update writes a
	/// white tint with the tweened alpha to every sprite, replacing any earlier colour. Renderer
	/// enabled states are left unchanged.
	/// </summary>
	public void FadeIn()
	{
		foreach(tk2dSprite sprite in panel_Sprites)
		{
			sprite.color = new Color(1f, 1f, 1f, 0f);
		}
		iTween.ValueTo(gameObject, iTween.Hash("time", 0.25f, "from", 0f, "to", 1f, "onupdate", (System.Action<object>)(newVal =>
		{
			foreach(tk2dSprite sprite in panel_Sprites)
			{
				sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}
		})));
	}
	
	/// <summary>
	/// Mirror of FadeIn, from alpha 1 to 0 over 0.25 s with a white tint.
	/// </summary>
	public void FadeOut()
	{
		foreach(tk2dSprite sprite in panel_Sprites)
		{
			sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		iTween.ValueTo(gameObject, iTween.Hash("time", 0.25f, "from", 1f, "to", 0f, "onupdate", (System.Action<object>)(newVal =>
		{
			foreach(tk2dSprite sprite in panel_Sprites)
			{
				sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}
		})));
	}
	
	/// <summary>
	/// Fades panel_Obj to alpha 0.7 over 0.05 s. Lighten reverses it.
	/// </summary>
	public void Darken(System.Action onComplete = null)
	{
		if(onComplete == null){
			iTween.FadeTo(panel_Obj, 0.7f , 0.05f);
		}else{
			iTween.FadeTo(panel_Obj, iTween.Hash("alpha", 0.7f, "time", 0.05f, "oncomplete", (System.Action<object>)((newVal) => {
				onComplete();
			})) );
		}
	}
	
	public void Lighten()
	{
		iTween.FadeTo(panel_Obj, 1f, 0.05f);
	}
	
	/// <summary>
	/// Only pos.x is used and is read in local space. The tween moves this object, not panel_Obj,
	/// over 0.5 s with an easeOutCubic curve.
	/// </summary>
	public void MoveTo(Vector3 pos, System.Action onComplete = null)
	{	
		if(onComplete == null){
			iTween.MoveTo(gameObject, iTween.Hash("x", pos.x, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic) );
		}else{
			iTween.MoveTo(gameObject, iTween.Hash("x", pos.x, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic, "oncomplete", (System.Action<object>)((newVal) => {
				onComplete();
			})) );
		}
	}
	
	/// <summary>
	/// The colour is set after the text, to opaque black.
	/// </summary>
	public void SetText(string s)
	{
		tc.Text = s;
		tc.SetColorText(new Color(0, 0, 0, 1));
	}
	
	/// <summary>
	/// Enables the collider that Disable turns off, so the panel can take taps again.
	/// </summary>
	public void SetStory(Story data)
	{
		collider.enabled = true;
		this.story = data;
		activateCover(story);
	}

	private void activateCover(Story in_Story)
	{
		//Deactivate all cover
		foreach (tk2dSprite s in panel_Sprites)
		{
			s.GetComponent<Renderer>().enabled = false;
		}

		// storyId is 1-based, so storyId 1 gives index 0. The same index chooses the item
		// collection and the switch case below. If the index is not below
		// Story_Collections.Length, the cover keeps whatever sprite it had.
		int loc_Index = in_Story.storyId-1;
		if( loc_Index < Story_Collections.Length) {
			//Activate main cover
			panel_Sprites[0].SetSprite(Story_Collections[loc_Index], "0");
		}
		// The cover slot is shown in every case, even when no new sprite was set.
		if(!panel_Sprites[0].GetComponent<Renderer>().enabled)
			panel_Sprites[0].GetComponent<Renderer>().enabled = true;

		//Activate all floor item
		int loc_Floor = 1;
		// Slot k+1 holds the k-th stage, so panel_Sprites needs at least one entry more than
		// availableStages has.
		foreach (Stage s in in_Story.availableStages)
		{
			// Resets x and y to 0 but keeps z, so offsets set by case 12 do not carry over when
			// the slot shows another stage.
			panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(0,0, panel_Sprites[loc_Floor].gameObject.transform.localPosition.z);

			switch(loc_Index){
				// Index 5 (storyId 6) shows the plain sprite while the normal floor is uncleared
				// and "-Lighten" once both floors are cleared. When only the normal floor is
				// cleared the slot stays hidden. Example: item 40 uncleared gives "40".
				case(5):
					if (s.isNormalFloorCleared)
					{
						if (s.isChallengeFloorCleared)
						{
							panel_Sprites[loc_Floor].SetSprite(Story_Item_Collections[loc_Index], s.requiredItemId.ToString() + "-Lighten");
							if (!panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled)
							{
								panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled = true;
							}
						}
					}
					else
					{
						panel_Sprites[loc_Floor].SetSprite(Story_Item_Collections[loc_Index], s.requiredItemId.ToString());
						if (!panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled)
						{
							panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled = true;
						}
					}
					break;
					
				// Index 11 (storyId 12) is always visible, in three levels. Item 7 gives "7-Lv1"
				// when uncleared, "7-Lv2" when only the normal floor is cleared and "7-Lv3" when
				// both are.
				case(11):
					if(s.isNormalFloorCleared){
						if(s.isChallengeFloorCleared){
							panel_Sprites[loc_Floor].SetSprite(Story_Item_Collections[loc_Index], s.requiredItemId.ToString() + "-Lv3");
							if(!panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled)
								panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled = true;
						}else{
							panel_Sprites[loc_Floor].SetSprite(Story_Item_Collections[loc_Index], s.requiredItemId.ToString() + "-Lv2");
							if(!panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled)
								panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled = true;
						}
						
					}else{						
						panel_Sprites[loc_Floor].SetSprite(Story_Item_Collections[loc_Index], s.requiredItemId.ToString() + "-Lv1");
						if(!panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled)
							panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled = true;
					}
					break;

				// Index 12 (storyId 13) stays hidden until the normal floor is cleared and then
				// shows Lv2 or Lv3. Items 131 to 135 also get fixed local positions from a
				// separate table per level, with z running from -5 to -9.
				case(12):
					if(s.isNormalFloorCleared){
						if(s.isChallengeFloorCleared){
							panel_Sprites[loc_Floor].SetSprite(Story_Item_Collections[loc_Index], s.requiredItemId.ToString() + "-Lv3");
							if(!panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled)
								panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled = true;

							switch(s.requiredItemId){
								case(131):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(-24, 0, -5);
									break;
								case(132):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(45, 0, -6);
									break;
								case(133):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(-158, 0, -7);
									break;
								case(134):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(-95, 0, -8);
									break;
								case(135):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(135, 0, -9);
									break;
								// Other item ids get the same x/y reset as the top of the loop.
								default:									
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(0,0, panel_Sprites[loc_Floor].gameObject.transform.localPosition.z);
									break;
							}
						}else{
							panel_Sprites[loc_Floor].SetSprite(Story_Item_Collections[loc_Index], s.requiredItemId.ToString() + "-Lv2");
							if(!panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled)
								panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled = true;

							switch(s.requiredItemId){
								case(131):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(-25, 0, -5);
									break;
								case(132):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(46, 0, -6);
									break;
								case(133):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(-162, 0, -7);
									break;
								case(134):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(-96, 0, -8);
									break;
								case(135):
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(136, 0, -9);
									break;
								default:									
									panel_Sprites[loc_Floor].gameObject.transform.localPosition = new Vector3(0,0, panel_Sprites[loc_Floor].gameObject.transform.localPosition.z);
									break;
							}
						}
						
					}else{						
						panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled = false;
					}
					break;
				// Every other story hides the item until its normal floor is cleared. It then
				// shows the plain sprite, or the "-Lighten" one once the challenge floor is also
				// cleared.
				default:
					if(s.isNormalFloorCleared){ // Shows as soon as normal floor is cleared
						if(s.isChallengeFloorCleared){ // Lighten up
							panel_Sprites[loc_Floor].SetSprite(Story_Item_Collections[loc_Index], s.requiredItemId.ToString() + "-Lighten");
						}else{ // Normal
							panel_Sprites[loc_Floor].SetSprite(Story_Item_Collections[loc_Index], s.requiredItemId.ToString());
						}
						
						if(!panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled)
							panel_Sprites[loc_Floor].GetComponent<Renderer>().enabled = true;
					}
					break;
			}
			
			loc_Floor += 1;
		}
	}

	public void Disable()
	{
		foreach (tk2dSprite s in panel_Sprites)
		{
			s.GetComponent<Renderer>().enabled = false;
		}
		collider.enabled = false;
	}
}
