/*
 * Gives the game one lazily created audio object that holds a music channel and three sound-effect
 * channels, each on its own child AudioSource. The static accessors build the controller on first
 * use once Core.expansionLoaded is true, and _Init constructs the channels. Each Channel
 * constructor calls its subclass's _GetSource, which creates the child object through AddChannel
 * and takes its starting volume from Game.Config. Music requests go through BGM.Play, which
 * records the requested id, skips a track that is already loaded, and swaps the clip either at
 * once or after a one-second iTween fade to silence. Effects go through SFX.Play, which drops a
 * repeat of the same clip at the same Time.time and puts pitch back to 1 after each play.
 */
using System;
using System.Collections;
using ResourcesManager;
using UnityEngine;


public partial class AudioController : iMonoBehaviour {

    /// <summary>
    /// Base for one audio channel that wraps a single AudioSource. Enabling maps to the source's
    /// mute flag, and subclasses supply the source and react when the enabled setter runs.
    /// </summary>
    public abstract class Channel
    {
        /// <summary>
        /// Owning MonoBehaviour: BGM uses its GameObject as the iTween target, and SFX runs its
        /// delay coroutines on it.
        /// </summary>
        protected AudioController       _audioController;
        protected AudioSource           _audioSource;
        /// <summary>
        /// The volume the channel returns to: BGM.Play resets the source to it after loading,
        /// FadeIn fades toward it, and SFX.Play applies it when asked for basic settings.
        /// </summary>
        protected float                 _defaultVolume;


        public Channel(AudioController audioController)
        {
            _audioController = audioController;
            // This virtual call runs before the subclass constructor body, so _GetSource can rely
            // only on state it sets itself. AddChannel reads the static instance, which is already
            // assigned because _Init runs after _instance is set.
            _audioSource = _GetSource();
        }


        public bool enabled
        {
            get { return !_audioSource.mute; }
            // Mute changes first and then the hook runs. The hook runs even when the value is
            // unchanged, so setting true on BGM calls Play with the last requested id each time.
            set
            {
                _audioSource.mute = !value;
                if (value)
                    _OnEnable();
                else
                    _OnDisEnable();
            }
        }

        public float volume
        {
            get { return _audioSource.volume; }
            set { _audioSource.volume = value; }
        }

        public bool isPlaying
        {
            get { return _audioSource.isPlaying;  }
        }

        /// <summary>
        /// A pause through pitch 0 leaves the source playing, so isPlaying stays true, unlike
        /// PauseAudio. Resume sets pitch 1, so any custom pitch set before the pause is lost.
        /// </summary>
        public void Pause()
        {
            _audioSource.pitch = 0;
        }

        public void Resume()
        {
            _audioSource.pitch = 1;
        }

        public void PauseAudio()
        {
            _audioSource.Pause();
        }

        public void ResumeAudio()
        {
            _audioSource.Play();
        }

        public void Stop()
        {
            _audioSource.Stop();
        }

        /// <summary>
        /// Write-only. Zero mutes the channel, and any other value unmutes it if muted. The stored
        /// value does not change the current volume, only where later loads and fades go. Example:
        /// setting 0.5 on a muted BGM sets enabled to true, which calls Play(_lastBgmId, true).
        /// </summary>
        public float defaultVolume
        {
            set
            {
                _defaultVolume = value;
                if (_defaultVolume == 0)
                    enabled = false;
                else if (!enabled)
                    enabled = true;
            }
        }

        public void Loop()
        {
            _audioSource.loop = true;
        }

        /// <summary>
        /// Hooks that the enabled setter calls after it has changed mute.
        /// </summary>
        protected abstract void _OnEnable();
        protected abstract void _OnDisEnable();
        /// <summary>
        /// Creates and configures the channel's AudioSource. It is called once, from the Channel
        /// constructor.
        /// </summary>
        protected abstract AudioSource _GetSource();
    }



