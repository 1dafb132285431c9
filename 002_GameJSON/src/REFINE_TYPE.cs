/// <summary>
/// The card frame effects CardVFXManager switches between (its VFX index): none, refined,
/// bloom, stare.
/// </summary>
public enum REFINE_TYPE
{
	original = 0,
	refine = 1,
	bloom = 2,
	stare = 3,
}
