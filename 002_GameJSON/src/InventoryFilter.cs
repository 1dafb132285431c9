/*
 * The card filter section. Tapping its buttons sets or clears bits in one static flag mask, which
 * GetFilters and the static Is* queries expose to other code. Taps arrive from
 * FilterObject._ItemTap, and onItemTapAction keeps the mask, each button's selected state and
 * FilterObject.selectedButtons in step. onClearAction zeroes the mask.
 */
using UnityEngine;
using TOS;

public class InventoryFilter : FilterObject.FilterItem {
	
	/// <summary>
	/// Each value is one bit, so values combine with |. Named values double up to 1024, and 2
	/// &lt;&lt; n equals 2^(n+1), so Evolve is 2048 and Arena_Bonus is 2^28, both still within an
	/// int.
	/// </summary>
	public enum FilterType {
		None = 0,
		Water = 1,
		Fire = 2,
		Earth = 4,
		Holy = 8,
		Dark = 16,
		God = 32,
		Devil = 64,
		Human = 128,
		Beast = 256,
		Dragon = 512,
		Fariy = 1024,
		Evolve = 2 << 10,
		Upgrade = 2 << 11,
		Bonus = 2 << 12,
		Star_1_2 = 2 << 13,
		Star_3_4 = 2 << 14,
		Star_5_6 = 2 << 15,
		Star_7_8 = 2 << 16,
		Ingredient_Upgrade = 2 << 17,
		Ingredient_Evolve = 2 << 18,
		Ingredient_SupremeEvolve = 2 << 19,
		Ingredient_Skill = 2 << 20,
		Ingredient_Special = 2 << 21,
		ALL_MAX = 2 << 22,
		DUAL_MAX = 2 << 23,
		MECH = 2 << 24,
		NEW_VER = 2 << 25,
		Ingredient_Music = 2 << 26,
        Arena_Bonus = 2 << 27
	}
	
	/// <summary>
	/// Static, so it is shared by every instance and outlives the popup being dismissed.
	/// </summary>
	private static InventoryFilter.FilterType currentFilterType = FilterType.None;
	
	/// <summary>
	/// Group masks for the Is* queries. The race group also holds Evolve, Upgrade, Bonus and MECH.
	/// </summary>
	private static FilterType elementFilters = FilterType.Water | FilterType.Fire | FilterType.Earth | FilterType.Holy | FilterType.Dark;
    private static FilterType raceFilters = FilterType.God | FilterType.Devil | FilterType.Human | FilterType.Beast | FilterType.Dragon | FilterType.Fariy | FilterType.Evolve | FilterType.Upgrade | FilterType.Bonus | FilterType.MECH;
    private static FilterType starFilters = FilterType.Star_1_2 | FilterType.Star_3_4 | FilterType.Star_5_6 | FilterType.Star_7_8;
    private static FilterType materialFilters = FilterType.Ingredient_Upgrade | FilterType.Ingredient_Evolve | FilterType.Ingredient_SupremeEvolve | FilterType.Ingredient_Skill | FilterType.Ingredient_Special | FilterType.Ingredient_Music;
    private static FilterType specialFilters = FilterType.ALL_MAX | FilterType.DUAL_MAX | FilterType.NEW_VER | FilterType.Arena_Bonus;
	
	private static FilterObject instance { get { return FilterObject._instance; } }
	
	public InventoryFilterButton[] inventoryFilterButtons;
	public FilterButtonContainer[] filterButtonContainer;
	public GameObject filterOption_go;
	public FilterObject.Type filterType;

	public static FilterType GetFilters() {
		return InventoryFilter.currentFilterType;
	}
	
	public static bool IsFilteringRace() {
		return (currentFilterType & raceFilters) > 0;
	}
	
	public static bool IsFilteringElement() {
		return (currentFilterType & elementFilters) > 0;
	}
	
	public static bool IsFilteringStar() {
		return (currentFilterType & starFilters) > 0;
	}

	public static bool IsFilteringSpecial() {
		return (currentFilterType & specialFilters) > 0;
	}
	
	public static bool IsFiltering() {
		return currentFilterType != InventoryFilter.FilterType.None;
	}
	
	public override void onItemTapAction(FilterButton inventoryFilterButton) {
		InventoryFilterButton inventoryFilterButtonWithFilter = (InventoryFilterButton)inventoryFilterButton;
		
		if(inventoryFilterButtonWithFilter.selected) {
			// A selected button is toggled off: its bit and list entry are removed. An unselected
			// one is added.
			currentFilterType = currentFilterType & ~inventoryFilterButtonWithFilter.type;
			instance.selectedButtons.Remove(inventoryFilterButtonWithFilter);
			inventoryFilterButtonWithFilter.selected = false;
		}		
		else {
			currentFilterType = currentFilterType | inventoryFilterButtonWithFilter.type;
			instance.selectedButtons.Add(inventoryFilterButtonWithFilter);
			inventoryFilterButtonWithFilter.selected = true;
		}

		if(inventoryFilterButtonWithFilter is InventoryFilterButtonWithExtraFunction) {
			((InventoryFilterButtonWithExtraFunction)inventoryFilterButtonWithFilter).DoExtraFunction(inventoryFilterButtonWithFilter.selected);
		}
		
		// Once all five element bits are set, every element button in this section is deselected
		// and its bits dropped. For example, with Water, Fire, Earth and Holy picked, tapping Dark
		// leaves no element bits at all.
		if((currentFilterType & elementFilters) == elementFilters) {
			foreach(InventoryFilterButton inventoryFilterButtonElement in this.inventoryFilterButtons) {				
				if((inventoryFilterButtonElement.type & elementFilters) > 0) {
					currentFilterType = currentFilterType & ~inventoryFilterButtonElement.type;
					instance.selectedButtons.Remove(inventoryFilterButtonElement);
					inventoryFilterButtonElement.selected = false;				
				}
			}
		}
	}
	
	public override void onClearAction() {
		InventoryFilter.currentFilterType = InventoryFilter.FilterType.None;
	}

	/// <summary>
	/// Sets the mask directly, without touching any button or selectedButtons. The None check
	/// returns either way.
	/// </summary>
	public static void LoadFilterType(InventoryFilter.FilterType type) {
		currentFilterType = type;
		if (currentFilterType == FilterType.None)
			return;
	}

	public override FilterButton[] getFilterButton() {
		return this.inventoryFilterButtons;
	}

	public override FilterButtonContainer[] getFilterButtonContainer()
	{
		return this.filterButtonContainer;
	}
	
	public override void showFilterOption(bool isShow) {
		this.filterOption_go.SetActive(isShow);
	}

	public override FilterObject.Type getFilterType() {
		return filterType;
	}
}
