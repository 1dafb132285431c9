/*
 * Animates an object holding a tk2d sprite: PlayAnimation stores the resting position and makes
 * the object bob by 20 units, and Stop ends every tween on it and puts it back. Flash tweens the
 * sprite's alpha. Show and Hide toggle its renderer, looking it up each time, while FastShow and
 * FastHide cache it.
 */
using UnityEngine;

public class SimpleMovementObject : iMonoBehaviour
{
    public tk2dSprite sprite;
    public Direction myDirection;
    /// <summary>
    /// Set only by PlayAnimation; before the first call it is the zero vector, so Stop would move
    /// the object to the local origin.
    /// </summary>
    Vector3 originPos;
    private Renderer _renderer;

    public enum Direction
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    public void PlayAnimation(Direction dir)
    {
        this.myDirection = dir;
        this.originPos = transform.localPosition;

        this.Show();

        // MoveFrom starts 20 units on the side opposite the direction and moves back to the
        // current position, ping-ponging over 0.4 s. UP, for example, starts 20 units below, so
        // the object moves up toward its rest position.
        switch (myDirection)
        {
            case Direction.UP:
                iTween.MoveFrom(gameObject,
                    iTween.Hash("islocal", true,
                                "y", transform.localPosition.y - 20.0f,
                                "time", 0.4f,
                                "looptype", iTween.LoopType.pingPong));
                break;
            case Direction.DOWN:
                iTween.MoveFrom(gameObject,
                    iTween.Hash("islocal", true,
                                "y", transform.localPosition.y + 20.0f,
                                "time", 0.4f,
                                "looptype", iTween.LoopType.pingPong));
                break;
            case Direction.LEFT:
                iTween.MoveFrom(gameObject,
                    iTween.Hash("islocal", true,
                                "x", transform.localPosition.x + 20.0f,
                                "time", 0.4f,
                                "looptype", iTween.LoopType.pingPong));
                break;
            case Direction.RIGHT:
                iTween.MoveFrom(gameObject,
                    iTween.Hash("islocal", true,
                                "x", transform.localPosition.x - 20.0f,
                                "time", 0.4f,
                                "looptype", iTween.LoopType.pingPong));
                break;
        }
    }

    /// <summary>
    /// Tweens the sprite's alpha between 0.1 and 1.0 over 0.4 s; Stop restores full alpha.
    /// </summary>
    public void Flash()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.1f,
                                               "to", 1.0f,
                                               "time", 0.4f,
                                               "loopType", iTween.LoopType.pingPong,
                                               "onupdate", (System.Action<object>)((newVal) =>
                                                   {
                                                       sprite.color = new Color(1, 1, 1, (float)newVal);
                                                   })
        ));
    }

    public void Stop()
    {
        iTween.Stop(this.gameObject);
        this.gameObject.transform.localPosition = originPos;
        this.sprite.color = new Color(1, 1, 1, 1);

    }

    /// <summary>
    /// Does nothing if the sprite or its renderer is missing.
    /// </summary>
    public void Show()
    {
        if (this.sprite != null)
        {
            if (this.sprite.GetComponent<Renderer>() != null)
            {
                this.sprite.GetComponent<Renderer>().enabled = true;
            }
        }
    }

    public void Hide()
    {
        if (this.sprite != null)
        {
            if (this.sprite.GetComponent<Renderer>() != null)
            {
                this.sprite.GetComponent<Renderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Caches the renderer on first use; unlike Show, this needs sprite to be non-null.
    /// </summary>
    public void FastShow()
    {
        if (_renderer == null)
        {
            _renderer = sprite.GetComponent<Renderer>();
        }
        if (_renderer != null)
        {
            _renderer.enabled = true;
        }
    }

    public void FastHide()
    {
        if (_renderer == null)
        {
            _renderer = sprite.GetComponent<Renderer>();
        }
        if (_renderer != null)
        {
            _renderer.enabled = false;
        }
    }

}
