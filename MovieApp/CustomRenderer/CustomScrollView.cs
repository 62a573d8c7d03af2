/*
 * Subclasses ScrollView and adds nothing; the constructor keeps the base defaults.
 */
using Xamarin.Forms;

namespace MovieApp.CustomRenderer
{
    public class CustomScrollView : ScrollView
    {
        public CustomScrollView()
        {
        }
    }
}
