/*
 * A settings popup whose two toggles mirror the sound and music flags stored through PlayerPrefsX.
 * Both flags default to on when no value has been saved.
 */
using UnityEngine;

public class M2dSettings : PopUpBaseController
{
    [SerializeField]
    private tk2dUIToggleButton tgl_music;
    [SerializeField]
    private tk2dUIToggleButton tgl_sound;

    protected override void OnEnable()
    {
        base.OnEnable();

        // IsOn is set before the handler is attached, so syncing the toggle when the popup opens
        // does not call iMusic or restart background music.
        tgl_music.IsOn = Music;
        tgl_music.OnToggle += iMusic;
        tgl_sound.IsOn = Sound;
        tgl_sound.OnToggle += iSound;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Removing the handlers on disable stops them from stacking up when the popup is opened
        // repeatedly.
        tgl_music.OnToggle -= iMusic;
        tgl_sound.OnToggle -= iSound;
    }

    public void iSound(tk2dUIToggleButton item)
    {
        Sound = item.IsOn;
    }

    public void iMusic(tk2dUIToggleButton item)
    {
        Music = item.IsOn;
    }

    public static bool Sound
    {
        get { return PlayerPrefsX.GetBool("IsSound", true); }
        set { PlayerPrefsX.SetBool("IsSound", value); }
    }

    public static bool Music
    {
        get { return PlayerPrefsX.GetBool("IsMusic", true); }
        set
        {
            PlayerPrefsX.SetBool("IsMusic", value);
            // Changing the music flag also starts or stops background playback immediately,
            // whereas the sound flag is only stored.
            UIAudioManager.Instance.PlayBackground(value);
        }
    }

    protected override void GoToMainMenu()
    {
        // Closing destroys this popup rather than navigating anywhere.
        Destroy(gameObject);
    }
}
