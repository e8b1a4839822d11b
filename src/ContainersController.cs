/*
 * Switches the menu between a splash panel and the game and settings panels opened from it, and
 * handles the Escape key. The From string records which panel was opened from the splash, so
 * Escape first closes that panel and returns to the splash. Only when From holds neither value
 * does Escape open the exit dialog, first showing an interstitial ad unless the pro flag is set.
 */
using UnityEngine;

public class ContainersController : MonoBehaviour {

    public GameObject MainContainer;
    public GameObject SplashContainer;
    public GameObject SettingsContainer;
    public GameObject ExitContainer;
    public GameObject TutorialContainer;

    public UIButton ButtonBackSettings;
    public UIButton ButtonBackGame;
    public UIButton ButtonRun;
    public UIButton ButtonSettings;

    /// <summary>
    /// Holds "GameSplash" or "SettingsSplash" while that panel is open and is set to empty on every
    /// return to the splash; Update compares against these exact strings.
    /// </summary>
    public string From;

	// Use this for initialization
	void Start () {
        EventDelegate.Add(ButtonBackSettings.onClick, Back_Click);
        EventDelegate.Add(ButtonBackGame.onClick, BackGame_Click);
        EventDelegate.Add(ButtonRun.onClick, Run_Click);
        EventDelegate.Add(ButtonSettings.onClick, Settings_Click);
	}

    void BackGame_Click()
    {
        SplashContainer.SetActive(true);
        MainContainer.SetActive(false);

        From = string.Empty;
    }

	
	// Update is called once per frame
	void Update () {
	    // Each return from a panel ends the frame's handling early, so one Escape press never both
	    // closes a panel and opens the exit dialog.
	    if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (From == "GameSplash")
            {
                SplashContainer.SetActive(true);
                MainContainer.SetActive(false);

                From = string.Empty;
                return;
            }
            else
                if (From == "SettingsSplash")
                    {
                        SplashContainer.SetActive(true);
                        SettingsContainer.SetActive(false);

                        From = string.Empty;
                        return;
                    }

            if (!InetController.isPro && AdsManager.Instance != null)
                AdsManager.Instance.ShowInterstitial();

            ExitContainer.SetActive(true);
        }
	}

    void Back_Click()
    {
        From = string.Empty;

        SplashContainer.SetActive(true);
        SettingsContainer.SetActive(false);
    }

    void Run_Click()
    {
        From = "GameSplash";

        SplashContainer.SetActive(false);
        MainContainer.SetActive(true);
        
        TutorialContainer.SetActive(true);
        // The tutorial is reset each time the game panel is opened, so it starts over on every
        // run.
        TutorialContainer.GetComponent<Tutorial>().Reset();

        if (!InetController.isPro && AdsManager.Instance != null)
            AdsManager.Instance.ShowInterstitial();
    }

    void Settings_Click()
    {
        From = "SettingsSplash";

        SplashContainer.SetActive(false);
        SettingsContainer.SetActive(true);

        if (!InetController.isPro && AdsManager.Instance != null)
            AdsManager.Instance.ShowInterstitial();
    }
}
