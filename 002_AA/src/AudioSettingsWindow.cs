/*
 * The sliders mirror Master Audio's live levels. Opening the window copies the current master and
 * playlist volumes into them. Slider changes flow back into Master Audio and PlayerPrefs only
 * while the window is enabled, because the listeners are added on enable and removed on disable.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Master (sound) and music volume sliders, 0..1. A change applies at once and is kept in
/// PlayerPrefs; back returns to the options.
/// </summary>
public class AudioSettingsWindow : ProjectRomeWindow
{
    /// <summary>
    /// These keys are public, so the stored volumes can be read back from PlayerPrefs under the
    /// same names.
    /// </summary>
    public const string PP_SOUND_VOLUME = "PP_SOUND_VOLUME";
    public const string PP_MUSIC_VOLUME = "PP_MUSIC_VOLUME";

    public Slider soundVolumeSld;
    public Slider musicVolumeSld;

    protected override void Enable()
    {
        base.Enable();
        soundVolumeSld.onValueChanged.AddListener(OnSoundVolumeChanged);
        musicVolumeSld.onValueChanged.AddListener(OnMusicVolumeChanged);
    }

    protected override void Disable()
    {
        base.Disable();
        soundVolumeSld.onValueChanged.RemoveListener(OnSoundVolumeChanged);
        musicVolumeSld.onValueChanged.RemoveListener(OnMusicVolumeChanged);
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // SetValueWithoutNotify stops this refresh from firing the change handlers, so opening the
        // window writes nothing to PlayerPrefs.
        soundVolumeSld.SetValueWithoutNotify(MasterAudio.MasterVolumeLevel);
        musicVolumeSld.SetValueWithoutNotify(MasterAudio.PlaylistMasterVolume);
        return base.ProcessOpen(parameters);
    }

    private void OnSoundVolumeChanged(float volume)
    {
        MasterAudio.MasterVolumeLevel = volume;
        PlayerPrefs.SetFloat(PP_SOUND_VOLUME, volume);
    }

    private void OnMusicVolumeChanged(float volume)
    {
        MasterAudio.PlaylistMasterVolume = volume;
        PlayerPrefs.SetFloat(PP_MUSIC_VOLUME, volume);
    }

    /// <summary>
    /// A right click works the same as the back button.
    /// </summary>
    protected override void OnRightClick()
    {
        ClickBack();
    }

    public void ClickBack()
    {
        WindowManager.instance.OpenWindow<OptionsWindow>();
    }
}
