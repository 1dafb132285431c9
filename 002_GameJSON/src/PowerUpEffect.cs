/*
 * Runs the monster-upgrade result scene. GetFoodData marks which food slots are used,
 * Setfood_GORender puts card icons into them, and the other public methods play sound, light icons
 * and spawn the success object. Once the animation stops, a touch or 1.3 seconds of waiting fades
 * the overlay and switches to the upgrade result view. Touch input and music are restored at that
 * point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpEffect : iMonoBehaviour
{
	public GameObject[] food_GO;

	public GameObject[] icon_GO;

	public GameObject baseMonster_GO;

	public GameObject success_GO;

	public GameObject findSuccess_GO;

	public Renderer light_R;

	public Renderer light2_R;

	public ParticleSystem mainMonsterEffect_PS;

	public bool[] food_GORend;

	public Color planeColor = new Color(0f, 0f, 0f, 1f);

	public Color ballLightColor = new Color(1f, 1f, 1f, 0f);

	public bool goToNext;

	public bool playEffect;

	public bool fadeOutOtherIcon;

	public bool fadeInMainIcon;

	public float alpha;

	public Renderer[] iconRendererList;

	public int nextUpgradeSelectionView;

	public GameObject arrows;

	public int food_GOCount;

	public float time;

	private List<CardIcon> cardIcons;

	public CardIcon mainIcon;

	private void Update()
	{
		// time counts only while the animation is stopped, so the 1.3 second auto-advance starts
		// at the animation's end.
		if (!base.animation.isPlaying)
		{
			time += Time.deltaTime;
		}
		Touch[] touches = Input.touches;
		foreach (Touch touch in touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				if (!base.animation.isPlaying)
				{
					// Disabling the component stops Update from running after this frame.
					base.enabled = false;
					SetPitch();
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					MenuLayer.OverlayFadeIn(delegate
					{
						ViewController.SwitchView(delegate
						{
							UnityEngine.Object.Destroy(findSuccess_GO);
							MenuLayer.OverlayFadeOut(delegate
							{
								MenuLayer.WalkInUI(delegate
								{
									View.ViewData viewData = new View.ViewData();
									viewData.setParamInt("NEXT_SELECTION_VIEW", nextUpgradeSelectionView);
									ViewController.SwitchView(ViewIndex.INVENTORY_UPGRADE_RESULT, viewData);
									Game.UserInfoUpdated();
									iTouch.enable = true;
									AudioController.bgm.FadeIn();
								});
							});
						});
					});
				}
				else
				{
					// A touch during the animation runs the game at triple speed with matching
					// pitch; SetPitch() restores normal speed on cancel or when the scene
					// advances.
					SetPitch(3f);
				}
			}
			else if (touch.phase == TouchPhase.Canceled)
			{
				SetPitch();
			}
		}
		if (time > 1.3f && !base.animation.isPlaying)
		{
			base.enabled = false;
			SetPitch();
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			MenuLayer.OverlayFadeIn(delegate
			{
				ViewController.SwitchView(delegate
				{
					UnityEngine.Object.Destroy(findSuccess_GO);
					MenuLayer.OverlayFadeOut(delegate
					{
						MenuLayer.WalkInUI(delegate
						{
							View.ViewData viewData = new View.ViewData();
							viewData.setParamInt("NEXT_SELECTION_VIEW", nextUpgradeSelectionView);
							ViewController.SwitchView(ViewIndex.INVENTORY_UPGRADE_RESULT, viewData);
							Game.UserInfoUpdated();
							iTouch.enable = true;
							AudioController.bgm.FadeIn();
						});
					});
				});
			});
		}
		if (playEffect)
		{
			mainMonsterEffect_PS.Stop();
			mainMonsterEffect_PS.Play();
			playEffect = false;
		}
		if (fadeOutOtherIcon)
		{
			foreach (Renderer renderer in iconRendererList)
			{
				// Alpha falls by Time.deltaTime / 0.3667 per frame, so icons fade out in about
				// 0.37 seconds; the main icon fades in over about 1.07 seconds.
				renderer.material.color -= new Color(0f, 0f, 0f, Time.deltaTime / 0.36666667f);
			}
		}
		if (fadeInMainIcon)
		{
			iconRendererList[0].material.color += new Color(0f, 0f, 0f, Time.deltaTime / 1.0666667f);
		}
		light_R.material.color = planeColor;
		light2_R.material.color = ballLightColor;
	}

	public void GetFoodData(int count)
	{
		food_GOCount = count;
		for (int i = 0; i < food_GORend.Length; i++)
		{
			food_GORend[i] = false;
		}
		// Layouts for 1 to 4 items: 1 uses slot 0, 2 uses slots 1 and 2, 3 uses slots 0, 3 and 4,
		// and 4 uses slots 1 to 4. Any other count marks the first count slots in order.
		switch (food_GOCount)
		{
		case 1:
			food_GORend[0] = true;
			food_GORend[1] = false;
			food_GORend[2] = false;
			food_GORend[3] = false;
			food_GORend[4] = false;
			break;
		case 2:
			food_GORend[0] = false;
			food_GORend[1] = true;
			food_GORend[2] = true;
			food_GORend[3] = false;
			food_GORend[4] = false;
			break;
		case 3:
			food_GORend[0] = true;
			food_GORend[1] = false;
			food_GORend[2] = false;
			food_GORend[3] = true;
			food_GORend[4] = true;
			break;
		case 4:
			food_GORend[0] = false;
			food_GORend[1] = true;
			food_GORend[2] = true;
			food_GORend[3] = true;
			food_GORend[4] = true;
			break;
		default:
		{
			for (int k = 0; k < food_GOCount; k++)
			{
				food_GORend[k] = true;
			}
			for (int j = food_GOCount; j < food_GORend.Length; j++)
			{
				food_GORend[j] = false;
			}
			break;
		}
		}
		base.enabled = true;
		arrows.SetActive(count > 5);
	}

	public void Setfood_GORender(List<CardIcon> _cardIcons)
	{
		// iconIndex walks _cardIcons in order, so the n-th marked slot gets the n-th card; the
		// list needs at least one entry per marked slot.
		int iconIndex = 0;
		cardIcons = new List<CardIcon>();
		for (int i = 0; i < food_GORend.Length; i++)
		{
			food_GO[i].GetComponent<Renderer>().enabled = food_GORend[i];
			if (food_GORend[i])
			{
				// The slot's own renderer is hidden, and a CardIcon of the matching card, scaled
				// 1.28 and offset by (-64, 64), is parented under the slot.
				food_GO[i].GetComponent<Renderer>().enabled = false;
				CardIcon cardIcon = CardIcon.Create(_cardIcons[iconIndex].card, food_GO[i].transform);
				cardIcon.transform.localScale = new Vector3(1.28f, 1.28f, 1.28f);
				cardIcon.transform.localPosition = new Vector3(-64f, 64f, 0f);
				cardIcons.Add(cardIcon);
				iconIndex++;
			}
		}
	}

	public void CloseFoodRender()
	{
		for (int i = 0; i < food_GORend.Length; i++)
		{
			if (food_GORend[i])
			{
				food_GO[i].SetActive(false);
			}
		}
	}

	public void StartAudio()
	{
		// Pitch follows monsterUpgradeBonus: 0.8, 1, then 1.2 for both 2 and 3; other values play
		// no sound.
		if (Game.runtimeData.monsterUpgradeBonus == 0)
		{
			AudioController.sfx.PlayPitch(TOS.SfxId.MONSTER_UPGRADE, 0.8f);
		}
		else if (Game.runtimeData.monsterUpgradeBonus == 1)
		{
			AudioController.sfx.PlayPitch(TOS.SfxId.MONSTER_UPGRADE, 1f);
		}
		else if (Game.runtimeData.monsterUpgradeBonus == 2)
		{
			AudioController.sfx.PlayPitch(TOS.SfxId.MONSTER_UPGRADE, 1.2f);
		}
		else if (Game.runtimeData.monsterUpgradeBonus == 3)
		{
			AudioController.sfx.PlayPitch(TOS.SfxId.MONSTER_UPGRADE, 1.2f);
		}
	}

	public void Success()
	{
		findSuccess_GO = UnityEngine.Object.Instantiate(success_GO, transform.position + new Vector3(0f, 350f, -38f), Quaternion.identity) as GameObject;
	}

	public void LightOnFoodIconColor()
	{
		foreach (CardIcon cardIcon in cardIcons)
		{
			cardIcon.GoLighten(true);
		}
	}

	public void LightOffFoodIconColor()
	{
	}

	public void LightOnMainIconColor()
	{
		mainIcon.GoLighten(true);
	}

	public void LightOffMainIconColor()
	{
	}

	public void SetPitch(float speed = 1f)
	{
		// The pitch is the bonus base pitch times speed, so bonus 2 at speed 3 gives 3.6.
		Time.timeScale = speed;
		if (Game.runtimeData.monsterUpgradeBonus == 0)
		{
			AudioController.sfx.SetPitch(0.8f * speed);
		}
		else if (Game.runtimeData.monsterUpgradeBonus == 1)
		{
			AudioController.sfx.SetPitch(1f * speed);
		}
		else if (Game.runtimeData.monsterUpgradeBonus == 2)
		{
			AudioController.sfx.SetPitch(1.2f * speed);
		}
		else if (Game.runtimeData.monsterUpgradeBonus == 3)
		{
			AudioController.sfx.SetPitch(1.2f * speed);
		}
	}
}
