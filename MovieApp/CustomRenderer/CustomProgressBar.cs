/*
 * Subclasses ProgressBar and adds nothing beyond an empty default constructor.
 */
using Xamarin.Forms;

namespace MovieApp.CustomRenderer
{
    public class CustomProgressBar : ProgressBar
    {

        public CustomProgressBar()
        {
        }

    }
}
