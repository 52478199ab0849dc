using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept object that plays clips loaded by name from Resources: sounds on the target's own
/// AudioSource (added when missing) or on the manager's, and music on a source of its own.
/// Muting is kept in UserData; muted sounds are not started, muted music plays at volume 0.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Master volume, multiplied into every sound and the music.
    /// </summary>
    public static float Volume = 1f;

    private static SoundManager instance;

    private AudioSource sound;
    private AudioSource music;
    private Waiter waiter;
    /// <summary>
    /// Sources fading out; a new Play on one ends its fade.
    /// </summary>
    private HashSet<AudioSource> fading = new HashSet<AudioSource>();

    public static bool MuteSound
    {
        get { return !UserData.Sound; }
    }

    public static bool MuteMusic
    {
        get { return !UserData.Music; }
    }

    /// <summary>
    /// Makes the one kept SoundManager object when there is none.
    /// </summary>
    public static void InitInstance()
    {
        if (instance != null)
            return;
        GameObject go = new GameObject("SoundManager");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<SoundManager>();
        instance.sound = go.AddComponent<AudioSource>();
        instance.music = go.AddComponent<AudioSource>();
        instance.waiter = go.AddComponent<Waiter>();
    }

    private static SoundManager Instance
    {
        get
        {
            InitInstance();
            return instance;
        }
    }

    /// <summary>
    /// Plays name on target (the manager when null) after delay seconds; pitch is the playback
    /// speed (the enemies' "diff speed" config scaled).
    /// </summary>
    public static void Play(string name, float volume = 1f, bool loop = false, float delay = 0f, Transform target = null, float pitch = 1f)
    {
        if (MuteSound)
            return;
        AudioSource source = GetSource(target, true);
        AudioClip clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
        Instance.waiter.Wait(delay, () =>
        {
            if (source == null || MuteSound)
                return;
            instance.fading.Remove(source);
            source.clip = clip;
            source.loop = loop;
            source.volume = volume * Volume;
            source.pitch = pitch;
            source.Play();
        });
    }

    public static void PlayOneShot(string name, float volume, float delay, Transform target)
    {
        if (MuteSound)
            return;
        AudioSource source = GetSource(target, true);
        AudioClip clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
        Instance.waiter.Wait(delay, () =>
        {
            if (source != null && !MuteSound)
                source.PlayOneShot(clip, volume * Volume);
        });
    }

    /// <summary>
    /// Stops what target plays, fading it out over fade seconds.
    /// </summary>
    public static void Stop(Transform target, float fade = 0f)
    {
        AudioSource source = GetSource(target, false);
        if (source != null)
            Instance.FadeOut(source, fade);
    }

    /// <summary>
    /// Stops target's sound only when it is the clip called name.
    /// </summary>
    public static void Stop(string name, float fade, Transform target)
    {
        if (IsPlaying(name, target))
            Instance.FadeOut(GetSource(target, false), fade);
    }

    public static bool IsPlaying(string name, Transform target)
    {
        AudioSource source = GetSource(target, false);
        return source != null && source.isPlaying && source.clip != null && source.clip.name == name;
    }

    /// <summary>
    /// Stops every AudioSource in the scene and the manager's own, music included.
    /// </summary>
    public static void StopAll()
    {
        foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource)))
            source.Stop();
        Instance.fading.Clear();
    }

    /// <summary>
    /// Muting saves the setting and, with stopPlaying, also stops the sounds playing now.
    /// </summary>
    public static void SetMuteSound(bool mute, bool stopPlaying)
    {
        UserData.Sound = !mute;
        if (!mute || !stopPlaying)
            return;
        foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource)))
        {
            if (source != Instance.music)
                source.Stop();
        }
    }

    /// <summary>
    /// Saves the setting; the music keeps playing, silent while muted.
    /// </summary>
    public static void SetMuteMusic(bool mute)
    {
        UserData.Music = !mute;
        Instance.music.volume = mute ? 0f : Volume;
    }

    /// <summary>
    /// Starts name on the music source unless it is already playing there.
    /// </summary>
    public static void PlayMusic(string name, bool loop)
    {
        AudioSource source = Instance.music;
        if (source.isPlaying && source.clip != null && source.clip.name == name)
            return;
        source.clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
        source.loop = loop;
        source.volume = MuteMusic ? 0f : Volume;
        source.Play();
    }

    public static void StopMusic()
    {
        Instance.music.Stop();
    }

    private static AudioSource GetSource(Transform target, bool add)
    {
        if (target == null)
            return Instance.sound;
        AudioSource source = target.GetComponent<AudioSource>();
        if (source == null && add)
            source = target.gameObject.AddComponent<AudioSource>();
        return source;
    }

    private void FadeOut(AudioSource source, float fade)
    {
        if (fade <= 0f)
        {
            fading.Remove(source);
            source.Stop();
        }
        else if (source.isPlaying && fading.Add(source))
        {
            StartCoroutine(Fade(source, source.volume / fade));
        }
    }

    private IEnumerator Fade(AudioSource source, float step)
    {
        while (source != null && fading.Contains(source))
        {
            source.volume = Mathf.Max(0f, source.volume - step * Time.deltaTime);
            if (source.volume > 0f)
            {
                yield return null;
                continue;
            }
            source.Stop();
            break;
        }
        fading.Remove(source);
    }
}
