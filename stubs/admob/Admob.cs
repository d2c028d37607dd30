// Stand-in for the AdMob Unity plugin: no ad network; a loaded interstitial is ready at once, and a shown one is printed and closed.
namespace admob
{
    public static class AdmobEvent
    {
        public const string onAdClosed = "onAdClosed";
    }

    public class Admob
    {
        static Admob instance;
        bool interstitialReady;

        public event System.Action<string, string> interstitialEventHandler;

        public static Admob Instance() => instance ??= new Admob();

        /// <summary>
        /// Both IDs are ignored here, unlike the real plugin.
        /// </summary>
        public void initAdmob(string bannerID, string interstitialID) { }

        public void loadInterstitial() => interstitialReady = true;

        public bool isInterstitialReady() => interstitialReady;

        // the player closes the ad at once
        public void showInterstitial()
        {
            interstitialReady = false;
            System.Console.WriteLine("[interstitial ad shown and closed]");
            interstitialEventHandler?.Invoke(AdmobEvent.onAdClosed, "");
        }
    }
}
