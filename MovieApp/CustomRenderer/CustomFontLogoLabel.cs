/*
 * Subclasses the Xamarin.Forms Label and adds nothing; its constructor is empty.
 */
using Xamarin.Forms;

namespace MovieApp.CustomRenderer
{
    public class CustomFontLogoLabel : Label
    {

        public CustomFontLogoLabel()
        {
        }
    }
}
