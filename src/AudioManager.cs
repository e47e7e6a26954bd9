/*
 * Plays sound effects and holds the music sources for the whole game, and it stays alive across
 * scene loads. Static accessors find the scene object named AudioManager and cache it, along with
 * its effects source and its background source. PlaySound checks the shared sound setting and
 * plays each clip on a temporary child AudioSource, which a coroutine removes when playback ends.
 * UpdateSound and UpdateMusic copy the settings into whether those sources are enabled, and Start
 * applies both after caching the instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioSource audioBirdSing;
    public AudioClip musicBackground;

    public AudioClip[] collapseLevel1_1;
    public AudioClip[] collapseLevel2_1;
    public AudioClip[] collapseLevel3_1;
    public AudioClip[] collapseLevel1_2;
    public AudioClip[] collapseLevel2_2;
    public AudioClip[] collapseLevel3_2;
    public AudioClip[] woodFallen;
    public AudioClip[] birdSings;

    public AudioClip wow;
    public AudioClip yay;
    public AudioClip bombExploded;
    public AudioClip outOfMove;
    public AudioClip buttonClicked;
    public AudioClip fingerMove;
    public AudioClip drop;
    public AudioClip returned;
    public AudioClip newBlocks;
    public AudioClip gameOver;
    public AudioClip bombOpen;
    public AudioClip newMagicHat;
    public AudioClip bombCancel;
    public AudioClip clockCountDown;
    public AudioClip iceAppear;
    public AudioClip iceBroken;
    public AudioClip iceClearedAll;
    public AudioClip useMagicHat;
    public AudioClip clearAllBoard;
    public AudioClip newBonus;
    public AudioClip bigBonus;
    public AudioClip touch;

    /// <summary>
    /// Static, so every instance shares it; it is set while a clip started by PlayAndDestroySource
    /// is playing, and it is checked only for the wow clip.
    /// </summary>
    static bool playingWow;
    private static AudioManager sharedInstance = null;

    /// <summary>
    /// On the first call this finds the object by its exact name and caches its component.
    /// PlaySound and UpdateMusic read the cache directly, so this must run before them, as Start
    /// does.
    /// </summary>
    public static AudioManager Instance()
    {
        if (sharedInstance == null)
        {
            GameObject objAudioManager = GameObject.Find("AudioManager");
            sharedInstance = objAudioManager.GetComponent<AudioManager>();
        }
        return sharedInstance;
    }

    private static AudioSource sharedAudioSouce;

    /// <summary>
    /// Takes the first source on the AudioManager object that has playOnAwake off. If none
    /// qualifies, the result stays null and the search runs again on the next call.
    /// </summary>
    public static AudioSource AudioSource()
    {
        if (sharedAudioSouce == null)
        {
            GameObject objAudioManager = GameObject.Find("AudioManager");
            AudioSource[] audioSources = objAudioManager.GetComponents<AudioSource>();
            foreach (AudioSource audioS in audioSources)
            {
                if (!audioS.playOnAwake)
                {
                    sharedAudioSouce = audioS;
                    break;
                }
            }
        }
        return sharedAudioSouce;
    }
    private static AudioSource sharedAudioSouceBirdSing;

    private static AudioSource sharedAudioSouceBackground;

    /// <summary>
    /// Works like AudioSource(), but takes the first source that has playOnAwake on.
    /// </summary>
    public static AudioSource AudioSourceBackground()
    {
        if (sharedAudioSouceBackground == null)
        {
            GameObject objAudioManager = GameObject.Find("AudioManager");
            AudioSource[] audioSources = objAudioManager.GetComponents<AudioSource>();
            foreach (AudioSource audioS in audioSources)
            {
                if (audioS.playOnAwake)
                {
                    sharedAudioSouceBackground = audioS;
                    break;
                }
            }
        }
        return sharedAudioSouceBackground;
    }

    public static void PlaySound(AudioClip clip)
    {
        // A wow request is dropped while the flag is up, and the flag is up while any clip started
        // here is still playing.
        if (clip == sharedInstance.wow && playingWow)
        {
            return;
        }
        GameData sharedGameData = GameData.GetSharedGamedata();
        if (sharedGameData.isSoundOff == false)
        {
            if (clip != null)
            {
                sharedInstance.CallPlayAndDestroySource(clip);
            }
        }
    }

    private void CallPlayAndDestroySource(AudioClip clip)
    {
        StartCoroutine(PlayAndDestroySource(clip));
    }

    IEnumerator PlayAndDestroySource(AudioClip clip)
    {
        // Each clip gets its own GameObject parented under this manager, so overlapping sounds do
        // not cut each other off.
        AudioSource ads = new GameObject().AddComponent<AudioSource>();
        ads.transform.SetParent(transform);
        ads.name = clip.name + "_AudioSource";
        ads.clip = clip;
        ads.Play();
        playingWow = true;
        // Checks once per frame until playback stops, then lowers the flag and destroys the
        // temporary object.
        while (ads.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        playingWow = false;
        Destroy(ads.gameObject);
    }

    void Start()
    {
        Instance();
        UpdateSound();
        UpdateMusic();
    }

    void PlayBirdSings()
    {
        // The int overload of Random.Range excludes its upper bound, so this draws 1 to 99, and
        // only 1 to 9 picks birdSings[0]. The other branch draws indexes 1 to Length - 1, which
        // keeps the first clip out.
        int luckyNumber = Random.Range(1, 100);
        //10% chance to sing the special bird's song.
        if (luckyNumber < 10)
        {
            audioBirdSing.PlayOneShot(birdSings[0]);
        }
        else
        {
            audioBirdSing.PlayOneShot(birdSings[Random.Range(1, birdSings.Length)]);
        }
    }

    public static void UpdateSound()
    {
        GameData sharedGameData = GameData.GetSharedGamedata();
        AudioSource source = AudioSource();
        AudioSource().enabled = sharedGameData.isSoundOff == false;
        source.enabled = sharedGameData.isSoundOff == false;
    }
    public static void UpdateMusic()
    {
        GameData sharedGameData = GameData.GetSharedGamedata();
        AudioSource source = AudioSourceBackground();

        // Turning music off disables both the bird-song source and the background source.
        sharedInstance.audioBirdSing.enabled = sharedGameData.isMusicOff == false;
        source.enabled = sharedGameData.isMusicOff == false;
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {

    }
}
