using UnityEngine;

/// <summary>
/// Class defines screen recording feature.
/// </summary>
public class ScreenRecord : MonoBehaviour
{
    public bool isRecording;

    /// <summary>
    /// Read by StartRecording; nothing in this class sets it.
    /// </summary>
    public bool startdRecord;

    public bool isFaceCamRecording;

    public bool isRecordingAvailable;

    private static ScreenRecord _instance;


    /// <summary>
    /// Gets the instance of object content screen recording functionality.
    /// </summary>
    public static ScreenRecord GetInstance()
    {
        // Unity's == treats a destroyed component as null, so if the hidden object is destroyed,
        // the next call builds a new one with every flag reset to false.
        if (_instance == null) {
            GameObject recorderObject = new GameObject("[ScreenRecord]");
            recorderObject.hideFlags = HideFlags.HideInHierarchy |   //object would not be displayed in scene.
                            HideFlags.HideInInspector |   //object wouldn't be displayed in inspector panel.
                            HideFlags.NotEditable;        //object can't be changed in the Unity editor.

            _instance = recorderObject.AddComponent<ScreenRecord>();
        }
        return _instance;
    }

    /// <summary>
    /// Determines whether screen recording is available.
    /// </summary>
    public bool isAvailable()
    {
        return true;
    }

    /// <summary>
    /// Determines whether the system supports video recording capabilities.
    /// </summary>
    public bool IsRecordingSupported()
    {
        return true;
    }

    /// <summary>
    /// Determines whether video recording can be enabled during application.
    /// </summary>
    public bool ShouldStartRecording()
    {
        // Always false, even though the availability and support checks always return true.
        return false;
    }

    /// <summary>
    /// Returns whether recording has been started.
    /// </summary>
    public bool StartRecording()
    {
        // Starts nothing; it only reports the public startdRecord field, which stays false unless
        // another script sets it.
        return startdRecord;
    }

    /// <summary>
    /// Determines whether video recording is in progress.
    /// </summary>
    public bool IsRecording()
    {
        return isRecording;
    }

    /// <summary>
    /// Stops video capture; does nothing in this implementation.
    /// </summary>
    public void StopRecording()
    {
        
    }

    /// <summary>
    /// Discards recorded video; does nothing in this implementation.
    /// </summary>
    public void DiscardRecording()
    {
    }

    /// <summary>
    /// Determines if video capture is available during application.
    /// </summary>
    public bool IsRecordingAvailable()
    {
        return true;
    }

    /// <summary>
    /// Opens the recording preview; does nothing in this implementation.
    /// </summary>
    public void ShowPreview()
    {

    }
}
