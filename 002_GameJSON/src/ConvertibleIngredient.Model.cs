using System;
using System.Collections.Generic;

/// <summary>
/// The rest of a convertible ingredient: the monsters that can be converted into it (monsterId),
/// what a card must reach to be converted (requirement: level, then skill level), the conditions
/// shown for each monster (expectCondition), and the list of all of them (database.convertibleIngredients).
/// </summary>
public partial class ConvertibleIngredient {
	public int ingredientId;
	public int[] monsterId = new int[0];
	public int[] requirement = new int[0];
	public int[] expectCondition = new int[0];

	public static List<ConvertibleIngredient> convertibleIngredientList {
		get {
			Dictionary<int, ConvertibleIngredient> table = Game.database.convertibleIngredients;
			return table != null ? new List<ConvertibleIngredient>(table.Values) : new List<ConvertibleIngredient>();
		}
	}

	public bool Contains(int id) {
		return Array.IndexOf(monsterId, id) >= 0;
	}
}
