/*
 * Code-behind for a modal profile page that fills its labels from shared state in Global once the
 * profile data has loaded. The constructor resets that shared profile object and starts two async
 * loads that it does not await. LoadContent fills the statistics, the monthly and overall
 * leaderboards, the review list, the referral controls and an ad banner. CheckFBLogin fetches the
 * Facebook name and picture, and the two loads update the same name and image controls. Handlers
 * cover closing the page, sharing the referral code and submitting a referrer's code.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MovieApp.Common;
using MovieApp.Model;
using System.Collections.Generic;
using System.ComponentModel;
using MovieApp.Abstraction;
using Plugin.Share;
using Plugin.Share.Abstractions;

namespace MovieApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfile : BaseContentPage
    {
        public MyProfile()
        {
            InitializeComponent();
            // The page binds to itself so the XAML can read the TextColour, LabelTextColor and
            // HRColor properties below.
            BindingContext = this;
            IndicatorOn(string.Empty);
            // The shared profile object is replaced before loading starts, so the page never reads
            // values left by an earlier profile load.
            Global.newProfileData = new NewProfileData();
            // Neither async call is awaited, so both run at the same time, and each writes lFBName
            // and FBCircleImage from Global when it gets there.
            CheckFBLogin();
            LoadContent();         
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
           
        }
        private async void LoadContent()
        {
            try
            {
                await Global.LoadNewProfileData();
            }
            catch (Exception)
            {
                // Any failure returns at once, leaving every control with its XAML defaults; no
                // list, referral state or ad is added.
                return;
            }

            ProfileHead.Style = Global.HeaderButtonStyle;
            CloseButton.Style = Global.CloseButtonStyle;

            TotalReviews.Text = Global.newProfileData.profileData.TotalVotes.ToString();
            TotalReferrals.Text = Global.newProfileData.profileData.TotalRef.ToString();
            // The total shown is vote, referral and bonus points added together, e.g. 10 + 5 + 2
            // shows "17".
            TotalPoints.Text = (Global.newProfileData.profileData.TotalPoints + Global.newProfileData.profileData.TotalRefPoints +Global.newProfileData.profileData.TotalBonusPoints).ToString();

            LeadRankMonth.Text = "Current Month Rank: " + Global.newProfileData.MonthlyRank;
            // A monthly slot is filled only when its Rank is non-zero; otherwise the label keeps
            // its XAML text. The code reads entries 0 to 4 of the list.
            if(Global.newProfileData.MonthlyRanking[0].Rank != 0)
            {
                // With Rank 1, UserId 42 and Points 300, the label reads "1. 42 (300)".
                Month1.Text = Global.newProfileData.MonthlyRanking[0].Rank + ". " + Global.newProfileData.MonthlyRanking[0].UserId + " (" + Global.newProfileData.MonthlyRanking[0].Points + ")";
            }
            if (Global.newProfileData.MonthlyRanking[1].Rank != 0)
            {
                Month2.Text = Global.newProfileData.MonthlyRanking[1].Rank + ". " + Global.newProfileData.MonthlyRanking[1].UserId + " (" + Global.newProfileData.MonthlyRanking[1].Points + ")";
            }
            if (Global.newProfileData.MonthlyRanking[2].Rank != 0)
            {
                Month3.Text = Global.newProfileData.MonthlyRanking[2].Rank + ". " + Global.newProfileData.MonthlyRanking[2].UserId + " (" + Global.newProfileData.MonthlyRanking[2].Points + ")";
            }
            if (Global.newProfileData.MonthlyRanking[3].Rank != 0)
            {
                Month4.Text = Global.newProfileData.MonthlyRanking[3].Rank + ". " + Global.newProfileData.MonthlyRanking[3].UserId + " (" + Global.newProfileData.MonthlyRanking[3].Points + ")";
            }
            if (Global.newProfileData.MonthlyRanking[4].Rank != 0)
            {
                Month5.Text = Global.newProfileData.MonthlyRanking[4].Rank + ". " + Global.newProfileData.MonthlyRanking[4].UserId + " (" + Global.newProfileData.MonthlyRanking[4].Points + ")";
            }

            LeadRankAll.Text = "Overall Rank: " + Global.newProfileData.OverallRank;
            // Unlike the monthly slots, the five overall slots are written with no Rank check.
            O1.Text = Global.newProfileData.OverallRanking[0].Rank + ". " + Global.newProfileData.OverallRanking[0].UserId + " (" + Global.newProfileData.OverallRanking[0].Points + ")";
            O2.Text = Global.newProfileData.OverallRanking[1].Rank + ". " + Global.newProfileData.OverallRanking[1].UserId + " (" + Global.newProfileData.OverallRanking[1].Points + ")";
            O3.Text = Global.newProfileData.OverallRanking[2].Rank + ". " + Global.newProfileData.OverallRanking[2].UserId + " (" + Global.newProfileData.OverallRanking[2].Points + ")";
            O4.Text = Global.newProfileData.OverallRanking[3].Rank + ". " + Global.newProfileData.OverallRanking[3].UserId + " (" + Global.newProfileData.OverallRanking[3].Points + ")";
            O5.Text = Global.newProfileData.OverallRanking[4].Rank + ". " + Global.newProfileData.OverallRanking[4].UserId + " (" + Global.newProfileData.OverallRanking[4].Points + ")";

            // The shared list is rebuilt on every load. Each rating is wrapped in a RatingDatas so
            // the cell template can bind to its RatingDataObj property.
            Global.NEWProfileDatas = new List<RatingDatas>();
            foreach (RatingData ratingData in Global.newProfileData.ratingDatas)
            {
                // This is called for its effect on ratingData; its return value is discarded.
                Global.getReviewRowDisplayTextForRD(ratingData);
                Global.NEWProfileDatas.Add(new RatingDatas { RatingDataObj = ratingData });
            }

            DataTemplate cell = new DataTemplate(typeof(CustomCellWithImage));
            cell.SetBinding(CustomCellWithImage.RatingDataObjProperty, "RatingDataObj");

            Global.listViewProfile.ItemTemplate = cell;
            // The list view is a shared Global instance, so the handler is removed before it is
            // added to keep exactly one subscription. Removal works because the handler is static.
            Global.listViewProfile.ItemTapped -= ListView_ItemTapped;
            Global.listViewProfile.ItemTapped += ListView_ItemTapped;
            Global.listViewProfile.ItemsSource = Global.NEWProfileDatas;
            // Height grows by 260 for each review, e.g. 3 reviews request 780.
            Global.listViewProfile.HeightRequest = 260 * Global.newProfileData.ratingDatas.Count;

            mainLayout.Children.Add(Global.listViewProfile);

            // Copies whatever name and image Global holds at this point, which may come before or
            // after CheckFBLogin sets them.
            FBCircleImage.Source = Global.FBImage.Source;
            lFBName.Text = Global.FBName.Text;

            var tapGestureRecognizerimageShare = new TapGestureRecognizer();
            tapGestureRecognizerimageShare.Tapped += (s, ee) => {
                Global.WriteLines("Inside from Profile tapGestureRecognizerimageShare.");
                ShareButton_Clicked();
            };
            shareImage.GestureRecognizers.Add(tapGestureRecognizerimageShare);

            // Shows the user's own code, which ShareButton_Clicked also puts into the share text.
            RefCode.Text = "Referral code: " + Global.newProfileData.profileData.Ref.ToString();
            RefCode.TextColor = Global.PinkColour;
            RefBy.TextColor = Global.PinkColour;

            // A positive RefBy means a referrer is already recorded, so the entry and submit
            // button are hidden and the referrer is shown instead.
            if(Global.newProfileData.profileData.RefBy > 0)
            {
                RefBy.Text = "Referred by: " + Global.newProfileData.profileData.RefBy.ToString();
                RefBy.IsVisible = true;
                EnterRef.IsVisible = false;
                RefButton.IsVisible = false;
            }
            RefButton.TextColor = Color.White;

            RefButton.BackgroundColor = Color.FromRgb(42, 42, 42);

            // This text acts as a placeholder that Entry_Focused clears on first focus.
            EnterRef.Text = "Enter referral code...";
            EnterRef.TextColor = Color.White;

            AdmobBannerView v2 = new AdmobBannerView(Global.AdmobProfile1BannerAdId);
            // The banner goes in column 0, row 8 of GridAd and spans two columns.
            GridAd.Children.Add(v2, 0, 8);
            Grid.SetColumnSpan(v2, 2);
        }

        private void FacebookLoginButton_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
        void CloseButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// The button and entry are disabled before the request so the code cannot be sent twice.
        /// On failure both are re-enabled and the button reads "Submit" again. On success the
        /// button is hidden and the entry stays disabled.
        /// </summary>
        async void ButtonSubmit_Clicked(object sender, System.EventArgs e)
        {
            ((Button)sender).IsEnabled = false;
            EnterRef.IsEnabled = false;
            // The text is captured now so the success message and the RefBy label use the
            // submitted value.
            var refCode = EnterRef.Text;
            var res = Global.SubmitDataAsync<SubmitReferral>(new SubmitReferral { ReferralId = int.Parse(EnterRef.Text), DeviceID = Global.DeviceID }, Global.SubmitType.Referral);
            ((Button)sender).Text = "Please wait...";
            try
            {
                await res;
            }
            catch (Exception ex)
            {
                Global.WriteException(ex);
                ((Button)sender).Text = "Submit";
                ((Button)sender).IsEnabled = EnterRef.IsEnabled = true;
                return;
            }
            ((Button)sender).Text = "Success";
            Global.DisplayAlert("Success", "Referral code " + refCode + " added successfully !");
            ((Button)sender).IsVisible = false;
            RefBy.Text = "Referred by: " + refCode;
            RefBy.IsVisible = true;
            RefBy.IsEnabled = true;
        }

        /// <summary>
        /// Clears the entry only while it still holds the placeholder, so text the user typed is
        /// kept.
        /// </summary>
        void Entry_Focused(object sender, FocusEventArgs e)
        {
            if (((Entry)sender).Text == "Enter referral code...")
                ((Entry)sender).Text = "";
        }

        void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            int result;
            // Submit is enabled only when the text parses as an int: "123" enables it, while "12a"
            // or "" disables it.
            RefButton.IsEnabled = int.TryParse(e.NewTextValue, out result);
        }

        /// <summary>
        /// Opens the platform share sheet with the user's referral code. Failures, including a
        /// cancelled share, are logged and not shown.
        /// </summary>
        async void ShareButton_Clicked()
        {
            try
            {
                await CrossShare.Current.Share(new ShareMessage
                {
                    Title = "LorleTra",
                    Text = "Checkout LorleTra - The movie review app I am using. Use Referral Code: " + Global.newProfileData.profileData.Ref.ToString() + " to get special bonus !",
                    Url = "https://play.google.com/store/apps/details?id=com.lorletra.android",

                });
            }
            catch (Exception ee)
            {
                Global.WriteException(ee);
            }
        }

        static void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A null event argument is ignored.
            if (e == null)
                return;

            ((ListView)sender).SelectedItem = null;
        }

        private async void CheckFBLogin()
        {
            // The fetch runs if either the user ID or the token is non-empty; otherwise the shared
            // name and image are blanked.
            if (Global.FBUserId != string.Empty || Global.FBToken != string.Empty)
            {
                Global.WriteLines("FACEBOOK: Checking if NOT NULL: UserID:" + Global.FBUserId);
                // Asks the Facebook Graph API for the name field only, authorised by the stored
                // token.
                FBProfile fBProfile = await Global.FetchDataAsync<FBProfile>("https://graph.facebook.com/" + Global.FBUserId + "?fields=name&access_token=" + Global.FBToken);

                // A null profile leaves both the shared values and the page controls unchanged.
                if (fBProfile != null)
                {
                    Global.FBName.Text = fBProfile.name ?? "";
                    // The picture is requested by URI from the same Graph endpoint in large size;
                    // it loads when the image control renders.
                    Global.FBImage.Source = ImageSource.FromUri(new Uri("https://graph.facebook.com/" + Global.FBUserId + "/picture?type=large&access_token=" + Global.FBToken));
                    lFBName.Text = Global.FBName.Text;
                    FBCircleImage.Source = Global.FBImage.Source;
                }
            }
            else
            {
                Global.WriteLines("FACEBOOK: IN ELSE");
                Global.FBName.Text = "";
                Global.FBImage.Source = "";
            }
        }

        /// <summary>
        /// These are read by XAML bindings through the BindingContext set in the constructor.
        /// </summary>
        public Color TextColour { get { return Global.PinkColour; } }
        public Color LabelTextColor { get { return Color.White; } }
        public Color HRColor { get { return Color.FromRgb(42, 42, 42); } }
    }
}
