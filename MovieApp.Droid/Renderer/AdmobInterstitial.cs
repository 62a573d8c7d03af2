/*
 * Loads an AdMob interstitial for a given ad unit and shows it once loading finishes. Show builds
 * a new ad with the application context, attaches a listener that holds that ad, then requests it,
 * and the listener's load callback displays it.
 */
using MovieApp.Abstraction;

using Android.App;
using Android.Content;
using Android.Gms.Ads;

namespace Xamarin.Admob.Android
{
    public class AdmobInterstitial : IAdmobInterstitial
    {
        InterstitialAd _ad;

        public void Show(string adUnit)
        {
            var context = Application.Context;
            _ad = new InterstitialAd(context)
            {
                AdUnitId = adUnit
            };
            var listner = new InterstitialAdListener(_ad);
            listner.OnAdLoaded();
            _ad.AdListener = listner;

            var adRequestBuilder = new AdRequest.Builder();
            _ad.LoadAd(adRequestBuilder.Build());
        }
    }

    public class InterstitialAdListener : AdListener
    {
        private readonly InterstitialAd _ad;
        public InterstitialAdListener(InterstitialAd ad) : base()
        {
            _ad = ad;
        }
        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
            // The ad is shown only when it reports itself loaded, so a call made before loading
            // completes does nothing.
            if (_ad.IsLoaded)
            {
                _ad.Show();
            }
        }
    }
}