    public partial class BGM : Channel
    {
        /// <summary>
        /// The last requested id. Code outside this class can also set it through
        /// existingGalleryBgmId.
        /// </summary>
        TOS.BgmId _existingGalleryBgmId;
        /// <summary>
        /// The last requested id. After a load finishes it equals the loaded id, and _OnEnable
        /// replays it.
        /// </summary>
        TOS.BgmId _lastBgmId;
        /// <summary>
        /// Id of the clip actually loaded into the source; Play compares requests against it to
        /// skip repeats. Until the first load it holds the default value of TOS.BgmId.
        /// </summary>
        TOS.BgmId _existingBgmId;


        public BGM(AudioController audioController) : base(audioController) { }

        public TOS.BgmId lastBgm { get { return _lastBgmId; } }
        public TOS.BgmId existingBgmId { get { return _existingBgmId; } }
        public TOS.BgmId existingGalleryBgmId { get { return _existingGalleryBgmId; } set { _existingGalleryBgmId = value; } }

        protected override void _OnDisEnable()
        {
        }

        protected override void _OnEnable()
        {
            // Replays the last requested track with a fade. If that id already equals
            // _existingBgmId, Play returns before touching the source, so the clip still in the
            // source is what plays after unmuting.
            Play(_lastBgmId, true);
        }

        protected override AudioSource _GetSource()
        {
            AudioSource audioSource = AddChannel("BGM_Channel");
            _defaultVolume = Game.Config.bgmVolume;
            audioSource.volume = _defaultVolume;
            // Priority 0 is the highest in Unity, so the music source is the last to be dropped
            // when voices run short.
            audioSource.priority = 0;
            audioSource.loop = true;
            return audioSource;
        }

        /// <summary>
        /// Reads the saved day or night choice, depending on TOS.Common.IsNowMorning, and plays it
        /// without a fade.
        /// </summary>
        public void PlayBGMSelectionAudio()
        {
            string fileName = "MAIN_THEME_NIGHT";
            bool checkIfMorning = TOS.Common.IsNowMorning();
            if (TOS.Common.IsNowMorning())
            {
                fileName = IMPlayerPrefManager.GetString(BGMSelection_Menu_View.dayBGMKey, "MAIN_THEME_DAY");
            }
            else
            {
                fileName = IMPlayerPrefManager.GetString(BGMSelection_Menu_View.nightBGMKey, "MAIN_THEME_NIGHT");
            }
            // An empty value, or exactly the prefix "BGM_", falls back to the night theme. For
            // example, a stored "BGM_" plays MAIN_THEME_NIGHT.
            if (string.IsNullOrEmpty(fileName) || string.Compare(fileName, "BGM_") == 0)
            {
                fileName = "MAIN_THEME_NIGHT";
            }

            Play(fileName, false);

        }

        /// <summary>
        /// Makes the same choice as PlayBGMSelectionAudio but returns it as an id. Enum.Parse
        /// throws ArgumentException if the stored name is not a TOS.BgmId member.
        /// </summary>
        public TOS.BgmId GetBGMSelectionId()
        {
            string fileName = "MAIN_THEME_NIGHT";
            if (TOS.Common.IsNowMorning())
            {
                fileName = IMPlayerPrefManager.GetString(BGMSelection_Menu_View.dayBGMKey, "MAIN_THEME_DAY");
            }
            else
            {
                fileName = IMPlayerPrefManager.GetString(BGMSelection_Menu_View.nightBGMKey, "MAIN_THEME_NIGHT");
            }

            if (string.IsNullOrEmpty(fileName) || string.Compare(fileName, "BGM_") == 0)
            {
                fileName = "MAIN_THEME_NIGHT";
            }

            return (TOS.BgmId)Enum.Parse(typeof(TOS.BgmId), fileName);
        }

