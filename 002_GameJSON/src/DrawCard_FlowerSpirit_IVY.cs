/*
 * Draws a growing vine by placing each of the line's points along an iTween path, with each point
 * trailing the one before it. The tip leads with percent times speed, and every point is clamped
 * to the path's ends.
 */
using UnityEngine;

public class DrawCard_FlowerSpirit_IVY : MonoBehaviour
{
    public LineRenderer line;
    [Range(0, 1)]
    public float percent = 0;
    public int positionCount = 0;
    float positionInterval;
    public float speed = 0;
    public Vector3[] path = null;

    // Use this for initialization
    void Start()
    {
        positionInterval = 1.0f / (this.positionCount - 1) * 2;
    }

    // Update is called once per frame
    void Update()
    {
        SetIvyCurve();
    }

    void SetIvyCurve()
    {
        for (int i = 0; i < positionCount; i++)
        {
            float p = percent * speed;
            // Point i samples at p minus i times positionInterval, clamped to 0..1. For example,
            // with 5 points the interval is 0.5, so at p 0.8 point 1 sits at 0.3 and points 2 to 4
            // sit at the path start.
            Vector3 point = iTween.PointOnPath(path, Mathf.Min(Mathf.Max(p -( i * positionInterval), 0), 1));
            line.SetPosition(i, point);
        }
    }
}
