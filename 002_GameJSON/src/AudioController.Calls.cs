using UnityEngine;

public partial class AudioController
{
    public partial class SFX
    {
        /// <summary>
        /// Play with a label naming who asked for the sound (the co-op views pass string.Empty);
        /// a label, when given, is written to the log with the sound id.
        /// </summary>
        public void Play(TOS.SfxId audioId, string label)
        {
            if (!string.IsNullOrEmpty(label))
                Debug.Log("sfx " + audioId + ": " + label);
            Play(audioId);
        }
    }
}