        public void Play(string fileName, bool withFade = true)
        {
            // The parse happens before any state changes, so an unknown name throws and leaves the
            // channel untouched. Both ids are recorded before the checks below, so even a skipped
            // or muted request becomes the one _OnEnable replays.
            _lastBgmId = (TOS.BgmId)Enum.Parse(typeof(TOS.BgmId), fileName);
            _existingGalleryBgmId = (TOS.BgmId)Enum.Parse(typeof(TOS.BgmId), fileName);
            // A request for the track already loaded stops here and keeps the current clip, volume
            // and pitch.
            if (fileName == _existingBgmId.ToString())
                return;

            // While the channel is muted nothing loads; the source is stopped and the request is
            // only remembered for replay on enable.
            if (!enabled)
            {
                Stop();
                return;
            }
            // Switching from the night theme to the day theme needs the named bundle to exist. If
            // BundleManager reports it missing, the method returns and the night theme keeps
            // playing.
            if (_existingBgmId == TOS.BgmId.MAIN_THEME_NIGHT)
            {
                if (fileName == TOS.BgmId.MAIN_THEME_DAY.ToString())
                {
                    string audioSfxBundlePath = string.Empty;

                    audioSfxBundlePath = "5784457fa681d6affa62290f14292b96";

                    if (!BundleManager.BundleDatabase.CheckExists(audioSfxBundlePath))
                    {
                        return;
                    }
                }
            }
            // With a fade, the swap runs in FadeOut's callback after one second. Each swap unloads
            // the previous clip, loads the new one, stops the source, and restores the default
            // volume, pitch 1 (which undoes Pause) and looping.
            if (withFade)
            {
                FadeOut(() =>
                {
                    AudioLoader.BGM.Unload();
                    AudioLoader.BGM.Content content = AudioLoader.BGM.Load(fileName);

                    Stop();
                    volume = _defaultVolume;
                    _audioSource.pitch = 1;
                    _audioSource.loop = true;
                    _audioSource.clip = content.audioClip;
                    _audioSource.Play();

                    // Both ids are taken from the loaded content's id rather than from the
                    // requested name.
                    _existingBgmId = content.bgmId;
                    _lastBgmId = _existingBgmId;
                });

            }
            else
            {
                AudioLoader.BGM.Unload();
                AudioLoader.BGM.Content content = AudioLoader.BGM.Load(fileName);

                Stop();
                volume = _defaultVolume;
                _audioSource.pitch = 1;
                _audioSource.loop = true;
                _audioSource.clip = content.audioClip;
                _audioSource.Play();

                _existingBgmId = content.bgmId;
                _lastBgmId = _existingBgmId;
            }
        }

        /// <summary>
        /// Id overload with the same flow as the string version, minus the parse.
        /// </summary>
        public void Play(TOS.BgmId bgmId, bool withFade = true)
        {
            _lastBgmId = bgmId;
            _existingGalleryBgmId = bgmId;
            if (bgmId == _existingBgmId) return;

            if (!enabled)
            {
                Stop();
                return;
            }

            if (_existingBgmId == TOS.BgmId.MAIN_THEME_NIGHT)
            {

                if (bgmId == TOS.BgmId.MAIN_THEME_DAY)
                {
                    string audioSfxBundlePath = string.Empty;

                    audioSfxBundlePath = "5784457fa681d6affa62290f14292b96";

                    if (!BundleManager.BundleDatabase.CheckExists(audioSfxBundlePath))
                    {
                        return;
                    }
                }
            }
            if (withFade)
            {
                FadeOut(() =>
                {
                    AudioLoader.BGM.Unload();
                    AudioLoader.BGM.Content content = AudioLoader.BGM.Load(bgmId);

                    Stop();
                    volume = _defaultVolume;
                    _audioSource.pitch = 1;
                    _audioSource.loop = true;
                    _audioSource.clip = content.audioClip;
                    _audioSource.Play();

                    _existingBgmId = content.bgmId;
                    _lastBgmId = _existingBgmId;
                });
            }
            else
            {
                AudioLoader.BGM.Unload();
                AudioLoader.BGM.Content content = AudioLoader.BGM.Load(bgmId);

                Stop();
                volume = _defaultVolume;
                _audioSource.pitch = 1;
                _audioSource.loop = true;
                _audioSource.clip = content.audioClip;
                _audioSource.Play();

                _existingBgmId = content.bgmId;
                _lastBgmId = _existingBgmId;
            }
        }

