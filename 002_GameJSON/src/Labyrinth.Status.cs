/*
 * Keeps the battle's status effects and answers questions about the enemies on the field, through
 * static state shared across the Labyrinth class. Good statuses fill up to four slots held in
 * parallel arrays (statuses, icons, transforms, turn-left texts, extra effects); removing one
 * shifts later slots left, hides the last used slot and lowers statusCounter, then moved icons
 * animate from their old home position to the new one. Bad statuses use a second four-slot bar,
 * fever statuses a three-entry list, and each team slot and monster can hold one status of its
 * own. The enemy queries read BattleZoneEnemy, each with its own idea of dead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Labyrinth : MonoBehaviour, TOSProfiler.IProfilingDelegate
{
	/// <summary>
	/// Runs as a coroutine so the icon slot is looked up only after CoroutineControl.wait0 has been
	/// yielded. A status that is not shown (index -1) gets its effect destroyed. The first effect
	/// for a slot becomes that slot's tracked effect along with its offset, and any later one is
	/// parented under it, so it follows when the slot shifts and is destroyed along with it.
	/// </summary>
	private static IEnumerator _AddAdditionalEffectToStatusIcon(PlayerStatus playerStatus, Transform t, Vector3 offSet)
	{
		yield return CoroutineControl.wait0;
		int index = Labyrinth.GetStatusIconIndex(playerStatus);
		if (index == -1)
		{
			UnityEngine.Object.Destroy(t.gameObject);
		}
		else
		{
			t.position = Labyrinth._statusIconT[index].position + offSet;
			if (Labyrinth.additionalIconEffectT[index] == null)
			{
				Labyrinth.additionalIconEffectT[index] = t;
				Labyrinth.additionalEffectOffset[index] = offSet;
			}
			else
			{
				t.parent = Labyrinth.additionalIconEffectT[index];
			}
		}
		yield break;
	}

	
	public void UpdateStatusDuringEndRound()
	{
		// originalSlot[k] records which slot the status now in slot k started in, so moved icons
		// can be animated afterwards; its four entries match the bar's four slots.
		int[] originalSlot = new int[] { 0, 1, 2, 3 };
		for (int i = 0; i < Labyrinth.statusCounter; i++)
		{
			// FunctionCalledEachEndRound returning true drops the status; otherwise only its
			// turn-left text is refreshed.
			if (Labyrinth.status[i].FunctionCalledEachEndRound())
			{
				// Every later status, icon, text and extra effect moves one slot left; the extra
				// effect is reparented to its new slot and placed at that slot's position plus its
				// stored offset.
				for (int j = i; j < Labyrinth.statusCounter - 1; j++)
				{
					Labyrinth.status[j] = Labyrinth.status[j + 1];
					Labyrinth.statusIconKIcon[j].SetIcon(Labyrinth.statusIconKIcon[j + 1].iconIndex);
					originalSlot[j] = originalSlot[j + 1];
					Labyrinth._statusTurnLeftText[j].text = Labyrinth._statusTurnLeftText[j + 1].text;
					Labyrinth._statusMono[j].status = Labyrinth._statusMono[j + 1].status;
					if (Labyrinth.additionalIconEffectT[j + 1] != null)
					{
						Labyrinth.additionalEffectOffset[j] = Labyrinth.additionalEffectOffset[j + 1];
						Labyrinth.additionalIconEffectT[j] = Labyrinth.additionalIconEffectT[j + 1];
						Labyrinth.additionalIconEffectT[j + 1] = null;
						Labyrinth.additionalIconEffectT[j].parent = Labyrinth._statusIconT[j];
						Labyrinth.additionalIconEffectT[j].position = Labyrinth._statusIconT[j].position + Labyrinth.additionalEffectOffset[j];
					}
				}
				Labyrinth._statusIconGO[Labyrinth.statusCounter - 1].SetActive(false);
				if (Labyrinth.additionalIconEffectT[Labyrinth.statusCounter - 1] != null)
				{
					UnityEngine.Object.Destroy(Labyrinth.additionalIconEffectT[Labyrinth.statusCounter - 1].gameObject);
				}
				// i-- makes the loop re-check slot i, which now holds the status that was behind
				// it.
				Labyrinth.statusCounter--;
				i--;
			}
			else
			{
				Labyrinth._statusTurnLeftText[i].text = Labyrinth.status[i].turnLeftDisplay;
			}
		}
		// Example: with four statuses and slot 1 expiring, originalSlot becomes {0,2,3,3} and
		// statusCounter 3; slots 1 and 2 are snapped to the old home positions of slots 2 and 3
		// and then animated toward their own.
		for (int k = 0; k < Labyrinth.statusCounter; k++)
		{
			if (originalSlot[k] != k)
			{
				Labyrinth._statusIconT[k].position = Labyrinth._statusIconOriPos[originalSlot[k]];
				if (Labyrinth._statusIconGO[k].GetActive())
				{
					// Only an active icon is animated; an inactive one is simply placed at its
					// home position.
					Labyrinth._statusIconGO[k].AddComponent<Animate_TransformTarget>().Init(new Vector3(0f, 10f, 0f), Labyrinth._statusIconOriPos[k], -1f, AniEndAction.DESTROY_GAMEOBJECT, null);
				}
				else
				{
					Labyrinth._statusIconGO[k].transform.position = Labyrinth._statusIconOriPos[k];
				}
			}
		}
		// The bad-status bar is compacted the same way, but its icons shift by copying mesh UVs,
		// it has no extra effects, and every moved icon is animated.
		int[] originalBadSlot = new int[] { 0, 1, 2, 3 };
		for (int l = 0; l < Labyrinth.statusBadCounter; l++)
		{
			if (Labyrinth.statusBad[l].FunctionCalledEachEndRound())
			{
				for (int m = l; m < Labyrinth.statusBadCounter - 1; m++)
				{
					Labyrinth.statusBad[m] = Labyrinth.statusBad[m + 1];
					Labyrinth._statusBadIconMesh[m].uv = Labyrinth._statusBadIconMesh[m + 1].uv;
					originalBadSlot[m] = originalBadSlot[m + 1];
					this._statusBadTurnLeftText[m].text = this._statusBadTurnLeftText[m + 1].text;
					Labyrinth._statusBadMono[m].status = Labyrinth._statusBadMono[m + 1].status;
				}
				Labyrinth._statusBadIconGO[Labyrinth.statusBadCounter - 1].SetActive(false);
				Labyrinth.statusBadCounter--;
				l--;
			}
			else
			{
				this._statusBadTurnLeftText[l].text = Labyrinth.statusBad[l].turnLeftDisplay;
			}
		}
		for (int n = 0; n < Labyrinth.statusBadCounter; n++)
		{
			if (originalBadSlot[n] != n)
			{
				Labyrinth._statusBadIconT[n].position = Labyrinth._statusBadIconOriPos[originalBadSlot[n]];
				Labyrinth._statusBadIconGO[n].AddComponent<Animate_TransformTarget>().Init(new Vector3(0f, 10f, 0f), Labyrinth._statusBadIconOriPos[n], -1f, AniEndAction.DESTROY_GAMEOBJECT, null);
			}
		}
		// A monster's single status is cleared when it ends, and its icon object is destroyed if
		// there is one.
		for (int monsterIndex = 0; monsterIndex < Labyrinth.LevelPlayerMonster.Count; monsterIndex++)
		{
			if (Labyrinth.LevelPlayerMonster[monsterIndex].singlePlayerStatus != null && Labyrinth.LevelPlayerMonster[monsterIndex].singlePlayerStatus.FunctionCalledEachEndRound())
			{
				if (Labyrinth.LevelPlayerMonster[monsterIndex].singlePlayerStatusT != null)
				{
					UnityEngine.Object.Destroy(Labyrinth.LevelPlayerMonster[monsterIndex].singlePlayerStatusT.gameObject);
				}
				Labyrinth.LevelPlayerMonster[monsterIndex].singlePlayerStatus = null;
			}
		}
		// Fever statuses are compacted over the whole array with a null put at the end, so the
		// first statusFeverCounter entries stay filled; feverIndex-- re-checks the entry that
		// moved in.
		for (int feverIndex = 0; feverIndex < Labyrinth.statusFever.Length; feverIndex++)
		{
			if (Labyrinth.statusFever[feverIndex] != null && Labyrinth.statusFever[feverIndex].FunctionCalledEachEndRound())
			{
				for (int f = feverIndex; f < Labyrinth.statusFever.Length - 1; f++)
				{
					Labyrinth.statusFever[f] = Labyrinth.statusFever[f + 1];
				}
				Labyrinth.statusFever[Labyrinth.statusFever.Length - 1] = null;
				Labyrinth.statusFeverCounter--;
				feverIndex--;
			}
		}
		// Team-slot statuses are only set to null when they end; nothing shifts, because each is
		// indexed by its team slot.
		for (int monsterStatusIndex = 0; monsterStatusIndex < Labyrinth.playerMonsterStatus.Length; monsterStatusIndex++)
		{
			if (Labyrinth.playerMonsterStatus[monsterStatusIndex] != null && Labyrinth.playerMonsterStatus[monsterStatusIndex].FunctionCalledEachEndRound())
			{
				Labyrinth.playerMonsterStatus[monsterStatusIndex] = null;
			}
		}
	}

	
	/// <summary>
	/// Accepts a status for one team slot only when that slot is empty and the first level monster
	/// on that team slot has the status's monster id. A filled slot keeps its status and the new
	/// one is ignored; a mismatched id, or no monster on that slot, also drops it, and in each of
	/// these cases Activate is never called.
	/// </summary>
	public void AddPlayerMonsterStatus(PlayerStatus inStatus, bool save = true)
	{
		if (Labyrinth.playerMonsterStatus[inStatus.indexForPlayerMonsterStatus] != null)
		{
			return;
		}
		bool monsterFound = false;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Null monsters are logged and skipped instead of ending the search.
			if (Labyrinth.LevelPlayerMonster[i] == null)
			{
				Debug.LogError(" NULL Monster index : " + i);
			}
			else if (Labyrinth.LevelPlayerMonster[i]._team == inStatus.indexForPlayerMonsterStatus)
			{
				if (Labyrinth.LevelPlayerMonster[i].mData.id == inStatus.monsterIdForForPlayerMonsterStatus)
				{
					monsterFound = true;
					break;
				}
				// The first monster on the slot decides: a wrong id logs and returns without
				// checking any other monster.
				Debug.LogError(string.Concat(new object[]
				{
					" Wrong Monster id : ",
					i,
					" -  mid : ",
					Labyrinth.LevelPlayerMonster[i].mData.id,
					" --  inStatusID :  ",
					inStatus.monsterIdForForPlayerMonsterStatus
				}));
				return;
			}
		}
		if (!monsterFound)
		{
			return;
		}
		Labyrinth.playerMonsterStatus[inStatus.indexForPlayerMonsterStatus] = inStatus;
		inStatus.Activate();
		// Only at this point does the status become live and, by default, saved.
		if (save)
		{
			RestoreGameplay.SaveGame(false);
		}
	}

	
	/// <summary>
	/// A status that can combine is merged into the first shown status with the same grouping, if
	/// that one can combine too; merging returns at once, without Activate or a save. If the first
	/// match cannot combine, the search stops and the new status is added as a separate one.
	/// </summary>
	public void AddStatus(PlayerStatus inStatus, bool save = true)
	{
		if (inStatus.canCombineNum > 0)
		{
			for (int i = 0; i < Labyrinth.statusCounter; i++)
			{
				if (Labyrinth.status[i].grouping == inStatus.grouping)
				{
					if (Labyrinth.status[i].canCombineNum > 0)
					{
						Labyrinth.status[i].Combine(inStatus);
						return;
					}
					break;
				}
			}
		}
		inStatus.Activate();
		if (Labyrinth.statusCounter < 4)
		{
			Labyrinth.status[Labyrinth.statusCounter] = inStatus;
			Labyrinth._statusMono[Labyrinth.statusCounter].status = inStatus;
			Labyrinth._statusIconGO[Labyrinth.statusCounter].SetActive(true);
			Labyrinth._statusTurnLeftText[Labyrinth.statusCounter].text = Labyrinth.status[Labyrinth.statusCounter].turnLeftDisplay;
			Labyrinth.statusIconKIcon[Labyrinth.statusCounter].SetIcon(inStatus.iconIndex);
			// While a saved game is being restored, the icon animation starts after a short delay
			// instead of now.
			if (RestoreGameplay.isRestoring)
			{
				base.StartCoroutine(this.DelayAddStatusIcon(inStatus.id, inStatus.iconIndex));
			}
			else if (inStatus.id == 0x70E && (int)inStatus.iconIndex == 0)
			{
				new AnimateScaleOnce_Spring().Init(Labyrinth._statusIconT[Labyrinth.statusCounter], 1f, 1f, 1f, 0.01f, AniEndAction.DESTROY_SCRIPT, delegate(Transform t)
				{
					if (t != null)
					{
						t.localScale = new Vector3(0f, 0f, 0f);
					}
				});
			}
			else
			{
				new AnimateScaleOnce_Spring().Init(Labyrinth._statusIconT[Labyrinth.statusCounter], 10f, 10f, 1f, 0.5f, AniEndAction.DESTROY_SCRIPT, new VoidDelegateT(AniLib.OneScale));
			}
			// The counter rises only after every slot array is filled, because all the lines above
			// use it as the new slot's index.
			Labyrinth.statusCounter++;
		}
		else
		{
			// With four statuses already shown, the oldest is dropped: slot 0 is deactivated,
			// slots 1 to 3 shift down with their icons, texts and extra effects, and the new
			// status takes slot 3.
			Labyrinth.status[0].DeActivate();
			for (int i = 0; i < 3; i++)
			{
				Labyrinth.statusIconKIcon[i].SetIcon(Labyrinth.statusIconKIcon[i + 1].iconIndex);
				if (Labyrinth.additionalIconEffectT[i + 1] != null)
				{
					Labyrinth.additionalEffectOffset[i] = Labyrinth.additionalEffectOffset[i + 1];
					Labyrinth.additionalIconEffectT[i] = Labyrinth.additionalIconEffectT[i + 1];
					Labyrinth.additionalIconEffectT[i + 1] = null;
					Labyrinth.additionalIconEffectT[i].parent = Labyrinth._statusIconT[i];
					Labyrinth.additionalIconEffectT[i].position = Labyrinth._statusIconT[i].position + Labyrinth.additionalEffectOffset[i];
				}
				Labyrinth.status[i] = Labyrinth.status[i + 1];
				Labyrinth._statusMono[i].status = Labyrinth.status[i];
				Labyrinth._statusTurnLeftText[i].text = Labyrinth._statusTurnLeftText[i + 1].text;
			}
			Labyrinth.statusIconKIcon[3].SetIcon(inStatus.iconIndex);
			Labyrinth.status[3] = inStatus;
			Labyrinth._statusMono[3].status = inStatus;
			Labyrinth._statusTurnLeftText[3].text = Labyrinth.status[3].turnLeftDisplay;
			new AnimateScaleOnce_Spring().Init(Labyrinth._statusIconT[3], 10f, 10f, 1f, 0.5f, AniEndAction.GOTO_AND_PLAY, null);
		}
		if (save)
		{
			RestoreGameplay.SaveGame(false);
		}
	}

	
	/// <summary>
	/// Waits 0.2 seconds and then makes the same animation choice as AddStatus, but only if fewer
	/// than four statuses are shown at that time; it reads statusCounter when it resumes, not when
	/// it was started.
	/// </summary>
	private IEnumerator DelayAddStatusIcon(int id, IconIndex icon)
	{
		yield return new WaitForSeconds(0.2f);
		if (Labyrinth.statusCounter < 4)
		{
			if (id == 0x70E && (int)icon == 0)
			{
				new AnimateScaleOnce_Spring().Init(Labyrinth._statusIconT[Labyrinth.statusCounter], 1f, 1f, 1f, 0.01f, AniEndAction.DESTROY_SCRIPT, delegate(Transform t)
				{
					if (t != null)
					{
						t.localScale = new Vector3(0f, 0f, 0f);
					}
				});
			}
			else
			{
				new AnimateScaleOnce_Spring().Init(Labyrinth._statusIconT[Labyrinth.statusCounter], 10f, 10f, 1f, 0.5f, AniEndAction.DESTROY_SCRIPT, new VoidDelegateT(AniLib.OneScale));
			}
		}
		yield break;
	}

	
	/// <summary>
	/// Clears team-slot statuses, the good-status bar and every monster's single status, and the
	/// bad-status bar unless includeBadStatus is false; fever statuses are left alone. Bar entries
	/// are deactivated and hidden, but the arrays keep their references and only the counters
	/// reset.
	/// </summary>
	public static void DeActivateAllStatus(bool includeBadStatus = true)
	{
		for (int i = 0; i < Labyrinth.playerMonsterStatus.Length; i++)
		{
			if (Labyrinth.playerMonsterStatus[i] != null)
			{
				Labyrinth.playerMonsterStatus[i].DeActivate();
				Labyrinth.playerMonsterStatus[i] = null;
			}
		}
		for (int j = 0; j < Labyrinth.statusCounter; j++)
		{
			Labyrinth._statusIconGO[j].SetActive(false);
			Labyrinth.status[j].DeActivate();
		}
		Labyrinth.statusCounter = 0;
		for (int k = 0; k < Labyrinth.LevelPlayerMonster.Count; k++)
		{
			if (Labyrinth.LevelPlayerMonster[k].singlePlayerStatus != null)
			{
				Labyrinth.LevelPlayerMonster[k].DeActivateSinglePlayerStatus();
			}
		}
		if (includeBadStatus)
		{
			for (int l = 0; l < Labyrinth.statusBadCounter; l++)
			{
				Labyrinth._statusBadIconGO[l].SetActive(false);
				Labyrinth.statusBad[l].DeActivate();
			}
			Labyrinth.statusBadCounter = 0;
		}
	}

	
	/// <summary>
	/// Indexes outside playerMonsterStatus are skipped; each valid one is deactivated and emptied.
	/// </summary>
	public static void DeActivatePlayerMonsterStatus(int[] statusIndex)
	{
		for (int i = 0; i < statusIndex.Length; i++)
		{
			if (statusIndex[i] >= 0 && statusIndex[i] < Labyrinth.playerMonsterStatus.Length)
			{
				Labyrinth.playerMonsterStatus[statusIndex[i]].DeActivate();
				Labyrinth.playerMonsterStatus[statusIndex[i]] = null;
			}
		}
	}

	
	/// <summary>
	/// Removes the listed good-status slots and compacts the bar as UpdateStatusDuringEndRound
	/// does. statusIndex is changed in place: the removed entry becomes -1 and then every entry is
	/// lowered by one, so the rest keep pointing at the same statuses after the shift. Example:
	/// {1,3} with four statuses becomes {-2,2} once slot 1 goes, and the old slot 3, now slot 2, is
	/// found next.
	/// </summary>
	public static void DeActivateStatus(int[] statusIndex)
	{
		int[] originalSlot = new int[] { 0, 1, 2, 3 };
		for (int i = 0; i < Labyrinth.statusCounter; i++)
		{
			if (Extensions.Contains(statusIndex, i))
			{
				int slot = i;
				Labyrinth.status[slot].DeActivate();
				statusIndex[Array.IndexOf<int>(statusIndex, slot)] = -1;
				for (int j = 0; j < statusIndex.Length; j++)
				{
					statusIndex[j]--;
				}
				while (slot < Labyrinth.statusCounter - 1)
				{
					Labyrinth.status[slot] = Labyrinth.status[slot + 1];
					Labyrinth.statusIconKIcon[slot].SetIcon(Labyrinth.statusIconKIcon[slot + 1].iconIndex);
					originalSlot[slot] = originalSlot[slot + 1];
					Labyrinth._statusTurnLeftText[slot].text = Labyrinth._statusTurnLeftText[slot + 1].text;
					Labyrinth._statusMono[slot].status = Labyrinth._statusMono[slot + 1].status;
					if (Labyrinth.additionalIconEffectT[slot + 1] != null)
					{
						Labyrinth.additionalEffectOffset[slot] = Labyrinth.additionalEffectOffset[slot + 1];
						Labyrinth.additionalIconEffectT[slot] = Labyrinth.additionalIconEffectT[slot + 1];
						Labyrinth.additionalIconEffectT[slot + 1] = null;
						Labyrinth.additionalIconEffectT[slot].parent = Labyrinth._statusIconT[slot];
						Labyrinth.additionalIconEffectT[slot].position = Labyrinth._statusIconT[slot].position + Labyrinth.additionalEffectOffset[slot];
					}
					slot++;
				}
				Labyrinth._statusIconGO[Labyrinth.statusCounter - 1].SetActive(false);
				if (Labyrinth.additionalIconEffectT[Labyrinth.statusCounter - 1] != null)
				{
					UnityEngine.Object.Destroy(Labyrinth.additionalIconEffectT[Labyrinth.statusCounter - 1].gameObject);
				}
				Labyrinth.statusCounter--;
				// Re-check this slot, which now holds the status shifted in from behind.
				i--;
			}
			else
			{
				Labyrinth._statusTurnLeftText[i].text = Labyrinth.status[i].turnLeftDisplay;
			}
		}
		for (int k = 0; k < Labyrinth.statusCounter; k++)
		{
			if (originalSlot[k] != k)
			{
				Labyrinth._statusIconT[k].position = Labyrinth._statusIconOriPos[originalSlot[k]];
				if (Labyrinth._statusIconGO[k].GetActive())
				{
					Labyrinth._statusIconGO[k].AddComponent<Animate_TransformTarget>().Init(new Vector3(0f, 10f, 0f), Labyrinth._statusIconOriPos[k], -1f, AniEndAction.DESTROY_GAMEOBJECT, null);
				}
				else
				{
					Labyrinth._statusIconGO[k].transform.position = Labyrinth._statusIconOriPos[k];
				}
			}
		}
	}

	
	/// <summary>
	/// Wraps the single status in an array and passes it to the array overload below.
	/// </summary>
	public static void DeActivateStatus(PlayerStatus inputStatus)
	{
		Labyrinth.DeActivateStatus(new PlayerStatus[] { inputStatus });
	}

	
	/// <summary>
	/// Turns statuses into bar slots through GetStatusIconIndex; a status not on the bar gives -1,
	/// which never matches a slot because the later decrements only lower it. An empty input
	/// changes nothing.
	/// </summary>
	public static void DeActivateStatus(PlayerStatus[] inputStatus)
	{
		List<int> iconIndexes = new List<int>();
		for (int i = 0; i < inputStatus.Length; i++)
		{
			iconIndexes.Add(GetStatusIconIndex(inputStatus[i]));
		}
		if (iconIndexes.Count > 0)
		{
			Labyrinth.DeActivateStatus(iconIndexes.ToArray());
		}
	}

	
	public static PlayerStatus GetPlayerMonsterStatus(int index)
	{
		// No range or null check: an index outside playerMonsterStatus throws, and an empty slot
		// returns null.
		return Labyrinth.playerMonsterStatus[index];
	}

	
	/// <summary>
	/// Searches only the shown good statuses; bad, fever, team-slot and single statuses are not
	/// included. A status matches when its grouping shares at least one element with the one given,
	/// and the result is an empty array, not null, when nothing matches.
	/// </summary>
	public static PlayerStatus[] GetPlayerStatus(int[] grouping)
	{
		List<PlayerStatus> matchingStatus = new List<PlayerStatus>();
		for (int i = 0; i < Labyrinth.statusCounter; i++)
		{
			if (ArrayLib.HaveMutualElement(Labyrinth.status[i].grouping, grouping))
			{
				matchingStatus.Add(Labyrinth.status[i]);
			}
		}
		return matchingStatus.ToArray();
	}

	
	/// <summary>
	/// Unlike AddStatus, bad statuses never combine, are always activated first, and are saved only
	/// when save is true.
	/// </summary>
	public void AddStatusBad(PlayerStatus inStatus, bool save = false)
	{
		inStatus.Activate();
		if (Labyrinth.statusBadCounter < 4)
		{
			Labyrinth.statusBad[Labyrinth.statusBadCounter] = inStatus;
			Labyrinth._statusBadMono[Labyrinth.statusBadCounter].status = inStatus;
			Labyrinth._statusBadIconGO[Labyrinth.statusBadCounter].SetActive(false);
			this._statusBadTurnLeftText[Labyrinth.statusBadCounter].text = Labyrinth.statusBad[Labyrinth.statusBadCounter].turnLeftDisplay;
			if (RestoreGameplay.isRestoring)
			{
				base.StartCoroutine(this.DelayAddStatusBadIcon());
			}
			else
			{
				new AnimateScaleOnce_Spring().Init(Labyrinth._statusBadIconT[Labyrinth.statusBadCounter], 10f, 10f, 1f, 0.5f, AniEndAction.DESTROY_SCRIPT, new VoidDelegateT(AniLib.OneScale));
			}
			Labyrinth.statusBadCounter++;
		}
		else
		{
			// Full bar: the oldest bad status is deactivated and the rest shift down in the status
			// and mono arrays, with the new one in slot 3.
			Labyrinth.statusBad[0].DeActivate();
			for (int i = 0; i < 3; i++)
			{
				Labyrinth.statusBad[i] = Labyrinth.statusBad[i + 1];
				Labyrinth._statusBadMono[i].status = Labyrinth.statusBad[i];
			}
			Labyrinth.statusBad[3] = inStatus;
			Labyrinth._statusBadMono[3].status = inStatus;
			this._statusBadTurnLeftText[3].text = Labyrinth.statusBad[3].turnLeftDisplay;
			new AnimateScaleOnce_Spring().Init(Labyrinth._statusBadIconT[3], 10f, 10f, 1f, 0.5f, AniEndAction.GOTO_AND_PLAY, null);
		}
		if (save)
		{
			RestoreGameplay.SaveGame(false);
		}
	}

	
	/// <summary>
	/// Waits 0.2 seconds, then springs the bad-status icon in the slot that statusBadCounter names
	/// when the coroutine resumes.
	/// </summary>
	private IEnumerator DelayAddStatusBadIcon()
	{
		yield return new WaitForSeconds(0.2f);
		new AnimateScaleOnce_Spring().Init(Labyrinth._statusBadIconT[Labyrinth.statusBadCounter], 10f, 10f, 1f, 0.5f, AniEndAction.DESTROY_SCRIPT, new VoidDelegateT(AniLib.OneScale));
		yield break;
	}

	
	public static void DeActivateAllBadStatus()
	{
		for (int i = 0; i < Labyrinth.statusBadCounter; i++)
		{
			Labyrinth._statusBadIconGO[i].SetActive(false);
			Labyrinth.statusBad[i].DeActivate();
		}
		Labyrinth.statusBadCounter = 0;
	}

	
	/// <summary>
	/// At most three fever statuses are kept; a fourth is still activated but not stored, so
	/// neither the end-of-round update nor DeActivateAllFeverStatus reaches it.
	/// </summary>
	public void AddStatusFever(PlayerStatus inStatus, bool save = false)
	{
		inStatus.Activate();
		if (Labyrinth.statusFeverCounter < 3)
		{
			Labyrinth.statusFever[Labyrinth.statusFeverCounter] = inStatus;
			Labyrinth.statusFeverCounter++;
		}
		if (save)
		{
			RestoreGameplay.SaveGame(false);
		}
	}

	
	public static void DeActivateAllFeverStatus()
	{
		// Relies on the first statusFeverCounter entries being filled, which the compaction in
		// UpdateStatusDuringEndRound keeps true.
		for (int i = 0; i < Labyrinth.statusFeverCounter; i++)
		{
			Labyrinth.statusFever[i].DeActivate();
			Labyrinth.statusFever[i] = null;
		}
		Labyrinth.statusFeverCounter = 0;
	}

	
	/// <summary>
	/// Stored on the Labyrinth instance, so Labyrinth.instance must be set; a value of 0 or less
	/// turns off the split combo rate in GetComboDamageRate.
	/// </summary>
	public static int belowThisComboUseOtherComboMultiplier
	{
		get
		{
			return Labyrinth.instance._belowThisComboUseOtherComboMultiplier.Value;
		}
		set
		{
			Labyrinth.instance._belowThisComboUseOtherComboMultiplier.Value = value;
		}
	}

	
	public static float comboMultiplierIfBelowCombo
	{
		get
		{
			return Labyrinth.instance._comboMultiplierIfBelowCombo.Value;
		}
		set
		{
			Labyrinth.instance._comboMultiplierIfBelowCombo.Value = value;
		}
	}

	
	/// <summary>
	/// Combos below the threshold count at comboMultiplierIfBelowCombo and the rest at the normal
	/// comboDamageMultiplier. Example: threshold 3, low rate 0.5, normal rate 0.25 and 5 combos
	/// give 3 × 0.5 + 2 × 0.25 = 2.0; with 2 combos the result is 2 × 0.5 = 1.0.
	/// </summary>
	public static float GetComboDamageRate(int numOfNormalCombo, int numOfAdditionalCombo)
	{
		int totalCombo = numOfNormalCombo + numOfAdditionalCombo;
		// A threshold of 0 or less means every combo uses the normal multiplier.
		if (Labyrinth.belowThisComboUseOtherComboMultiplier <= 0)
		{
			return (float)totalCombo * Labyrinth.protectedData.comboDamageMultiplier.Value;
		}
		if (totalCombo < Labyrinth.belowThisComboUseOtherComboMultiplier)
		{
			return (float)totalCombo * Labyrinth.comboMultiplierIfBelowCombo;
		}
		return (float)Labyrinth.belowThisComboUseOtherComboMultiplier * Labyrinth.comboMultiplierIfBelowCombo + (float)(totalCombo - Labyrinth.belowThisComboUseOtherComboMultiplier) * Labyrinth.protectedData.comboDamageMultiplier.Value;
	}

	
	/// <summary>
	/// True when every enemy's isDead flag is set, and also for an empty enemy list; HP is not
	/// looked at.
	/// </summary>
	public static bool CheckIfAllDead()
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (!Labyrinth.BattleZoneEnemy[i].isDead)
			{
				return false;
			}
		}
		return true;
	}

	
	/// <summary>
	/// A wave is finished only when nothing blocks the move and no enemy has HP left, extra HP
	/// bars, a pending evolution or the cannotDie flag.
	/// </summary>
	public static bool CanMoveToNextWave()
	{
		if (Labyrinth.blockMoveToNextWave.isTrue)
		{
			return false;
		}
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0f || (Labyrinth.BattleZoneEnemy[i].additionalHPBar != null && Labyrinth.BattleZoneEnemy[i].additionalHPBar.Length > 0) || Labyrinth.BattleZoneEnemy[i].mData.haveEvolution || Labyrinth.BattleZoneEnemy[i].cannotDie)
			{
				return false;
			}
		}
		return true;
	}

	
	/// <summary>
	/// Counts by HP only; the hided flag is not checked.
	/// </summary>
	public static int GetNumNotDeadOrHided()
	{
		int aliveCount = 0;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0f)
			{
				aliveCount++;
			}
		}
		return aliveCount;
	}

	
	/// <summary>
	/// Two passes: the first sizes the array and the second fills it with each live enemy's
	/// monsterIndex, not its position in BattleZoneEnemy; GetBattleZoneEnemyIndexFromOriginalIndex
	/// converts back.
	/// </summary>
	public static int[] GetEnemyNotDeadOrHidedIndex()
	{
		int aliveCount = 0;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0f)
			{
				aliveCount++;
			}
		}
		int[] aliveIndexes = new int[aliveCount];
		aliveCount = 0;
		for (int j = 0; j < Labyrinth.BattleZoneEnemy.Count; j++)
		{
			if (Labyrinth.BattleZoneEnemy[j].mData.mCurrentHP > 0f)
			{
				aliveIndexes[aliveCount++] = Labyrinth.BattleZoneEnemy[j].mData.monsterIndex;
			}
		}
		return aliveIndexes;
	}

	
	/// <summary>
	/// Enemies that are dead, waiting to die or equal to the given one are ignored; with null, only
	/// dead and waiting enemies are ignored.
	/// </summary>
	public static bool CheckIfAllDeadExcept(EnemyInstance enemyInstance)
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (!Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].waitingToDie && enemyInstance != Labyrinth.BattleZoneEnemy[i])
			{
				return false;
			}
		}
		return true;
	}

	
	/// <summary>
	/// Passing null affects every enemy. Clearing isDead and cannotDie while setting waitingToDie
	/// makes the enemies count as gone for NumEnemyLeft, HaveEnemyLeft and CheckIfAllDeadExcept.
	/// </summary>
	public static void ForceAllWaitToDie(EnemyInstance exceptThis = null)
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (Labyrinth.BattleZoneEnemy[i] != exceptThis)
			{
				Labyrinth.BattleZoneEnemy[i].cannotDie = false;
				Labyrinth.BattleZoneEnemy[i].isDead = false;
				Labyrinth.BattleZoneEnemy[i].waitingToDie = true;
			}
		}
	}

	
	/// <summary>
	/// Opens the in-battle menu and disables other GUI buttons; WhenMenuClose is handed to
	/// GameMenuLayer.Show as the close callback and undoes each step.
	/// </summary>
	public static void CallMenuFunction(Transform t = null)
	{
		EnemyAttributeDescription.UnDisplay();
		ChatBubbleController.Activate(false);
		Labyrinth.overlayMenuEnabled = true;
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		RestoreGameplay.EnableMenu();
		GameMenuLayer.Show(new Action(Labyrinth.WhenMenuClose));
		GUILibObject.DisableGUIButton();
	}

	
	public static void WhenMenuClose()
	{
		ChatBubbleController.Deactivate();
		Labyrinth.overlayMenuEnabled = false;
		GUILibObject.EnableGUIButton();
		RestoreGameplay.DisableMenu();
		// MyTerrain may be absent, so its effect is reapplied only when an instance exists.
		if (MyTerrain.instance != null)
		{
			MyTerrain.instance.SetEffect();
		}
		Labyrinth.UpdateChatNum(ChatBubbleController.GetBadgeCount());
	}

	
	public static bool HaveEnemyLeft(EnemyInstance except = null)
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (!Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].waitingToDie && Labyrinth.BattleZoneEnemy[i] != except)
			{
				return true;
			}
		}
		return false;
	}

	
	public static int NumEnemyLeft()
	{
		int enemyLeftCount = 0;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (!Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].waitingToDie)
			{
				enemyLeftCount++;
			}
		}
		return enemyLeftCount;
	}

	
	/// <summary>
	/// Unlike CheckIfAllDead, this goes by HP and also treats a hidden enemy as still present.
	/// </summary>
	public static bool IsAllEnemyDead()
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0f || Labyrinth.BattleZoneEnemy[i].hided)
			{
				return false;
			}
		}
		return true;
	}

	
	public static bool IsAnyEnemyEscapedThisTurn()
	{
		// Null entries are skipped.
		return Labyrinth.BattleZoneEnemy.Any((EnemyInstance e) => e != null && e.escapedThisTurn);
	}

	
	/// <summary>
	/// width and height are set to the enemy's size in GUI units without scale, while the drawn
	/// picture does use scale. The UV crops a horizontally centred strip of the texture: with
	/// monster.width 2 and a 512-pixel-wide texture the strip is 170/512 ≈ 0.332 wide and starts at
	/// 0.5 − 0.166 = 0.334. A skin id other than 0 replaces the size with the skin's.
	/// </summary>
	public static Transform DrawGUIEnemy(int monsterID, ref float width, ref float height, float scale = 1f, int skinId = 0)
	{
		float unitWidth = 0.1171875f;
		Monster monster = new Monster(monsterID);
		if (skinId != 0)
		{
			MonsterSkinInfo skinInfoWithSkinId = MonsterSkinManager.GetInstance().GetSkinInfoWithSkinId(skinId);
			monster.width = skinInfoWithSkinId.width;
			monster.height = skinInfoWithSkinId.height;
		}
		width = monster.width * GUILibObject.width * unitWidth;
		height = monster.height * GUILibObject.width * unitWidth;
		Texture2D monsterTex = Labyrinth.GetMonsterTex(monsterID);
		return GUILib.addPic(0f, 0f, unitWidth * monster.width * scale, unitWidth * monster.height * GUILibObject.widthToHeight * scale, monsterTex, new Float4(0.5f - monster.width * 85f / (float)monsterTex.width / 2f, 0f, monster.width * 85f / (float)monsterTex.width, monster.height * 85f / (float)monsterTex.height));
	}

	
	public static Transform Draw3DEnemyWithShadow(int monsterID, float x)
	{
		Enemy enemy = new Enemy(monsterID, 1);
		EnemyData enemyData = new EnemyData(0, enemy, null);
		// y falls as heightPortion grows and is clamped at 0.
		float y = 0.625f - enemyData.heightPortion * 0.078125f / 0.44444f;
		if (y < 0f)
		{
			y = 0f;
		}
		Texture monsterTex = Labyrinth.GetMonsterTex(monsterID);
		Transform enemyT = GUI3DLib.addPic(x, y, enemyData.width, enemyData.height * GUI3DLib.widthToHeight, monsterTex, enemyData.GetUVGamePlay(monsterTex));
		float enemyWidth = enemyData.width;
		float enemyHeight = enemyData.height * GUI3DLib.widthToHeight;
		float centerX = x + enemyWidth / 2f;
		// The shadow tables are indexed by shadowType - 1; the shadow is centred under the enemy
		// and shifted by its shadowOffsetX and shadowOffsetY.
		int shadowIndex = enemy.shadowType - 1;
		GUI3DLib.addPic(centerX - MaterialLib.shadowWidthGamePlay[shadowIndex] / 2f + (float)enemy.shadowOffsetX / 640f * 75f / 85f, y + enemyHeight - (MaterialLib.shadowHeightGamePlay[shadowIndex] / 2f - (float)enemy.shadowOffsetY / 960f * 75f / 85f) / 0.44444f, MaterialLib.shadowWidthGamePlay[shadowIndex], MaterialLib.shadowHeightGamePlay[shadowIndex] / 0.44444f, MaterialLib.shadowMatWithColor, MaterialLib.shadowUV[shadowIndex].x);
		JO.tmpT.parent = enemyT;
		ModifyMesh.ChangePivotPoint(CreateRect.tmpMesh, new Vector3(0f, 0f, -1f));
		JO.tmpT.Translate(0f, 0f, 1f);
		return enemyT;
	}

	
	/// <summary>
	/// Never returns null: a missing texture is logged and replaced by a new 1×1 texture, so
	/// callers can always read its width and height.
	/// </summary>
	public static Texture2D GetMonsterTex(int monsterID)
	{
		Texture2D tex = ResourcesManager.TextureLoader.Load(monsterID);
		if (tex == null)
		{
			Watchdog.LogError("Labyrinth_Utility: Null reference from textureLoader when trying to receive monster texture = " + monsterID);
			tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		}
		return tex;
	}

	
	/// <summary>
	/// Returns the position in BattleZoneEnemy of the enemy whose monsterIndex matches, or -1 when
	/// none does.
	/// </summary>
	public static int GetBattleZoneEnemyIndexFromOriginalIndex(int index)
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (Labyrinth.BattleZoneEnemy[i].mData.monsterIndex == index)
			{
				return i;
			}
		}
		return -1;
	}

	
	/// <summary>
	/// Fetched from ACManager on every read, and assignments are discarded, so changes go through
	/// the returned object's members, as ResetLab does.
	/// </summary>
	public static DummyData protectedData
	{
		get
		{
			return ACManager.GetInstance().GetACData();
		}
		set
		{
		}
	}

	
	public static float alsoActAsHeartIncreasePercent
	{
		get
		{
			return Labyrinth._e_alsoActAsHeartIncreasePercent.Value;
		}
		set
		{
			Labyrinth._e_alsoActAsHeartIncreasePercent.Value = value;
		}
	}

	
	/// <summary>
	/// Gives the first of the numSelectedTarget targets whose predicted HP is above 0, and falls
	/// back to entry 0 when none qualifies, even when numSelectedTarget is 0.
	/// </summary>
	public static EnemyInstance currentSelectedTarget
	{
		get
		{
			for (int i = 0; i < Labyrinth.numSelectedTarget; i++)
			{
				if (Labyrinth.allSelectedTargets[i].predictHP > 0f)
				{
					return Labyrinth.allSelectedTargets[i];
				}
			}
			return Labyrinth.allSelectedTargets[0];
		}
	}

	
	public static float raceGemFactor
	{
		get
		{
			return Labyrinth.raceGemFactorManager.Value;
		}
	}

	
	/// <summary>
	/// Resets per-floor battle state from Game.runtimeData before InitItem runs: clears the charge
	/// flags, records the wave count and current wave, and numbers the waves for display without
	/// counting extra waves.
	/// </summary>
	private void ResetLab()
	{
		blockMoveToNextWave.Reset();
		// The loop runs over the length of fullCharge and writes isVirtualFullCharge at the same
		// indexes, so the two arrays need the same length.
		for (int i = 0; i < Labyrinth.protectedData.fullCharge.Length; i++)
		{
			Labyrinth.protectedData.fullCharge[i] = false;
			Labyrinth.protectedData.isVirtualFullCharge[i] = false;
		}
		Labyrinth.protectedData.totalBattleZone = Game.runtimeData.currentFloor.waves.Count;
		Labyrinth.protectedData.currentBattleZoneIndex = Game.runtimeData.currentWaveIndex;
		this.displayCurrentWaveIndex = new Dictionary<int, int>();
		this.displayTotalWave = 0;
		int extraWaveCount = 0;
		int normalWaveCount = 0;
		this.enemiesIndex = 0;
		this._enemiesIndexRecond = new int[Game.runtimeData.currentFloor.waves.Count];
		// Normal wave i shows as i + 1 minus the number of extra waves before it, and an extra
		// wave shows the number of the last normal wave. Example: normal, extra, normal display as
		// 1, 1, 2, with displayTotalWave 2.
		for (int i = 0; i < Game.runtimeData.currentFloor.waves.Count; i++)
		{
			if (!Game.runtimeData.currentFloor.waves[i].isExtra)
			{
				this.displayCurrentWaveIndex.Add(i, i + 1 - extraWaveCount);
				this.displayTotalWave++;
				normalWaveCount++;
			}
			else
			{
				this.displayCurrentWaveIndex.Add(i, normalWaveCount);
				extraWaveCount++;
			}
		}
		this.InitItem();
	}
}
