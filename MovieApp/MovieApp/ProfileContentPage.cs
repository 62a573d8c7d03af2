/*
 * Builds a scrollable profile page from the profile data held in Global. The page has a header
 * with a close button and an optional Facebook name and picture row. It also shows the user's
 * referral code with a share action, the review, referral and bonus totals, and either the
 * referrer's id or a form for entering a referral code. The constructor starts two async void
 * methods, CheckFBLogin and LoadContent, and each returns at its first await; LoadContent awaits
 * Global.LoadProfileData before creating any controls, while CheckFBLogin writes the shared
 * Global.FBName label and Global.FBImage image that LoadContent places on the page. The entry and
 * buttonSubmit fields are shared between LoadContent and the handlers, which enable submitting
 * only while the entry holds a whole number and then send it with Global.SubmitDataAsync.
 */
using System;
using MovieApp.Abstraction;
using MovieApp.Common;
using MovieApp.Model;
using Xamarin.Forms;
using Plugin.Share;
using Plugin.Share.Abstractions;
using static MovieApp.Common.Global;
using System.Threading.Tasks;

namespace MovieApp
{
    public class ProfileContentPage : BaseContentPage
    {
        /// <summary>
        /// Referral code input; its handlers are attached in LoadContent only when the profile has
        /// no referrer.
        /// </summary>
        Entry entry = new Entry();
        /// <summary>
        /// Replaced in LoadContent by the visible submit button; Entry_TextChanged and
        /// ButtonSubmit_Clicked act on whichever instance this field holds when they run.
        /// </summary>
        Button buttonSubmit = new Button();

        public ProfileContentPage()
        {
            // Both calls are async void, so each runs until its first incomplete await and the
            // constructor sets the title without waiting for either to finish.
            IndicatorOn(string.Empty); CheckFBLogin();
            LoadContent();
            this.Title = "Profile";
        }