        /// <summary>
        /// Fades to 0 over one second, then calls onComplete. The volume stays at 0 until something
        /// sets it again, as Play does after it loads a clip.
        /// </summary>
        public void FadeOut(Action onComplete = null)
        {
            _Fade(0, onComplete);
        }

        public void FadeIn(Action onComplete = null)
        {
            _Fade(_defaultVolume, onComplete);
        }

        void _Fade(float toVolume, Action onComplete = null)
        {
            // A muted channel skips the tween and runs the callback at once, so a faded Play still
            // swaps clips immediately.
            if (!enabled)
            {
                if (onComplete != null) onComplete();
                return;
            }
            // Stops every iTween on the controller's GameObject, including an earlier fade, before
            // starting this one.
            iTween.Stop(_audioController.gameObject);
            // The oncomplete handler receives an object argument, which the wrapper ignores before
            // it calls onComplete.
            iTween.AudioTo(_audioController.gameObject, iTween.Hash("audiosource", _audioSource, "time", 1f, "volume", toVolume, "oncomplete", (Action<object>)((newVal) =>
            {
                if (onComplete != null) onComplete();
            })));
        }
    }

    public partial class SFX : Channel
    {
        /// <summary>
        /// The last clip and the Time.time it played at, used to drop a second request for the same
        /// clip in the same frame.
        /// </summary>
        AudioClip               _lastClip;
        float                   _lastClipTime;


        public SFX(AudioController audioController) : base(audioController) { }

        protected override void _OnDisEnable()
        {
        }

        protected override void _OnEnable()
        {
        }

        protected override AudioSource _GetSource()
        {
            AudioSource audioSource = AddChannel("SFX_Channel");
            _defaultVolume = Game.Config.sfxVolume;
            audioSource.volume = _defaultVolume;
            // Priority 1, one step below the music source.
            audioSource.priority = 1;
            audioSource.loop = false;
            return audioSource;
        }


        /// <summary>
        /// The pitch stays in effect until the next Play, which puts it back to 1 after starting
        /// its sound.
        /// </summary>
        public void SetPitch(float pitch)
        {
            _audioSource.pitch = pitch;
        }

        /// <summary>
        /// Pitch is set after Play has already reset it to 1. It applies to the whole source,
        /// including the sound that just started.
        /// </summary>
        public void PlayPitch(TOS.SfxId audioId, float pitch)
        {
            Play(audioId);
            SetPitch(pitch);
        }

        public void PlayPitch(AudioClip audioClip, float pitch)
        {
            Play(audioClip, true);
            SetPitch(pitch);
        }

        public void Play(TOS.SfxId audioId)
        {
            Play(AudioLoader.SFX.Load(audioId));
        }

        public void Play(AudioClip audioClip, bool oneShot = true, bool loop = false, bool needBasicSettingTemp = false, bool stopAllSameAudio = false)
        {
            if (!enabled)
                return;

            // Example: two calls with the same clip in one frame see the same Time.time, so the
            // second one returns without playing.
            if (audioClip == _lastClip && _lastClipTime == Time.time)
                return;

            // needBasicSettingTemp: this clip plays at the channel's basic setting, the _defaultVolume
            // the fades return to and the pitch 1 that Play restores below, not what a PlayPitch left.
            // stopAllSameAudio: a channel has one AudioSource, so stopping it is the only way to cut
            // the copies of this clip still playing.
            if (needBasicSettingTemp)
            {
                _audioSource.volume = _defaultVolume;
                _audioSource.pitch = 1;
            }
            // This runs only when the last recorded clip is this one; a different earlier clip
            // keeps playing.
            if (stopAllSameAudio && _audioSource.isPlaying && _lastClip == audioClip)
                _audioSource.Stop();

            _lastClipTime = Time.time;
            _lastClip = audioClip;

            // One-shots layer on top of whatever the source is playing. The other branch replaces
            // the source's clip and restarts it, which ends the previous clip-based sound.
            if (oneShot)
            {
                _audioSource.PlayOneShot(audioClip);
            }
            else
            {
                if (loop)
                {
                    _audioSource.loop = true;
                    _audioSource.clip = audioClip;
                    _audioSource.Play();
                }
                else
                {
                    _audioSource.loop = false;
                    _audioSource.clip = audioClip;
                    _audioSource.Play();
                }
            }

            // Every play ends with pitch 1, so a SetPitch made before Play does not last past it.
            if (_audioSource.pitch != 1)
                _audioSource.pitch = 1;
        }


