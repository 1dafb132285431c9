using System.Linq;
using UnityEngine;

public class EleLightControl : MonoBehaviour
{
	public int[] order;

	public Transform[] eleLightPart;

	private int current;

	public float speed;

	public float targetHeight;

	private bool next;

	private void Awake()
	{
	}

	private void Update()
	{
		for (int i = 0; i < order.Length; i++)
		{
			if (order[i] == current)
			{
				// Grows at ten times targetHeight per second, so each part takes about 0.1
				// seconds.
				eleLightPart[i].localScale += new Vector3(targetHeight * Time.deltaTime * 10f, 0f, 0f);
				if (eleLightPart[i].localScale.x >= targetHeight)
				{
					next = true;
					eleLightPart[i].localScale = new Vector3(targetHeight, 1f, 1f);
				}
			}
		}
		if (next)
		{
			// Steps while current is below the highest step in order; once a part at the last step
			// is full, the object is destroyed.
			if (current < order.Max())
			{
				current++;
				next = false;
			}
			else
			{
				Object.Destroy(base.gameObject);
			}
		}
	}
}