        public async void LoadContent()
        {
            try
            {
                // If loading fails, the indicator is hidden, an error text is shown and the method
                // returns before building any of the layout below.
                await Global.LoadProfileData();
            }
            catch (Exception)
            {
                IndicatorOff(string.Empty);
                SetLableText("Error!");
                return;
            }

            StackLayout stack = new StackLayout() { Spacing = 0 };

            Button crossButton = new Button() { Style = Global.CloseButtonStyle };
            crossButton.Clicked += CloseButton_Clicked;
            var labelHeader = new Label() { Text = "Profile", Style = Global.HeaderButtonStyle };

            // The header splits its width 70/30 between the title label and the close button.
            Grid gridHeader = new Grid()
            {
                ColumnDefinitions = { 
                    new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) }, 
                    new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) } }
            };
            gridHeader.Children.Add(labelHeader, 0, 0);
            gridHeader.Children.Add(crossButton, 1, 0);
            stack.Children.Add(gridHeader);

            var labelLine = new Label() { BackgroundColor = Color.FromRgb(42, 42, 42), HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 1 };
            stack.Children.Add(labelLine);

            // The Facebook row is added only when the shared FBName label already holds text at
            // this point, as set by CheckFBLogin after a successful fetch; an empty name leaves
            // the row out.
            if (Global.FBName.Text != string.Empty)
            {
                StackLayout stackFB = new StackLayout();
                stackFB.Children.Add(Global.FBImage);
                stackFB.Children.Add(Global.FBName);
                stackFB.Orientation = StackOrientation.Horizontal;
                stack.Children.Add(stackFB);
            }

            FacebookLoginButton fbButton = new FacebookLoginButton();
            fbButton.PropertyChanged += FacebookLoginButton_PropertyChanged;
            stack.Children.Add(fbButton);

            AdmobBannerView abv = new AdmobBannerView(Global.AdmobProfile1BannerAdId);
            stack.Children.Add(abv);


            StackLayout stack3 = new StackLayout() { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 0, 20, 0) };
            var labelRefferal = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Global.PinkColour,
                Margin = new Thickness(20, 15, 0, 15),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // currentProfileData is read here and in the labels below, so it relies on the
            // LoadProfileData call awaited above having filled it.
            labelRefferal.Text = "Your referral code: " + Global.currentProfileData.Ref;
            stack3.Children.Add(labelRefferal);

            var imageShare = new Image { Source = "share.png", HeightRequest = 50, WidthRequest = 50 };
            var tapGestureRecognizerimageShare = new TapGestureRecognizer();
            // ShareButton_Clicked is started without being awaited; it catches and logs its own
            // exceptions.
            tapGestureRecognizerimageShare.Tapped += (s, e) => {
                Global.WriteLines("Inside from Profile tapGestureRecognizerimageShare.");
                ShareButton_Clicked();
            };
            imageShare.GestureRecognizers.Add(tapGestureRecognizerimageShare);
            stack3.Children.Add(imageShare);

            stack.Children.Add(stack3);

            var labelLine2 = new Label() { BackgroundColor = Color.FromRgb(42, 42, 42), HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 1 };
            stack.Children.Add(labelLine2);

            var labelReview = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Global.PinkColour,
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The multiplier is appended as literal text and no product is computed, e.g. 4 votes
            // shows as "Total Reviews: 4 x 10".
            labelReview.Text = "Total Reviews: " + Global.currentProfileData.TotalVotes + " x 10";
            stack.Children.Add(labelReview);

            var labelRef = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Global.PinkColour,
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            labelRef.Text = "Total Referrals: " + Global.currentProfileData.TotalRef + " x 50";
            stack.Children.Add(labelRef);

            var labelBonus = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Global.PinkColour,
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            labelBonus.Text = "Total Bonus: " + Global.currentProfileData.TotalBonus + " x 100";
            stack.Children.Add(labelBonus);

            var lablePointCount = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Global.PinkColour,
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The parentheses make the three values add up before joining the text; without them
            // each would be appended separately, so 30, 50 and 0 would show as 30500 instead of
            // 80.
            lablePointCount.Text = "Total Points: " + (Global.currentProfileData.TotalPoints + Global.currentProfileData.TotalRefPoints + Global.currentProfileData.TotalBonusPoints);
            stack.Children.Add(lablePointCount);

            Label descLabel = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Global.PinkColour,
                Margin = new Thickness(20, 20, 20, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            descLabel.Text = "*Redeem points for T-Shirts, Mugs, Gift Vouchers and more... ! Give more reviews, refer your friends & family and collect more points!";
            stack.Children.Add(descLabel);


            // A positive RefBy means a referrer is already recorded and is shown read-only; zero
            // or a negative value shows the entry form instead.
            if (Global.currentProfileData.RefBy > 0)
            {
                Label refByLabel = new Label() { TextColor = Global.PinkColour };
                refByLabel.Text = "You were referred by: " + Global.currentProfileData.RefBy;
                refByLabel.Margin = new Thickness(20, 0, 20, 0);
                stack.Children.Add(refByLabel);

            }
            else
            {
                entry.Keyboard = Keyboard.Numeric;
                entry.Focused += Entry_Focused;
                entry.TextChanged += Entry_TextChanged;
                entry.Margin = new Thickness(20, 0, 20, 0);
                // The prompt is real Text rather than a placeholder, so Entry_Focused clears it on
                // focus; setting it also raises TextChanged while buttonSubmit still holds the
                // field's initial button, so the new button's disabled state comes from its own
                // initializer.
                entry.Text = "Enter referral code...";
                entry.TextColor = Color.White;
                stack.Children.Add(entry);

                // Starts disabled so that non-numeric text, including the prompt, cannot be
                // submitted.
                buttonSubmit = new Button
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    BackgroundColor = Color.FromRgb(42, 42, 42),
                    Text = "View Review",
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                    IsEnabled = false
                };
                buttonSubmit.Text = "Enter";

                stack.Children.Add(buttonSubmit);
                buttonSubmit.Clicked += ButtonSubmit_Clicked;
            }

            AdmobBannerView abv2 = new AdmobBannerView(Global.AdmobProfile2BannerAdId);
            stack.Children.Add(abv2);

            // Wrapping the stack in a ScrollView lets the layout scroll when it is taller than the
            // page.
            this.Content = new ScrollView() { Content = stack };
        }

        void FacebookLoginButton_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// TryParse succeeds only for text that fits an int, so "123" enables the button, while
        /// "12a", an empty string, the prompt or a number beyond int range disables it.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value;
            buttonSubmit.IsEnabled = int.TryParse(e.NewTextValue, out value);
        }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            // Pops the top modal page of the main page's navigation stack, so this page is
            // expected to be shown modally; the returned task is not awaited.
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void ShareButton_Clicked()
        {
            try
            {
                // The shared message carries the user's referral code from currentProfileData and
                // a fixed URL; a failure of the share call is logged instead of propagating.
                await CrossShare.Current.Share(new ShareMessage
                {
                    Title = "FlickTick",
                    Text = "Checkout FlickTick - The movie review app I am using. Use Referral Code: " + Global.currentProfileData.Ref + " to get special bonus !",
                    Url = "https://play.google.com/store/apps/details?id=com.flicktick.android"
                });
            }
            catch (Exception e)
            {
                Global.WriteException(e);
            }
        }

        private async void ButtonSubmit_Clicked(object sender, EventArgs e)
        {

            // Disabling both controls before the request keeps the code from being edited or sent
            // a second time while the request is in flight.
            buttonSubmit.IsEnabled = false;
            entry.IsEnabled = false;
            // The button is enabled only after int.TryParse has accepted this text, and the entry
            // is now disabled, so int.Parse receives text that already parsed.
            Task mytask = Global.SubmitDataAsync<SubmitReferral>(
                new SubmitReferral()
                {
                    ReferralId = int.Parse(entry.Text),
                    DeviceID = Global.DeviceID
                }, SubmitType.Referral
            );
            ((Button)sender).Text = "Please wait...";
            // On failure the exception is logged, and the button text and both controls are
            // restored so the user can retry; on success both stay disabled and the button reads
            // Success.
            try
            {
                await mytask;
            }
            catch (Exception ex)
            {
                Global.WriteException(ex);
                ((Button)sender).Text = "Enter";
                buttonSubmit.IsEnabled = entry.IsEnabled = true;
                return;
            }
            ((Button)sender).Text = "Success";
            Global.DisplayAlert("Success", "Referral code added successfully !");
        }

        /// <summary>
        /// Shows a coming-soon alert for connecting a Google account; no connection is attempted.
        /// </summary>
        void GButton_Clicked()
        {
            Global.DisplayAlert("Coming soon !", "Connect with Google account! ");
        }

        void FButton_Clicked()
        {
            Global.DisplayAlert("Coming soon !", "Connect with Facebook account! ");
        }


        /// <summary>
        /// Clears the entry only while it still shows the exact prompt text, so a code the user has
        /// typed survives refocusing.
        /// </summary>
        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            if (((Entry)sender).Text == "Enter referral code...")
                ((Entry)sender).Text = "";
        }



        private async void CheckFBLogin()
        {
            // Either a stored user id or a stored token is enough to attempt the fetch; when both
            // are empty, the shared name and image are cleared so LoadContent leaves out the
            // Facebook row.
            if (Global.FBUserId != string.Empty || Global.FBToken != string.Empty)
            {
                // The token is logged as *** when present and as an empty string when absent.
                Global.WriteLines("FACEBOOK: Checking if NOT NULL: UserID:" + Global.FBUserId + "Token:" + (string.IsNullOrEmpty(Global.FBToken) ? "" : "***"));
                // Requests only the name field for this user from the Facebook Graph API, passing
                // the stored token.
                var fbProfile = await Global.FetchDataAsync<FBProfile>("https://graph.facebook.com/" + Global.FBUserId + "?fields=name&access_token=" + Global.FBToken);
                // A null result leaves the shared name and image as they were.
                if (fbProfile != null)
                {
                    // A null name is stored as an empty string, which LoadContent treats as having
                    // no Facebook account.
                    Global.FBName.Text = fbProfile.name == null ? "" : fbProfile.name;
                    // The picture is loaded from the Graph API picture endpoint for the same user,
                    // asking for the large size.
                    Global.FBImage.Source = ImageSource.FromUri(
                        new System.Uri("https://graph.facebook.com/" + Global.FBUserId + "/picture?type=large&access_token=" + Global.FBToken)
                    );
                }
            }
            else
            {
                Global.WriteLines("FACEBOOK: IN ELSE");
                Global.FBName.Text = "";
                Global.FBImage.Source = "";
            }
        }
    }
}
