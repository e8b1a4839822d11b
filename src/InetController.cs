/*
 * Publishes the inspector's pro setting as a static flag and, when internet is required, checks
 * connectivity once at start. The check fetches CheckUri synchronously inside the coroutine before
 * its first yield, so the request holds up that frame. An empty result shows the InetContainer
 * panel with an exit button.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net;

public class InetController : MonoBehaviour {

    public static bool isPro = false;

    public GameObject InetContainer;
    public UIButton ButtonExit;

    public bool IsProVersion;
    public bool IsRequireInternet;
    public string CheckUri = "http://google.com";

	// Update is called once per frame
	void Update () {
        // Copied every frame, so other scripts reading isPro see false until the first Update
        // runs.
        isPro = IsProVersion;
	}

    void Start()
    {
        if (IsRequireInternet)
            StartCoroutine(CheckInet());
    }

    IEnumerator CheckInet()
    {
        string HtmlText = GetHtmlFromUri(CheckUri);
        if (HtmlText == string.Empty)
        {
            EventDelegate.Add(ButtonExit.onClick, Exit_Click);
            InetContainer.SetActive(true);

            Debug.Log("1");
        }
        
        Debug.Log("0");
        yield return null;
    }

    void Exit_Click()
    {
        Application.Quit();
    }

    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Accepts 2xx codes, 200 to 299.
                bool isSuccess = (int)resp.StatusCode <= 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(resp.GetResponseStream()))
                    {
                        //We will read data via the response stream
                        char[] cs = new char[80];
                        // Only the first 80 characters are read, but all 80 array slots are
                        // appended, so unread slots add '\0' characters and any 2xx response
                        // returns a non-empty string.
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            return String.Empty;
        }
        return html;
    }
}
