// A small replacement for the parts of the NGUI toolkit that the scripts call.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    Callback callback;

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate();
        del.callback = callback;
        list.Add(del);
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list)
            del.callback();
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        // Runs the callbacks with no enabled check and no UIButton.current, unlike NGUI.
        EventDelegate.Execute(onClick);
    }
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
    public Color color = Color.white;
}
