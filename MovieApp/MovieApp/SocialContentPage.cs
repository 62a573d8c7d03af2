/*
 * Builds a Social page that is closed by popping it off the modal stack. The constructor turns on
 * the busy indicator, builds the layout, then starts a Facebook profile lookup. LoadContent must
 * run first, because the lookup writes to the labelnotes field that LoadContent creates. The
 * lookup stores the fetched name and a picture URI in the shared Global.FBName and Global.FBImage
 * views. LoadContent places those views on the page only if FBName already held text.
 */
using Xamarin.Forms;
using System;
using Plugin.Share;
using Plugin.Share.Abstractions;
using MovieApp.Common;
using MovieApp.CustomRenderer;
using MovieApp.Model;

namespace MovieApp
{
    public class SocialContentPage : BaseContentPage
    {
        /// <summary>
        /// Stays null until LoadContent assigns it; CheckFBLogin reads it after its await.
        /// </summary>
        Label labelnotes;

        public SocialContentPage()
        {
            IndicatorOn(string.Empty);

            // CheckFBLogin is async void, so this try catches only what it throws before its first
            // await; later exceptions do not reach this handler.
            try
            {
                LoadContent();
                CheckFBLogin();
            }
            catch (Exception ex)
            {
                IndicatorOff(string.Empty);
                Global.WriteException(ex);
            }
        }

        async void CheckFBLogin()
        {
            // The lookup runs when either the user ID or the token is non-empty; if both are
            // empty, only a log line is written.
            if (Global.FBUserId != string.Empty || Global.FBToken != string.Empty)
            {
                Global.WriteLines("FACEBOOK: Checking if NOT NULL: UserID:" + Global.FBUserId);
                // Requests just the name field, with the token passed as access_token, and gets
                // the result back as an FBProfile.
                var _jsondata = await Global.FetchDataAsync<FBProfile>("https://graph.facebook.com/" + Global.FBUserId + "?fields=name&access_token=" + Global.FBToken);
                // A null result leaves the page and the shared views unchanged.
                if (_jsondata != null)
                {
                    labelnotes.IsVisible = true;
                    // The ?? operator stops a missing name from writing null into the shared
                    // label.
                    Global.FBName.Text = _jsondata.name ?? "";
                    Global.FBImage.Source = ImageSource.FromUri(new Uri("https://graph.facebook.com/" + Global.FBUserId + "/picture?type=large&access_token=" + Global.FBToken));
                }

            }
            else
            {
                Global.WriteLines("FACEBOOK: IN ELSE");
            }
        }

        public void LoadContent()
        {
            var stackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            Button CloseButton = new Button
            {
                Style = Global.CloseButtonStyle
            };
            CloseButton.Clicked += CloseButton_Clicked;
            stackLayout.Children.Add(CloseButton);

            Label HeaderText = new Label
            {
                Text = "Social",
                Style = Global.HeaderButtonStyle
            };

            stackLayout.Children.Add(HeaderText);

            Label LineSep = new Label()
            {
                BackgroundColor = Color.FromRgb(42, 42, 42),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,

            };
            stackLayout.Children.Add(LineSep);

            FacebookLoginButton _facebookLoginButton = new FacebookLoginButton();
            // The avatar-and-name row is added only if FBName already has text when the page is
            // built. A name fetched later updates the shared label but does not add this row.
            if (Global.FBName.Text != string.Empty)
            {
                StackLayout stackedLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                };
                stackedLayout.Children.Add(Global.FBImage);
                Global.FBName.TextColor = Global.PinkColour;
                stackedLayout.Children.Add(Global.FBName);
                stackLayout.Children.Add(stackedLayout);
            }
            stackLayout.Children.Add(_facebookLoginButton);
            _facebookLoginButton.PropertyChanged += FacebookLoginButton_PropertyChanged;

            var bannerAd = new MovieApp.Abstraction.AdmobBannerView(Global.AdmobBannerAdId);
            stackLayout.Children.Add(bannerAd);


            // Assigned here, before CheckFBLogin is called, so the lookup can set its visibility.
            labelnotes = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(20, 20, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Global.PinkColour
            };
            labelnotes.Text = "\n \nReviews given by your friends will be shown below... watch this space! \n \n";
            labelnotes.IsVisible = true;
            stackLayout.Children.Add(labelnotes);

            this.Content = stackLayout;

        }


        void FacebookLoginButton_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        void CloseButton_Clicked(object sender, EventArgs e)
        {
            // Pops the top modal page from the main page's navigation; the returned task is not
            // awaited.
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void FButton_Clicked()
        {
            Global.DisplayAlert("Coming soon !", "Connect with Facebook account! ");
        }

    }
}
