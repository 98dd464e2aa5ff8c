/*
 * Scene-wide sound component. Instance finds an existing one or creates a GameObject carrying one.
 * Awake keeps the first instance, prepares its AudioSource and starts background music if enabled.
 * Event sounds play as one-shots on the same source, gated by M2dSettings.Sound.
 */
using System;
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUIAudioManager")]
[RequireComponent(typeof(AudioSource))]
public class UIAudioManager : MonoBehaviour {
    private static UIAudioManager instance;

    public AudioClip[] eventSounds = new AudioClip[3];
    public AudioClip eventGameOver, eventScore, eventResult;

    private AudioSource audioSrc;

    public static UIAudioManager Instance {
        get {
            if(instance == null) {
                instance = FindObjectOfType(typeof(UIAudioManager)) as UIAudioManager;

                if(instance == null) {
                    instance = new GameObject("UIAudioManager").AddComponent<UIAudioManager>();
                }
            }
            return instance;
        }
    }

    void Awake() {
        if(instance == null) {
            instance = this;
        }
        else if(instance != this) {
            // Removes only this duplicate component, not its GameObject.
            Destroy(this);
            return;
        }
        Setup();
    }

    private void Setup() {
        if(audioSrc == null) {
            audioSrc = gameObject.GetComponent<AudioSource>();
        }
        if(audioSrc == null) {
            audioSrc = gameObject.AddComponent<AudioSource>();
            audioSrc.playOnAwake = false;
        }
        PlayBackground(true);
    }


    public void PlayBackground(bool isPlay = true) {

        if (M2dSettings.Music && isPlay) {
            audioSrc.Play ();
        } else {
            audioSrc.Stop ();
        }
    }


    public void Play(GameEvent.Type type) {
        // The enum value is used as the index: Jail is 0, GoodCitizenship 1 and Suicide 2. This
        // matches the three-element eventSounds array.
        Play(eventSounds[(int)type]);
    }

    public void PlayGameover() {
        Play(eventGameOver);
    }

    public void PlayScore() {
        Play(eventScore);
    }

    public void PlayResult() {
        Play(eventResult);
    }

    public void Play(AudioClip clip) {
        if (M2dSettings.Sound) {
            // Played as a one-shot at AudioListener.volume, so it overlaps the background music
            // instead of replacing it.
            audioSrc.PlayOneShot(clip, AudioListener.volume);
        }
    }

}
