// Stand-in for Unity's engine API (UnityEngine): sound (clips, sources, the microphone) and legacy animation,
// timed on the game clock. Nothing is heard or moved.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class AudioClip : Object
{
    internal int m_Samples, m_Frequency;

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };

    public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
}

public class AudioSource : Behaviour
{
    // The names of the clips given to PlayOneShot, in order.
    public static List<string> played = new();

    public AudioClip clip;
    public bool mute, loop;
    bool m_Playing;
    double m_Start;

    // From Play() until the clip's length has passed on the game clock (for good when looping), or Stop().
    public bool isPlaying => m_Playing && clip != null && (loop || Host.clock + 1e-6 < m_Start + clip.length);

    public void Play()
    {
        if (clip == null) return;
        m_Playing = true;
        m_Start = Host.clock;
        Host.Print("[sound] " + clip.name);
    }
    public void Stop() => m_Playing = false;
    public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
    {
        if (clip == null) { Host.Print("[error] PlayOneShot was called with a null AudioClip."); return; }
        played.Add(clip.name);
        Host.Print("[sound] " + clip.name);
    }

    internal override void OnCloned() => m_Playing = false;
}

public static class Microphone
{
    static AudioClip m_Clip;
    static double m_Start, m_End;
    static bool m_Recording;

    public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
    {
        m_Clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
        m_Start = Host.clock;
        m_Recording = true;
        return m_Clip;
    }

    public static void End(string deviceName)
    {
        if (m_Recording) m_End = Host.clock;
        m_Recording = false;
    }

    // The samples recorded since Start on the game clock, capped at the clip's length (after End: as at End).
    public static int GetPosition(string deviceName) => m_Clip == null ? 0
        : (int)Math.Min(m_Clip.m_Samples, Math.Floor(((m_Recording ? Host.clock : m_End) - m_Start) * m_Clip.m_Frequency + 1e-6));

    internal static void Defaults() { m_Clip = null; m_Recording = false; }
}

public class AnimationClip : Object
{
    public float length;
}

public class AnimationState
{
    public AnimationClip clip;
    public float length => clip != null ? clip.length : 0f;
}

public class Animation : Behaviour
{
    Dictionary<string, AnimationState> m_States = new();
    string m_Current;
    double m_Start;

    public void AddClip(AnimationClip clip, string newName) => m_States[newName] = new AnimationState { clip = clip };
    public AnimationState this[string name] => m_States.TryGetValue(name, out AnimationState s) ? s : null;

    // The clip playing now, until its length has passed on the game clock; null when none.
    public string playing => m_Current != null && Host.clock + 1e-6 < m_Start + this[m_Current].length ? m_Current : null;
    public bool IsPlaying(string name) => playing == name;

    public void CrossFade(string animation, float fadeLength = 0.3f)
    {
        if (this[animation] == null)
            Host.Print("[error] The animation state " + animation + " could not be played because it couldn't be found!");
        else if (playing != animation)
        {
            m_Current = animation;
            m_Start = Host.clock;
            Host.Print("[anim] " + animation);
        }
    }

    internal override void OnCloned()
    {
        m_States = new Dictionary<string, AnimationState>(m_States);
        m_Current = null;
    }
}
