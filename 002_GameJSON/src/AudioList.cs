/*
 * Holds an inspector-assigned array of audio clips for other components to read.
 */
using UnityEngine;

public class AudioList : MonoBehaviour
{ 
    public AudioClip[] audio_AudC;
}
