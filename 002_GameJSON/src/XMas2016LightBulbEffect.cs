/*
 * Ping-pongs a sprite's alpha between 0.2 and 1.0 with a random per-instance phase. If MaxWaitTime
 * is positive, it pauses for a random time near the dim or bright end.
 */
using UnityEngine;

public class XMas2016LightBulbEffect : MonoBehaviour
{
    public tk2dSprite Sprite;
    private float _randomNoise;

    public float MinWaitTime;
    public float MaxWaitTime;

    private float _currentStopTime;

	// Use this for initialization
	void Start ()
    {
        Sprite = GetComponent<tk2dSprite>();
        _randomNoise = Random.Range(0, 10f);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (_currentStopTime > 0)
        {
            _currentStopTime -= Time.deltaTime;
            return;
        }

        Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, 0.2f + Mathf.PingPong(Time.time + _randomNoise, 0.8f));
        // Time.time keeps running during a pause, so the flicker resumes further along its cycle.
        if (Sprite.color.a < 0.25f || Sprite.color.a >= 0.95f )
        {
            if (MaxWaitTime > 0)
            {
                _currentStopTime = Random.Range(MinWaitTime, MaxWaitTime);
            }
        }
    }
}
