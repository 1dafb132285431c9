/*
 * Runs the in-battle tips strip, a set of panels shown one at a time that cycle every
 * switchInterval seconds or by button. Start fills the leader, helper and party skill panels from
 * Labyrinth and PlayerData, removes panels with nothing to show from displayPanel, and leaves only
 * the first one visible. In tutorial mode Start shows only the attribute panel and schedules no
 * automatic cycling. Next and Back move currentIndex and call _ChangeSprite, which wraps the
 * index, shows one panel and reschedules Next.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Overlay_GamePlay_MainMenu_TopTips : iMonoBehaviour
{
	public string[] spritesName;
	private int currentIndex;
	public tk2dSprite target_Sprite;
	public Button nextButton;
	public Button nextButton2;
	public Button backButton;
	public TextMesh teamSkillText;
	public TextMesh teamSkillDesText;
	/// <summary>
	/// Cleared by any button tap, so after a manual change the timed cycling is not restarted.
	/// </summary>
	private bool _autoChange = true;

	public List<GameObject> displayPanel = new List<GameObject> ();
	
	private float switchInterval = 5f;
	
	
	public void Start ()
	{
		nextButton.onTap = () => {
			AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
			_autoChange = false;
			Next ();
		};
		
		nextButton2.onTap = () => {
			AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
			_autoChange = false;
			Next ();
		};
		
		backButton.onTap = () => {
			AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
			_autoChange = false;
			Back ();
		};
		
		if (!Game.tutorialMode) {
			// Starts the automatic cycle; every later step is scheduled from _ChangeSprite.
			Invoke ("Next", switchInterval);
		}

		if (teamSkillText != null) {
			teamSkillText.text = Locale.t ("LABEL_448");
		}//"隊伍技能"

		for (int i = 0; i < displayPanel.Count; i++) {
			if (!Game.tutorialMode) {
				switch (displayPanel [i].name) {
				case "Leader Skill Panel":
					TeamViewSkillPanel teamViewSkillPanel = displayPanel [i].GetComponent<TeamViewSkillPanel> ();

					if (Labyrinth.leaderPassiveSkill != null) {
						if (Labyrinth.playerLeader.cardIcon == null) {
							// With no card icon, the panel shows the Labyrinth leader skill's own
							// name and description, tinted yellow.
							teamViewSkillPanel.Setup (Labyrinth.playerLeader.mData.mData, true, true, Labyrinth.leaderPassiveSkill.description);
							teamViewSkillPanel.label_SkillName_TC.SetColorText (Labyrinth.leaderPassiveSkill.name, new Color(1,1,0, 1));
							teamViewSkillPanel.scrollSkillDescription_TC.text_TC.SetColorText (new Color(1,1,0, 1));
						} else {
							// If the card's own passive differs from the active leader skill, the
							// active skill's text is shown in yellow. If they match, the card's
							// data is used and an empty description is passed.
							if(Labyrinth.playerLeader.mData.mPassiveSkill.skillId != Labyrinth.leaderPassiveSkill.skillId) {
								teamViewSkillPanel.Setup (Labyrinth.playerLeader.mData.mData, true, true, Labyrinth.leaderPassiveSkill.description);
								teamViewSkillPanel.label_SkillName_TC.SetColorText (Labyrinth.leaderPassiveSkill.name, new Color(1,1,0, 1));
								teamViewSkillPanel.scrollSkillDescription_TC.text_TC.SetColorText (new Color(1,1,0, 1));
							} else {
								teamViewSkillPanel.Setup (Labyrinth.playerLeader.mData.mData, true, false, string.Empty);
							}
						}
						teamViewSkillPanel.GetComponentInChildren<CardIcon> ().enableLongTap = false;
					} else {
						displayPanel [i].SetActive(false);
						// Decrementing i after the removal makes the loop revisit this index,
						// which now holds the next panel, so no panel is skipped.
						displayPanel.RemoveAt (i--);
						break;
					}
					// Filled panels are hidden here; only displayPanel[0] is switched back on
					// after the switch statement.
					displayPanel [i].SetActive (false);
					break;
				case "Helper Skill Panel":
					TeamViewSkillPanel teamViewHelperSkillPanel = displayPanel [i].GetComponent<TeamViewSkillPanel> ();

					if (Labyrinth.helperPassiveSkill != null) {
						if (Labyrinth.playerHelper.cardIcon == null) {
							teamViewHelperSkillPanel.Setup (Labyrinth.playerHelper.mData.mData, true, true, Labyrinth.helperPassiveSkill.description);
							teamViewHelperSkillPanel.label_SkillName_TC.SetColorText (Labyrinth.helperPassiveSkill.name, new Color(1,1,0, 1));
							teamViewHelperSkillPanel.scrollSkillDescription_TC.text_TC.SetColorText (new Color(1,1,0, 1));
						} else {
							if(Labyrinth.playerHelper.mData.mPassiveSkill.skillId != Labyrinth.helperPassiveSkill.skillId) {
								teamViewHelperSkillPanel.Setup (Labyrinth.playerHelper.mData.mData, true, true, Labyrinth.helperPassiveSkill.description);
								teamViewHelperSkillPanel.label_SkillName_TC.SetColorText (Labyrinth.helperPassiveSkill.name, new Color(1,1,0, 1));
								teamViewHelperSkillPanel.scrollSkillDescription_TC.text_TC.SetColorText (new Color(1,1,0, 1));
							} else {
								teamViewHelperSkillPanel.Setup (Labyrinth.playerHelper.mData.mData, true, false, string.Empty);
							}
						}
						teamViewHelperSkillPanel.GetComponentInChildren<CardIcon> ().enableLongTap = false;
					} else {
						displayPanel [i].SetActive(false);
						displayPanel.RemoveAt (i--);
						break;
					}
					displayPanel [i].SetActive (false);
					break;
				case "Party Skill Panel":
					if (PlayerData.partySkills.Count() > 0) {
						teamSkillDesText.text = string.Empty;
						teamSkillText.gameObject.SetActive(true);
						teamSkillDesText.gameObject.SetActive(true);
						teamSkillText.text = Locale.t ("LABEL_448");

						foreach (PartySkill partySkill in PlayerData.partySkills) {					
							// Each party skill's description ends with a newline, so two skills
							// give two lines in one text block.
							teamSkillDesText.text += partySkill._teamSkill.description + "\n";
						} //"隊伍技能"
						displayPanel [i].GetComponentInChildren<SkillDescriptionText> ().Setup (teamSkillDesText.text, true);
					}else {
						teamSkillText.gameObject.SetActive(false);
						teamSkillDesText.gameObject.SetActive(false);
						// With no party skills, the labels are hidden and this panel is taken out
						// of the rotation, and i-- again keeps the next panel from being skipped.
						displayPanel.RemoveAt (i--);
					}

					break;
				case "Attribute Restraint":
						displayPanel [i].SetActive (false);
					break;
				default:
					displayPanel [i].SetActive (false);
					break;
				}

				//打開第一版剋制圖
				this.displayPanel [0].SetActive (true);
			} else {
				// In tutorial mode only the attribute panel is shown, and the skill panels stay in
				// the list but hidden.
				switch (displayPanel [i].name) {
				case "Leader Skill Panel":
				case "Helper Skill Panel":
				case "Party Skill Panel":
					displayPanel [i].SetActive (false);
					break;
				case "Attribute Restraint":
						displayPanel [i].SetActive (true);
					break;
				default:
					displayPanel [i].SetActive (false);
					break;
				}
			}
		}
	}
	
	public void Next ()
	{
		currentIndex++;
		_ChangeSprite ();
	}
	
	public void Back ()
	{
		currentIndex--;
		_ChangeSprite ();
	}
	
	private void _ChangeSprite ()
	{
		// Wraps in both directions: Back from index 0 goes to the last panel, and Next past the
		// last panel returns to 0. With three panels, index 3 becomes 0.
		if (currentIndex < 0) {
			currentIndex = displayPanel.Count - 1;
		}
		
		if (currentIndex >= displayPanel.Count) {
			currentIndex = 0;
		}

		for(int i = 0; i < displayPanel.Count; i++)
		{
			if(currentIndex == i)
			{
				displayPanel[i].SetActive(true);
			}	
			else
			{
				displayPanel[i].SetActive(false);
			}
		}
		// Any pending Next is cancelled first, so a manual change restarts the wait instead of
		// adding a second timer.
		CancelInvoke ("Next");
		
		if (_autoChange) {
			Invoke ("Next", switchInterval);
		}
	}
}
