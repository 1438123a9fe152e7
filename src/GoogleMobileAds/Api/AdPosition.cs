using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum for ad positions supported by AdMob ads.
    /// </summary>
    public enum AdPosition
    {
        // Top center position for the ad.
        Top,

        // Bottom center position for the ad.
        Bottom,
    }
}
