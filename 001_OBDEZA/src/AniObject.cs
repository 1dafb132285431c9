/*
 * Gives AniOne a single target Transform and the ending logic for animations built on it, and adds
 * two scale effects. Both forms of End apply _aniEndAction to myT's GameObject, clear _isPlaying,
 * remove updateFunction from UpdateControl.myEvent and then pass myT to the finish callback. The
 * coroutine form first waits timeUntilDestroy. Animate_SwapObject cross-scales an object with a
 * temporary display, and Animate_ThisComboText runs a spring scale around 1.
 */
using UnityEngine;

public class AniOne : Ani
{
    public Transform myT;

    /// <summary>
    /// End the animation
    /// </summary>
    public override void End()
    {
        switch (_aniEndAction)
        {
            case AniEndAction.destroyGO:
                // an animation of no object (a Self_AniCurve's) has none to destroy
                if (myT != null)
                    Destroy(myT.gameObject);
                break;
                
            case AniEndAction.destroyScript:
                break;

            case AniEndAction.disableGO:
                if (myT != null)
                    myT.gameObject.SetActive(false);
                break;


            case AniEndAction.disableR:
                if (myT != null)
                    myT.GetComponent<Renderer>().enabled = false;
                break;

        }
        _isPlaying = false;
        UpdateControl.myEvent -= updateFunction;
        // The callback runs last, so it sees the animation already stopped and unsubscribed and
        // can start a new one on myT.
        if (_functionCalledWhenFinish != null) _functionCalledWhenFinish(myT);
    }

    public override System.Collections.IEnumerator End(float timeUntilDestroy)
    {
        // This must run as a coroutine, and WaitForSeconds uses scaled time, so the delay
        // stretches when Time.timeScale is lowered.
        yield return new WaitForSeconds(timeUntilDestroy);
        switch (_aniEndAction)
        {
            case AniEndAction.destroyGO:
                if (myT != null)
                    Destroy(myT.gameObject);
                break;
                
            case AniEndAction.destroyScript:
                break;

            case AniEndAction.disableGO:
                if (myT != null)
                    myT.gameObject.SetActive(false);
                break;


            case AniEndAction.disableR:
                if (myT != null)
                    myT.GetComponent<Renderer>().enabled = false;
                break;

        }
        _isPlaying = false;
        UpdateControl.myEvent -= updateFunction;
        if (_functionCalledWhenFinish != null) _functionCalledWhenFinish(myT);
    }
}

public class TextEffect_Combo
{
    public void Display()
    {

    }

    public void Update(int num)
    {
    }



    public void UnDisplay()
    {
    }
}




public class Animate_SwapObject
{
    public const float time = 2.8f;

    public Transform oriT;
    public Transform tmpDisplayT;
    private GameObject tmpDisplayGO;
    private Mesh mesh;

    private float oriTScale;
    private float tmpDisplayTScale;
    Ani ani1;
    Ani ani2;

    public void Init(Transform oriT, Transform tmpDisplayT)
    {
        mesh = tmpDisplayT.GetComponent<MeshFilter>().sharedMesh;
        this.oriT = oriT;
        oriTScale = oriT.localScale.x;
        this.tmpDisplayT = tmpDisplayT;
        // The shared parent puts the temporary display in the same space as oriT, and only the x
        // scales are stored, then used for both x and y.
        tmpDisplayT.parent = oriT.parent;
        tmpDisplayTScale = tmpDisplayT.localScale.x;
        tmpDisplayGO = tmpDisplayT.gameObject;
        tmpDisplayGO.SetActive(false);
    }


    public void Play(Vector2[] uv)
    {
        // sharedMesh is edited in place, so every renderer using that mesh shows the new UVs.
        mesh.uv = uv;
        tmpDisplayT.position = oriT.position + new Vector3(0, 0, -0.03f);
        // Running animations are ended first, so a replay restarts both curves instead of leaving
        // two animations writing the same scale.
        if (ani1 != null)
            ani1.End();

        if (ani2 != null)
            ani2.End();

        tmpDisplayGO.SetActive(true);
        // oriT shrinks to 0 by 0.35 s, stays hidden until 2.45 s and returns by 2.8 s, while the
        // temporary display does the reverse.
        ani1 = AniLib.ScaleXY_AniCurve(oriT, new[]{
                           new Keyframe(0, oriTScale),
                           new Keyframe(0.35f, 0),
           new Keyframe(time-0.35f, 0),
           new Keyframe(time, oriTScale),
        });
        ani1.CreateEnd(time, AniEndAction.doNothing, T => ani1 = null);

        ani2 = AniLib.ScaleXY_AniCurve(tmpDisplayT, new[]{
                           new Keyframe(0, 0),
                           new Keyframe(0.35f, tmpDisplayTScale),
                            new Keyframe(time-0.35f, tmpDisplayTScale),
                            new Keyframe(time, 0),
        });

        // Clearing the reference tells the next Play that nothing is running, and this callback
        // also hides the temporary display.
        ani2.CreateEnd(time, AniEndAction.doNothing, T =>
       {
           ani2 = null;
           tmpDisplayGO.SetActive(false);
       }
        );
    }
}



public class Animate_ThisComboText : AniOne
{

    public float springiness;
    public float decay;
    public float velocity = 10;

    public float targetValue;

    public float currentValue;

    public float numOfTimePassOrigin;
    public int numOfTimePassOriginBeforeEnd;
    //start at an origin

    public bool isLargerThanOrigin = true;



    public void UpdateScaleWithCheck()
    {
        myT.localScale = new Vector3(1 + currentValue, 1 + currentValue, 1 + currentValue);
        velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
        currentValue += velocity * Time.deltaTime;

        if ((isLargerThanOrigin && myT.localScale.x < 1) || (!isLargerThanOrigin && myT.localScale.x > 1))
        {
            isLargerThanOrigin = !isLargerThanOrigin;
            if (++numOfTimePassOrigin >= numOfTimePassOriginBeforeEnd)
            {
                // At the crossing limit the handler removes itself directly instead of calling
                // End, so no end action or finish callback runs.
                UpdateControl.myEvent -= UpdateScaleWithCheck;
            }
        }
    }
}
