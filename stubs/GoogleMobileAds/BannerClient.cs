// Stands in for the AdMob plug-in's banner client: it contacts no ad service, it only keeps its banner's state and prints when it is shown or hidden.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	internal class BannerClient : IGoogleMobileAdsBannerClient
	{
		private string banner;
		private bool isLoaded;
		private bool isShown;

		public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			banner = "ad banner " + adSize.Width + "x" + adSize.Height + " at " + position;
		}

		public void LoadAd(AdRequest request)
		{
			isLoaded = banner != null;
		}

		public void ShowBannerView()
		{
			isShown = isLoaded;
			Print();
		}

		public void HideBannerView()
		{
			isShown = false;
			Print();
		}

		public void DestroyBannerView()
		{
			banner = null;
			isLoaded = false;
			isShown = false;
		}

		private void Print()
		{
			Console.WriteLine(banner + ": " + (isShown ? "shown" : "hidden"));
		}
	}
}
