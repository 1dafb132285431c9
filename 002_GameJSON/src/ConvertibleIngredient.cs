/// <summary>
/// An ingredient that can be converted into another.
/// </summary>
public partial class ConvertibleIngredient {
}
