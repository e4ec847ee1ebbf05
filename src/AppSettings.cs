/*
 * Stores the vibration and audio toggles in the saved data and applies them to VibrationManager
 * and the AudioManager. Each setter applies the value, stores it and saves in one step, and
 * AwakeInstance reapplies the stored values at startup.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Vibration;
using UnityEngine;

public class AppSettings : UniqueInstance<AppSettings>
{
    [SerializeField]
    public SavedDataController savedDataController;

    [SerializeField]
    private AudioManager audioManager;

    public bool VibrationsEnabled
    {
        get => savedDataController.SavedData.vibrationEnabled;
        set
        {
            VibrationManager.Enabled = value;
            savedDataController.SavedData.vibrationEnabled = value;
            savedDataController.SaveData();
        }
    }

    public bool AudioEnabled
    {
        get => savedDataController.SavedData.audioEnabled;
        set
        {
            audioManager.SetSFXEnabled(value);
            audioManager.SetMusicEnabled(value);
            savedDataController.SavedData.audioEnabled = value;
            savedDataController.SaveData();
        }
    }

    /// <summary>
    /// A single audio flag drives both sound effects and music, so they are always on or off
    /// together.
    /// </summary>
    protected override void AwakeInstance()
    {
        VibrationManager.Enabled = VibrationsEnabled;
        audioManager.SetSFXEnabled(AudioEnabled);
        audioManager.SetMusicEnabled(AudioEnabled);
    }
}
