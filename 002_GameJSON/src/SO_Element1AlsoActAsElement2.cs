/// <summary>
/// Makes gems of element(s) 1 also count as element(s) 2 (at extraElementPercent of their
/// effect). It is SO_Element1AlsoActAsElement2_V2 under the name the older skills use.
/// </summary>
public class SO_Element1AlsoActAsElement2 : SO_Element1AlsoActAsElement2_V2
{
	public SO_Element1AlsoActAsElement2(int element, int element2, float extraElementPercent = 1f, int activateTime = 0)
		: base(element, element2, extraElementPercent, activateTime)
	{
	}

	public SO_Element1AlsoActAsElement2(int[] element, int[] element2, float extraElementPercent = 1f, int activateTime = 0)
		: base(element, element2, extraElementPercent, activateTime)
	{
	}
}
