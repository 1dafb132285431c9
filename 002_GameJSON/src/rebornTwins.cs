/*
 * Keeps two tk2d sprites opaque for 1.5 s, then fades them over 2 s while part1 grows from 1 to 2
 * times its 0.004 base scale. Update turns itself off once the fade ends, and Reset restores the
 * start state and runs the sequence again.
 */
using UnityEngine;
using System.Collections;

public class rebornTwins : MonoBehaviour 
{
    public tk2dSprite part1;
    public tk2dSprite part2;

    bool fallOut;

    float alpha;

	void Start () 
    {
        StartCoroutine(FallOut());
	}
	
	void Update () 
    {
        if (fallOut)
        {
            alpha += Time.deltaTime / 2;

            part1.color = new Color(1, 1, 1, 1f - alpha);
            part2.color = new Color(1, 1, 1, 1f - alpha);
            // The scale is 0.004 × (1 + alpha), so it reaches 0.008 when the fade ends.
            part1.gameObject.transform.localScale = new Vector3(1f + alpha, 1f + alpha, 1f + alpha) * 0.004f;
        }

        // Disabling stops Update, freezing the sprites at their faded state until Reset.
        if (alpha > 1) this.enabled = false;
	}

    IEnumerator FallOut()
    {
        yield return new WaitForSeconds(1.5f);

        fallOut = true;
    }

    public void Reset()
    {
        part1.color = new Color(1, 1, 1, 1);
        part2.color = new Color(1, 1, 1, 1);
        part1.gameObject.transform.localScale = new Vector3(1f, 1f, 1f) * 0.004f;
        alpha = 0;
        this.enabled = true;
        fallOut = false;
        // Restarts the 1.5 s wait before the next fade.
        StartCoroutine(FallOut());
    }
}
