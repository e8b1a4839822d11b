// A plain stand-in for the Unity engine: only what the scripts and the example call, with Engine
// running the part of Unity's frame loop that they rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
}

public class Texture : Object
{
}

public class Texture2D : Texture
{
    /// <summary>
    /// Width and height are ignored here; Unity makes a texture of that size.
    /// </summary>
    public Texture2D(int width, int height)
    {
    }
}

public struct Color
{
    public static Color white = new Color(1f, 1f, 1f, 1f);
    public static Color grey = new Color(0.5f, 0.5f, 0.5f, 1f);

    public float r, g, b, a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
}

public enum KeyCode
{
    Escape
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max)
    {
    }
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }
}

public static class Application
{
    public static bool QuitCalled;

    public static void Quit()
    {
        // Only sets the flag Program polls; Unity's Quit ends the player.
        QuitCalled = true;
    }
}

public static class Input
{
    // Keys the host pressed; they are down during the next frame.
    public static List<KeyCode> Pressed = new List<KeyCode>();

    public static bool GetKeyDown(KeyCode key)
    {
        return Pressed.Contains(key);
    }
}

public class WaitForSeconds
{
    public float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public static class AudioSettings
{
    /// <summary>
    /// Fixed here; Unity reports the output device's rate.
    /// </summary>
    public static int outputSampleRate = 48000;
}

public class GameObject : Object
{
    public GameObject parent;
    public bool activeSelf = true;
    List<Component> components = new List<Component>();

    public GameObject(string name, GameObject parent)
    {
        this.name = name;
        this.parent = parent;
        Engine.Objects.Add(this);
    }

    public bool activeInHierarchy
    {
        get { return activeSelf && (parent == null || parent.activeInHierarchy); }
    }

    public void SetActive(bool value)
    {
        // No OnEnable or OnDisable calls here, unlike Unity.
        activeSelf = value;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        // Unity calls Awake on the new component at once; here nothing runs until a frame sends
        // Start.
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>()
    {
        return GetComponents<T>().FirstOrDefault();
    }

    public T[] GetComponents<T>()
    {
        return components.OfType<T>().ToArray();
    }

    public void SendMessage(string methodName, object value)
    {
        // A name with no receiver is skipped silently; Unity's default logs an error.
        foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            Engine.Send(script, methodName, value);
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public T GetComponent<T>()
    {
        return gameObject.GetComponent<T>();
    }

    public T[] GetComponents<T>()
    {
        return gameObject.GetComponents<T>();
    }
}

public class MonoBehaviour : Component
{
    public bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.Step(routine);
    }
}

public class AudioListener : Component
{
}

public class AudioClip : Object
{
    public float[] data;
    public int channels;
    public int frequency;

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        clip.data = new float[lengthSamples * channels];
        clip.channels = channels;
        clip.frequency = frequency;
        return clip;
    }

    public float length
    {
        get { return (float)data.Length / channels / frequency; }
    }

    public void SetData(float[] samples, int offset)
    {
        Array.Copy(samples, 0, data, offset, samples.Length);
    }
}

public class AudioSource : Component
{
    public AudioClip clip;
    /// <summary>
    /// Never read here, so nothing starts by itself; in Unity it defaults to true and plays the
    /// clip on awake.
    /// </summary>
    public bool playOnAwake;
    public bool isPlaying;
    public int position;

    public void Play()
    {
        position = 0;
        isPlaying = clip != null;
    }

    public void Stop()
    {
        isPlaying = false;
    }
}

// Unity's frame loop over the objects made since the last Reset: Start, Update, coroutines, audio.
public static class Engine
{
    public static List<GameObject> Objects = new List<GameObject>();
    static Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();

    public static void Reset()
    {
        Objects.Clear();
        routines.Clear();
        Application.QuitCalled = false;
    }

    public static void Frame(float seconds)
    {
        List<IEnumerator> waiting = new List<IEnumerator>(routines.Keys);
        List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        foreach (GameObject o in Objects)
            if (o.activeInHierarchy)
                scripts.AddRange(o.GetComponents<MonoBehaviour>());
        foreach (MonoBehaviour script in scripts)
        {
            if (!script.started)
            {
                script.started = true;
                Send(script, "Start");
            }
        }
        foreach (MonoBehaviour script in scripts)
            Send(script, "Update");
        foreach (IEnumerator routine in waiting)
        {
            routines[routine] -= seconds;
            if (routines[routine] <= 0)
            {
                routines.Remove(routine);
                Step(routine);
            }
        }
        // Stereo, Unity's default; a mono clip plays on both channels.
        float[] block = new float[2 * (int)Math.Round(AudioSettings.outputSampleRate * seconds)];
        foreach (GameObject o in Objects)
        {
            if (!o.activeInHierarchy)
                continue;
            foreach (AudioSource source in o.GetComponents<AudioSource>())
            {
                AudioClip clip = source.clip;
                for (int i = 0; source.isPlaying && i < block.Length; i++)
                {
                    int sample = source.position * clip.channels + i % clip.channels;
                    if (sample < clip.data.Length)
                        block[i] += clip.data[sample];
                    source.position += i % 2;
                    source.isPlaying = source.position * clip.channels < clip.data.Length;
                }
            }
        }
        // Unity calls OnAudioFilterRead on the audio thread with small buffers; here it gets the
        // whole frame's mix once per frame.
        foreach (GameObject o in Objects)
            if (o.activeInHierarchy && o.GetComponent<AudioListener>() != null)
                foreach (MonoBehaviour script in o.GetComponents<MonoBehaviour>())
                    Send(script, "OnAudioFilterRead", block, 2);
        Input.Pressed.Clear();
    }

    public static void Step(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            routines[routine] = wait != null ? wait.seconds : 0;
        }
    }

    // Calls the method of that name, private or public, as Unity finds its messages.
    public static void Send(MonoBehaviour script, string methodName, params object[] args)
    {
        MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method != null)
            method.Invoke(script, method.GetParameters().Length == 0 ? null : args);
    }
}
