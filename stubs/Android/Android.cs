// Stand-in for Xamarin.Android (Mono.Android): the Android types that the head calls, run by the stand-in device (Phone.cs).
using System;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        public Android.Content.ContentResolver ContentResolver { get; } = new Android.Content.ContentResolver();

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        internal void Create()
        {
            OnCreate(null);
        }

        public void StartActivity(Type type)
        {
            Phone.StartActivity(type);
        }
    }

    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; } = new Application();
    }
}

namespace Android.Content
{
    public class Context
    {
    }

    public class ContentResolver
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Does nothing in this stub; in Xamarin.Android it updates the resource ids of referenced
        /// libraries.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            // The device's id comes from the setting ANDROID_ID, a fixed default otherwise.
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                return name == AndroidId ? Environment.GetEnvironmentVariable("ANDROID_ID") ?? "5e1f0a9c3b7d2468" : null;
            }
        }
    }
}

namespace Android.Gms.Ads
{
    // Stand-in for Google Play services Ads: loading an ad calls OnAdLoaded, and Show() has the device print the ad unit.
    public class AdListener
    {
        public virtual void OnAdLoaded()
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        public InterstitialAd(Android.Content.Context context)
        {
        }

        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Loading here succeeds and calls OnAdLoaded before returning; Google's SDK loads over the
        /// network and reports later, perhaps a failure.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            IsLoaded = true;
            AdListener?.OnAdLoaded();
        }

        public void Show()
        {
            Console.WriteLine("[ad] interstitial " + AdUnitId);
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            // Only the platform name is set; Xamarin.Forms' Init also registers the Android
            // renderers and services.
            Device.RuntimePlatform = Device.Android;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            global::Android.Phone.Load(application);
        }
    }
}
