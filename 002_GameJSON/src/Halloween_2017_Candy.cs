/*
 * A falling, spinning candy. On enable it picks a random speed, shrinks to a fifth of its scale
 * and starts a fade two seconds later. It destroys itself after ten seconds, or earlier on
 * touching an object named FlyingWitch.
 */
using UnityEngine;
using System.Collections;

public class Halloween_2017_Candy : MonoBehaviour
{
    public tk2dSprite Sprite;

    private float _fallingSpeed = 1f;

	private void OnEnable()
    {
        _fallingSpeed = RandLib.Range(0.9f, 1.3f);

        iTween.ScaleTo(this.gameObject, new Vector3(0.2f, 0.2f, 0.2f), 0.3f);
        StartCoroutine(FadeOut());

        Destroy(this.gameObject, 10f);
        
    
    }

    private IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(2f);
        float alpha = 1;

        while (alpha > 0)
        {
            // At 2 per second the fade lasts about half a second, after which alpha is set to
            // exactly 0.
            alpha -= Time.deltaTime * 2;
            yield return new WaitForSeconds(Time.deltaTime);
            Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, alpha);
        }

        Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, 0);
    }

	// Update is called once per frame
	private void Update ()
    {
        // Falls at 200 units per second times the speed factor, for example 220 at 1.1, while
        // turning 30 degrees per second about z.
        this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y - Time.deltaTime * 200f * _fallingSpeed, this.gameObject.transform.position.z);
        this.transform.Rotate(Vector3.forward * Time.deltaTime * 30);
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "FlyingWitch")
            Destroy(this.gameObject);
    }
}
