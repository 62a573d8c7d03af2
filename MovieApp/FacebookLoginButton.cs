/*
 * Empty Xamarin.Forms view that the profile page adds and watches for changes.
 */
using Xamarin.Forms;

namespace MovieApp
{
    public class FacebookLoginButton : View
    {


        public FacebookLoginButton()
        {
        }
    }
}
