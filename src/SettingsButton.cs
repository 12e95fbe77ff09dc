/*
 * Start puts the saved volumes on both sliders before it adds the change handlers, so those
 * starting values call no handler. It then hides the menu, and OnClick toggles it. Each volume
 * handler passes its value on to AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;

// The settings menu of the top panel: the info and shop buttons and the volume sliders.
public class SettingsButton : MonoBehaviour
{
    public Button Info;
    public Button Shop;

    [SerializeField] private GameObject _menu;
    [SerializeField] private Slider _soundSlider;
    [SerializeField] private Slider _musicSlider;

    private void Start()
    {
        // Loader.InitGame may not have loaded the saved volumes yet.
        Settings.Load();
        _soundSlider.value = Settings.SoundVolume;
        _musicSlider.value = Settings.MusicVolume;
        _soundSlider.onValueChanged.AddListener(OnSoundVolumeChange);
        _musicSlider.onValueChanged.AddListener(OnMusicVolumeChange);
        _menu.SetActive(false);
    }

    public void OnClick()
    {
        AudioManager.PlaySound(Sounds.Click);
        _menu.SetActive(!_menu.activeSelf);
    }

    public void Hide()
    {
        _menu.SetActive(false);
    }

    public void OnSoundVolumeChange(float value)
    {
        // When the slider raised the call, its value already matches. A call from elsewhere moves
        // the slider, which raises onValueChanged and runs this method once more; that second run
        // skips this branch.
        if (_soundSlider.value != value)
        {
            _soundSlider.value = value;
        }

        AudioManager.OnSoundVolumeChange(value);
    }

    public void OnMusicVolumeChange(float value)
    {
        if (_musicSlider.value != value)
        {
            _musicSlider.value = value;
        }

        AudioManager.OnMusicVolumeChange(value);
    }
}
