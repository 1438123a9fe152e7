/*
 * Creates a banner at the bottom of the screen and requests an ad on Awake. ShowBanner and
 * HideBanner use the client that Awake sets, so they need Awake to have run first.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

// Handles the AdMob banner at the bottom of the screen
public class AdMobBanner : MonoBehaviour {
	public string AdUnitId = "YOUR_AD_UNIT_ID";
	
	private IGoogleMobileAdsBannerClient client;
	
	private void Awake()
	{
		client = new BannerClient();
		client.CreateBannerView(AdUnitId, AdSize.Banner, AdPosition.Bottom);
		client.LoadAd(new AdRequest());
	}
	
	public void ShowBanner()
	{
		client.ShowBannerView();
	}
	
	public void HideBanner()
	{
		client.HideBannerView();
	}
}
