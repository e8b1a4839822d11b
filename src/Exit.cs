/*
 * Wires the yes and no buttons of an exit dialog: yes quits the application, and no hides the
 * dialog again.
 */
using UnityEngine;

public class Exit : MonoBehaviour {

    public GameObject ExitContainer;

    public UIButton ButtonYes;
    public UIButton ButtonNo;

    // Use this for initialization
    void Start()
    {
        EventDelegate.Add(ButtonYes.onClick, Yes_Click);
        EventDelegate.Add(ButtonNo.onClick, No_Click);
       
    }

    void Yes_Click()
    {
        Application.Quit();
    }

    void No_Click()
    {
        // Hides only the exit dialog.
        ExitContainer.SetActive(false);
    }
}
