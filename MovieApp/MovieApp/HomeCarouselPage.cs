/*
 * Builds a black, swipeable carousel for one movie's ratings: a first page with the overall
 * verdict, the user's own verdict and the vote count, followed by six question pages numbered 1 to
 * 6. Each question page pairs a question heading with a four-row grid of answer options, progress
 * bars and percentages, built by GetAnswerGrid. Every page has a close button wired to the same
 * handler and an ad banner at the bottom. GetAnswerGrid stores its four bars in shared fields that
 * AnimateProgressbar later animates, so those fields always hold the bars of whichever grid was
 * built last.
 */
using System;
using Xamarin.Forms;
using MovieApp.Common;
using MovieApp.Model;
using ImageCircle.Forms.Plugin.Abstractions;
using MovieApp.CustomRenderer;

namespace MovieApp
{
    public class HomeCarouselPage : CarouselPage
    {
        #region Constructors 
        /// <summary>
        /// Each question page gets its four percentages from its own RatingData section, in the
        /// fixed order recommendation, expectation, movie, songs, story, acting. That order must
        /// match the question numbers that GetQuestionPage and GetAnswerGrid map to heading and
        /// option texts.
        /// </summary>
        public HomeCarouselPage(RatingData ratingData)
        {

            this.BackgroundColor = Color.Black;
            this.Children.Add(GetVerdictPage(ratingData.UserVerdict,ratingData.Verdict, ratingData.VoteCount));
            this.Children.Add(GetQuestionPage(1, ratingData.RatingsRecommendation.VotedByUser, ratingData.RatingsRecommendation.r1,ratingData.RatingsRecommendation.r2, ratingData.RatingsRecommendation.r3, ratingData.RatingsRecommendation.r4));
            this.Children.Add(GetQuestionPage(2, ratingData.RatingsExpectation.VotedByUser, ratingData.RatingsExpectation.r1, ratingData.RatingsExpectation.r2, ratingData.RatingsExpectation.r3, ratingData.RatingsExpectation.r4));
            this.Children.Add(GetQuestionPage(3, ratingData.RatingsMovie.VotedByUser, ratingData.RatingsMovie.r1, ratingData.RatingsMovie.r2, ratingData.RatingsMovie.r3, ratingData.RatingsMovie.r4));
            this.Children.Add(GetQuestionPage(4, ratingData.RatingsSongs.VotedByUser, ratingData.RatingsSongs.r1, ratingData.RatingsSongs.r2, ratingData.RatingsSongs.r3, ratingData.RatingsSongs.r4));
            this.Children.Add(GetQuestionPage(5, ratingData.RatingsStory.VotedByUser, ratingData.RatingsStory.r1, ratingData.RatingsStory.r2, ratingData.RatingsStory.r3, ratingData.RatingsStory.r4));
            this.Children.Add(GetQuestionPage(6, ratingData.RatingsActing.VotedByUser, ratingData.RatingsActing.r1, ratingData.RatingsActing.r2, ratingData.RatingsActing.r3, ratingData.RatingsActing.r4));
         }

        /// <summary>
        /// Builds the same seven pages from flat values, but passes one set of r1 to r4 to all six
        /// question pages, so every question shows identical percentages and bars.
        /// </summary>
        public HomeCarouselPage(
            string userVerdict, string verdict, int voteCount, 
            int UR, int r1, int r2, int r3, int r4)
        {
            this.BackgroundColor = Color.Black;
            this.Children.Add(GetVerdictPage(userVerdict, verdict, voteCount));
            this.Children.Add(GetQuestionPage(1, UR, r1, r2, r3, r4));
            this.Children.Add(GetQuestionPage(2, UR, r1, r2, r3, r4));
            this.Children.Add(GetQuestionPage(3, UR, r1, r2, r3, r4));
            this.Children.Add(GetQuestionPage(4, UR, r1, r2, r3, r4));
            this.Children.Add(GetQuestionPage(5, UR, r1, r2, r3, r4));
            this.Children.Add(GetQuestionPage(6, UR, r1, r2, r3, r4));
        }
        #endregion



