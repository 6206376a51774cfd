/*
 * Awake stores the component in the static instance and makes sure an AudioSource exists, so it
 * must run before Play is called. Play uses that source for one-shot effects, and only while
 * isPlayAudio is on. The background effect plays through Main.instance's backgroundMusicEffect
 * source. The private _isPlayBackground flag ties the background methods together: the
 * parameterless PlayBackgroundEffect sets it, StopBackgroundEffect clears it, and
 * PlayBackgroundEffect(name) starts playback only while it is set.
 */
using UnityEngine;

// Plays the sound effects and the scene's background effect; clips come from Resources "sounds/NAME".
public class AudioManager : MonoBehaviour {

    /// <summary>
    /// Each Awake overwrites it, so the last one to run wins.
    /// </summary>
    public static AudioManager instance;

    public bool isPlayAudio = true;

    private bool _isPlayBackground = true;
    private AudioSource _source;

    void Awake() {
        instance = this;
        // An AudioSource already on the object is reused before one is added.
        _source = GetComponent<AudioSource>();
        if (_source == null)
            _source = gameObject.AddComponent<AudioSource>();
    }

    private AudioClip GetClip(string name) {
        // A missing clip, or an asset that is not an AudioClip, gives null, which Play logs and
        // skips.
        return Resources.Load("sounds/" + name) as AudioClip;
    }

    public void Play(string name, float volume) {
        if (!isPlayAudio)
            return;
        AudioClip clip = GetClip(name);
        if (clip == null) {
            Debug.Log("no sound: " + name);
            return;
        }
        _source.PlayOneShot(clip, volume);
    }

    public void PlayStartSourd() {
        Play("start", 1);
    }

    public void PlayBackgroundEffect(string name) {
        AudioSource bg = Main.instance.backgroundMusicEffect;
        // The clip is assigned even while background sound is off, so a later
        // PlayBackgroundEffect() plays this new clip.
        bg.clip = GetClip(name);
        bg.loop = true;
        if (_isPlayBackground)
            bg.Play();
    }

    public void PlayBackgroundEffect() {
        _isPlayBackground = true;
        Main.instance.backgroundMusicEffect.Play();
        Main.instance.startMediator.isPlayingMusic = true;
        Main.instance.startView.backgroundMusic.Play();
    }

    public void StopBackgroundEffect() {
        _isPlayBackground = false;
        Main.instance.backgroundMusicEffect.Stop();
        Main.instance.startMediator.isPlayingMusic = false;
        Main.instance.startView.backgroundMusic.Stop();
    }
}
