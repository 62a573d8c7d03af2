/*
 * Subclasses ListView and passes the given caching strategy straight to the base constructor.
 */
using Xamarin.Forms;

namespace MovieApp.CustomRenderer
{
    public class CustomListView : ListView
    {
        public CustomListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {


        }
    }
}
