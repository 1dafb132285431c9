/*
 * Abstract base for cameras that work out world-space edges, ratios and a pixel-to-world scale
 * from sizes that subclasses provide. Init runs CommonInitBefore, then the subclass's _Init, then
 * CommonInitAfter, which derives the edges and registers this object's ButtonDetection in a static
 * list. The static DisableAllInput and EnableAllInput keep callers' keys in one ManagedBool and
 * switch every registered detector under a single shared key.
 */
using UnityEngine;

public abstract class CamControl : PluginMonoBehaviour {

  /// <summary>
  /// Shared by all subclasses; a detector is added on its camera's first Init and removed in
  /// Destroy.
  /// </summary>
  private static ButtonDetection[] buttonDetections = new ButtonDetection[0];

  /// <summary>
  /// Detectors only ever see this key, while the callers' own keys are kept in isInputEnabled.
  /// </summary>
  private static object staticKey = new object();
  private static ManagedBool isInputEnabled = new ManagedBool(true);
  public static void DisableAllInput(object key)
  {
    // Detectors are switched off only while input is still on, so later disables just pass their
    // key to isInputEnabled.
    if(isInputEnabled.isTrue)
    {
      for(int i = 0 ; i < buttonDetections.Length ; ++i)
      {
        buttonDetections[i].Disable(staticKey);
      }
    }

    isInputEnabled.SetFalse(key);
  }

  public static void EnableAllInput(object key)
  {
    isInputEnabled.SetTrue(key);

    // Detectors are re-enabled only when isInputEnabled reports true after this key is released.
    if(isInputEnabled.isTrue)
    {
      for(int i = 0 ; i < buttonDetections.Length ; ++i)
      {
        buttonDetections[i].Enable(staticKey);
      }
    }
  }

  [HideInInspector] public ButtonDetection buttonDetection;

  [HideInInspector]
  public float width {get; protected set;}
  [HideInInspector]
  public float height {get; protected set;}

  [HideInInspector]
  public float top {get; protected set;}    // world pos

  [HideInInspector]
  public float bottom {get; protected set;}   // world pos

  [HideInInspector]
  public float left {get; protected set;}     // world pos

  [HideInInspector]
  public float right {get; protected set;}    // world pos

  [HideInInspector]
  public float widthToHeight {get; protected set;}            // ratio
  [HideInInspector]
  public float heightToWidth {get; protected set;}            // ratio

  [HideInInspector]
  public float screenWidth {get; protected set;}
  [HideInInspector]
  public float screenHeight {get; protected set;}

  protected Camera myCam;

  [HideInInspector]
  public Vector3 camPos {get; protected set;}

  [HideInInspector]
  public float topInPixel {get; protected set;}
  [HideInInspector]
  public float leftInPixel {get; protected set;}
  [HideInInspector]
  public float widthInPixel {get; protected set;}
  [HideInInspector]
  public float heightInPixel {get; protected set;}

  [HideInInspector]
  public float wholeScreenWidthInPixel {get; protected set;}
  [HideInInspector]
  public float wholeScreenHeightInPixel {get; protected set;}

  [HideInInspector]
  public float wholeScreenLeft {get; protected set;}
  [HideInInspector]
  public float wholeScreenTop {get; protected set;}
  [HideInInspector]
  public float wholeScreenHeight {get; protected set;}
  [HideInInspector]
  public float wholeScreenWidth {get; protected set;}

  [HideInInspector]
  public float pixelToWorldPos {get; protected set;}          // same value for both x and y ...

  bool _isInited = false;

  /// <summary>
  /// Runs between the two common steps, so sizes an override sets through the protected setters are
  /// in place when CommonInitAfter reads them.
  /// </summary>
  protected virtual void _Init(){}

  public void Init()
  {
    CommonInitBefore();
    _Init();
    CommonInitAfter();
  }

  public void Destroy()
  {
    // Unregisters the detector before the GameObject goes, so the static loops no longer reach it.
    buttonDetections = ArrayLib.RemoveAll(buttonDetections, buttonDetection);
    Destroy(gameObject);
  }

  protected void CommonInitBefore () {
    myCam = camera;  
    // Screen size is sampled once per Init.
    screenWidth = Screen.width;
    screenHeight = Screen.height;
  }

  protected void CommonInitAfter()
  {
    camPos = transform.position;

    // Example: a camera at y=5 with height 10 gives top 10 and bottom 0; left and right use width
    // the same way around x.
    top = camPos.y + height / 2f;
    bottom = camPos.y - height / 2f;

    left = camPos.x - width / 2f;
    right = camPos.x + width / 2f;

    widthToHeight = width / height;
    heightToWidth = height / width;

    wholeScreenLeft = camPos.x - wholeScreenWidth / 2f;
    wholeScreenTop = camPos.y + wholeScreenHeight / 2f;

    // Example: a width of 20 world units over 800 pixels gives 0.025 world units per pixel, used
    // for both axes.
    pixelToWorldPos = width / widthInPixel;

    buttonDetection = gameObject.GetComponent<ButtonDetection>();

    // Registration happens only on the first Init, so calling Init again refreshes the derived
    // values without adding the detector twice.
    if(!_isInited)
    {
      if(buttonDetection != null)
      {
        buttonDetections = ArrayLib.Add(buttonDetections, buttonDetection);
        // A detector registered while input is globally off starts disabled under staticKey, like
        // the others.
        if(!isInputEnabled.isTrue)
        {
          buttonDetection.Disable(staticKey);
        }
      }

      _isInited = true;
    }
  }

}
