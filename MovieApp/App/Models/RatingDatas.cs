/*
 * Wraps one RatingData so list rows can bind to its RatingDataObj property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MovieApp.Model;
using MovieApp.Common;

namespace MovieApp
{
    /// <summary>
    /// Rating datas.
    /// </summary>
    public class RatingDatas
    {
        public RatingData RatingDataObj { get; set; }

    }
}
