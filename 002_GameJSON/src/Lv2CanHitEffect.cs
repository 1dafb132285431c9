using UnityEngine;

public class Lv2CanHitEffect : iMonoBehaviour 
{
    public float alpha = 1f;

	// Use this for initialization
	void Start () 
    {
        animation.Play();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Fading at 2 per second from 1, the effect is gone after about 0.5 s.
        alpha -= Time.deltaTime * 2f;

        renderer.material.SetColor("_TintColor", new Color(1, 1, 1, alpha));

        if (alpha < 0f) Destroy(gameObject);
	}
}
