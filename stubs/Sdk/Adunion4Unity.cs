// Stand-in for the ad SDK: it shows nothing and logs what it was asked.
using UnityEngine;

public class Adunion4Unity
{
    static Adunion4Unity instance;
    public static Adunion4Unity Instance { get { return instance ?? (instance = new Adunion4Unity()); } }

    public void showInterstitialAd(string place) { Debug.Log("Ad: interstitial " + place); }
    public void showBannerAd(int position) { Debug.Log("Ad: banner " + position); }
    public void closeBannerAd() { Debug.Log("Ad: close banner"); }
    public void linkTo(string place) { Debug.Log("Ad: link to " + place); }
    public void destroy() { Debug.Log("Ad: destroy"); }
}
