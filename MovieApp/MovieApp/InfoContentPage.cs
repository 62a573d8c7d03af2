/*
 * Builds a fixed, scrollable information page in code. It lays out a two-column grid with a
 * header, rate and share icons, description text, credits and ad banners, and puts that grid in a
 * scroll view with a second banner. The constructor builds the whole tree once through
 * LoadContent, so nothing is rebuilt when the page reappears. Taps on the two icons go to async
 * handlers that call the Share plugin and log any exception through Global. The close button pops
 * the top modal page off the application's main page navigation.
 */
using System;

using Xamarin.Forms;
using MovieApp.Common;
using MovieApp.CustomRenderer;

namespace MovieApp
{
    /// <summary>
    /// Page whose content is assigned once in the constructor; it keeps no data beyond the layout
    /// grid.
    /// </summary>
    public class InfoContentPage : ContentPage
    {
        /// <summary>
        /// Outer grid holding every row of the page except the second banner; assigned in
        /// LoadContent and not replaced afterwards.
        /// </summary>
        Grid gg;

        public InfoContentPage()
        {
            LoadContent();
        }

        void LoadContent()
        {
            // Every row is Auto, so each row takes its content's height and the grid's total
            // height grows with the text; the scroll view set at the end keeps taller content
            // reachable. The two 0.5 star columns split the width equally, e.g. 180 and 180 on a
            // 360 wide page.
            gg = new Grid
            {
                BackgroundColor = Color.Black,
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition{Height = GridLength.Auto},//Header
                    new RowDefinition{Height = GridLength.Auto},
                    new RowDefinition{Height = GridLength.Auto},//Line
                    new RowDefinition{Height = GridLength.Auto},//Rate/Share
                    new RowDefinition{Height = GridLength.Auto},
                    new RowDefinition{Height = GridLength.Auto},//Line
                    new RowDefinition{Height = GridLength.Auto},//Content
                    new RowDefinition{Height = GridLength.Auto},//AdMob
                    new RowDefinition{Height = GridLength.Auto},//Credits
                    new RowDefinition{Height = GridLength.Auto},//Line
                    new RowDefinition{Height = GridLength.Auto},//Logo
                    new RowDefinition{Height = GridLength.Auto},//Data
                },
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition{Width = new GridLength(0.5,GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(0.5,GridUnitType.Star)}
                }
            };

            ////////////// Close Column /////////
            Button CloseButton = new Button {
                Style = Common.Global.CloseButtonStyle
            };
            // The handler ignores sender and arguments, so any control wired to it closes the page
            // the same way.
            CloseButton.Clicked += CloseButton_Clicked;

            Label PageHeading = new Label
            {
                Text = "About",
                Style = Common.Global.HeaderButtonStyle
            };

            // Inner grid that shares the header row between the title and the close button: 0.7
            // and 0.3 star give a 70/30 split, e.g. 252 and 108 on a 360 wide row.
            Grid GridCloseLabel = new Grid
            {
                BackgroundColor = Color.Black,
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition{Width = new GridLength(0.7,GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(0.3,GridUnitType.Star)}
                }
            };

            // Children.Add takes column then row, so the heading goes in column 0 and the button
            // in column 1 of the single row.
            GridCloseLabel.Children.Add(PageHeading, 0, 0);
            GridCloseLabel.Children.Add(CloseButton, 1, 0);

            // Placed in column 0, row 0 and then spanned over both columns so it uses the full
            // width; without the span it would fill only the left half. Every full-width row below
            // follows the same add-then-span pattern.
            gg.Children.Add(GridCloseLabel, 0, 0);
            Grid.SetColumnSpan(GridCloseLabel, 2);


            // A filled label one unit high acts as a horizontal separator line.
            Label Line4 = new Label
            {
                BackgroundColor = Color.FromRgb(42, 42, 42),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1
            };

            gg.Children.Add(Line4, 0, 2);
            Grid.SetColumnSpan(Line4, 2);

            // Images have no Clicked event, so taps are handled through the gesture recognizers
            // added below.
            Image RateGooglePlayImage = new Image
            {
                Source = "rate.png",
                HeightRequest = 50,
                WidthRequest = 50
            };

            Image ImageShare = new Image
            {
                Source = "share.png",
                HeightRequest = 50,
                WidthRequest = 50
            };

            TapGestureRecognizer tapGestureRecognizerimageShare = new TapGestureRecognizer();
            // The lambda discards sender and args and only logs before calling the share handler;
            // that handler is async void, so the tap returns before sharing finishes.
            tapGestureRecognizerimageShare.Tapped += (s, ee) => {
                // handle the tap
                Global.WriteLines("Inside tapGestureRecognizerimageShare.");
                ShareButton_Clicked();
            };
            ImageShare.GestureRecognizers.Add(tapGestureRecognizerimageShare);

            TapGestureRecognizer tapGestureRecognizerimageReview = new TapGestureRecognizer();
            tapGestureRecognizerimageReview.Tapped += (s, ee) => {
                // handle the tap
                Global.WriteLines("Inside tapGestureRecognizerimageReview.");
                RateButton_Clicked();
            };
            RateGooglePlayImage.GestureRecognizers.Add(tapGestureRecognizerimageReview);

            Label RateHelpLabel = new Label
            {
                TextColor = Global.PinkColour,
                Text = "Rate on Google Play",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };

