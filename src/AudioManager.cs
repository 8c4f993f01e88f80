/*
 * Plays music and sound effects on two separate AudioSources, reached through static methods on
 * the single instance that is kept across scene loads. Looping playback runs as a coroutine: it
 * plays a clip, polls each frame until the source stops, then calls PlayMusic again to start the
 * next round. The corotineRepeatingCheck handle is shared by every music method, so a new loop, a
 * new list or StopMusic ends the previous loop before anything else starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager main = null;

    [SerializeField]
    private AudioSource sourceMusic;
    Coroutine corotineRepeatingCheck;

    [SerializeField]
    private AudioSource sourceSfx;

    private void Awake()
    {
        if (!main)
        {
            main = this;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Play music by clip. 
    /// </summary>
    public static void PlayMusic(AudioClip clip, bool looping = false)
    {
        if (looping)
        {
            if (main.corotineRepeatingCheck != null)
                main.StopCoroutine(main.corotineRepeatingCheck);
            main.corotineRepeatingCheck = main.StartCoroutine(main.Repeating(clip));
        }
        else
        {
            StopMusic();
            PlayMusicClip(clip);
        }
    }

    public static void PlayMusic(List<AudioClip> clips, bool randomize = false)
    {
        if (main.corotineRepeatingCheck != null)
            main.StopCoroutine(main.corotineRepeatingCheck);

        // IndexOf gives -1 when the current clip is not in the list or was cleared, so in-order
        // mode starts at index 0. With 3 clips: index 2 wraps to 0, and index 0 moves to 1.
        int currentId = clips.IndexOf(main.sourceMusic.clip);

        int nextClipId = (randomize) ? UnityEngine.Random.Range(0, clips.Count) :
                                currentId == clips.Count - 1 ? 0 : currentId + 1;

        main.corotineRepeatingCheck = main.StartCoroutine(main.Repeating(clips, nextClipId, randomize));
    }
    /// <summary>
    /// The coroutine's first step runs inside StartCoroutine, before the handle is reassigned. The
    /// non-looping PlayMusic call there therefore stops the previous coroutine, not this one.
    /// </summary>
    IEnumerator Repeating(AudioClip clip)
    {
        //play current clip
        PlayMusic(clip);

        while (sourceMusic.isPlaying)
        {
            yield return null;
        }

        //repeat clip
        PlayMusic(clip, true);
        yield return null;
    }

    /// <summary>
    /// The id only chooses the first clip. Each later clip is chosen by calling the list overload
    /// again, which works out the next index from the clip now on the source.
    /// </summary>
    IEnumerator Repeating(List<AudioClip> clips, int id, bool randomize)
    {
        //play current clip
        PlayMusic(clips[id]);

        while (sourceMusic.isPlaying)
        {
            yield return null;
        }

        //repeat clip
        PlayMusic(clips, randomize);
        yield return null;
    }

    static void PlayMusicClip(AudioClip clip)
    {
        main.sourceMusic.clip = clip;
        main.sourceMusic.Play();
    }

    public static void StopMusic()
    {
        if (main.corotineRepeatingCheck != null)
            main.StopCoroutine(main.corotineRepeatingCheck);

        if (main.sourceMusic.isPlaying)
            main.sourceMusic.Stop();
        // Clearing the clip makes the next list-based PlayMusic start from the first clip.
        main.sourceMusic.clip = null;
    }

    public static void PlaySfx(AudioClip clip)
    {
        StopSfx();
        PlaySfxClip(clip);
    }

    static void PlaySfxClip(AudioClip clip)
    {
        main.sourceSfx.clip = clip;
        main.sourceSfx.Play();
    }

    public static void StopSfx()
    {
        // When nothing is playing, the method returns early and the last clip stays assigned.
        if (!main.sourceSfx.isPlaying)
            return;
        main.sourceSfx.Stop();
        main.sourceSfx.clip = null;
    }

    public static void SetVolumeMusic(float volume)
    {
        main.sourceMusic.volume = volume;
    }

    public static void SetVolumeSFX(float volume)
    {
        main.sourceSfx.volume = volume;
    }
}
