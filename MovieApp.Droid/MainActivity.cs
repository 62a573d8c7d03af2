/*
 * Starts the app on the device: it records the device's id, clears the sign-in fields, lets the
 * MOVIEAPP_API_URL environment variable replace the server address, then starts Xamarin.Forms and
 * loads App. The assembly attribute registers the AdMob interstitial with DependencyService.
 */
using Android.App;
using Android.OS;
using Android.Provider;
using MovieApp.Common;
using Xamarin.Forms;

[assembly: Dependency(typeof(Xamarin.Admob.Android.AdmobInterstitial))]

namespace MovieApp.Droid
{
    [Activity(Label = "FlickTick", Icon = "@drawable/newlogo", Theme = "@style/MainTheme")]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Global.DeviceID = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
            // No Facebook session: the sign-in service is not part of this build.
            Global.FBUserId = string.Empty;
            Global.FBToken = string.Empty;
            // An unset or empty variable leaves Global.ApiURL at whatever value it already holds.
            string apiUrl = System.Environment.GetEnvironmentVariable("MOVIEAPP_API_URL");
            if (!string.IsNullOrEmpty(apiUrl))
            {
                Global.ApiURL = apiUrl;
            }

            // Global is filled first so that App can read these values once it is built;
            // Forms.Init has to run before LoadApplication.
            Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
