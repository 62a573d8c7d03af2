/*
 * Builds the tabbed root page, holding one home list tab titled Bollywood.
 */
using Xamarin.Forms;
using MovieApp.Common;

namespace MovieApp
{
	public class HomeTabbedPage : TabbedPage
	{
		public HomeTabbedPage ()
		{
		    var homeContentPage = new HomeListViewContentPage {};
            homeContentPage.Title = "Bollywood";
            Children.Add(homeContentPage);
        }
	}
}
