// Stand-in for ImageCircle (Xam.Plugins.Forms.ImageCircle): an image that the real renderer draws in a circle.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
