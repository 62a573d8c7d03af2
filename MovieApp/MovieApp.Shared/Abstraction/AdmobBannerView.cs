/*
 * A Xamarin.Forms view that holds only the ad unit id, which is fixed when the view is built.
 */
using Xamarin.Forms;

namespace MovieApp.Abstraction
{
    public class AdmobBannerView : View
    {
        public AdmobBannerView(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        public string AdUnitId { get; }
    }
}
