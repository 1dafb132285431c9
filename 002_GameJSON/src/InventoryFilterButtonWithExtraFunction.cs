using System;

/// <summary>
/// A filter button that does something more when it is switched (the filter calls DoExtraFunction with its new
/// state): the action given in extraFunction.
/// </summary>
public class InventoryFilterButtonWithExtraFunction : InventoryFilterButton {

	public Action<bool> extraFunction;

	public virtual void DoExtraFunction(bool selected) {
		if (extraFunction != null) {
			extraFunction(selected);
		}
	}
}
