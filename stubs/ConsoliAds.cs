// Stand-in for the ConsoliAds ad SDK: no ad network is reached and no ad exists. Each call is
// logged to the console.
using UnityEngine;

public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();
    public bool hideAds;
    public string moreFunURL = "https://play.google.com/store/apps";

    static void Log(string call) => Debug.Log("ConsoliAds: " + call);

    public void ShowBanner(int sceneIndex) => Log("ShowBanner " + sceneIndex);
    public void ShowInterstitial(int sceneIndex) => Log("ShowInterstitial " + sceneIndex);
    public void HideBanner() => Log("HideBanner");
    public void HideNativeAd() => Log("HideNativeAd");
    public void LogScreen(string screen) => Log("LogScreen " + screen);
    public void LogEvent(string category, string screen, string label, int value) => Log($"LogEvent {category} {screen} {label} {value}");

    public string MoreFunURL()
    {
        Log("MoreFunURL");
        return moreFunURL;
    }
}
