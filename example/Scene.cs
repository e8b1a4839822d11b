/*
 * Builds the scene's object tree from stub GameObjects, fills the controller scripts' public
 * fields with its containers, buttons, textures and audio sources, and runs one engine frame so
 * scripts under active objects get Start. Command turns a typed line into a tap, an Escape press
 * or a wait of whole frames, advances Engine and answers with State. State is the one line the
 * tests parse: shown screens, tutorial step, ad count, recording flag, take length, button
 * textures and each pad's texture.
 */
using System;
using System.Globalization;
using UnityEngine;

// What the Unity scene would hold, wired, and the engine's part for typed commands.
// Used by the start and the tests.
public class Scene
{
    /// <summary>
    /// One frame of a 60 frames-per-second loop; waits are counted in these frames.
    /// </summary>
    const float FrameSeconds = 1f / 60f;

    public MenuController Menu;
    public Drum[] Drums = new Drum[3];
    GameObject[] screens;
    Tutorial tutorial;

    public Scene(bool isPro, bool requireInternet, string checkUri)
    {
        // Must come first: every GameObject constructor registers in Engine.Objects, so without it
        // an earlier scene's scripts and coroutines would keep running; it also clears
        // Application.QuitCalled.
        Engine.Reset();
        // A fresh instance so the ad count in State starts at zero for each scene.
        AdsManager.Instance = new AdsManager();

        GameObject root = Make("Root", null, true);
        ContainersController containers = root.AddComponent<ContainersController>();
        Exit exit = root.AddComponent<Exit>();
        InetController inet = root.AddComponent<InetController>();
        inet.IsProVersion = isPro;
        inet.IsRequireInternet = requireInternet;
        if (checkUri != null)
            inet.CheckUri = checkUri;
        GameObject camera = Make("Camera", root, true);
        camera.AddComponent<AudioListener>();

        GameObject splash = containers.SplashContainer = Make("SplashContainer", root, true);
        containers.ButtonRun = Button("Run", splash);
        containers.ButtonSettings = Button("Settings", splash);
        GameObject settings = containers.SettingsContainer = Make("SettingsContainer", root, false);
        containers.ButtonBackSettings = Button("BackSettings", settings);
        GameObject exitDialog = containers.ExitContainer = exit.ExitContainer = Make("ExitContainer", root, false);
        exit.ButtonYes = Button("Yes", exitDialog);
        exit.ButtonNo = Button("No", exitDialog);
        GameObject inetDialog = inet.InetContainer = Make("InetContainer", root, false);
        inet.ButtonExit = Button("InetExit", inetDialog);

        GameObject game = containers.MainContainer = Make("MainContainer", root, false);
        Menu = game.AddComponent<MenuController>();
        game.AddComponent<AudioSource>();
        // The recorder sits on the camera because Engine.Frame sends OnAudioFilterRead only to
        // scripts on objects that have an AudioListener.
        Menu.Recorder = camera.AddComponent<AudioListenerRecorder>();
        Menu.ButtonRecord = Button("Record", game);
        Menu.TextureRecord = Menu.ButtonRecord.gameObject.AddComponent<UITexture>();
        Menu.ButtonPlay = Button("Play", game);
        Menu.TexturePlay = Menu.ButtonPlay.gameObject.AddComponent<UITexture>();
        // Index 0 is idle and 1 is playing; State prints the shown texture's name.
        Menu.StatePlay = new Texture2D[] { Blank("PlayIdle"), Blank("PlayPlaying") };
        Menu.TexturePlay.mainTexture = Menu.StatePlay[0];
        Menu.ButtonBack = containers.ButtonBackGame = Button("Back", game);

        string[] pads = { "Kick", "Snare", "HiHat" };
        for (int i = 0; i < pads.Length; i++)
        {
            GameObject pad = Make(pads[i], game, true);
            Drums[i] = pad.AddComponent<Drum>();
            Drums[i].State = new Texture2D[] { Blank(pads[i] + "Hit"), Blank(pads[i] + "Idle") };
            Drums[i].Latency = 0.05f;
            // 80 × (i² + 1) gives 80 Hz, 160 Hz and 400 Hz for Kick, Snare and HiHat.
            Drums[i].clip = Tone(80 * (i * i + 1));
            pad.AddComponent<UITexture>().mainTexture = Drums[i].State[1];
            for (int j = 0; j < 3; j++)
                pad.AddComponent<AudioSource>();
        }

        // A child of MainContainer, so the tutorial steps count as shown only while the game
        // screen is.
        containers.TutorialContainer = Make("TutorialContainer", game, true);
        tutorial = containers.TutorialContainer.AddComponent<Tutorial>();
        tutorial.Steps = new GameObject[] { Make("Step1", tutorial.gameObject, true), Make("Step2", tutorial.gameObject, true) };
        // State lists shown screens in this order, as in SplashContainer ExitContainer.
        screens = new GameObject[] { splash, settings, game, exitDialog, inetDialog };

        // Only scripts under active objects get Start here; hidden screens get theirs in the first
        // frame after they are shown.
        Engine.Frame(FrameSeconds);
    }

