using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum used to represent the gender of the user in AdRequest. This
    /// value can be set for publishers using the AdMob Segmentation feature.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Used to specify Gender as not being available.
        /// </summary>
        Unknown,

        /// <summary>
        /// Used to specify Gender as Male.
        /// </summary>
        Male,

        /// <summary>
        /// Used to specify Gender as Female.
        /// </summary>
        Female
    }
}
