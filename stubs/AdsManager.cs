// A plain stand-in for the ad service: it counts and logs the interstitials it is asked to show.
using UnityEngine;

public class AdsManager
{
    public static AdsManager Instance;

    public int Shown;

    public void ShowInterstitial()
    {
        Shown++;
        Debug.Log("Ad: interstitial " + Shown);
    }
}
