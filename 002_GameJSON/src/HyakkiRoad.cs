using UnityEngine;

/// <summary>
/// A road tile of the night-parade terrain with lanterns (its children): FireOn lights them after
/// the delay.
/// </summary>
public class HyakkiRoad : MonoBehaviour
{
	public GameObject[] fires;
	public bool isFireOn;

	void Awake()
	{
		if (fires == null || fires.Length == 0)
		{
			fires = new GameObject[transform.childCount];
			for (int i = 0; i < fires.Length; i++)
			{
				fires[i] = transform.GetChild(i).gameObject;
				fires[i].SetActive(false);
			}
		}
	}

	public void FireOn(float delay)
	{
		if (isFireOn) return;
		Invoke("LightFires", Mathf.Max(0f, delay));
	}

	void LightFires()
	{
		isFireOn = true;
		if (fires == null) return;
		for (int i = 0; i < fires.Length; i++)
		{
			if (fires[i] != null) fires[i].SetActive(true);
		}
	}
}
