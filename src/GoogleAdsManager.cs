using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Keeps the banner ad shown while hideBannerAd is false and hidden while it is true.
/// </summary>
public class GoogleAdsManager : MonoBehaviour
{
    public static GoogleAdsManager Instance { get; set; }

    public bool hideBannerAd = true;

    private string bannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
    private BannerView bannerView;
    private bool isBannerHidden = true;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Kept across scene loads like AdManager, so the banner outlives the game-over scene.
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    private void Start()
    {
        bannerView = new BannerView(bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
    }

    private void Update()
    {
        if (hideBannerAd != isBannerHidden)
        {
            if (hideBannerAd)
            {
                bannerView.Hide();
            }
            else
            {
                bannerView.Show();
            }
            isBannerHidden = hideBannerAd;
        }
    }
}
