/*
 * Shows the player's current sub-title in a bar. SetBar fills the text, icon and union badge from
 * runtime data, and Enter and Exit slide and fade the bar in and out with iTween. SetBar must run
 * first: Enter stays hidden until isExist is set. SetBar also records the shown id in the static
 * CurrSubNameId, which both its own early-return check and Enter read. Enter reapplies the badge
 * visibility that SetBar computed and starts looping tweens for the light, and Exit stops every
 * tween on the object.
 */
using UnityEngine;
using System;

public class TitleBar : iMonoBehaviour
{
	public tk2dSprite title_Bg;
	public tk2dSprite title_Icon;

	public CardView_MonsterName title_Title;

	public Button unionBadgeBtn;
	public static int CurrSubNameId = -1; //-1 --> not define; 0 --> None
	public tk2dSprite unionBadgeSpr;
	public tk2dSprite unionBadgeLight;
	public Transform unionBadgeLightTF;
	public tk2dSprite unionBadgePS;

	private bool isUnion;
	private bool isExist;
	/// <summary>
	/// True from Enter until Exit; when Enter never ran, Exit does nothing.
	/// </summary>
	private bool isShow;

	/// <summary>
	/// The original text position and scale are captured on the first SetBar only, so each later
	/// call can undo the scaling and centering applied to the previous title.
	/// </summary>
	private bool hasTextOrigin;
	private Vector3 textOriginPos;
	private Vector3 textOriginScale;

