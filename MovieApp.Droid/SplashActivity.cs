/*
 * Launcher activity that displays the splash theme and immediately starts MainActivity; NoHistory
 * removes it from the back stack, so pressing back never returns here.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace MovieApp.Droid
{
    [Activity(
        Label = "FlickTick",
        Icon = "@drawable/newlogo",
        MainLauncher = true,
        NoHistory = true,
        Theme = "@style/Theme.Splash"
      )]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(typeof(MainActivity));
        }
    }
}
