/*
 * Shows the five material slots and the coin cost for evolving
 * Game.runtimeData.monsterEvolveTarget, or for a supreme evolution of monsterSupremeEvolveBase.
 * Setup creates the five pooled icons once and picks the normal or apex frame layout. SetChildren
 * then clears sacrifice marks, fills slots through SetEvolveSacrifices, blanks the unused slots
 * and colours the cost red when coins are short. Slot filling runs in passes that share ruleIndex:
 * first ingredients, then spare inventory cards, then a missing or blocked display for unmet rows,
 * which lowers _canEvolve. OnDestroy hands the icons back to the cache.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class EvolveContainer_Prefab : ContainerObject
{
	/// <summary>
	/// Can be 1:Yes, 0:Yes but dim, -1: No
	/// </summary>
	private int _canEvolve					= 1;
	public int canEvolve
	{
		get
		{
			return _canEvolve;
		}
	}
	
	public Transform gridRoot_T;
	
	public TextContent coin_TC;
	public TextContent titleSourceMonster_TC;
	
	public tk2dSprite coinSprite;
	public tk2dSprite background_Sprite;
	public tk2dSpriteCollectionData normalEvolveCollection;
	public tk2dSpriteCollectionData apexEvolveCollection;
	
	public ParticleSystem apexParticle;

	/// <summary>
	/// Setup fills these slots from the icon cache only while slot 0 is null, so later Setup calls
	/// reuse them. SetChildren and SetEvolveSacrifices index into them and need Setup to have run
	/// first.
	/// </summary>
	public GridViewDataCardIcon[] sacrificeList				= new GridViewDataCardIcon[5];
	/// <summary>
	/// Rebuilt on every SetChildren call. Ingredient rows add "monsterId|count" entries and card
	/// rows add the card id as text.
	/// </summary>
	public List<string> sacrificesCardIDOnThisContainer;
	public List<Card> sacrificesCardOnThisContainer;
	/// <summary>
	/// Maps an ingredient monster id to how many rows require it; for example, two rows needing id
	/// 7 give {7: 2}, whether or not stock covers both.
	/// </summary>
	public Dictionary<int, int> sacrificiesIngredients;

	/// <summary>
	/// Counts the non-zero material rows processed so far, so it is both the row number and the
	/// slot index.
	/// </summary>
	private int ruleIndex					= 0;
	public void OnDestroy()
	{
		foreach(var sacrifice in sacrificeList)
		{
			if(sacrifice != null)
			{
				ResourcesManager.CachedCardIconManager.ReleaseIcon(sacrifice);
			}
		}
	}

	public override void Setup()
	{
		//Get Coin Cost

		coin_TC.Text = Locale.t("LABEL_17_1", new object[]
		{
			"@num", 0,
		});

		//Get Sacrifice Icon

		float containerX = 23.0f;
		float containerY = -60.0f;
		// Icons are created only on the first Setup. They start at x 23 and are spaced 123 apart,
		// giving slots at 23, 146, 269, 392 and 515.
		if(sacrificeList[0] == null)
		{
			for(int i = 0; i < 5; i++)
			{				
				sacrificeList[i] = ResourcesManager.CachedCardIconManager.GetIcon();
				sacrificeList[i].Setup();

				// Taps stay cleared here; SetEvolveSacrifices assigns onTap later from each icon's
				// init action.
				sacrificeList[i].onTap = null;

				sacrificeList[i].transform.parent = gridRoot_T;
				sacrificeList[i].transform.localPosition = new Vector3(containerX, containerY, -1);
				containerX += 123.0f;
			}
		}
		
		if(Game.runtimeData.monsterEvolveTarget != null)
		{
			// The apex frame moves the container, scales the frame to 0.52, shifts the texts and
			// the coin sprite, and turns the particles on. Both other branches restore the normal
			// layout, so a reused container does not keep the apex layout.
			if(Game.runtimeData.monsterEvolveTarget.evolveType == Monster.EvolveType.ApexEvolve)
			{
				gameObject.transform.localPosition = new Vector3(0,12,-10);
				
				background_Sprite.SetSprite(apexEvolveCollection, "apex_evolution_upper_frame");
				background_Sprite.scale = Vector3.one * 0.52f;
				background_Sprite.transform.localPosition = new Vector3(0, -9, 0);
				
				coin_TC.transform.localPosition = new Vector3(265, 80.5f, 60f);				
				titleSourceMonster_TC.transform.localPosition = new Vector3(-295, 80.5f, -60f);								
				
				coinSprite.transform.localPosition = new Vector3(285, 70, -5);
				apexParticle.gameObject.SetActive(true);
			}
			else
			{
				background_Sprite.SetSprite(normalEvolveCollection, "OldMonstersPanel");
				background_Sprite.transform.localPosition = Vector3.zero;
                background_Sprite.scale = Vector3.one;
				
				coin_TC.transform.localPosition = new Vector3(265, 100.0f, -60f);
				titleSourceMonster_TC.transform.localPosition = new Vector3(-295, 100.0f, -60f);
				
				coinSprite.transform.localPosition = new Vector3(285, 85, -5);
				apexParticle.gameObject.SetActive(false);
			}
		}
		else
		{
			background_Sprite.SetSprite(normalEvolveCollection, "OldMonstersPanel");
			background_Sprite.transform.localPosition = Vector3.zero;
            background_Sprite.scale = Vector3.one;
			
			coin_TC.transform.localPosition = new Vector3(265, 100.0f, -60f);
			titleSourceMonster_TC.transform.localPosition = new Vector3(-295, 100.0f, -60f);

			coinSprite.transform.localPosition = new Vector3(285, 85, -5);
			apexParticle.gameObject.SetActive(false);
		}
	}
	
	public int SetChildren()
	{
		return SetChildren(0);
	}
	
	/// <summary>
	/// combinationIndex chooses which material combination to show. Returns _canEvolve, reset to 1
	/// on each call: 0 means some material is in use (dimmed), and -1 means a material is missing
	/// or bookmarked.
	/// </summary>
	public int SetChildren(int combinationIndex)
	{
		_canEvolve				= 1;
		ruleIndex				= 0;	
		
		int coin 				= 0;
		sacrificesCardIDOnThisContainer = new List<string>();
		sacrificesCardOnThisContainer = new List<Card>();
		sacrificiesIngredients  = new Dictionary<int, int>();
		
		//clean all the used as sacrifice on user
		foreach(var card in Game.runtimeData.user.inventory.cards.Values)
		{
			card.isUpgradeSacrifice			= false;
		}
		
		
		if(Game.runtimeData.monsterEvolveTarget != null)
		{
			SetEvolveSacrifices(combinationIndex);
			
			// The base card is flagged only after slot filling; the card pass excludes it by
			// cardId comparison instead.
			Game.runtimeData.monsterEvolveTarget.isUpgradeSacrifice		= true;
			coin														= Game.runtimeData.monsterEvolveTarget.EvolveCoinRequired(combinationIndex);
		}
		else if(Game.runtimeData.monsterSupremeEvolveBase != null)
		{
			SetEvolveSacrifices(combinationIndex);
			
			Game.runtimeData.monsterSupremeEvolveBase.isUpgradeSacrifice			= true;
            coin                                                                    = Game.runtimeData.monsterSupremeEvolveBase.supremeEvolveCoinRequired(combinationIndex);
		}
		
		//no more sacrifice available
		for(int i = ruleIndex; i < sacrificeList.Length; i++)
		{
			sacrificeList[i].Transparent(false);
			sacrificeList[i].Init(new DataCardIcon(DataCardIcon.Type.REMOVE, 0));	//empty icon
		}
		
		
		coin_TC.Text = Locale.t("LABEL_17_1", new object[]
		{
			"@num", Common.number(coin),
		});
		coin_TC.SetColorText(coin_TC.Text, coin_TC.color);
		// The cost text beats red when the user's coins are below the cost, and otherwise loses
		// that material.
		if(Game.runtimeData.user.coin < coin)
		{
			coin_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
		}
		else
		{
			coin_TC.removeSharedMaterial();
		}

		return _canEvolve;
	}
	
	/// <summary>
	/// Resolves the material id list ("children") for the chosen combination. A normal evolution
	/// reads it from monsterEvolveList by monster id, and a supreme evolution reads it from
	/// nextSupremeEvolveRequiredSacrifices. Any failed lookup or out-of-range index gives an empty
	/// list, which fills no slots.
	/// </summary>
	private void SetEvolveSacrifices(int indexOfCombination = 0)
	{
		Ingredient tempIngredient;
		Card tempFakeCard;
		List<int> children;
		
		if(Game.runtimeData.monsterEvolveTarget != null)
		{
			if(Game.runtimeData.monsterEvolveList != null)
			{
				if(Game.runtimeData.monsterEvolveList.ContainsKey(Game.runtimeData.monsterEvolveTarget.monsterId))
				{
					List<Game.MonsterEvolveData> tempMonsterEvolveData;
					Game.runtimeData.monsterEvolveList.TryGetValue(Game.runtimeData.monsterEvolveTarget.monsterId, out tempMonsterEvolveData);
					if(indexOfCombination < tempMonsterEvolveData.Count)
					{
						if(tempMonsterEvolveData[indexOfCombination] != null)
						{
							children  = tempMonsterEvolveData[indexOfCombination].materialMonsterIdList.ToList();
						}
						else
						{
							children = new List<int>();
						}
					}
					else
					{
						children  = new List<int>();
					}
				}
				else
				{
					children = new List<int>();
				}
			}
			else
			{
				children = new List<int>();
			}
		}
		else if(Game.runtimeData.monsterSupremeEvolveBase != null)
		{
            if(Game.runtimeData.monsterSupremeEvolveBase.nextSupremeEvolveRequiredSacrifices.Count > indexOfCombination)
            {
                children = Game.runtimeData.monsterSupremeEvolveBase.nextSupremeEvolveRequiredSacrifices[indexOfCombination];
            }
            else
            {
                children = new List<int>();
            }
		}
		else
		{
			children = new List<int>();
		}

		
		// fulfillIndex records rows covered by ingredient stock so the card pass skips them.
		// ingredientInStock carries the remaining quantity per ingredient from one row to the
		// next.
		List<int> fulfillIndex = new List<int>();
		List<Ingredient> ingredientInStock = new List<Ingredient>();
		
		DataCardIcon iconData = null;

		foreach(int child in children)
		{
			// Zero ids are skipped without advancing ruleIndex, so they take no slot.
			if(child == 0) continue;
			sacrificeList[ruleIndex].Dim(false);

			//Is it Ingredients?
			if(Game.runtimeData.user.ingredientsInventory.ingredients.ContainsKey(child))
			{
				// The first row for an ingredient stores its full quantity, and later rows
				// decrement that stored copy. For example, a quantity of 2 across three rows gives
				// 2, 1, 0, so only the first two rows count as fulfilled.
				tempIngredient = new Ingredient(Game.runtimeData.user.ingredientsInventory.ingredients[child].MonsterId, Game.runtimeData.user.ingredientsInventory.ingredients[child].Quantity);
				int ingredientStockIndex;
				if(ingredientInStock.Exists( (Ingredient stocked) => {return stocked.MonsterId == tempIngredient.MonsterId;} ))
				{
					ingredientStockIndex = ingredientInStock.FindIndex( (Ingredient stocked) => {return stocked.MonsterId == tempIngredient.MonsterId;} );
					ingredientInStock[ingredientStockIndex].Quantity -= 1;
					tempIngredient = ingredientInStock[ingredientStockIndex];
				}
				else
				{
					ingredientInStock.Add(tempIngredient);
					ingredientStockIndex = ingredientInStock.Count - 1;
				}
                tempFakeCard = tempIngredient.CreateFakeCard();
				Card slotFakeCard = tempFakeCard;
				// Copied into locals so the tap closure keeps this row's card and slot after
				// ruleIndex moves on.
				int slotIndex = ruleIndex;
				
				
				iconData = null;
				// A row with no stock left still gets the ingredient icon here; the later passes
				// may replace it.
				if(tempIngredient.Quantity > 0)
				{
					fulfillIndex.Add(ruleIndex);
				}

				iconData	= new DataCardIcon(Game.runtimeData.user.ingredientsInventory.GetIngredient(child)); //StackCardIcon
				iconData.SetInitAction((DataCardIcon data, GridViewDataCardIcon prefab) => {

					// Runs when the icon is initialised. The stock shown is the spare inventory
					// cards of that monster plus the ingredient quantity.
					int stock		= Game.runtimeData.user.inventory.GetEvoAvailableCount(data.ingredient.MonsterId) + data.ingredient.Quantity;
					prefab.addOn.BotText_TC.gameObject.SetActive(true);
					prefab.SetBotText(Locale.t("MENU_42", new object[]
					{
						"@num", stock,
					}));

                    // The tap handler uses the row index captured when the slot was set up.
                    sacrificeList[slotIndex].onTap  = delegate()
					{
                        if(slotIndex < 0 || slotIndex >= sacrificeList.Length)
                        {
                            return;
                        }

                        if(sacrificeList[slotIndex].cardIcon == null) {return;}

                        if(sacrificeList[slotIndex].cardIcon.gameObject.activeSelf) {
                            CardViewController.PopUp(slotFakeCard, prefab, delegate(){});
                        }
					};
				});

                sacrificeList[ruleIndex].addOn.BotText_TC.removeSharedMaterial();
				//add ingredient to currency box then
				if(sacrificiesIngredients.ContainsKey(child))
				{
					sacrificiesIngredients[child] += 1;
				}
				else
				{
					sacrificiesIngredients.Add(child, 1);
				}

                sacrificesCardOnThisContainer.Add(tempFakeCard);

				if(iconData != null)
				{
					sacrificeList[ruleIndex].Init(iconData);
				}
			}

			// Advances for every non-zero id, including non-ingredient rows, which are left for
			// the card pass.
			ruleIndex++;
		}

		foreach(var eachSacrificeInfo in sacrificiesIngredients)
		{
			sacrificesCardIDOnThisContainer.Add(eachSacrificeInfo.Key.ToString() + "|" + eachSacrificeInfo.Value.ToString());
		}

		// Restarts row numbering for the card pass over the same ids.
		ruleIndex = 0;

		Dictionary<int, int> missingAmount = new Dictionary<int, int>();
		
		//unfulfilled list
		List<int> _listOfRuleNotSatisfy = new List<int>();

		foreach(int child in children)
		{
			// A 0 child is skipped before the row check, as in the first pass, so row indexes
			// stay in step with the first pass.
			if(child == 0) continue;
			// Rows already covered by ingredients still advance the index, so row numbers match
			// the first pass.
			if(fulfillIndex.Contains(ruleIndex))
			{
				ruleIndex++;
				continue;
			}

			sacrificeList[ruleIndex].Dim(false);
			int slotIndex = ruleIndex;

			// A row with no cards of this monster goes straight to the unmet list.
			List<Card> childCards = Game.runtimeData.user.inventory.GetCardsByMonsterID(child);
			if(childCards.Count <= 0)
			{
				_listOfRuleNotSatisfy.Add(ruleIndex);
				ruleIndex++;
				continue;
			}

			iconData = null;
			// Takes the first card that is not in use, not bookmarked, not the evolving card and
			// not already picked. The flag set below makes a later row for the same monster take a
			// different card.
			for(int i =0; i < childCards.Count; i++)
			{
				if(childCards[i].inUse) continue;
				if(childCards[i].bookmark) continue;
				if(Game.runtimeData.monsterEvolveTarget != null && childCards[i].cardId == Game.runtimeData.monsterEvolveTarget.cardId) continue;
				if(Game.runtimeData.monsterSupremeEvolveBase != null && childCards[i].cardId == Game.runtimeData.monsterSupremeEvolveBase.cardId) continue;	
				if(childCards[i].isUpgradeSacrifice) continue;
				
				iconData	= new DataCardIcon(childCards[i]); //StackCardIcon
				iconData.SetInitAction((DataCardIcon data, GridViewDataCardIcon prefab) => {

					int stock		= Game.runtimeData.user.inventory.GetEvoAvailableCount(data.card.monsterId);
					prefab.addOn.BotText_TC.gameObject.SetActive(true);
					prefab.SetBotText(Locale.t("MENU_42", new object[]
					{
						"@num", stock,
					}));

                    sacrificeList[slotIndex].onTap  = delegate()
					{
                        if(slotIndex < 0 || slotIndex >= sacrificeList.Length)
                        {
                            return;
                        }

                        if(sacrificeList[slotIndex].cardIcon == null) {return;}

                        if(sacrificeList[slotIndex].cardIcon.gameObject.activeSelf) {
                            // The break right after this setup keeps the captured i on the chosen
                            // card.
                            CardViewController.PopUp(childCards[i], prefab, delegate(){});
                        }
					};
				});

                sacrificeList[ruleIndex].addOn.BotText_TC.removeSharedMaterial();
				childCards[i].isUpgradeSacrifice											= true; //don't choose this card anymore even not assign yet to Game.runtimeData.monsterEvolveTarget.isUpgradeSacrifice = true;

				sacrificesCardIDOnThisContainer.Add(childCards[i].cardId.ToString());
				sacrificesCardOnThisContainer.Add(childCards[i]);
				break;
			}
			
			if(iconData != null)
			{
				sacrificeList[ruleIndex].Init(iconData);
			}
			else
			{
				// Cards exist but none passed the filters, so the row is shown as unmet below.
				_listOfRuleNotSatisfy.Add(ruleIndex);
			}

			ruleIndex++;
		}

		//no material led the evolution unable to execute, so display as missing
		List<int> slotChildren = children.Where(c => c != 0).ToList();
		for(int i=0; i < _listOfRuleNotSatisfy.Count; i++)
		{
			List<Card> childCards = Game.runtimeData.user.inventory.GetCardsByMonsterID(slotChildren[_listOfRuleNotSatisfy[i]]);
			// No card of this monster is owned. The slot shows the monster with a red count of 0,
			// is dimmed, loses its events, and evolution is set to -1.
			if(childCards.Count <= 0)
			{
				iconData		= new DataCardIcon(DataCardIcon.Type.MONSTER_CARD, slotChildren[_listOfRuleNotSatisfy[i]]);
				sacrificeList[_listOfRuleNotSatisfy[i]].Init(iconData);
				sacrificeList[_listOfRuleNotSatisfy[i]].addOn.textBackground_Sprite.GetComponent<Renderer>().enabled	= true;
				sacrificeList[_listOfRuleNotSatisfy[i]].addOn.BotText_TC.gameObject.SetActive(true);

				sacrificeList[_listOfRuleNotSatisfy[i]].SetBotText(Locale.t("MENU_42", new object[]
				{
					"@num", 0,
				}));

                sacrificeList[_listOfRuleNotSatisfy[i]].addOn.BotText_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
				sacrificeList[_listOfRuleNotSatisfy[i]].Dim(true);

				_canEvolve = -1;
				sacrificeList[_listOfRuleNotSatisfy[i]].CleanEvents();
			}
			else
			{
				// Cards are owned but all were filtered out, so the first one is shown. The init
				// action walks the cards in order: an in-use card dims the slot and caps the
				// result at 0, a bookmarked card shows LABEL_103 in red and gives -1, and finding
				// neither gives -1.
				iconData = new DataCardIcon(childCards[0]); //StackCardIcon
				iconData.SetInitAction((DataCardIcon data, GridViewDataCardIcon prefab) => {

					int stock		= Game.runtimeData.user.inventory.GetEvoAvailableCount(data.card.monsterId);
					prefab.addOn.BotText_TC.gameObject.SetActive(true);
					prefab.SetBotText(Locale.t("MENU_42", new object[]
					{
						"@num", stock,
					}));

					bool stockFound = false;
					for(int stockIndex = 0; stockIndex < childCards.Count; stockIndex++)
					{
						if(childCards[stockIndex].inUse)
						{
							prefab.addOn.myFav.gameObject.SetActive(childCards[stockIndex].bookmark);
							sacrificeList[_listOfRuleNotSatisfy[i]].Dim(true);

							prefab.addOn.midText_TC.gameObject.SetActive(true);

							// Mathf.Min keeps an earlier -1 rather than raising it to 0.
							_canEvolve 	= Mathf.Min(_canEvolve, 0);
							stockFound = true;
							break;
						}
						else if(childCards[stockIndex].bookmark)
						{
							prefab.addOn.myFav.gameObject.SetActive(true);
							prefab.SetBotText(Locale.t("LABEL_103"));
							sacrificeList[_listOfRuleNotSatisfy[i]].addOn.BotText_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
							_canEvolve = -1;
							stockFound = true;
							break;
						}
					}
					if(!stockFound)
					{
						_canEvolve = -1;
					}
				});

				sacrificeList[_listOfRuleNotSatisfy[i]].Init(iconData);
			}
		}
	}
}
