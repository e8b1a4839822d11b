using UnityEngine;
using System.Collections.Generic;

public class AudioListenerRecorder : MonoBehaviour
{
	
	/* 
	 * This script enables the recording of the Master Volume of a scene.
	 * To achieve this, it uses the OnAudioFilterRead function, and needs to be
	 * attached to an audio listener (in the Main Camera, for example).
	 */


	// a list to store the recorded audio samples
	List<float> samples;

	// the number of audio channels in our scene
	int channels;

	// variable to indicate if the audio is being recorded
	public bool isRecording = false;
	
	void Start ()
	{
		// The list exists only after Start runs, so StartRecording must not be called before then.
		samples = new List<float>();
	}

	// Use this to start recording audio
	public void StartRecording ()
	{
		// reset/clear our list of audio samples
		lock (samples)
			samples.Clear ();

		// now start recording
		isRecording = true;
	}

	// Use this to stop recording audio
	public void StopRecording ()
	{
		// now stop recording
		isRecording = false;
	}

	// Creates an AudioClip using the accumulated samples
	public AudioClip GetClip ()
	{
		// The clip uses the current output rate, which is the rate the captured samples were mixed
		// at.
		int sampleRate = AudioSettings.outputSampleRate;
		AudioClip audioClip;
		lock (samples) {
			audioClip = AudioClip.Create ("Recorded", samples.Count / channels, channels, sampleRate, false);
			audioClip.SetData (samples.ToArray(), 0);
		}

		return audioClip;
	}

	/// <summary>
	/// Unity calls this on the audio thread with the interleaved samples of every channel the
	/// listener outputs. Each call while recording appends one block.
	/// </summary>
	void OnAudioFilterRead (float[] buffer, int channels)
	{
		if (isRecording) {
			// add these samples (characteristics of this frame only) to our list
			lock (samples)
				samples.AddRange (buffer);

			// keep track of the latest number of channels
			this.channels = channels;
		}
	}
}
