/*
 * Init hides every cloud and, one second later, shows them and starts moving them. Update then
 * slides each cloud right at speed units per second. When a cloud passes maxWidth it is moved back
 * to minWidth plus 0 to 50 units, at a random height between minHeight and maxHeight.
 */
using UnityEngine;
using System.Collections;

public class MovingCloudController : MonoBehaviour
{
	public GameObject[] clouds;
	public float speed = 30f;
	public float maxHeight = -100;
	public float minHeight = -750;
	public float minWidth = -600;
	public float maxWidth = 700;
	public bool startMoving;

	public void Init ()
	{
		for(int i = 0 ; i < clouds.Length ; i++)
		{
			clouds[i].SetActive(false);
		}
		StartCoroutine(WaitSeconds(1));
	}

	IEnumerator WaitSeconds(float sec)
	{
		yield return new WaitForSeconds(sec);
		for(int i = 0 ; i < clouds.Length ; i++)
		{
			clouds[i].SetActive(true);
		}
		startMoving = true;
		yield break;
	}

	public void Update ()
	{
		if (startMoving) 
		{
			for (int i = 0; i < clouds.Length; i++) 
			{
				clouds [i].transform.localPosition = new Vector3 (clouds[i].transform.localPosition.x + Time.deltaTime * speed, clouds [i].transform.localPosition.y, clouds [i].transform.localPosition.z);
				if (clouds [i].transform.localPosition.x > maxWidth) 
				{
					// Random.Range with floats includes both ends.
					float ran = Random.Range(minHeight,maxHeight);
					// randSpeed is used only as the x offset from minWidth, so clouds do not all
					// restart in one column.
					float randSpeed = Random.Range(0f,50f);
					clouds[i].transform.localPosition = new Vector3(minWidth + randSpeed, ran , clouds[i].transform.localPosition.z);
				}
			}
		}
	}
}