        #region Page
        /// <summary>
        /// Stacks the first page from top to bottom: close button, vote-count heading, separator,
        /// overall verdict, small gap, "Your Review" heading, separator, the user's verdict, a
        /// larger gap, a swipe hint and the ad banner. All of it sits inside a ScrollView so that
        /// long verdict text can scroll.
        /// </summary>
        ContentPage GetVerdictPage(string userVerdict, string verdict, int voteCount)
        {
            var stackLayout = new StackLayout
            {
                BackgroundColor = Color.Black,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 15,
                Padding = new Thickness(10, 10, 10, 10),
            };

            Label verdictText = new Label
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.White,
                Text = verdict,
            };

            // An empty userVerdict is replaced with a placeholder message, so this section never
            // shows blank.
            Label verdictYourText = new Label
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.White,
                Text = userVerdict.Length > 0 ? userVerdict : "You have not reviewed yet!",
            };


            var verdictLabel = new Label
            {
                BackgroundColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Global.PinkColour,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            var yourReviewLabel = new Label
            {
                BackgroundColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Global.PinkColour,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center, 
                Text = "Your Review",
            };

            // Chooses singular or plural from the count: 5 gives "Overall Reviews (5)", while both
            // 1 and 0 give the singular form, e.g. "Overall Review (0)".
            if (voteCount > 1)
            {
                verdictLabel.Text = "Overall Reviews (" + voteCount + ")"; 
            }
            else 
            {
                verdictLabel.Text = "Overall Review (" + voteCount  + ")"; 
            }




            // A label one unit high with a dark grey background serves as a dividing line under a
            // heading. sep2 is a separate instance because one view can sit in only one layout at
            // a time.
            Label sep1 = new Label()
                {
                    Text = " ",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromRgb(42, 42, 42),
                    HeightRequest = 1,
                };

            Label sep2 = new Label()
                {
                    Text = " ",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromRgb(42, 42, 42),
                    HeightRequest = 1,
                };

            var titleCloseButton = new Button
            {
                Text = "CLOSE",
                Style = Global.CloseButtonStyle 
            };
            titleCloseButton.Clicked += CloseButton_Clicked;
            stackLayout.Children.Add(titleCloseButton);
            stackLayout.Children.Add(verdictLabel);
            stackLayout.Children.Add(sep1);
            stackLayout.Children.Add(verdictText);
            // Empty transparent labels with a HeightRequest act as fixed vertical gaps, 5 units
            // here and 50 further down.
            stackLayout.Children.Add(new Label() { Text = "", HeightRequest = 5, BackgroundColor = Color.Transparent });
            stackLayout.Children.Add(yourReviewLabel);
            stackLayout.Children.Add(sep2);
            stackLayout.Children.Add(verdictYourText);
            stackLayout.Children.Add(new Label() { Text = "", HeightRequest = 50, BackgroundColor = Color.Transparent });
            var LeftMsg = new Label
            {
                HeightRequest = 50,
                Text = "<<<<  SWIPE LEFT TO SEE MORE <<<<",
                Style = Global.LabelStyle,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            stackLayout.Children.Add(LeftMsg);


            var adBanner = new MovieApp.Abstraction.AdmobBannerView(Global.AdmobBannerAdId);
            stackLayout.Children.Add(adBanner);

            return new ContentPage
            {
                Content = new ScrollView
                {
                    Content = stackLayout
                }
            };
        }

        #endregion


        /// <summary>
        /// The close button on every page shares this handler. It calls the carousel's back-button
        /// handling through SendBackButtonPressed, so closing behaves like pressing back.
        /// </summary>
        void CloseButton_Clicked(object sender, EventArgs e)
        {
            this.SendBackButtonPressed();
        }



        #region Page 1
        /// <summary>
        /// Builds one question page from top to bottom: close button, question heading, separator,
        /// answer grid, the "q / 6" counter and the ad banner. q selects both the heading here and
        /// the option texts in GetAnswerGrid, so the two switches must stay in step.
        /// </summary>
        ContentPage GetQuestionPage(int q, int ur, int r1, int r2, int r3, int r4)
        {
            var stackLayout = new StackLayout
            {
                BackgroundColor = Color.Black,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 15,
                Padding = new Thickness(10, 10, 10, 10),
            };

            // The counter puts q against a fixed total of six; for example, q = 3 gives "3 / 6".
            // It is added below the grid, not above it.
            var answerLable = new Label
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Global.PinkColour,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = string.Format("{0} / {1}",   q, 6),
            };

            var questLable = new Label
            {
                BackgroundColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Global.PinkColour,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            // Maps question numbers 1 to 6 to their heading texts, and any other q gets "QUEST NOT
            // VALID" as its heading.
            switch (q)
            {
                case 1:
                    questLable.Text = Global.RQ;
                    break;
                case 2:
                    questLable.Text = Global.EQ;
                    break;

                case 3:
                    questLable.Text = Global.MQ;
                    break;

                case 4:
                    questLable.Text = Global.SQ;
                    break;

                case 5:
                    questLable.Text = Global.STQ;
                    break;

                case 6:
                    questLable.Text = Global.AQ;
                    break;

                default:
                    questLable.Text = "QUEST NOT VALID";
                    break;
            }

            
            // This button sets no Text, unlike the "CLOSE" button on the verdict page, so any
            // caption it shows must come from Global.CloseButtonStyle.
            var titleCloseButton = new Button
            {
                Style = Global.CloseButtonStyle
            };            
            titleCloseButton.Clicked += CloseButton_Clicked;
            stackLayout.Children.Add(titleCloseButton);


            Label sep1 = new Label()
            {
                Text = " ",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(42, 42, 42),
                HeightRequest = 1,
            };




            stackLayout.Children.Add(questLable);
            stackLayout.Children.Add(sep1);

            stackLayout.Children.Add( GetAnswerGrid(q,ur,r1,r2,r3,r4));

            stackLayout.Children.Add(answerLable);

            var adBanner = new MovieApp.Abstraction.AdmobBannerView(Global.AdmobBannerAdId);
            stackLayout.Children.Add(adBanner);

            return new ContentPage
            { 
                BackgroundColor= Color.Transparent,
                Content = new ScrollView
                        {
                            Content = stackLayout
                        },
            };
        }
        #endregion

        /// <summary>
        /// Builds a two-column grid, with columns taking 0.9 and 0.1 of the width, and four
        /// auto-height rows. In each row the wide column holds an option label and a progress bar,
        /// and the narrow column holds the percentage. Each call replaces the pb1 to pb4 fields
        /// with this grid's bars.
        /// </summary>
        Grid GetAnswerGrid(int q, int ur, int r1, int r2, int r3, int r4)
        {
            var grid = new Grid
            {
                BackgroundColor = Color.FromRgb(42, 42, 42),
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(0.9, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(0.1, GridUnitType.Star)}
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                }
            };



            // Because the rows are auto-sized, this fixed height of 50 is what sets each row's
            // height.
            var aLable1 = new Label { HeightRequest = 50, Style = Global.LabelStyle };
            var aLable2 = new Label { HeightRequest = 50, Style = Global.LabelStyle };
            var aLable3 = new Label { HeightRequest = 50, Style = Global.LabelStyle };
            var aLable4 = new Label { HeightRequest = 50, Style = Global.LabelStyle };

            // Each value is shown as-is with a percent sign; for example, r1 = 45 shows "45%".
            var aPercentage1 = new Label { Text = r1 + "%", Style = Global.LabelPercentStyle };
            var aPercentage2 = new Label { Text = r2 + "%", Style = Global.LabelPercentStyle };
            var aPercentage3 = new Label { Text = r3 + "%", Style = Global.LabelPercentStyle };
            var aPercentage4 = new Label { Text = r4 + "%", Style = Global.LabelPercentStyle };

            // Question 2 has only three options, so its fourth label is hidden and left without
            // text, and that hiding is copied to the fourth bar and percentage further down. A q
            // outside 1 to 6 leaves all four option labels without text.
            switch (q)
            {
                case 1:
                    aLable1.Text = " " + Global.RO1;
                    aLable2.Text = " " + Global.RO2;
                    aLable3.Text = " " + Global.RO3;
                    aLable4.Text = " " + Global.RO4;
                    break;
                case 2:
                    aLable1.Text = " " + Global.EO1;
                    aLable2.Text = " " + Global.EO2;
                    aLable3.Text = " " + Global.EO3;
                    aLable4.IsVisible = false;
                    break;
                case 3:
                    aLable1.Text = " " + Global.MO1;
                    aLable2.Text = " " + Global.MO2;
                    aLable3.Text = " " + Global.MO3;
                    aLable4.Text = " " + Global.MO4;
                    aLable4.IsVisible = true;
                    break;
                case 4:
                    aLable1.Text = " " + Global.SO1;
                    aLable2.Text = " " + Global.SO2;
                    aLable3.Text = " " + Global.SO3;
                    aLable4.Text = " " + Global.SO4;
                    break;
                case 5:
                    aLable1.Text = " " + Global.STO1;
                    aLable2.Text = " " + Global.STO2;
                    aLable3.Text = " " + Global.STO3;
                    aLable4.Text = " " + Global.STO4;
                    break;
                case 6:
                    aLable1.Text = " " + Global.AO1;
                    aLable2.Text = " " + Global.AO2;
                    aLable3.Text = " " + Global.AO3;
                    aLable4.Text = " " + Global.AO4;
                    break;
            }


            grid.Children.Clear();
            // The new bars overwrite the shared fields and drop any bars from an earlier grid.
            // VerticalOptions End keeps each bar at the bottom of its cell, under the option label
            // it shares that cell with.
            pb1 = new CustomProgressBar { VerticalOptions = LayoutOptions.End };
            pb2 = new CustomProgressBar { VerticalOptions = LayoutOptions.End };
            pb3 = new CustomProgressBar { VerticalOptions = LayoutOptions.End };
            pb4 = new CustomProgressBar { VerticalOptions = LayoutOptions.End };
            // Dividing by 100.0 keeps the arithmetic in floating point: r1 = 45 gives 0.45,
            // whereas integer division by 100 would give 0.
            pb1.Progress = r1 / 100.0;
            pb2.Progress = r2 / 100.0;
            pb3.Progress = r3 / 100.0;
            pb4.Progress = r4 / 100.0;
            // The fourth bar and the fourth percentage follow the fourth label's visibility, so
            // question 2 hides its whole fourth row.
            pb4.IsVisible = aLable4.IsVisible;
            aPercentage4.IsVisible = aLable4.IsVisible;


            // Each option label and its bar go into the same cell in column 0 and overlap there,
            // while the percentage goes into column 1 of the same row.
            grid.Children.Add(aLable1, 0, 0);
            grid.Children.Add(pb1, 0, 0);
            grid.Children.Add(aPercentage1, 1, 0);
            grid.Children.Add(aLable2, 0, 1);
            grid.Children.Add(pb2, 0, 1);
            grid.Children.Add(aPercentage2, 1, 1);
            grid.Children.Add(aLable3, 0, 2);
            grid.Children.Add(pb3, 0, 2);
            grid.Children.Add(aPercentage3, 1, 2);
            grid.Children.Add(aLable4, 0, 3);
            grid.Children.Add(pb4, 0, 3);
            grid.Children.Add(aPercentage4, 1, 3);

            return grid;

        }

        /// <summary>
        /// Animates the four bars held in the fields to the given values, one after another at 250
        /// ms each, so the whole sequence takes about a second. After either constructor these
        /// fields hold the question 6 bars. As an async void method, it returns to its caller at
        /// the first await.
        /// </summary>
        public async void AnimateProgressbar(int r1, int r2, int r3,int r4)
        {
            await pb1.ProgressTo(r1 / 100.0, 250, Easing.Linear);
            await pb2.ProgressTo(r2 / 100.0, 250, Easing.Linear);
            await pb3.ProgressTo(r3 / 100.0, 250, Easing.Linear);
            await pb4.ProgressTo(r4 / 100.0, 250, Easing.Linear);
        }

        /// <summary>
        /// These fields hold the bars of the grid built most recently by GetAnswerGrid, and
        /// AnimateProgressbar reads them.
        /// </summary>
        private CustomProgressBar pb1;
        private CustomProgressBar pb2;
        private CustomProgressBar pb3;
        private CustomProgressBar pb4;
    }
}
