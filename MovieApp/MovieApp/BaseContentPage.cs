/*
 * Base page that shows a centered logo, tagline and activity indicator in a RelativeLayout, for
 * pages derived from it. It also sets the Akavache application name before any cache use by those
 * pages. Derived pages use IndicatorOn/IndicatorOff, SetLableText and AddLayoutAtTop to drive and
 * cover this splash content.
 */
using Akavache;
using MovieApp.Common;
using Xamarin.Forms;

namespace MovieApp
{
    //common components for almost all the pages
    public class BaseContentPage : ContentPage
    {
        //vertical stacking layout for layout
        public StackLayout sl;
        /// <summary>
        /// Root content of the page. The splash stack and any layouts added through AddLayoutAtTop
        /// are positioned inside it.
        /// </summary>
        public RelativeLayout baseRelativeLayout = new RelativeLayout();
        public ActivityIndicator indicator = new ActivityIndicator();
        Label l;

        public BaseContentPage()
        {
            //set the appName for the akavache
            BlobCache.ApplicationName = "LorleTraApp";

            double padding;
            string runtimePlatform = Device.RuntimePlatform;
            // Only iOS gets a 20-unit top padding; Android and every other platform get none.
            if (runtimePlatform == Device.iOS)
            {
                padding = 20;
            }
            else if (runtimePlatform == Device.Android)
            {
                padding = 0;
            }
            else
            {
                padding = 0;
            }

            Padding = new Thickness(0, padding, 0, 0);
            BackgroundColor = Global.DarkColour;

            baseRelativeLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            baseRelativeLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            indicator.HeightRequest = 50;
            indicator.WidthRequest = 50;

            Image logo = new Image { Source = ImageSource.FromFile("newlogo.png"), WidthRequest = 100 };
            l = new Label
            {
                Text = "Every Tick Counts",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Global.PinkColour
            };

            sl = new StackLayout();
            sl.Spacing = 25;
            sl.Children.Add(logo);
            sl.Children.Add(l);
            sl.Children.Add(indicator);

            // Places the stack at x = width/2 − 100 and y = height/3 − 25. For a 400×600 parent
            // that is (100, 175).
            baseRelativeLayout.Children.Add(sl,
                Constraint.RelativeToParent((parent) => parent.Width / 2 - 100),
                Constraint.RelativeToParent((parent) => parent.Height / 3 - 25)
            );



            Content = baseRelativeLayout;
        }


        /// <summary>
        /// Replaces the tagline text under the logo.
        /// </summary>
        public void SetLableText(string s)
        {
            l.Text = s;
        }


        /// <summary>
        /// Logs the given message and then shows and starts the spinner.
        /// </summary>
        public void IndicatorOn(string s)
        {
            Global.WriteLines(s);
            indicator.IsVisible = true;
            indicator.IsRunning = true;
        }

        public void IndicatorOff(string s)
        {
            indicator.IsVisible = false;
            indicator.IsRunning = false;
            Global.WriteLines(s);
        }


        //to add any component at top
        public void AddLayoutAtTop(Layout l)
        {


            // Stretches the layout from (0,0) to the full parent size. Because it is added after
            // the splash stack, it is drawn over it.
            baseRelativeLayout.Children.Add(l,
                Constraint.Constant(0), Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => parent.Width),
                Constraint.RelativeToParent((parent) => parent.Height)
            );
        }

        public void ShowLogo()
        {

        }

        public void HideLogo()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Returning false leaves the back button to the default Xamarin.Forms handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
