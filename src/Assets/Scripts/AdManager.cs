/*
 * Keeps one persistent ad object that preloads a full-screen interstitial, shows it on request
 * when one is ready, and queues the next load a second after each showing; when an ad is closed,
 * the left play/pause toggle is switched off.
 */
using UnityEngine;
using admob;

public class AdManager : MonoBehaviour {

    public static AdManager Instance { get; set; }

    /// <summary>
    /// Time at which Update requests the next interstitial; zero means no load is pending.
    /// </summary>
    private float nextAdLoad = 0;

	// Use this for initialization
	void Start () {
        Instance = this;
        GameObject.DontDestroyOnLoad(gameObject);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Admob.Instance().initAdmob("ca-app-pub-0000000000000000/0000000001", "ca-app-pub-0000000000000000/0000000002");

        Admob.Instance().interstitialEventHandler += onInterstitialEvent;
        Admob.Instance().loadInterstitial();
    }

    void Update()
    {
        if (nextAdLoad > 0 && Time.time > nextAdLoad)
        {
            nextAdLoad = 0;
            Admob.Instance().loadInterstitial();
        }
    }

    public void showFullScreenAd()
    {
        if (Admob.Instance().isInterstitialReady())
        {
            Admob.Instance().showInterstitial();
            // Update reloads once Time.time passes this; for example, an ad shown at 12.0 s is
            // reloaded just after 13.0 s.
            nextAdLoad = Time.time + 1;
        }
    }

    void OnApplicationQuit()
    {
        BuildBackground.isGamePaused = true;
    }

    void onInterstitialEvent(string eventName, string msg)
    {
        if (eventName == AdmobEvent.onAdClosed)
        {
            GameObject.Find("tglPlayPauseLeft").GetComponent<UnityEngine.UI.Toggle>().isOn = false;
        }

    }


}
