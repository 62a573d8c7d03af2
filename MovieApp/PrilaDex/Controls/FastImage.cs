/*
 * An Image subclass that adds a bindable string ImageUrl property, backed by ImageUrlProperty and
 * null by default, so a URL can be set through data binding.
 */
using System.Net.Http;
using Xamarin.Forms;

namespace PrilaDex.Controls
{
    public class FastImage : Image
    {
        public FastImage()
        {
        }

        public static readonly BindableProperty ImageUrlProperty = BindableProperty.Create<FastImage, string>(w => w.ImageUrl, default(string));

        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }
    }
}