            Label ShareHelpLabel = new Label
            {
                TextColor = Global.PinkColour,
                Text = "Share with others",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Icons sit in row 3 with their captions directly below in row 4, rating in the left
            // column and sharing in the right, so each caption lines up under its icon.
            gg.Children.Add(RateGooglePlayImage, 0, 3);
            gg.Children.Add(ImageShare, 1, 3);
            gg.Children.Add(RateHelpLabel, 0, 4);
            gg.Children.Add(ShareHelpLabel, 1, 4);

            Label Line = new Label
            {
                BackgroundColor = Color.FromRgb(42, 42, 42),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1
            };

            gg.Children.Add(Line, 0, 5);
            Grid.SetColumnSpan(Line, 2);

            // Multi-line label type from the CustomRenderer namespace; its Lines property is set
            // to 17 alongside the description text.
            CustomMultiLineLabel PageContent = new CustomMultiLineLabel
            {
                Lines = 17,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = "FlickTick is the world's first movie review app that captures the real experience of a movie goer. \n \nFlickTick is carefully designed to help you share your movie experience with others and also check what others thinks. \n \nFlickTick currently captures: \n \n - Recommendation \n - Expectation \n - Part of the movie enjoyed most \n - Music \n - Storyline \n - Acting \n \nThis is something new in reviewing movies and we believe this is one of the best way to capture an experience. ",
                TextColor = Color.White,
                Margin = new Thickness(20, 0, 20, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            gg.Children.Add(PageContent, 0, 6);
            Grid.SetColumnSpan(PageContent, 2);

            //###AdMobBannerAd1
            Abstraction.AdmobBannerView AdMobBannerAd1 = new Abstraction.AdmobBannerView(Global.AdmobInfo1BannerAdId);
            // The first banner gets its own row 7 between the description and the credits and is
            // spanned across both columns.
            gg.Children.Add(AdMobBannerAd1, 0, 7);
            Grid.SetColumnSpan(AdMobBannerAd1, 2);

            Label CreditsHeaderLabel = new Label
            {
                Text = "Credit",
                Style = Global.HeaderButtonStyle
            };

            gg.Children.Add(CreditsHeaderLabel, 0, 8);
            Grid.SetColumnSpan(CreditsHeaderLabel, 2);

            Label Line2 = new Label
            {
                BackgroundColor = Color.FromRgb(42, 42, 42),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1
            };

            gg.Children.Add(Line2, 0, 9);
            Grid.SetColumnSpan(Line2, 2);

            // FormattedString mixes a bold, medium-sized caption span with a small-sized value
            // span in one label, so both parts wrap together as a single text.
            Label LogoLabel = new Label
            {
                Margin = new Thickness(20, 0, 20, 0),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FormattedText = new FormattedString {
                    Spans = {
                        new Span {
                            Text = "Logo: " ,
                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                            FontAttributes = FontAttributes.Bold,
                            TextColor = Global.PinkColour
                        },
                        new Span {
                            Text = "Alex Sample - logo.designer@example.com",
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        },
                    }
                }
            };

            gg.Children.Add(LogoLabel, 0, 10);
            Grid.SetColumnSpan(LogoLabel, 2);

            Label DataLabel = new Label
            {
                Margin = new Thickness(20, 0, 20, 0),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FormattedText = new FormattedString {
                    Spans = {
                        new Span {
                            Text = "Data: " ,
                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                            FontAttributes = FontAttributes.Bold,
                            TextColor = Global.PinkColour
                        },
                        new Span {
                            Text = "TMDB",
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        },
                    }
                }
            };

            Image TMDbImage = new Image
            {
                Source = "tmdb.png",
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.Start
            };

            // Unlike the other content rows, row 11 is not spanned: the credit label fills the
            // left column, and the image, aligned to Start, sits at the left edge of the right
            // column.
            gg.Children.Add(DataLabel, 0, 11);
            gg.Children.Add(TMDbImage, 1, 11);

            //###AdMobBannerAd2
            Abstraction.AdmobBannerView AdMobBannerAd2 = new Abstraction.AdmobBannerView(Global.AdmobInfo2BannerAdId);

            // The second banner is added after the grid in the stack layout, so it sits below
            // every grid row rather than in a row of its own.
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    Children = { gg, AdMobBannerAd2 },
                    VerticalOptions = LayoutOptions.StartAndExpand
                }
            };
        }

        /// <summary>
        /// Only defers to the base class; the layout was already built in the constructor.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            // Pops the top modal page from the application's main page navigation, so this page is
            // expected to have been pushed modally there.
            Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Declared async void because it is called fire-and-forget from the tap lambda; the caller
        /// cannot observe exceptions from an async void method, so they are caught and logged here.
        /// </summary>
        private async void RateButton_Clicked()
        {
            try
            {
                // Opens the store address held in Global.MarketURL in a browser; the second
                // argument, browser options, is passed as null.
                await Plugin.Share.CrossShare.Current.OpenBrowser(Global.MarketURL, null);
            }
            catch (Exception ex)
            {
                Global.WriteException(ex);
            }
        }

        private async void ShareButton_Clicked()
        {
            try
            {
                // Builds a message with a title, text and store link and hands it to the platform
                // share sheet; the second argument, share options, is passed as null.
                await Plugin.Share.CrossShare.Current.Share(new Plugin.Share.Abstractions.ShareMessage
                {
                    Title = "FlickTick",
                    Text = "Checkout FlickTick - The movie review app I am using !",
                    Url = "https://play.google.com/store/apps/details?id=com.flicktick.android"
                }, null);
            }
            catch (Exception ex)
            {
                Global.WriteException(ex);
            }
        }
    }
}
