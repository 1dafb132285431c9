/*
 * Builds small per-frame animations for Unity transforms, materials and text meshes, and runs
 * them. Most AniLib factories create an animation object and fill in its target and motion data,
 * such as velocity, acceleration, curves or end values. They then subscribe one of its update
 * methods to UpdateControl.myEvent and store that same delegate in updateFunction, which End later
 * removes from the event. The update methods move their target on by Time.deltaTime each time the
 * event fires. AnimateMany finishes a group of transforms by destroying, deactivating or hiding
 * them, and the two Accelerate classes step a constant acceleration forward.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Static factories that start animations. All but Animate2DExplodeInit and OneScale return (or
/// pass on) an object that is already subscribed. Animate2DExplodeInit only builds the velocities,
/// and Animate2DExplodeStart subscribes them later.
/// </summary>
public class AniLib
{
    /// <summary>
    /// Starts from rest and accelerates so that the position reaches destination after time. From d
    /// = ½·a·t² it follows that a = 2·d/t². Nothing here stops the motion at that time.
    /// </summary>
    public static Ani PositionOnce_Accelerate(Transform t, Vector3 destination, float time)
    {
        AniOnce_Accelerate function = new AniOnce_Accelerate();
        function.myT = t;
        // Example: moving from (0,0,0) to (10,0,0) in 2 gives a = 2·10/4 = 5, and ½·5·2² = 10
        // lands on the target.
        function.acceleration = 2 * ( destination - t.position) / (time * time);
        function.velocity = Vector3.zero;
        // The delegate is added to myEvent and also kept in updateFunction, because End
        // unsubscribes whatever updateFunction holds. The same pairing repeats in every factory
        // below.
        UpdateControl.myEvent += function.UpdatePosition;
        function.updateFunction = function.UpdatePosition;


        return function;
    }

    /// <summary>
    /// Adds an initial velocity v0 to the same rule: p0 + v0·t + ½·a·t² = destination, which gives
    /// a = 2·(destination − p0 − v0·t)/t².
    /// </summary>
    public static Ani PositionOnce_Accelerate(Transform t, Vector3 destination, float time, Vector3 initialVelocity)
    {
        AniOnce_Accelerate function = new AniOnce_Accelerate();
        function.myT = t;
        // Example: p0 = 0, destination = 10, v0 = 2 and t = 2 give a = 2·(10 − 4)/4 = 3. Then 0 +
        // 4 + ½·3·4 = 10.
        function.acceleration = 2 * (destination - t.position - initialVelocity * time) / (time * time);
        function.velocity = initialVelocity;
        UpdateControl.myEvent += function.UpdatePosition;
        function.updateFunction = function.UpdatePosition;
        return function;
    }

    /// <summary>
    /// This is the destination form with destination equal to the start, so the object flies out
    /// along initialVelocity and returns to its start after time.
    /// </summary>
    public static Ani PositionOnce_Accelerate(Transform t, float time, Vector3 initialVelocity)
    {
        AniOnce_Accelerate function = new AniOnce_Accelerate();
        function.myT = t;
        // The formula reduces to a = −2·v0/t. Example: v0 = (4,0,0) and t = 2 give a = (−4,0,0).
        // Velocity reaches zero at t = 1, two units out, and the position is back at the start at
        // t = 2.
        function.acceleration = 2 * (-initialVelocity * time) / (time * time);
        function.velocity = initialVelocity;
        UpdateControl.myEvent += function.UpdatePosition;
        function.updateFunction = function.UpdatePosition;
        return function;
    }

    /// <summary>
    /// Applies the same kinematic formula to localScale, and UpdateScale adds the velocity to
    /// localScale each step.
    /// </summary>
    public static Ani ScaleOnce_Acceleration(Transform t, Vector3 destination, float time, Vector3 initialVelocity)
    {
        AniOnce_Accelerate function = new AniOnce_Accelerate();
        function.myT = t;
        function.acceleration = 2 * (destination - t.localScale - initialVelocity * time) / (time * time);
        function.velocity = initialVelocity;
        UpdateControl.myEvent += function.UpdateScale;
        function.updateFunction = function.UpdateScale;
        return function;
    }

    /// <summary>
    /// Applies the same formula to each of the four colour channels of the transform's Renderer
    /// material. The transform must have a Renderer.
    /// </summary>
    public static Ani ColorOnce_Acceleration(Transform t, Color destination, float time, Color initialVelocity)
    {
        AniOnce_AccelerateColor function = new AniOnce_AccelerateColor();
        function.myT = t;
        function.myMat = t.GetComponent<Renderer>().material;
        function.acceleration = 2 * (destination - function.myMat.color - initialVelocity * time) / (time * time);
        function.velocity = initialVelocity;
        UpdateControl.myEvent += function.UpdateColor;
        function.updateFunction = function.UpdateColor;
        return function;
    }

    /// <summary>
    /// Drives the x position from a curve. aimTime is the time of the last element of the array, so
    /// the keys are expected in time order. An empty array throws IndexOutOfRangeException.
    /// </summary>
    public static Ani PositionX_AniCurve(Transform t, params Keyframe[] keyframe)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframe);
        function.myT = t;
        function.aimTime = keyframe[keyframe.Length - 1].time;

        UpdateControl.myEvent += function.UpdatePositionX;
        function.updateFunction = function.UpdatePositionX;
        return function;
    }

    /// <summary>
    /// aimTime comes from the X keys only, so Y keys that run later than the last X key do not
    /// extend it.
    /// </summary>
    public static Ani PositionXY_AniCurve(Transform t, Keyframe[] keyframeX, Keyframe[] keyframeY)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframeX);
        function.curveY = new AnimationCurve(keyframeY);
        function.myT = t;
        function.aimTime = keyframeX[keyframeX.Length - 1].time;

        UpdateControl.myEvent += function.UpdatePositionXY;
        function.updateFunction = function.UpdatePositionXY;
        return function;
    }

    /// <summary>
    /// Same as PositionX_AniCurve but on y. A null Y curve is only a concern for the other axes'
    /// forms.
    /// </summary>
    public static Ani PositionY_AniCurve(Transform t, Keyframe[] keyframeY)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveY = new AnimationCurve(keyframeY);
        function.myT = t;
        function.aimTime = keyframeY[keyframeY.Length - 1].time;

        UpdateControl.myEvent += function.UpdatePositionY;
        function.updateFunction = function.UpdatePositionY;
        return function;
    }


    /// <summary>
    /// Unlike the X, Y and XY forms, this one takes no aimTime from the keys.
    /// </summary>
    public static Ani Position_AniCurve(Transform t, Keyframe[] keyframeX, Keyframe[] keyframeY, Keyframe[] keyframeZ)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframeX);
        function.curveY = new AnimationCurve(keyframeY);
        function.curveZ = new AnimationCurve(keyframeZ);
        function.myT = t;

        UpdateControl.myEvent += function.UpdatePosition;
        function.updateFunction = function.UpdatePosition;
        return function;
    }


    /// <summary>
    /// Uses localPosition, so the curve values are relative to the parent. aimTime is again the
    /// last key's time.
    /// </summary>
    public static Ani LocalPositionX_AniCurve(Transform t, Keyframe[] keyframe)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframe);
        function.myT = t;
        function.aimTime = keyframe[keyframe.Length - 1].time;

        UpdateControl.myEvent += function.UpdateLocalPositionX;
        function.updateFunction = function.UpdateLocalPositionX;
        return function;
    }

    /// <summary>
    /// aimTime follows the X keys, as in PositionXY_AniCurve.
    /// </summary>
    public static Ani LocalPositionXY_AniCurve(Transform t, Keyframe[] keyframeX, Keyframe[] keyframeY)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframeX);
        function.curveY = new AnimationCurve(keyframeY);
        function.myT = t;
        function.aimTime = keyframeX[keyframeX.Length-1].time;

        UpdateControl.myEvent += function.UpdateLocalPositionXY;
        function.updateFunction = function.UpdateLocalPositionXY;

        return function;
    }

    /// <summary>
    /// Three-axis local form. As with Position_AniCurve, aimTime is not taken from the keys.
    /// </summary>
    public static Ani LocalPosition_AniCurve(Transform t, Keyframe[] keyframeX, Keyframe[] keyframeY, Keyframe[] keyframeZ)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframeX);
        function.curveY = new AnimationCurve(keyframeY);
        function.curveZ = new AnimationCurve(keyframeZ);
        function.myT = t;

        UpdateControl.myEvent += function.UpdateLocalPosition;
        function.updateFunction = function.UpdateLocalPosition;
        return function;
    }

    /// <summary>
    /// Rotation on x from a curve, with no aimTime set.
    /// </summary>
    public static Ani RotateX_AniCurve(Transform t, params Keyframe[] keyframe)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframe);
        function.myT = t;
        UpdateControl.myEvent += function.UpdateRotateX;
        function.updateFunction = function.UpdateRotateX;
        return function;
    }

    public static Ani RotateXY_AniCurve(Transform t, Keyframe[] keyframeX, Keyframe[] keyframeY)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframeX);
        function.curveY = new AnimationCurve(keyframeY);
        function.myT = t;

        UpdateControl.myEvent += function.UpdateRotateXY;
        function.updateFunction = function.UpdateRotateXY;
        return function;
    }

    /// <summary>
    /// Three-axis rotation in which all curves share one postWrapMode. For example, WrapMode.Loop
    /// makes each curve repeat after its last key instead of holding the end value.
    /// </summary>
    public static Ani Rotate_AniCurve(Transform t, Keyframe[] keyframeX, Keyframe[] keyframeY, Keyframe[] keyframeZ, WrapMode postWrapMode)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframeX);
        function.curveY = new AnimationCurve(keyframeY);
        function.curveZ = new AnimationCurve(keyframeZ);
        function.myT = t;

        function.curveX.postWrapMode = postWrapMode;
        function.curveY.postWrapMode = postWrapMode;
        function.curveZ.postWrapMode = postWrapMode;

        UpdateControl.myEvent += function.UpdateRotate;
        function.updateFunction = function.UpdateRotate;
        return function;
    }

    /// <summary>
    /// The form that names the x and y keys (the auto-move hint finger): the first keys turn z. No
    /// wrap mode is given, so the curves keep the engine's default one.
    /// </summary>
    public static Ani Rotate_AniCurve(Transform t, Keyframe[] z, Keyframe[] x, Keyframe[] y)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(x);
        function.curveY = new AnimationCurve(y);
        function.curveZ = new AnimationCurve(z);
        function.myT = t;
        UpdateControl.myEvent += function.UpdateRotate;
        function.updateFunction = function.UpdateRotate;
        return function;
    }

    public static Ani ScaleX_AniCurve(Transform t, Keyframe[] keyframe)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframe);
        function.myT = t;
        UpdateControl.myEvent += function.UpdateScaleX;
        function.updateFunction = function.UpdateScaleX;
        return function;
    }

    /// <summary>
    /// With keyframeY omitted, both axes share the X keys, which gives a uniform scale in x and y.
    /// </summary>
    public static Ani ScaleXY_AniCurve(Transform t, Keyframe[] keyframeX, Keyframe[] keyframeY = null)
    {

        if (keyframeY == null)
        {
            keyframeY = keyframeX;
        }
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframeX);
        function.curveY = new AnimationCurve(keyframeY);
        function.myT = t;
        // aimTime comes from the X keys, which also serve as the Y keys in the default case.
        function.aimTime = keyframeX[keyframeX.Length - 1].time;

        UpdateControl.myEvent += function.UpdateScaleXY;
        function.updateFunction = function.UpdateScaleXY;
        return function;
    }

    public static Ani Scale_AniCurve(Transform t, Keyframe[] keyframeX, Keyframe[] keyframeY, Keyframe[] keyframeZ)
    {
        AniOnce_AniCurve function = new AniOnce_AniCurve();
        function.curveX = new AnimationCurve(keyframeX);
        function.curveY = new AnimationCurve(keyframeY);
        function.curveZ = new AnimationCurve(keyframeZ);
        function.myT = t;

        UpdateControl.myEvent += function.UpdateScale;
        function.updateFunction = function.UpdateScale;
        return function;
    }

    /// <summary>
    /// The material and text-mesh forms hand the alpha keys to AniOnceColor_AniCurve.Init, which
    /// builds and returns the object.
    /// </summary>
    public static Ani Alpha_AniCurve(Material mat, params Keyframe[] keyFrameAlpha)
    {
        return new AniOnceColor_AniCurve().Init(mat, keyFrameAlpha);
    }

    public static Ani Alpha_AniCurve(TextMesh textMesh,params Keyframe[] keyFrameAlpha)
    {
        return new AniOnceColor_AniCurve().Init(textMesh, keyFrameAlpha);
    }

    /// <summary>
    /// These three forms hand one, two or three key arrays to a caller-supplied delegate through
    /// the Init of the matching Self_AniCurve class.
    /// </summary>
    public static Ani Self_AniCurve( VoidDelegateFloatRefBool del,params Keyframe[] keyFrame)
    {
        return new Self_AniCurve().Init(del, keyFrame);
    }

    public static Ani Self_AniCurve(VoidDelegateV2RefBool del, Keyframe[] keyFrameA, Keyframe[] keyFrameB)
    {
        return new Self_AniCurveV2().Init(del, keyFrameA, keyFrameB);
    }

    public static Ani Self_AniCurve(VoidDelegateV3RefBool del, Keyframe[] keyFrameA, Keyframe[] keyFrameB, Keyframe[] keyFrameC)
    {
        return new Self_AniCurveV3().Init(del, keyFrameA, keyFrameB, keyFrameC);
    }

    /// <summary>
    /// Builds the outward velocities for a 2D burst but does not subscribe. The caller passes the
    /// result to Animate2DExplodeStart when the burst should begin. The time argument is not used
    /// here.
    /// </summary>
    public static AnimateOnce_ConstVelocitys Animate2DExplodeInit(Transform[] t, float speed, float time)
    {
        AnimateOnce_ConstVelocitys function = new AnimateOnce_ConstVelocitys();
        function.myT = t;

        // Splits the full circle into equal sectors, one per transform. Example: 4 transforms give
        // 90° sectors.
        float aVerage = 360f / t.Length;
        function.velocity = new Vector3[t.Length];
        for (int i = 0; i < t.Length; i++)
        {
            // Each transform gets a random angle inside its own sector. For i = 1 with 90°
            // sectors, that is 90° to 180°, so directions spread evenly but not exactly.
            float angle = aVerage * i + UnityEngine.Random.value * aVerage;
            // Degrees are turned into radians. Sin feeds x and Cos feeds y, so 0° points along +y
            // and 90° along +x. Each velocity has length speed and z = 0.
            function.velocity[i] = new Vector3(Mathf.Sin(angle * 0.0174532924F) * speed, Mathf.Cos(angle * 0.0174532924F) * speed, 0);
        }

        return function;
    }

    /// <summary>
    /// Starts a prepared burst: it subscribes the position update and registers an end after time
    /// with disableGO as the end action.
    /// </summary>
    public static void Animate2DExplodeStart(AnimateOnce_ConstVelocitys function, float time)
    {
        UpdateControl.myEvent += function.UpdatePosition;
        function.updateFunction = function.UpdatePosition;
        function.CreateEnd(time, AniEndAction.disableGO, null);
    }

    /// <summary>
    /// The one-call form of Animate2DExplodeInit followed by Animate2DExplodeStart, using the same
    /// sector and random-angle rule.
    /// </summary>
    public static void Animate2DExplode(Transform[] t,float speed,float time)
    {
        AnimateOnce_ConstVelocitys function = new AnimateOnce_ConstVelocitys();
        function.myT = t;

        float aVerage = 360f / t.Length;
        function.velocity = new Vector3[t.Length];
        for(int i=0;i<t.Length;i++)
        {
            float angle = aVerage * i + UnityEngine.Random.value * aVerage;
            function.velocity[i] = new Vector3(Mathf.Sin(angle * 0.0174532924F)*speed, Mathf.Cos(angle * 0.0174532924F)*speed,0);
        }

        UpdateControl.myEvent += function.UpdatePosition;
        function.updateFunction = function.UpdatePosition;
        function.CreateEnd(time, AniEndAction.disableGO, null);
    }

    /// <summary>
    /// Spins every transform about all three axes. With withRandom, each axis gets its own random
    /// factor in [0,1], so transforms turn at different rates up to speed. Without it, all use
    /// (speed, speed, speed).
    /// </summary>
    public static Ani RotateOnce_ConstVelocity(Transform[] t,float speed,bool withRandom=false)
    {
        AnimateOnce_ConstVelocitys function = new AnimateOnce_ConstVelocitys();
        function.myT = t;
        function.velocity = new Vector3[t.Length];
        if (withRandom)
        {
            for(int i=0;i<t.Length;i++)
            {
                function.velocity[i] = new Vector3(speed*UnityEngine.Random.value, speed*UnityEngine.Random.value, speed * UnityEngine.Random.value);
            }
        }
        else
        {
            for (int i = 0; i < t.Length; i++)
            {
                function.velocity[i] = new Vector3(speed,speed,speed);
            }

   
        }
        UpdateControl.myEvent += function.UpdateRotate;
        function.updateFunction = function.UpdateRotate;
        return function;
    }



    /// <summary>
    /// Same as the speed form but with a full velocity vector. With withRandom, each component is
    /// scaled separately.
    /// </summary>
    public static Ani RotateOnce_ConstVelocity(Transform[] t, Vector3 velocity, bool withRandom = false)
    {
        AnimateOnce_ConstVelocitys function = new AnimateOnce_ConstVelocitys();
        function.myT = t;
        function.velocity = new Vector3[t.Length];
        if (withRandom)
        {
            for (int i = 0; i < t.Length; i++)
            {
                function.velocity[i] = new Vector3(velocity.x * UnityEngine.Random.value, velocity.y*UnityEngine.Random.value, velocity.z * UnityEngine.Random.value);
            }
        }
        else
        {
            for (int i = 0; i < t.Length; i++)
            {
                function.velocity[i] = velocity;
            }


        }
        UpdateControl.myEvent += function.UpdateRotate;
        function.updateFunction = function.UpdateRotate;
        return function;
    }


    /// <summary>
    /// Spins a single transform at a constant Euler-angle velocity, with no end condition set here.
    /// </summary>
    public static Ani RotateOnce_ConstVelocity(Transform t, Vector3 velocity)
    {
        AniOnce_ConstVelocity function = new AniOnce_ConstVelocity();

        function.myT = t;
        function.velocity = velocity;
        UpdateControl.myEvent += function.UpdateRotate;
        function.updateFunction = function.UpdateRotate;
        return function;
    }

    /// <summary>
    /// Moves localPosition to destination in time at constant speed. finalValue and aimTime are
    /// stored for the WithCheck update. time must be non-zero, or the division gives infinite or
    /// NaN components.
    /// </summary>
    public static Ani LocalPositionOnce_ConstVelocity(Transform t, Vector3 destination, float time)
    {
        AnimateOnce_ConstVelocityWithCheck function = new AnimateOnce_ConstVelocityWithCheck();

        function.myT = t;
        function.aimTime = time;
        function.finalValue = destination;
        // Example: localPosition (0,0,0), destination (6,0,0) and time 2 give velocity (3,0,0) per
        // second.
        function.velocity = (destination - t.localPosition) / time;
        UpdateControl.myEvent += function.UpdateLocalPosition;
        function.updateFunction = function.UpdateLocalPosition;
        return function;
    }

    /// <summary>
    /// Open-ended local drift at the given velocity, with no target or time.
    /// </summary>
    public static Ani LocalPositionOnce_ConstVelocity(Transform t, Vector3 velocity)
    {
        AniOnce_ConstVelocity function = new AniOnce_ConstVelocity();
        function.myT = t;
        function.velocity = velocity;
        UpdateControl.myEvent += function.UpdateLocalPosition;
        function.updateFunction = function.UpdateLocalPosition;
        return function;
    }



    /// <summary>
    /// World-space drift for many transforms, with the same per-axis random rule as the rotation
    /// form.
    /// </summary>
    public static Ani PositionOnce_ConstVelocity(Transform[] t, float speed, bool withRandom = false)
    {
        AnimateOnce_ConstVelocitys function = new AnimateOnce_ConstVelocitys();
        function.myT = t;
        function.velocity = new Vector3[t.Length];
        if (withRandom)
        {
            for (int i = 0; i < t.Length; i++)
            {
                function.velocity[i] = new Vector3(speed * UnityEngine.Random.value, speed * UnityEngine.Random.value, speed * UnityEngine.Random.value);
            }
        }
        else
        {
            for (int i = 0; i < t.Length; i++)
            {
                function.velocity[i] = new Vector3(speed, speed, speed);
            }


        }
        UpdateControl.myEvent += function.UpdatePosition;
        function.updateFunction = function.UpdatePosition;
        return function;
    }

    public static Ani PositionOnce_ConstVelocity(Transform[] t, Vector3 velocity, bool withRandom = false)
    {
        AnimateOnce_ConstVelocitys function = new AnimateOnce_ConstVelocitys();
        function.myT = t;
        function.velocity = new Vector3[t.Length];

        if (withRandom)
        {
            for (int i = 0; i < t.Length; i++)
            {
                function.velocity[i] = new Vector3(velocity.x * UnityEngine.Random.value, velocity.y * UnityEngine.Random.value, velocity.z * UnityEngine.Random.value);
            }
        }
        else
        {

            for (int i = 0; i < t.Length; i++)
            {
                function.velocity[i] = velocity;
            }
        }


        UpdateControl.myEvent += function.UpdatePosition;
        function.updateFunction = function.UpdatePosition;
        return function;
    }
    /// <summary>
    /// World-space form of LocalPositionOnce_ConstVelocity: velocity = (destination −
    /// position)/time.
    /// </summary>
    public static Ani PositionOnce_ConstVelocity(Transform t, Vector3 destination, float time)
    {
        AnimateOnce_ConstVelocityWithCheck function = new AnimateOnce_ConstVelocityWithCheck();

        function.myT = t;
        function.aimTime = time;
        function.finalValue = destination;
        function.velocity = (destination - t.position) / time;
        UpdateControl.myEvent += function.UpdatePosition;
        function.updateFunction = function.UpdatePosition;
        return function;
    }

    /// <summary>
    /// Every material shares the single velocity held in the one-element array. Each transform
    /// needs a Renderer, whose material is collected up front.
    /// </summary>
    public static Ani ColorOnce_ConstVelocity(Transform[] t, Color velocity)
    {
        AnimateOnce_ConstVelocityColors function = new AnimateOnce_ConstVelocityColors(null);
        function.myT = t;
        function.velocity = new Color[] { velocity };
        function.myMat = new Material[t.Length];
        for(int i=0;i<t.Length;i++)
        {
            function.myMat[i] = t[i].GetComponent<Renderer>().material;
        }


        UpdateControl.myEvent += function.UpdateSameColor;
        function.updateFunction = function.UpdateSameColor;
        return function;
    }

    /// <summary>
    /// Color(0,0,0,alphaVelocity) leaves r, g and b unchanged and fades only alpha.
    /// </summary>
    public static Ani ColorOnce_ConstVelocity(Transform[] t, float alphaVelocity)
    {
        AnimateOnce_ConstVelocityColors function = new AnimateOnce_ConstVelocityColors(null);
        function.myT = t;
        function.velocity = new Color[] { new Color (0,0,0,alphaVelocity)};
        function.myMat = new Material[t.Length];
        for (int i = 0; i < t.Length; i++)
        {
            function.myMat[i] = t[i].GetComponent<Renderer>().material;
        }


        UpdateControl.myEvent += function.UpdateSameColor;
        function.updateFunction = function.UpdateSameColor;
        return function;
    }

    public static Ani ColorOnce_ConstVelocity(Transform t, Color velocity)
    {


        AnimateOnce_ConstVelocityColor function = new AnimateOnce_ConstVelocityColor();
        function.myT = t;
        function.velocity = velocity;
        function.myMat = t.GetComponent<Renderer>().material;

        UpdateControl.myEvent += function.UpdateSameColor;
        function.updateFunction = function.UpdateSameColor;

        return function;
    }
    public static Ani ColorOnce_ConstVelocity(Transform t, float alphaVelocity)
    {


        AnimateOnce_ConstVelocityColor function = new AnimateOnce_ConstVelocityColor();
        function.myT = t;
        function.velocity = new Color(0,0,0,alphaVelocity);
        function.myMat = t.GetComponent<Renderer>().material;

        UpdateControl.myEvent += function.UpdateSameColor;
        function.updateFunction = function.UpdateSameColor;

        return function;
    }

    /// <summary>
    /// Fades one material to targetAlpha over time. finalValue keeps the current rgb and replaces
    /// only alpha.
    /// </summary>
    public static Ani ColorOnce_ConstVelocity(Transform t,float targetAlpha, float time)
    {
        AnimateOnce_ConstVelocityColorWithCheck function = new AnimateOnce_ConstVelocityColorWithCheck();
        function.myT = t;
        function.aimTime = time;
        function.myMat = t.GetComponent<Renderer>().material;
        function.finalValue = new Color(function.myMat.color.r, function.myMat.color.g, function.myMat.color.b, targetAlpha);

        // Example: alpha 1 to targetAlpha 0 over 0.5 gives an alpha velocity of −2 per second.
        function.velocity = new Color(0,0,0,(targetAlpha - function.myMat.color.a)/time);
        UpdateControl.myEvent += function.UpdateSameColor;
        function.updateFunction = function.UpdateSameColor;

        return function;
    }

    /// <summary>
    /// The shared alpha velocity is taken from the first material only. Transforms whose alpha
    /// starts elsewhere change at the same rate and do not end at targetAlpha together.
    /// pauseFunction is passed to the constructor, and the other array forms pass null.
    /// </summary>
    public static Ani ColorOnce_ConstVelocity(Transform[] t, float targetAlpha, float time,Func<bool> pauseFunction = null)
    {
        AnimateOnce_ConstVelocityColors function = new AnimateOnce_ConstVelocityColors(pauseFunction);
        function.myT = t;
  
        function.myMat = new Material[t.Length];
        for (int i = 0; i < t.Length; i++)
        {
            function.myMat[i] = t[i].GetComponent<Renderer>().material;
        }

        // An empty array throws IndexOutOfRangeException here, because myMat[0] is read.
        function.velocity = new Color[] { new Color(0, 0, 0, (targetAlpha - function.myMat[0].color.a) / time) };
        UpdateControl.myEvent += function.UpdateSameColor;
        function.updateFunction = function.UpdateSameColor;

        return function;
    }

    /// <summary>
    /// tk2dTextMesh forms: colour is applied through tk, and myT is set to its transform for the
    /// base class.
    /// </summary>
    public static Ani ColorOnce_ConstVelocity(tk2dTextMesh tk, Color velocity)
    {


        AnimateOnce_ConstVelocityTKColor function = new AnimateOnce_ConstVelocityTKColor();
        function.myT = tk.transform;
        function.velocity = velocity;
        function.tk = tk;
 
        UpdateControl.myEvent += function.UpdateSameColor;
        function.updateFunction = function.UpdateSameColor;

        return function;
    }
    public static Ani ColorOnce_ConstVelocity(tk2dTextMesh tk, float alphaVelocity)
    {


        AnimateOnce_ConstVelocityTKColor function = new AnimateOnce_ConstVelocityTKColor();
        function.myT = tk.transform;
        function.velocity = new Color(0, 0, 0, alphaVelocity);
        function.tk = tk;

        UpdateControl.myEvent += function.UpdateSameColor;
        function.updateFunction = function.UpdateSameColor;

        return function;
    }

 
    /// <summary>
    /// Grows or shrinks the scale on all axes by speed per second, with no end set here.
    /// </summary>
    public static Ani ScaleOnce_ConstVelocity(Transform t, float speed)
    {
        AniOnce_ConstVelocity function = new AniOnce_ConstVelocity();
        function.myT = t;
        function.velocity = new Vector3(speed, speed, speed);
        UpdateControl.myEvent += function.UpdateScale;
        function.updateFunction = function.UpdateScale;
        return function;
    }

    /// <summary>
    /// Constant-speed scale to finalScale, following the same rule as the position WithCheck form.
    /// </summary>
    public static Ani ScaleOnce_ConstVelocity(Transform t, Vector3 finalScale, float time)
    {
        AnimateOnce_ConstVelocityWithCheck function = new AnimateOnce_ConstVelocityWithCheck();
        function.myT = t;
        function.aimTime = time;
        function.finalValue = finalScale;
        function.velocity = (finalScale - t.localScale)/time;
        
        UpdateControl.myEvent += function.UpdateScale;
        function.updateFunction = function.UpdateScale;
        return function;
    }


    /// <summary>
    /// Spring on scale. Only localScale.x is read as the origin, so the x axis is the reference for
    /// a uniform scale. numOfTimePassOriginBeforeEnd counts crossings of the origin before the
    /// spring ends.
    /// </summary>
    public static Ani ScaleOnce_Spring(Transform t, float springiness = 3,float decay= 0.8f, int numOfTimePassOriginBeforeEnd = 1)
    {
        AniOnce_Spring function = new AniOnce_Spring();
        function.springiness = springiness;
        function.decay = decay;
        function.myT = t;
        function.originValue = t.localScale.x ;
        UpdateControl.myEvent += function.UpdateScaleWithCheck;
        function.updateFunction = function.UpdateScaleWithCheck;
        function.numOfTimePassOriginBeforeEnd = numOfTimePassOriginBeforeEnd;
        // currentValue starts from whatever targetValue holds on the new object.
        function.currentValue = function.targetValue;
        return function;
    }

    /// <summary>
    /// Same spring as ScaleOnce_Spring, applied to the world y position.
    /// </summary>
    public static Ani PositionYOnce_Spring(Transform t, float springiness = 3, float decay = 0.8f, int numOfTimePassOriginBeforeEnd = 1)
    {
        AniOnce_Spring function = new AniOnce_Spring();
        function.springiness = springiness;
        function.decay = decay;
        function.myT = t;
        function.originValue = t.position.y;
        UpdateControl.myEvent += function.UpdatePositionYWithCheck;
        function.updateFunction = function.UpdatePositionYWithCheck;
        function.numOfTimePassOriginBeforeEnd = numOfTimePassOriginBeforeEnd;
        function.currentValue = function.targetValue;
        return function;
    }

    /// <summary>
    /// Resets the scale to (1,1,1). A null transform is ignored.
    /// </summary>
    public static void OneScale(Transform t)
    {
       if(t!=null) t.localScale = new Vector3(1,1,1);
    }

    /// <summary>
    /// Switches the mesh between two UV sets, waiting timeInBetween after each one. The transform
    /// needs a MeshFilter.
    /// </summary>
    public static Ani UVCont(Transform t, Vector2[] uv1,Vector2[] uv2,float timeInBetween)
    {
        AniCont_UV function = new AniCont_UV();
        function.myT = t;
        function.mesh = t.GetComponent<MeshFilter>().mesh;
        function.uvArray = new V2Array[2];
        function.uvArray[0].x = uv1;
        function.uvArray[1].x = uv2;
        function.timeInBetween = new float[2];
        function.timeInBetween[0] = timeInBetween;
        function.timeInBetween[1] = timeInBetween;
        UpdateControl.myEvent += function.UpdateUV;
        function.updateFunction = function.UpdateUV;
        return function;
    }

}


/// <summary>
/// Base for animations that act on a group of transforms and apply the same end action to each one.
/// </summary>
public class AnimateMany :Ani{

    public Transform[] myT;

    public AnimateMany()
    {
    }

    /// <summary>
    /// Applies the end action to every transform and unsubscribes the stored update. It then calls
    /// the finish callback, if any, with null. Any null entry in myT throws during the loop.
    /// </summary>
    public override void End()
    {
        switch (_aniEndAction)
        {
            case AniEndAction.destroyGO:
                for(int i=0;i<myT.Length;i++)
                {
                    // Unity destroys the GameObject at the end of the frame, not straight away.
                    MonoBehaviour.Destroy(myT[i].gameObject);
                }
                break;
            case AniEndAction.disableGO:
                for (int i = 0; i < myT.Length; i++)
                {
                    myT[i].gameObject.SetActive(false);
                }
                break;
            case AniEndAction.disableR:
                for (int i = 0; i < myT.Length; i++)
                {
                    myT[i].GetComponent<Renderer>().enabled=false;
                }
                break;
            default:
                break;
        }

        // Unsubscribing happens after the end action, so the update stops even if no action is
        // chosen (default case).
        UpdateControl.myEvent -= updateFunction;
        if (_functionCalledWhenFinish != null)
        {
            _functionCalledWhenFinish(null);
        }
    }

    /// <summary>
    /// Delayed form of End. It must be run as a coroutine, for example through StartCoroutine, or
    /// nothing happens.
    /// </summary>
    public override IEnumerator End(float timeUntilDestroy)
    {
        // WaitForSeconds counts scaled game time, so a zero timeScale holds the end back.
        yield return new WaitForSeconds(timeUntilDestroy);
        switch (_aniEndAction)
        {
            case AniEndAction.destroyGO:
                for (int i = 0; i < myT.Length; i++)
                {
                    MonoBehaviour.Destroy(myT[i].gameObject);
                }
                break;
            case AniEndAction.disableGO:
                for (int i = 0; i < myT.Length; i++)
                {
                    myT[i].gameObject.SetActive(false);
                }
                break;
            case AniEndAction.disableR:
                for (int i = 0; i < myT.Length; i++)
                {
                    myT[i].GetComponent<Renderer>().enabled = false;
                }
                break;
            default:
                break;
        }

        UpdateControl.myEvent -= updateFunction;
        if (_functionCalledWhenFinish != null)
        {
            _functionCalledWhenFinish(null);
        }
    }
}

/// <summary>
/// Single-target motion under constant acceleration. Each update method applies the shared velocity
/// and acceleration to a different property.
/// </summary>
public class AniOnce_Accelerate : AniOne
{
    public Vector3 velocity;
    public Vector3 acceleration;

    public AniOnce_Accelerate()
    {
    }

    public void UpdatePosition()
    {
        // Position moves by this frame's velocity before acceleration is added. On the
        // frame-by-frame path the end point only approaches the closed-form target as the steps
        // get small.
        myT.position += velocity * Time.deltaTime;
        velocity += acceleration * Time.deltaTime;
    }

    public void UpdateLocalPosition()
    {
        myT.localPosition += velocity * Time.deltaTime;
        velocity += acceleration * Time.deltaTime;
    }

    public void UpdateScale()
    {
        myT.localScale += velocity * Time.deltaTime;
        velocity += acceleration * Time.deltaTime;
    }

    /// <summary>
    /// Uses eulerAngles, so velocity and acceleration are measured in degrees per second.
    /// </summary>
    public void UpdateRotate()
    {
        myT.eulerAngles += velocity * Time.deltaTime;
        velocity += acceleration * Time.deltaTime;
    }

    public void UpdateLocalRotate()
    {
        myT.localEulerAngles += velocity * Time.deltaTime;
        velocity += acceleration * Time.deltaTime;
    }
}
/// <summary>
/// Colour counterpart of AniOnce_Accelerate, acting on a material's colour.
/// </summary>
public class AniOnce_AccelerateColor : AniOne
{
    public Color velocity;
    public Color acceleration;
    public Material myMat;

    public AniOnce_AccelerateColor()
    {
    }

    /// <summary>
    /// Each RGBA channel is stepped on its own: colour moves first, then velocity takes the
    /// acceleration, the same order as the Vector3 form.
    /// </summary>
    public void UpdateColor()
    {
        myMat.color += velocity * Time.deltaTime;
        velocity += acceleration * Time.deltaTime;
    }
}
