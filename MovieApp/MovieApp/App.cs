using Xamarin.Forms;

namespace MovieApp
{
    public class App : Application
    {
        /// <summary>
        /// The root page is created here, so every App instance starts on a new
        /// HomeListViewContentPage.
        /// </summary>
        public App()
        {

			// The root page of your application
            MainPage = new HomeListViewContentPage();
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

    }
}
