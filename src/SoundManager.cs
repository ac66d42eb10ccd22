/*
 * Plays background music, sound effects and voice clips by name from one singleton component.
 * Clips sit in three name-keyed dictionaries, filled by Init from serialized lists and by
 * AddSoundsFromAssetBundle from asset bundles. Init must run before any play, stop or volume call
 * because it creates the sources and dictionaries. BGM uses a single AudioSource that can fade out
 * through a coroutine, while SE and voice each use a pool of sources grown on demand up to ten.
 * Volume and mute flags come from the shared SoundVolume object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    /// <summary>
    /// Clips assigned in the inspector. Init_AudioClipDictionary copies them into the lookups, and
    /// a play call repeats that copy whenever it finds its dictionary empty.
    /// </summary>
    [SerializeField] private List<AudioClip> localRetentionBGM;
    [SerializeField] private List<AudioClip> localRetentionSE;
    [SerializeField] private List<AudioClip> localRetentionVOICE;

    /// <summary>
    /// Name-keyed lookups, one per category. A later clip with the same name replaces the earlier
    /// one.
    /// </summary>
    private Dictionary<string, AudioClip> audioClipDictionaryForBGM; private Dictionary<string, AudioClip> audioClipDictionaryForSE; private Dictionary<string, AudioClip> audioClipDictionaryForVOICE;
    /// <summary>
    /// There is one BGM source, so a new track always replaces the current one. SE and voice keep
    /// lists of sources that grow up to maxSE and maxVOICE.
    /// </summary>
    private AudioSource audioSourceForBGM; private List<AudioSource> audioSourceForSE; private List<AudioSource> audioSourceForVOICE;
    /// <summary>
    /// Holds the running fade started by StopBGM, so that a new track or a second stop can cancel
    /// it before it clears the clip.
    /// </summary>
    private Coroutine bgmFadeOutCoroutine;
    /// <summary>
    /// Shared mute and volume settings, read each time a source is configured.
    /// </summary>
    public SoundVolume soundVolume = new SoundVolume();
    /// <summary>
    /// Caps on pooled sources: once ten SE or ten voice sources are all busy, further requests are
    /// dropped with a log.
    /// </summary>
    private int maxSE = 10;
    private int maxVOICE = 10;
    /// <summary>
    /// Seconds a BGM fade-out lasts when StopBGM fades.
    /// </summary>
    private float fadeTime = 0.5f;

    public void Init()
    {
        // Destroy(this) removes only this component, not its GameObject, so a second instance
        // stops here without creating sources.
        if (this != SingletonMonoBehaviour<SoundManager>.Instance)
        {
            Destroy(this);
            return;
        }

        // All returns true for an empty sequence, so a listener is added both when every listener
        // is disabled and when none exists at all.
        if (FindObjectsOfType(typeof(AudioListener)).All(obj => !((AudioListener)obj).enabled))
        {
            gameObject.AddComponent(typeof(AudioListener));
        }

        audioSourceForBGM = gameObject.AddComponent<AudioSource>();
        audioSourceForSE = new List<AudioSource>();
        audioSourceForVOICE = new List<AudioSource>();

        audioClipDictionaryForBGM = new Dictionary<string, AudioClip>();
        audioClipDictionaryForSE = new Dictionary<string, AudioClip>();
        audioClipDictionaryForVOICE = new Dictionary<string, AudioClip>();

        // The dictionaries must exist before this call, since it writes into them.
        Init_AudioClipDictionary();
        soundVolume.Init();
    }

    /// <summary>
    /// Copies the inspector lists into the dictionaries. Running it again only rewrites the same
    /// keys, so repeated calls add no duplicates.
    /// </summary>
    private void Init_AudioClipDictionary()
    {
        localRetentionBGM.ForEach(bgm =>
        {
            AddClipDictionary(audioClipDictionaryForBGM, bgm);
        });

        localRetentionSE.ForEach(se =>
        {
            AddClipDictionary(audioClipDictionaryForSE, se);
        });
        localRetentionVOICE.ForEach(voice =>
        {
            AddClipDictionary(audioClipDictionaryForVOICE, voice);
        });
    }

    public void AddSoundsFromAssetBundle()
    {
        // A null result skips that category. Bundle clips whose names match inspector clips
        // replace them in the dictionary.
        var bgmDataList = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataListFromAssetBundle<AudioClip>("bgm");
        if (bgmDataList != null)
        {
            bgmDataList.ForEach(bgm =>
            {
                AddClipDictionary(audioClipDictionaryForBGM, bgm);
            });
        }

        var seDataList = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataListFromAssetBundle<AudioClip>("se");
        if (seDataList != null)
        {
            seDataList.ForEach(se =>
            {
                AddClipDictionary(audioClipDictionaryForSE, se);
            });
        }

        var voiceDataList = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataListFromAssetBundle<AudioClip>("voice");
        if (voiceDataList != null)
        {
            voiceDataList.ForEach(voice =>
            {
                AddClipDictionary(audioClipDictionaryForVOICE, voice);
            });
        }
    }

    #region BGM
    /// <summary>
    /// When the BGM dictionary is empty, for example after ClearAll, the inspector clips are
    /// reloaded before playing, but asset-bundle clips are not. Both branches end in the same
    /// StartPlayBGM call.
    /// </summary>
    public void PlayBGM(string someSoundName, float someDelay = 0.0f, bool someLoopFlag = false)
    {
        if (audioClipDictionaryForBGM.Count == 0)
        {
            Init_AudioClipDictionary();
            StartPlayBGM(someSoundName, someDelay, someLoopFlag);
            return;
        }
        else
        {
            StartPlayBGM(someSoundName, someDelay, someLoopFlag);
        }

    }

    private void StartPlayBGM(string someSoundName, float someDelay, bool someLoopFlag)
    {
        // An unknown name only logs and returns, leaving the current BGM untouched.
        if (audioClipDictionaryForBGM.ContainsKey(someSoundName) == false)
        {
            Debug.Log("SoundManager : StartPlayBGM : " + someSoundName + " : Not Found");
            return;
        }

        // Requesting the track already loaded leaves it as it is. During a fade-out the clip is
        // still set, so the fade continues.
        if (audioSourceForBGM.clip == audioClipDictionaryForBGM[someSoundName])
        {
            return;
        }

        // Cancels a running fade so that it cannot lower the volume of, or clear, the new track.
        if (bgmFadeOutCoroutine != null)
        {
            StopCoroutine(bgmFadeOutCoroutine);
            bgmFadeOutCoroutine = null;
        }

        audioSourceForBGM.Stop();

        audioSourceForBGM.loop = someLoopFlag;
        // Volume is restored here because a cancelled fade may have left the source at a lowered
        // level.
        BgmVolumSet(audioSourceForBGM);
        audioSourceForBGM.clip = audioClipDictionaryForBGM[someSoundName];
        audioSourceForBGM.volume = soundVolume.BGM;
        // someDelay is in seconds, counted from this call.
        audioSourceForBGM.PlayDelayed(someDelay);
    }

    /// <summary>
    /// Passing true fades over fadeTime and then clears the clip. Passing false stops at once and
    /// clears the clip. Either way, a later PlayBGM of the same name starts fresh.
    /// </summary>
    public void StopBGM(bool someStopType = true)
    {
        if (someStopType == true)
        {
            if (bgmFadeOutCoroutine != null)
            {
                // Stops a previous fade so that two coroutines never change the volume together.
                // The new fade starts from whatever volume the old one reached.
                StopCoroutine(bgmFadeOutCoroutine);
            }
            bgmFadeOutCoroutine = StartCoroutine(Fadeout(audioSourceForBGM, fadeTime));
        }
        else
        {
            audioSourceForBGM.Stop();
            audioSourceForBGM.clip = null;
        }
    }

    /// <summary>
    /// Applies the BGM mute flag and volume to any given source.
    /// </summary>
    public void BgmVolumSet(AudioSource audioSource)
    {
        audioSource.mute = soundVolume.muteBGM;
        audioSource.volume = soundVolume.BGM;
    }

    /// <summary>
    /// Reapplies the current settings to the BGM source. It does nothing while no clip is loaded,
    /// since StartPlayBGM sets the volume itself when a track starts.
    /// </summary>
    public void BgmVolumSet()
    {
        if (audioSourceForBGM.clip == null)
        {
            return;
        }

        audioSourceForBGM.mute = soundVolume.muteBGM;
        audioSourceForBGM.volume = soundVolume.BGM;
    }
    #endregion

    #region SE
    /// <summary>
    /// Same empty-dictionary reload as PlayBGM, checked against the SE dictionary.
    /// </summary>
    public void PlaySE(string someSoundName, float someDelay = 0.0f, bool someLoopFlag = false)
    {
        if (audioClipDictionaryForSE.Count == 0)
        {
            Init_AudioClipDictionary();
            StartPlaySE(someSoundName, someDelay, someLoopFlag);
            return;
        }
        else
        {
            StartPlaySE(someSoundName, someDelay, someLoopFlag);
        }
    }

    private void StartPlaySE(string someSoundName, float someDelay, bool someLoopFlag)
    {
        if (audioClipDictionaryForSE.ContainsKey(someSoundName) == false)
        {
            Debug.Log("SoundManager : StartPlaySE : " + someSoundName + " : Not Found");
            return;
        }

        // Reuses the first source that is not playing, so finished sources are recycled before the
        // pool grows.
        var audioSourceSE = audioSourceForSE.FirstOrDefault(sound => sound.isPlaying == false);

        if (audioSourceSE == null)
        {
            // Example: with ten sources all busy, Count is 10, which is at least maxSE, so the
            // effect is dropped. With nine busy sources, a tenth is added.
            if (audioSourceForSE.Count >= maxSE)
            {
                Debug.Log("SoundManager : StartPlaySE : SE AudioSource Is Full");
                return;
            }

            audioSourceSE = gameObject.AddComponent<AudioSource>();
            audioSourceForSE.Add(audioSourceSE);
        }

        // Loop is set on every reuse because a pooled source keeps the setting from its previous
        // clip.
        audioSourceSE.loop = someLoopFlag;

        SeVolumSet(audioSourceSE);
        audioSourceSE.clip = audioClipDictionaryForSE[someSoundName];
        audioSourceSE.PlayDelayed(someDelay);
    }

    /// <summary>
    /// Stops every pooled SE source, looping ones included. The sources stay in the pool for later
    /// reuse.
    /// </summary>
    public void StopSE()
    {
        audioSourceForSE.ForEach(sound =>
        {
            sound.Stop();
        });
    }

    public void SeVolumSet(AudioSource audioSource)
    {
        audioSource.mute = soundVolume.muteSE;
        audioSource.volume = soundVolume.SE;
    }
    #endregion

    #region VOICE
    /// <summary>
    /// Same empty-dictionary reload as PlayBGM, checked against the voice dictionary.
    /// </summary>
    public void PlayVOICE(string someSoundName, float someDelay = 0.0f, bool someLoopFlag = false)
    {
        if (audioClipDictionaryForVOICE.Count == 0)
        {
            Init_AudioClipDictionary();
            StartPlayVOICE(someSoundName, someDelay, someLoopFlag);
            return;
        }
        else
        {
            StartPlayVOICE(someSoundName, someDelay, someLoopFlag);
        }
    }

    /// <summary>
    /// Same pooling as StartPlaySE, capped by maxVOICE.
    /// </summary>
    private void StartPlayVOICE(string someSoundName, float someDelay = 0.0f, bool someLoopFlag = false)
    {
        if (audioClipDictionaryForVOICE.ContainsKey(someSoundName) == false)
        {
            Debug.Log("SoundManager : StartPlayVOICE : " + someSoundName + " : Not Found");
            return;
        }

        var audioSourceVOICE = audioSourceForVOICE.FirstOrDefault(sound => sound.isPlaying == false);

        if (audioSourceVOICE == null)
        {
            if (audioSourceForVOICE.Count >= maxVOICE)
            {
                Debug.Log("SoundManager : StartPlayVOICE : VOICE AudioSource Is Full");
                return;
            }

            audioSourceVOICE = gameObject.AddComponent<AudioSource>();
            audioSourceForVOICE.Add(audioSourceVOICE);
        }

        audioSourceVOICE.loop = someLoopFlag;
        VoiceVolumSet(audioSourceVOICE);
        audioSourceVOICE.clip = audioClipDictionaryForVOICE[someSoundName];
        audioSourceVOICE.PlayDelayed(someDelay);
    }

    public void StopVOICE()
    {
        audioSourceForVOICE.ForEach(sound =>
        {
            sound.Stop();
        });
    }

    public void VoiceVolumSet(AudioSource audioSource)
    {
        audioSource.mute = soundVolume.muteVOICE;
        audioSource.volume = soundVolume.VOICE;
    }

    /// <summary>
    /// Checks the first pooled voice source whose clip has this name. When none matches, Find gives
    /// null and reading isPlaying throws. That exception, like any other raised during the search,
    /// is caught and reported as false.
    /// </summary>
    public bool IsVoicePlaying(string someSoundName)
    {
        try
        {
            var audioSource = audioSourceForVOICE.Find(data => data.clip.name == someSoundName);
            return audioSource.isPlaying;
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the named voice clip's length in seconds from the dictionary, or 0 for an unknown
    /// name. It does not look at what is playing.
    /// </summary>
    public float getPlayTimeVice(string name)
    {
        if (audioClipDictionaryForVOICE.ContainsKey(name))
        {
            return audioClipDictionaryForVOICE[name].length;
        }
        return 0;
    }

    #endregion

    /// <summary>
    /// Lowers the volume linearly from its current level to zero over duration, then stops the
    /// source and clears its clip.
    /// </summary>
    private IEnumerator Fadeout(AudioSource audioSource, float duration)
    {
        if (audioSource.clip == null) // BGM再生しながらBGM停止すると、BGMがnullになり、エラーとなる
        {
            yield break;
        }

        // Each pass waits waitTime, at least 0.02 s of scaled time, but advances countTime by
        // Time.fixedDeltaTime. Example: with duration 0.5 and fixedDeltaTime 0.02, the fade takes
        // about 25 passes, roughly 0.5 s; with fixedDeltaTime 0.01 it would take about 50 passes.
        var countTime = 0f;
        var waitTime = 0.02f;
        var firstVol = audioSource.volume;
        while (duration > countTime)
        {
            countTime += Time.fixedDeltaTime;
            // Lerp clamps the fraction to the range 0 to 1, so the last step sets the volume to
            // exactly 0 even when countTime overshoots duration.
            audioSource.volume = Mathf.Lerp(firstVol, 0.0f, countTime / duration);
            yield return new WaitForSeconds(waitTime);
        }

        // Clearing the clip lets StartPlayBGM treat the same name as a new track afterwards.
        audioSource.Stop();
        audioSource.clip = null;
    }

    /// <summary>
    /// Swaps in empty dictionaries, leaving the sources and anything they are playing untouched.
    /// The next play call in a category reloads only the inspector clips, so bundle clips must be
    /// added again with AddSoundsFromAssetBundle.
    /// </summary>
    public void ClearAll()
    {
        audioClipDictionaryForBGM = new Dictionary<string, AudioClip>();
        audioClipDictionaryForSE = new Dictionary<string, AudioClip>();
        audioClipDictionaryForVOICE = new Dictionary<string, AudioClip>();
    }

    /// <summary>
    /// Stores a clip under its name through the indexer, so a repeated name overwrites the earlier
    /// clip instead of throwing as Add would.
    /// </summary>
    private System.Action<Dictionary<string, AudioClip>, AudioClip> AddClipDictionary = new System.Action<Dictionary<string, AudioClip>, AudioClip>((Dictionary<string, AudioClip> dictionary, AudioClip audioClip) => { dictionary[audioClip.name] = audioClip; });
}
