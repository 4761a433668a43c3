/*
 * Serializable settings save state; new settings start with sound off.
 */
using UnityEngine;


[System.Serializable]
public class SettingsData
{
    //Settings
    public bool SoundOn;

   public SettingsData()
    {
        SoundOn = false;
    }

}
