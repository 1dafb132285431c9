/// <summary>
/// An essence slot's kind under the name callers use: NONE is a rune's place with no slot
/// (Fever.SlotType.NO_SLOT).
/// </summary>
public partial class RuneEssence {
	public static class ESSENCE_SLOT_TYPE {
		public const Fever.SlotType NONE = Fever.SlotType.NO_SLOT;
	}
}