    GameObject Make(string name, GameObject parent, bool active)
    {
        GameObject o = new GameObject(name, parent);
        o.SetActive(active);
        return o;
    }

    UIButton Button(string name, GameObject parent)
    {
        return Make(name, parent, true).AddComponent<UIButton>();
    }

    Texture2D Blank(string name)
    {
        Texture2D texture = new Texture2D(1, 1);
        texture.name = name;
        return texture;
    }

    // A decaying tone of a fifth of a second.
    AudioClip Tone(float hertz)
    {
        int rate = AudioSettings.outputSampleRate;
        // Samples for 0.2 s: 48000 / 5 = 9600 at the default rate.
        float[] data = new float[rate / 5];
        for (int i = 0; i < data.Length; i++)
            data[i] = (float)(Math.Sin(2 * Math.PI * hertz * i / rate) * Math.Exp(-20.0 * i / rate));
        AudioClip clip = AudioClip.Create("Tone", data.Length, 1, rate, false);
        clip.SetData(data, 0);
        return clip;
    }

    // Runs a command, then one frame (a wait's last), and answers with the state.
    public string Command(string line)
    {
        // The appended space makes words[1] exist, as an empty string, for one-word lines; doubled
        // spaces also give empty words, so "tap  Run" finds nothing.
        string[] words = (line.Trim() + " ").Split(' ');
        double seconds;
        if (words[0] == "tap")
        {
            // By name only; with duplicate names the first object made wins.
            GameObject target = Engine.Objects.Find(o => o.name == words[1]);
            if (target == null || !target.activeInHierarchy)
                return words[1] + " is not on screen";
            target.SendMessage("OnPress", true);
            target.SendMessage("OnPress", false);
            target.SendMessage("OnClick", null);
        }
        else if (line.Trim() == "key escape")
            Input.Pressed.Add(KeyCode.Escape);
        else if (words[0] == "wait" && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            for (int i = 1; i < Math.Round(seconds / FrameSeconds); i++)
                Engine.Frame(FrameSeconds);
        else
            return "commands: tap NAME, key escape, wait SECONDS";
        // Every accepted command ends with one frame, so Update and coroutines see a tap or key
        // before State is read.
        Engine.Frame(FrameSeconds);
        return State();
    }

    public string State()
    {
        string line = "shown:";
        foreach (GameObject screen in screens)
            if (screen.activeSelf)
                line += " " + screen.name;
        for (int i = 0; i < tutorial.Steps.Length; i++)
            if (tutorial.Steps[i].activeInHierarchy)
                line += " Tutorial step " + (i + 1);
        // Null until a take exists, which prints as 0.00 s.
        AudioClip take = Menu.GetComponent<AudioSource>().clip;
        line += " | ads " + AdsManager.Instance.Shown + " | recording " + (Menu.Recorder.isRecording ? "yes" : "no");
        line += " | take " + (take == null ? 0f : take.length).ToString("0.00", CultureInfo.InvariantCulture) + " s";
        line += " | play " + Menu.TexturePlay.mainTexture.name + " | record " + (Menu.TextureRecord.color.r < 1f ? "grey" : "white");
        foreach (Drum drum in Drums)
            line += " | " + drum.GetComponent<UITexture>().mainTexture.name;
        return line;
    }
}
