using UnityEngine;

/// <summary>
/// Push to talk while enabled: enableRecording turning true records from the microphone; turning false plays
/// back what was recorded, for its recorded length, through the AudioSource on this object, then goes idle.
/// </summary>
public class MicHandle : MonoBehaviour
{
    public VoiceStates state = VoiceStates.idle;
    public bool enableRecording = false;
    public int maxRecordSeconds = 10;
    public int frequency = 44100;

    private float playEnd;

    void Update()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (enableRecording && state != VoiceStates.recording)
        {
            source.Stop();
            source.clip = Microphone.Start(null, false, maxRecordSeconds, frequency);
            state = VoiceStates.recording;
        }
        else if (!enableRecording && state == VoiceStates.recording)
        {
            float recorded = (float)Microphone.GetPosition(null) / frequency;
            Microphone.End(null);
            source.Play();
            playEnd = Time.time + recorded;
            state = VoiceStates.playing;
        }
        else if (state == VoiceStates.playing && Time.time >= playEnd)
        {
            source.Stop();
            state = VoiceStates.idle;
        }
    }
}
