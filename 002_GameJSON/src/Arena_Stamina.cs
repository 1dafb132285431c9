/*
 * Shows how many daily arena battles are left, as a number, "/5" and a row of crystals with one
 * lit per remaining battle. Each instance adds itself to a static list on Awake and removes itself
 * on OnDestroy. This lets UpdateAllStamina refresh every live display after the count changes.
 * Setup creates any missing crystals and lays them out before the first update.
 */
using System.Collections.Generic;
using UnityEngine;

public class Arena_Stamina : iMonoBehaviour
{

	public EnergyCrystal[]     stams;

	public tk2dTextMesh     stam;

	public tk2dTextMesh     maxStam;

	public static List<Arena_Stamina>     instanceList = new List<Arena_Stamina>();

	public void Awake()
	{
		// Recreates the shared list if it was set to null.
		if (Arena_Stamina.instanceList == null)
		{
			Arena_Stamina.instanceList = new List<Arena_Stamina>();
		}
		// The Contains check keeps an instance from being listed twice, so it is not refreshed
		// twice.
		if (!Arena_Stamina.instanceList.Contains(this))
		{
			Arena_Stamina.instanceList.Add(this);
		}
	}

	public static void UpdateAllStamina()
	{
		if (Arena_Stamina.instanceList != null)
		{
			for (int i = 0; i < Arena_Stamina.instanceList.Count; i++)
			{
				Arena_Stamina.instanceList[i].UpdateStamina();
			}
		}
	}

	public void Setup(float width = 20)
	{
		// Starts one width before 40, and the pre-increment puts the first crystal at 40. With
		// width 20, crystals sit at 40, 60, 80 and so on.
		float crystalX = 40f - width;
		for (int i = 0; i < this.stams.Length; i++)
		{
			if (this.stams[i] == null)
			{
				this.stams[i] = ResourcesManager.PrefabLoader.Load<EnergyCrystal>(ResourcesManager.PrefabLoader.ID.Arena_ChallengeTimesCrystal_Prefab, this.transform);
			}
			this.stams[i].transform.localScale = UnityEngine.Vector3.one;
			this.stams[i].transform.localPosition = new Vector3(crystalX += width, 5f, 0f);
		}
		this.UpdateStamina();
	}

	public void UpdateStamina()
	{
		this.stam.text = ArenaManager.GetInstance().arenaUser.dailyBattleRemain.ToString();
		this.stam.Commit();
		this.maxStam.text = "/5";
		this.maxStam.Commit();
		for (int i = 0; i < this.stams.Length; i++)
		{
			// Crystals below the remaining count are shown and animated, and the rest are hidden.
			// With 3 left out of 5 crystals, indices 0 to 2 show.
			if (i < ArenaManager.GetInstance().arenaUser.dailyBattleRemain)
			{
				this.stams[i].gameObject.SetActive(true);
				this.stams[i].StartAnim();
			}
			else
			{
				this.stams[i].gameObject.SetActive(false);
				this.stams[i].StopAnim();
			}
		}
	}

	private void OnDestroy()
	{
		if (Arena_Stamina.instanceList != null)
		{
			Arena_Stamina.instanceList.Remove(this);
		}
	}
}
