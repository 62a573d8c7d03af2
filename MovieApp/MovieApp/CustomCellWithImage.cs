/*
 * A list cell that shows one movie's rating entry as a title, poster, synopsis, review count and
 * action buttons. The constructor builds the control tree once and keeps the controls in private
 * fields. OnBindingContextChanged then fills those same controls from RatingDataObj each time the
 * cell is bound to a new item. The button handlers read RatingDataObj at click time and either
 * open a modal page or show the user's stored review.
 */
using MovieApp.Common;
using MovieApp.Model;
using System;
using Xamarin.Forms;

namespace MovieApp
{
    public class CustomCellWithImage: ViewCell
    {
        /// <summary>
        /// Backing store for RatingDataObj; it starts as null until a value or binding sets it.
        /// </summary>
        public static readonly BindableProperty RatingDataObjProperty = BindableProperty.Create(nameof(RatingDataObj),
                                                                                typeof(RatingData),
                                                                                typeof(CustomCellWithImage), defaultValue: null);

        /// <summary>
        /// The item this cell displays; OnBindingContextChanged and both click paths read from it.
        /// </summary>
        public RatingData RatingDataObj
        {
            get { return (RatingData)GetValue(RatingDataObjProperty); }
            set { SetValue(RatingDataObjProperty, value); }
        }

        /// <summary>
        /// Created in the constructor and filled in OnBindingContextChanged, so the constructor
        /// must finish before any binding happens.
        /// </summary>
        private Label titleLabel;
        private Label synopsisLabel;
        private Label votesLabel;
        private Label hrLabel;
        private Button voteNowButton;
        private Button viewVotesButton;
        private Image tickImg;
        private Image posterImage;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Only BindingContext is null-checked, yet the values come from RatingDataObj, so
            // RatingDataObj, its ImgURL and its RatingsRecommendation must be non-null whenever a
            // context is set.
            if(BindingContext != null)
            {
                titleLabel.Text = RatingDataObj.Title;
                synopsisLabel.FormattedText = string.Format("{0} - {1}", RatingDataObj.ReleaseDate, RatingDataObj.synopsis);
                // Only counts above one get the plural: 5 gives " 5 reviews", while 1 and 0 give "
                // 1 review" and " 0 review".
                if(RatingDataObj.VoteCount > 1)
                {
                    votesLabel.Text = string.Format(" {0} reviews", RatingDataObj.VoteCount);
                }
                else
                {
                    votesLabel.Text = string.Format(" {0} review", RatingDataObj.VoteCount);
                }

                // A non-empty relative path such as "/abc.jpg" is appended to the fixed
                // image-service prefix; an empty path falls back to the bundled newlogo.png.
                if(RatingDataObj.ImgURL.Length > 0)
                {
                    posterImage.Source = ImageSource.FromUri(new Uri("https://image.tmdb.org/t/p/w185_and_h278_bestv2"+ RatingDataObj.ImgURL));
                }
                else
                {
                    posterImage.Source = ImageSource.FromFile("newlogo.png");
                }

                // A positive VotedByUser swaps the vote button for the tick; both branches set
                // both controls, because a reused cell may still show the previous item's state.
                if (RatingDataObj.RatingsRecommendation.VotedByUser > 0)
                {
                    voteNowButton.IsVisible = false;
                    tickImg.IsVisible = true;
                }
                else
                {
                    voteNowButton.IsVisible = true;
                    voteNowButton.Text = "Review this!";
                    tickImg.IsVisible = false;
                }
            }
        }

