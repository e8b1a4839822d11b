/*
 * Drives a record and play menu around an AudioListenerRecorder and an AudioSource on the same
 * object. The record button toggles recording, and stopping it turns the captured samples into the
 * clip that the play button then plays or stops.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {

    public AudioListenerRecorder Recorder;

    public UIButton ButtonPlay;
    public UIButton ButtonRecord;
    public UIButton ButtonBack;

    public UITexture TexturePlay;
    public UITexture TextureRecord;

    public Texture2D[] StatePlay;

    AudioSource source;

	// Use this for initialization
	void Start () {
        source = GetComponent<AudioSource>();

        EventDelegate.Add(ButtonRecord.onClick, Record_Click);
        EventDelegate.Add(ButtonPlay.onClick, Play_Click);
        EventDelegate.Add(ButtonBack.onClick, Back_Click);
	}

    void Update()
    {
        // Resets the play icon once the clip finishes on its own, since Play_Click only updates it
        // on clicks.
        if (!source.isPlaying)
            TexturePlay.mainTexture = StatePlay[0];
    }

    void Play_Click()
    {
        if (!source.isPlaying && source.clip != null)
        {
            source.Play();
            TexturePlay.mainTexture = StatePlay[1];
        }
        else
        {
            source.Stop();
            TexturePlay.mainTexture = StatePlay[0];
        }
    }

    void Record_Click()
    {
        if (!Recorder.isRecording)
        {
            Recorder.StartRecording();
            TextureRecord.color = Color.grey;
        }
        else
        {
            Recorder.StopRecording();
            source.clip = Recorder.GetClip();

            TextureRecord.color = Color.white;
        }
    }

    void Back_Click()
    {
        // Stopping through Record_Click also stores the recorded clip before playback is stopped.
        if (Recorder.isRecording)
            Record_Click();

        if (source.isPlaying)
            Play_Click();
    }
}
