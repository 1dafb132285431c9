/*
 * Draws an upgrade experience bar as three fractions of the level's span: experience already
 * earned in the level, experience about to be added, and what stays unfilled. Setup computes the
 * fractions, then scales the unfilled layer and places the added layer against it.
 */
using UnityEngine;

public class UpgradeExpBar_Prefab : MonoBehaviour
{
	private float _currentPercentage;

	public GameObject addLayer_GO;
	public GameObject unfilledLayer_GO;

	public Renderer unfilledLayer_Renderer;
	public tk2dTextMesh percentage_TM;

	public float currentExpScale;
	public float addExpScale;
	public float unfillExpScale;


	private void Awake()
	{
		unfilledLayer_Renderer = unfilledLayer_GO.GetComponent<Renderer>();
	}

	public void Setup(int accumCurrentExp, int addExp, int accumLvMinExp, int LvMaxExp)
	{
		_Calculate(accumCurrentExp, addExp, accumLvMinExp, LvMaxExp);
	}
		
	private void _Calculate(int accumCurrentExp, int addExp, int accumLvMinExp, int LvMaxExp)
	{
		int currentExp = (accumCurrentExp - accumLvMinExp);

		Watchdog.Log("accumCurrentExp: " + accumCurrentExp);
		Watchdog.Log("addExp: " + addExp);
		Watchdog.Log("accumLvMinExp: " + accumLvMinExp);
		Watchdog.Log("LvMaxExp: " + LvMaxExp);
		Watchdog.Log("currentExp: " + currentExp);

		// LvMaxExp must be positive. Example: accumulated 1200, level start 1000, span 500 and
		// adding 100 give 0.4, 0.2 and 0.4. When the total sits below the level start, say 950,
		// current clamps to 0 and the shortfall comes out of the added part: (100 + 950 - 1000) /
		// 500 = 0.1.
		currentExpScale = (float)(Mathf.Clamp(currentExp, 0, int.MaxValue) / (float)LvMaxExp);
		addExpScale = (float)((currentExpScale == 0) ? (addExp + accumCurrentExp - accumLvMinExp) : addExp) / (float)LvMaxExp;
		unfillExpScale = 1f - currentExpScale - addExpScale;

		Watchdog.Log(currentExpScale + " " + addExpScale + " " + unfillExpScale);

		// The unfilled layer is scaled first because the added layer is positioned from its
		// rendered width.
		_SetUnfilledLayer();
		_SetAddedLayer();
	}

	private void _SetAddedLayer()
	{
		if (addLayer_GO == null)
			return;

		// A negative x scale mirrors the added layer horizontally. It is placed one unfilled-layer
		// width left of the unfilled layer's position.
		addLayer_GO.transform.localScale = new Vector3(addExpScale * -1f, 1f, 1f);
		addLayer_GO.transform.localPosition = new Vector3(
			unfilledLayer_GO.transform.localPosition.x - unfilledLayer_Renderer.bounds.size.x,
			0,
			addLayer_GO.transform.localPosition.z
		);
	}

	private void _SetUnfilledLayer()
	{
		if (unfilledLayer_GO == null)
			return;

		unfilledLayer_GO.transform.localScale = new Vector3(unfillExpScale, 1f, 1f);
	}
		
	private void _SetTextMesh()
	{
		if (percentage_TM == null)
			return;

		percentage_TM.text = _currentPercentage.ToString("#0.00");
		percentage_TM.Commit();
	}
}
