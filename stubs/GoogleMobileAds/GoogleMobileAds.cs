// Stand-in for the Google Mobile Ads service (GoogleMobileAds.Api): no ad is fetched; each ad loads at
// once and prints one line for what it does. Not Google's code.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom,
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        private readonly string name;

        private AdSize(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        private readonly string description;

        public BannerView(string adUnitId, AdSize adSize, AdPosition adPosition)
        {
            description = "banner " + adUnitId + " (" + adSize + ", " + adPosition + ")";
        }

        public void LoadAd(AdRequest request) { Console.WriteLine("ad: " + description + " loaded"); }

        public void Destroy() { Console.WriteLine("ad: " + description + " destroyed"); }
    }

    public class InterstitialAd
    {
        private readonly string description;
        private bool loaded;

        public InterstitialAd(string adUnitId) { description = "interstitial " + adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("ad: " + description + " loaded");
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// Show only prints a line here; the real call puts a full-screen ad over the app.
        /// </summary>
        public void Show() { Console.WriteLine("ad: " + description + " shown"); }

        public void Destroy() { Console.WriteLine("ad: " + description + " destroyed"); }
    }
}
