/*
 * Fades the sprite each frame, reaching full transparency after time seconds as alpha climbs by
 * deltaTime/time.
 */
using UnityEngine;

public class CardRareEffect : MonoBehaviour
{
    public tk2dSprite Sprite_tkS;
    public float time;
    public float alpha;

    void Update()
    {
        alpha += Time.deltaTime / time;

        Sprite_tkS.color = new Color(1, 1, 1, 1 - alpha);
    }
}
