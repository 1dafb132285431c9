/*
 * Runs the monster evolution animation on an EvoluteEffect2. Play takes the material monster ids
 * from Game.runtimeData, checking monsterEvolveTarget first and then monsterSupremeEvolveBase. It
 * turns them into rarities for the final stage or into card icons for the start stage. It then
 * sets the effect height, plays the matching animation clip, and invokes the callback after a
 * fixed delay.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardView_EvoAnimation : MonoBehaviour {

	#region MEMBER
	private Action				_onComplete;
	#endregion MEMBER

	#region LIFETIME
	public EvoluteEffect2			evoluteEffect;
	private CardIcon[]			_cardIcons;
	public bool isFinalEvolute = false;

	/// <summary>
	/// Filled only on the final-evolution path, with one rarity per material id in list order.
	/// </summary>
	public int[] 						rareByEvolutionRule;
	#endregion LIFETIME


	#region MONOHOOK
	#endregion MONOHOOK


	#region PUBLIC
	List<Game.MonsterEvolveData> tempEvolveList = new List<Game.MonsterEvolveData>();

	public void Play(Card card, Action onComplete) {
		_onComplete 		= onComplete;

		List<int> evolutionRule = null;

		if (Game.runtimeData.monsterEvolveTarget != null) {

			if (Game.runtimeData.monsterEvolveTarget.evolutionRule == null) {
				evolutionRule	= new List<int>();
			} else if (Game.runtimeData.ultimateEvolveIndex != -1) {
				Game.runtimeData.monsterEvolveList.TryGetValue(Game.runtimeData.monsterEvolveTarget.monsterId, out tempEvolveList);
				evolutionRule = tempEvolveList[Game.runtimeData.ultimateEvolveIndex].materialMonsterIdList.ToList();
				Game.runtimeData.ultimateEvolveIndex	= -1;
			} else {
				evolutionRule	= Game.runtimeData.monsterEvolveTarget.evolutionRule;
			}
		} else if(Game.runtimeData.monsterSupremeEvolveBase != null) {

			if (Game.runtimeData.monsterSupremeEvolveBase.evolutionRule == null) {
				evolutionRule	= new List<int>();
			} else {
				evolutionRule	= Game.runtimeData.monsterSupremeEvolveBase.evolutionRule;
			}
		}

		if (isFinalEvolute) {
			//End
			rareByEvolutionRule = new int[evolutionRule.Count];
			for (int i = 0; i < rareByEvolutionRule.Length; i++) {
				Card c = new Card(evolutionRule[i]);
				rareByEvolutionRule[i] = (int)c.rare;
				// Places scaleBaseMonster_T at the monster plus half its renderer height and
				// parents the monster under it. It runs once per material, so with no materials
				// nothing is reparented.
				evoluteEffect.scaleBaseMonster_T.position = evoluteEffect.monster_GO.transform.position + new Vector3 (0,evoluteEffect.monster_GO.GetComponent<Renderer> ().bounds.size.y / 2, 0);
				evoluteEffect.monster_GO.transform.parent = evoluteEffect.scaleBaseMonster_T;
			}
		} else {
			//Start
			_cardIcons			= new CardIcon[evolutionRule.Count];
			for(int i = 0; i < _cardIcons.Length; ++i) {
				// One icon per material id, created with a null second argument. The effect shows
				// them through Setfood_GORender.
				_cardIcons[i]	= CardIcon.Create(new Card(evolutionRule[i]), null);
			}
		}
		evoluteEffect.light_R.material.color = new Color(0,0,0,1);



		//heigth
		if (Game.runtimeData.monsterEvolveTarget != null) {
			evoluteEffect.heigth = Game.runtimeData.monsterEvolveTarget.height;
		} else {
			evoluteEffect.heigth = Game.runtimeData.monsterSupremeEvolveBase.height;
		}
			
		evoluteEffect.GetFoodData (evolutionRule.Count);

		//Play
		if (isFinalEvolute) {
			evoluteEffect.SetCardRareUv2 ((int)card.rare,evoluteEffect.evoulteCard_GO);
			evoluteEffect.animation.Play ("NewEvolutePross");
			StartCoroutine (_End (2.0f));
		} else {
			evoluteEffect.Setfood_GORender(_cardIcons);
			evoluteEffect.animation.Play("EvolutePross");
			// The start-stage delay is 110/30 ≈ 3.67 s, against 2 s for the final stage.
			StartCoroutine(_End(110 / 30.0f));
		}
	}

	/// <summary>
	/// Calls whatever callback Play stored last, so a second Play before the wait ends changes the
	/// callback both coroutines invoke.
	/// </summary>
	private IEnumerator _End(float time) {
		yield return new WaitForSeconds( time );
		_onComplete(); 
	}
	#endregion PUBLIC


	#region PRIVATE
	#endregion PRIVATE


	#region EVENTS
	#endregion EVENTS
}