        public void PlayAfter(TOS.SfxId audioId, float time, bool oneShot = true)
        {
            PlayAfter(AudioLoader.SFX.Load(audioId), time, oneShot);
        }

        public void PlayAfter(AudioClip audioClip, float time, bool oneShot = true)
        {
            // The delay runs as a coroutine on the controller, so it stops if that object is
            // disabled or destroyed.
            _audioController.StartCoroutine(_PlayAfter(audioClip, time, oneShot));
        }

        /// <summary>
        /// The wait uses scaled time. Only oneShot is passed on, so loop and the other options keep
        /// their defaults, and Play's same-frame check still applies when it fires.
        /// </summary>
        IEnumerator _PlayAfter(AudioClip audioClip, float time, bool oneShot = true)
        {
            yield return new WaitForSeconds(time);
            Play(audioClip, oneShot);
        }

        public void SetScheduledEndTime(float time)
        {
            _audioSource.SetScheduledEndTime(time);
        }

        public float GetTime()
        {
            // Returns the playback position in samples, not seconds, as a float.
            return _audioSource.timeSamples;
        }
    }



    /// <summary>
    /// Created on the first access of bgm, sfx, sfx_secondary or boss_se once Core.expansionLoaded
    /// is true. Before that, instance is null and those accessors throw NullReferenceException.
    /// </summary>
    static AudioController  _instance;
    static AudioController  instance { get {
            if (_instance == null && Core.expansionLoaded)
            {
                _instance = TOS.Common.CreateObject<AudioController>("[AudioController]");
                _instance.gameObject.AddComponent<AudioListener>();
                // _instance is assigned before _Init, so AddChannel, which reads instance while
                // the channels are built, finds it and does not create another object.
                _instance._Init();
            }
            return _instance;
        } }

    BGM                     _bgm;
    SFX                     _sfx;
    SFX                     _sfx_secondary;
    SFX                     _boss_se;
    public static BGM     bgm   { get { return instance._bgm;   } }
    public static SFX     sfx   { get { return instance._sfx;   } }
    public static SFX     sfx_secondary { get { return instance._sfx_secondary; } }
    public static SFX     boss_se { get { return instance._boss_se; } }


    /// <summary>
    /// Builds four channels, and each constructor adds its own child object. Enabling BGM calls
    /// Play with the default id, which equals the default _existingBgmId, so Play returns at once
    /// and no music starts here.
    /// </summary>
    private void _Init()
    {
        _bgm             = new BGM(this);
        _sfx             = new SFX(this);
        _sfx_secondary   = new SFX(this);
        bgm.enabled          = true;
        sfx.enabled          = true;
        _sfx_secondary.enabled = true;

        _boss_se             = new SFX(this);
        _boss_se.enabled     = true;
    }



    /// <summary>
    /// Creates a named child at the controller's origin with an unmuted AudioSource. NotEditable
    /// stops the object from being edited in the Inspector.
    /// </summary>
    private static AudioSource AddChannel(string name)
    {
        GameObject go = new GameObject(name);
        go.hideFlags = HideFlags.NotEditable;
        go.transform.parent = instance.transform;
        go.transform.localPosition = Vector3.zero;
        AudioSource audioSource = go.AddComponent<AudioSource>();
        audioSource.mute = false;
        return audioSource;
    }
}
