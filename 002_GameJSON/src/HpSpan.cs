using UnityEngine;

public class HpSpan : iMonoBehaviour
{
    public tk2dSlicedSprite span_9Sprite;

    /// <summary>
    /// Attaches the span to the bar at a given local position and width, then fades it in to 0.9
    /// alpha over 0.05 seconds. Over the next half second it lowers all four color channels
    /// together from 0.9 to 0, so it darkens while it fades, and finally it destroys its own
    /// object.
    /// </summary>
    public void Play(Transform barTransform, Vector3 startPosition, float width)
    {
        this.transform.parent = barTransform;
        this.transform.localPosition = startPosition;
        // Local scale is reset to 1 after reparenting, so the span's width comes only from the
        // sprite dimensions.
        this.transform.localScale = new Vector3(1f, 1f, 1f);
        span_9Sprite.color = new Color(1, 1, 1, 0f);
        span_9Sprite.dimensions = new Vector3(width, span_9Sprite.dimensions.y);

        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f,
            "to", 0.9f,
            "time", 0.05f,
            "onupdate", (System.Action<object>)((newVal) =>
            {
                span_9Sprite.color = new Color(1, 1, 1, (float)newVal);
            }),
            "oncomplete", (System.Action<object>)((newVal) =>
            {
                iTween.ValueTo(this.gameObject, iTween.Hash("from", (float)(0.9f),
                    "to", (float)(0f),
                    "time", (float)(0.5f),
                    "onupdate", (System.Action<object>)((newVal2) =>
                    {
                        span_9Sprite.color = new Color((float)newVal2, (float)newVal2, (float)newVal2, (float)newVal2);
                    }),
                    "oncomplete", (System.Action<object>)((newVal3) =>
                    {
                        Destroy(this.gameObject);
                    })
                ));
            })
            ));

    }
}