        //Constructor method
        public CustomCellWithImage()
        {
            // Any exception is handed to Global.WriteException and swallowed; the cell then has no
            // View and its control fields may still be null.
            try
            {
                //insert Title Label
                titleLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(22, 10, 0, 0),
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Global.PinkColour
                };

                // Uses a custom multi-line label so the synopsis can wrap to six lines instead of
                // one.
                synopsisLabel = new MovieApp.CustomRenderer.CustomMultiLineLabel
                {
                    Lines = 6,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.White,
                    Margin = new Thickness(10, 0, 10, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                votesLabel = new Label
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    TextColor = Color.White
                };

                // A one-pixel-high grey label that serves as a horizontal divider under the title.
                hrLabel = new Label
                {
                    BackgroundColor = Color.FromRgb(42, 42, 42),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 1
                };

                // Aligned to the bottom-left of the cell it shares with the title.
                tickImg = new Image
                {
                    Margin = new Thickness(4, 0, 0, 5),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HeightRequest = 15,
                    WidthRequest = 15,
                    Source = ImageSource.FromFile("tick.png")
                };

                //insert poster Image
                posterImage = new Image
                {
                    Margin = new Thickness(22, 0, 0, 0),
                    WidthRequest = 100,
                    HeightRequest = 150,
                    Aspect = Aspect.AspectFill
                };

                // The first column is fixed at 125 units to fit the 100-wide poster plus its 22
                // left margin. The second column takes the remaining width. Every row is Auto, so
                // each row sizes to its content and the numbers given for the rows have no effect.
                var grid = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    ColumnSpacing = 0,
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition {Width=new GridLength(125, GridUnitType.Absolute)},
                        new ColumnDefinition {Width=new GridLength(1, GridUnitType.Star)},
                    },
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition {Height=new GridLength(40, GridUnitType.Auto)},
                        new RowDefinition {Height=new GridLength(35, GridUnitType.Auto)},
                        new RowDefinition {Height=new GridLength(75, GridUnitType.Auto)},
                        new RowDefinition {Height=new GridLength(75, GridUnitType.Auto)},
                        new RowDefinition {Height=new GridLength(75, GridUnitType.Auto)},
                    }
                };
                // Children.Add takes the column first, then the row.
                grid.Children.Add(titleLabel, 0, 0);
                Grid.SetColumnSpan(titleLabel, 2);
                grid.Children.Add(hrLabel, 0, 1);
                Grid.SetColumnSpan(hrLabel, 2);
                // The poster spans rows 2 and 3, so it sits beside both the synopsis and the
                // review count.
                grid.Children.Add(posterImage, 0, 2);
                Grid.SetRowSpan(posterImage, 2);
                grid.Children.Add(synopsisLabel, 1, 2);
                // The tick shares cell (0,0) with the title rather than having its own row.
                grid.Children.Add(tickImg, 0, 0);
                grid.Children.Add(votesLabel, 1, 3);

                voteNowButton = new Button
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    BackgroundColor = Color.FromRgb(42, 42, 42),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button))
                };
                // Handlers are attached once here; their text and visibility change per item in
                // OnBindingContextChanged.
                voteNowButton.Clicked += VoteNowButton_Clicked;

                viewVotesButton = new Button
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    BackgroundColor = Color.FromRgb(42, 42, 42),
                    Text =  "View Review",
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button))
                };
                viewVotesButton.Clicked += ViewVotesButton_Clicked;

                // The view button comes first and the vote button second, so hiding the vote
                // button leaves the view button filling the bar.
                var stacklayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromRgb(42, 42, 42),
                    Padding = new Thickness(10, 0, 10, 0),
                    Spacing = 0,
                    Children =
                    {
                        viewVotesButton,
                        voteNowButton
                    }
                };
                // The button bar goes in the last row and spans both columns.
                grid.Children.Add(stacklayout, 0, 4);
                Grid.SetColumnSpan(stacklayout, 2);

                View = grid;
            }
            catch (Exception  ex)
            {
                Global.WriteException(ex);
            }
        }

        /// <summary>
        /// Calls Global.ShowAdd first, then opens the carousel page modally for this cell's current
        /// item.
        /// </summary>
        private async void ViewVotesButton_Clicked(object sender, EventArgs e)
        {
            Global.ShowAdd();

            await Application.Current.MainPage.Navigation.PushModalAsync(new HomeCarouselPage(this.RatingDataObj));
        }

        /// <summary>
        /// Calls Global.ShowAdd, then starts VoteButtonClicked without awaiting it.
        /// </summary>
        private void VoteNowButton_Clicked(object sender, EventArgs e)
        {
            Global.ShowAdd();
            VoteButtonClicked();
        }

        /// <summary>
        /// Builds a TabbedPage holding one pink ContentPage with a single label.
        /// </summary>
        private TabbedPage GetTabbedPage()
        {
            return new TabbedPage
            {
                Title = "Test",
                Children =
            {
                new ContentPage
                {
                    BackgroundColor = Color.Pink,
                    Title = "1",
                    Content = new StackLayout{BackgroundColor = Color.Pink, VerticalOptions = LayoutOptions.FillAndExpand, Children = { new Label { Text = "Haha"} } }
                }
            }
            };
        }

        private async void VoteButtonClicked()
        {
            //show the user's review, or open the page to write one
            if (this.RatingDataObj.RatingsRecommendation.VotedByUser > 0)
            {
                // The user has already reviewed this movie, so the stored verdict is shown and no
                // page is opened.
                Global.DisplayAlert("Your Review", this.RatingDataObj.UserVerdict);
                return;
            }
            // Set before the page is constructed and pushed, so the global holds this movie's
            // title while that page is shown.
            Global.CurrentMovieTitle = this.RatingDataObj.Title;
            await Application.Current.MainPage.Navigation.PushModalAsync(new AddRatingLayout(this.RatingDataObj.MovieId, this.RatingDataObj.Title));
        }

        /// <summary>
        /// Closes the top modal page without awaiting the pop.
        /// </summary>
        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

    }
}
