// Stand-in for the Google Mobile Ads SDK's banner: no ad network is reached; showing and hiding
// the banner print.
namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class BannerView
    {
        readonly string adUnitId;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; }
        public void Show() => UnityEngine.Debug.Log("Banner ad: shown (" + adUnitId + ")");
        public void Hide() => UnityEngine.Debug.Log("Banner ad: hidden");
    }
}