	public void SetBar(int subNameId)
	{
		if (isExist && CurrSubNameId == subNameId)
		{
			// reset card will make the title reload
			// while reload, the subNameId should be equal, but fact is not
			// after discussion, allow to reload only subNameId is not equal
			return;
		}
		isExist = true;
		// Widths up to 217 fit. Titles wider by less than 13 are shrunk, and wider ones stay at
		// full size.
		float maxWidth = 217f;
		float maxOffestStep = 13f; 
		title_Title.Setup (TitleData.GetStaticSubTitleName(subNameId), maxWidth, 0f);
		title_Title.text_TM.anchor = TextAnchor.UpperLeft; //reset
		if (!hasTextOrigin)
		{
			hasTextOrigin = true;
			textOriginPos = title_Title.text_TM.transform.localPosition;
			textOriginScale = title_Title.text_TC.transform.localScale;
		}
		title_Title.text_TM.transform.localPosition = textOriginPos;
		title_Title.text_TC.transform.localScale = textOriginScale;

		// Example: a width of 225 lies between 217 and 230, so scale becomes 217 / 225, about
		// 0.964. A width of 240 takes neither branch and stays left-anchored at full size, and a
		// width of exactly 217 also takes neither.
		if (Common.GetAccurateBoundWidth(title_Title.text_TM) > maxWidth && Common.GetAccurateBoundWidth(title_Title.text_TM) < maxWidth + maxOffestStep)
		{  
			float scale = maxWidth / Common.GetAccurateBoundWidth (title_Title.text_TM);
			title_Title.text_TC.transform.localScale = new Vector3 (scale, scale, 1f);
		} 
		else if (Common.GetAccurateBoundWidth(title_Title.text_TM) < maxWidth)
		{
			// Shorter titles are centered by switching to a center anchor at x = 108.5, which is
			// half of maxWidth.
			title_Title.text_TM.anchor = TextAnchor.UpperCenter;
			title_Title.text_TM.transform.localPosition = new Vector3 (maxWidth/2, title_Title.text_TM.transform.localPosition.y, title_Title.text_TM.transform.localPosition.z);
		}

		// Icon, position and CurrSubNameId change only when the sub-name list has entries;
		// otherwise CurrSubNameId keeps its earlier value.
		if (Game.runtimeData.subNameLists != null && Game.runtimeData.subNameLists.Count > 0)
		{
			CurrSubNameId = subNameId;
			int subNameLevel = -1;
			GameJSON.SubName reside = Game.runtimeData.subNameLists.Find(_sn=>_sn.id==subNameId);
			if (reside != null)
			{
				subNameLevel = reside.subNameLevel;
			}

			// An id missing from the list leaves the level at -1, which falls to the default icon.
			switch (subNameLevel)
			{
				case 0 :
					title_Icon.SetSprite("title_icon_copper_small");
					break;
				case 1 :
					title_Icon.SetSprite("title_icon_silver_small");
					break;
				case 2 :
					title_Icon.SetSprite("title_icon_gold_small");
					break;
				default :
					title_Icon.SetSprite("title_icon_small");
					break;
			}
			title_Icon.transform.localPosition = new Vector3(115f, -22f, -1f);
			
			// Titles wider than 180 are placed 16 units further right.
			if (Common.GetAccurateBoundWidth (title_Title.text_TM) > 180f)
			{
				title_Title.transform.localPosition = new Vector3 (151f, -30f, -2f);
			}
			else
			{
				title_Title.transform.localPosition = new Vector3 (135f, -30f, -2f);
			}
		}

		title_Title.text_TC.textmesh.GetComponent<Renderer> ().enabled = true;
		title_Bg.GetComponent<Renderer> ().enabled = true;
		title_Icon.GetComponent<Renderer> ().enabled = true;

		// The tap handler is replaced, not added to, on each call.
		unionBadgeBtn.onTap = () => 
		{
			DialogBuilder builder = new DialogBuilder ();
			builder.SetTitle (Locale.t ("DIALOG_1076"), 0f, 0f);
			builder.AddButton (Locale.t ("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			builder.Show ();
		};

		isUnion = false;
		// isUnion ends true if any entry with logoType 2 has the current UTC time inside its start
		// and end; a later entry cannot clear it.
		for(int i=0; i< Game.runtimeData.inGameSpecialDisplay.Count; i++)
		{
			if (  Game.runtimeData.inGameSpecialDisplay[i].logoType == 2 &&
			      Common.timeWithinPeriod(Common.getDateTime(Game.runtimeData.inGameSpecialDisplay[i].startTime), 
		                                Common.getDateTime(Game.runtimeData.inGameSpecialDisplay[i].endTime),
		                                Common.UtcNow))
			{
				isUnion = true;
			}
		}
		unionBadgeBtn.gameObject.SetActive (isUnion);
		unionBadgeSpr.gameObject.GetComponent<Renderer> ().enabled = isUnion;
		unionBadgeLight.gameObject.GetComponent<Renderer> ().enabled = isUnion;
		unionBadgePS.gameObject.GetComponent<Renderer> ().enabled = isUnion;
	}

	public void Enter()
	{
		// The bar stays hidden when it is already shown, when SetBar never ran, or when the
		// current id is 0.
		if (isShow || !isExist || CurrSubNameId == 0)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		isShow = true;
		title_Title.text_TC.textmesh.GetComponent<Renderer> ().enabled = true;
		title_Bg.GetComponent<Renderer> ().enabled = true;
		title_Icon.GetComponent<Renderer> ().enabled = true;
		unionBadgeBtn.gameObject.SetActive (isUnion);
		unionBadgeSpr.gameObject.GetComponent<Renderer> ().enabled = isUnion;
		unionBadgeLight.gameObject.GetComponent<Renderer> ().enabled = isUnion;
		unionBadgePS.gameObject.GetComponent<Renderer> ().enabled = isUnion;
		_Animation(0f, 1f, 0.25f, true);
	}

	public void Exit()
	{
		// in the case of "enter" is not completed and "exit" should be applied
		// (user enter and exit the page within "enter animation" - total 0.4 second)
		if (!isShow)
		{
			return;
		}

		// Stopping all tweens on the object also ends the endless pulse and rotation loops that
		// Enter started. With a fade delay of 0, the fade-out runs alongside the slide.
		iTween.Stop(gameObject);
		isShow = false;
		_Animation(1f, 0f, 0f);
	}

	public bool IsShown()
	{
		return isShow;
	}

	public bool IsExist()
	{
		return isExist;
	}
	
	/// <summary>
	/// from and to lie between 0 and 1. The bar's y is 100 at 0 and 0 at 1, so Enter moves it from
	/// y 100 to 0 over 0.4 s and Exit moves it back. pos is captured once, so x and z stay fixed.
	/// </summary>
	private void _Animation(float from, float to, float fadeDelay, bool isEnter = false)
	{
		float targetY = 100f;
		Vector3 pos = gameObject.transform.localPosition;

		gameObject.transform.localPosition = new Vector3(pos.x, targetY - targetY * from, pos.z);

		iTween.ValueTo(gameObject, iTween.Hash(
			"time", 0.4f,
			"from", from,
			"to", to,
			"easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<object>)((object newVal) => {
				float val = (float)newVal;
				
				gameObject.transform.localPosition = new Vector3(pos.x, targetY - targetY * val, pos.z);
			}),
			"oncomplete", (System.Action<object>)((object newVal) => {
			})
			));

		// Alpha follows the same 0 to 1 range over 0.15 s after fadeDelay. On Enter the 0.25 s
		// delay makes the fade end at 0.4 s, together with the slide.
		iTween.ValueTo(gameObject, iTween.Hash(
			"delay", fadeDelay,
			"time", 0.15f,
			"from", from,
			"to", to,
			"easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<object>)((object newVal) => {
				float val = (float)newVal;
				
				title_Title.text_TC.renderer.material.color = new Color (1f, 1f, 1f, val);
				title_Bg.color = new Color(1f, 1f, 1f, val);
				title_Icon.color = new Color(1f, 1f, 1f, val);

				unionBadgeSpr.color = new Color(1f, 1f, 1f, val);
				unionBadgeLight.color = new Color(1f, 1f, 1f, val);
				unionBadgePS.color = new Color(1f, 1f, 1f, val);
			}),
			"oncomplete", (System.Action<object>)((object newVal) => {
				// After the fade-in, the alpha of the light and PS sprites ping-pongs between 1
				// and -0.5 every 2.5 s.
				if (isEnter)
				{
					iTween.ValueTo(gameObject, iTween.Hash(
						"time", 2.5f,
						"from", 1f,
						"to", -0.5f,
						"easetype", iTween.EaseType.easeInOutSine,
						"looptype", iTween.LoopType.pingPong,
						"onupdate", (System.Action<object>)((object newnewVal) => {
							float newval = (float)newnewVal;
				
							// Clamping negative values to 0 keeps both sprites fully transparent
							// through the lower third of each swing (0.5 of the 1.5 range).
							newval = Mathf.Max(newval, 0f);
				         		
							unionBadgeLight.color = new Color(1f, 1f, 1f, newval);
				         	unionBadgePS.color = new Color(1f, 1f, 1f, newval);
				         	}
				            )));
				}
			})
			));
		if (isEnter)
		{
			// The badge light turns one full circle every 20 s and keeps looping until Exit stops
			// it.
			iTween.ValueTo(gameObject, iTween.Hash(
				"time", 20f,
				"from", 0f,
				"to", 360f,
				"easetype", iTween.EaseType.linear,
				"looptype", iTween.LoopType.loop,
				"onupdate", (System.Action<object>)((object newnewVal) => {
					float newval = (float)newnewVal;
				
					unionBadgeLightTF.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, newval));
				}
				)));
		}
	}
}
