/*
 * Subclasses Label and adds only a public Lines field, which starts at 2.
 */
using Xamarin.Forms;

namespace MovieApp.CustomRenderer
{
    public class CustomMultiLineLabel : Label
    {
        public int Lines = 2;

        public CustomMultiLineLabel()
        {
        }
    }
}
