/*
 * Holds BGM, SE and voice volumes and mute flags; the constructor sets every volume to 1, and Init
 * reloads them from EncryptedPlayerPrefs with separate defaults and unmutes all three.
 */
using UnityEngine;

[System.Serializable]
public class SoundVolume
{
    public float BGM;
    public float SE;
    public float VOICE;
    public bool muteBGM;
    public bool muteSE;
    public bool muteVOICE;

    public SoundVolume()
    {
        BGM = 1f;
        SE = 1f;
        VOICE = 1f;
    }

    public void Init()
    {
        BGM = EncryptedPlayerPrefs.GetFloat("bgmVol", 0.6f);
        SE = EncryptedPlayerPrefs.GetFloat("seVol", 0.9f);
        VOICE = EncryptedPlayerPrefs.GetFloat("voiceVol", 1f);
        muteSE = false;
        muteBGM = false;
        muteVOICE = false;
    }
}
