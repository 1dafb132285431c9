/*
 * Fades tk2d sprites in and out by a numeric id. Each fade runs as a coroutine that changes only
 * alpha and keeps the sprite's RGB. GetSprite resolves the id, and the public methods either start
 * a fade or set full opacity at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllCollectedObjectsAnimation : MonoBehaviour
{
    public tk2dSprite girlSprite;
    public tk2dSprite hugSprite;
    public tk2dSprite boySprite;
    public tk2dSprite rabbitOneSprite;
    public tk2dSprite rabbitTwoSprite;
    public tk2dSprite doubleRabbitSprite;

    /// <summary>
    /// Maps ids 1 to 6 to the inspector sprites: 2 is the boy and 3 the hug, which is not the field
    /// order. Any other id returns null.
    /// </summary>
    tk2dSprite GetSprite(int id)
    {
        switch(id) 
        { 
        case 1: return girlSprite;
        case 2: return boySprite;
        case 3: return hugSprite;
        case 4: return rabbitOneSprite;
        case 5: return rabbitTwoSprite;
        case 6: return doubleRabbitSprite;
        }
        return null;
    }
    
    public void FadeOutSprite(int id)
    {
        tk2dSprite sprite = GetSprite(id);
        StartCoroutine(FadeOutSpritehelper(sprite));
    }

    /// <summary>
    /// Lowers alpha by 2 per second, so a full fade takes about half a second, and waiting one
    /// frame's deltaTime gives roughly one step per frame. The final assignment pins alpha at
    /// exactly 0, because the loop can end slightly below it.
    /// </summary>
    IEnumerator FadeOutSpritehelper (tk2dSprite sprite) 
    {
        sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 1f);
        float alpha = 1f;
        while (alpha > 0f) {
            yield return new WaitForSeconds (Time.deltaTime);
            alpha -= Time.deltaTime * 2;
            sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }

        sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 0f);
    }

    public void FadeInSprite(int id)
    {
        tk2dSprite sprite = GetSprite(id);
        StartCoroutine(FadeInSpritehelper(sprite));
    }

    /// <summary>
    /// Same pattern at 3 per second, so the fade takes about a third of a second and ends pinned at
    /// exactly 1.
    /// </summary>
    IEnumerator FadeInSpritehelper (tk2dSprite sprite) 
    {
        sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 0f);
        float alpha = 0f;
        while (alpha < 1f) {
            yield return new WaitForSeconds (Time.deltaTime);
            alpha += Time.deltaTime * 3;
            sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }
        
        sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 1f);
    }

    public void SetSpriteAlpha1(int id)
    {
        tk2dSprite sprite = GetSprite(id);
        sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 1f);
    }
}
