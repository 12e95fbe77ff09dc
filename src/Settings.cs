/*
 * Global sound and music volumes, both starting at 1; Load always returns true.
 */
using UnityEngine;

public static class Settings
{
    public static float SoundVolume = 1f;
    public static float MusicVolume = 1f;

    public static bool Load()
    {
        AudioManager.TryLoadSettings();
        return true;
    }
}
