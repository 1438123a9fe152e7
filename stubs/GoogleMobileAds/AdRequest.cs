// Stands in for the AdMob plug-in's ad request: the stand-in client asks no service, so the request carries nothing.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}
}
