/*
 * Runs a three-step fade on three sprites: part1 fades in, then parts 2 and 3 fade in, then all
 * three fade out. Each step ends when alpha passes 1.
 */
using UnityEngine;

public class Summon : MonoBehaviour
{
	public tk2dSprite part1;
	public tk2dSprite part2;
	public tk2dSprite part3;
	public float alpha;
	public int stage = 1;
	public float time = 1f;
	
	void Update ()
	{
		if (alpha > 1f)
		{
			alpha = 0f;
			switch (stage)
			{
				case 1:
					time = 1.5f;
					stage++;
					break;
				
				// After step 2 the component disables itself, so step 3 only runs once something
				// enables it again. Step 3 then disables it and resets to step 1.
				case 2:
					time = 0.5f;
					enabled = false;
					stage++;
					break;
				
				case 3:
					time = 0.5f;
					enabled = false;
					stage = 1;
					break;
			}
		}
		
		// Alpha rises by time × 1.4 per second. Step 1 (time 1) takes about 0.71 s, step 2 (1.5)
		// about 0.48 s and step 3 (0.5) about 1.43 s.
		alpha += time * Time.deltaTime * 1.4f;
		switch (stage)
		{
			case 1:
				part1.color = new Color(1f, 1f, 1f, alpha);
				break;
			
			case 2:
				part2.color = new Color(1f, 1f, 1f, alpha);
				part3.color = new Color(1f, 1f, 1f, alpha);
				break;
			
			case 3:
				part1.color = new Color(1f, 1f, 1f, 1f - alpha);
				part2.color = new Color(1f, 1f, 1f, 1f - alpha);
				part3.color = new Color(1f, 1f, 1f, 1f - alpha);
				break;
		}
	}
}
