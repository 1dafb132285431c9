/*
 * Mirrors the screen recorder's state onto a particle light. Awake reads the recording flag and
 * hides the light. Update then re-reads the flag every frame and shows or hides the particle
 * object and the renderer to match. GetInstance creates a hidden GameObject carrying this
 * component the first time it is asked. Because Update overwrites visibility each frame,
 * ShouldShowRecordingBtn's setting lasts at most until the next frame.
 */
using UnityEngine;

public class PreferencesRecordingIndicator : iMonoBehaviour
{

    public ParticleSystem light_PS;

    public bool isEnabled;


    private static PreferencesRecordingIndicator _instance;

    private void Awake()
    {
        isEnabled = ScreenRecord.GetInstance().IsRecording();

        if (light_PS != null)
        {
            light_PS.gameObject.SetActive(false);
            renderer.enabled = false;
        }
    }

    public static PreferencesRecordingIndicator GetInstance()
    {
        if (_instance == null)
        {
            var go = new GameObject("PreferenceRecording");
            go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
            // Appending the instance ID gives each created object a distinct name.
            go.name += go.GetInstanceID();
            _instance = go.AddComponent<PreferencesRecordingIndicator>();
        }

        return _instance;
    }

    public void ShouldShowRecordingBtn(bool isEnabled)
    {

        if (light_PS != null)
        {
            light_PS.gameObject.SetActive(isEnabled);
            renderer.enabled = isEnabled;
        }
    }


    private void Update()
    {
        isEnabled = ScreenRecord.GetInstance().IsRecording();

        if (light_PS != null)
        {
            light_PS.gameObject.SetActive(isEnabled);
            renderer.enabled = isEnabled;
        }
    }
}
