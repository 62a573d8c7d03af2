/*
 * Builds a list cell that shows one movie's rating data as a single-column grid. The grid has a
 * bold title with a tick image over it, a thin divider, the release date and synopsis, a review
 * count, and a bar with two buttons. The constructor builds every view once.
 * OnBindingContextChanged then fills the views from RatingDataObj and uses VotedByUser to choose
 * whether the review button or the tick shows. The review button shows the user's saved verdict or
 * opens AddRatingLayout, and the other button opens HomeCarouselPage modally on the same
 * RatingData.
 */
using System;
using Xamarin.Forms;
using MovieApp.Model;
using MovieApp.Common;
namespace MovieApp
{
	public class CustomCell: ViewCell
	{
		/// <summary>
		/// Bindable so an item template can bind the row's RatingData into the cell; the default
		/// binding mode is TwoWay, and the displayed values are read from this property rather than
		/// from BindingContext.
		/// </summary>
		public static readonly BindableProperty RatingDataObjProperty = BindableProperty.Create(nameof(RatingDataObj), typeof(RatingData), typeof(CustomCell), null, BindingMode.TwoWay);
		private Label titleLabel, synopsisLabel, votesLabel,hrLabel;
		private Button voteNowButton, viewVotesButton;
		private Image tickImg;
		public RatingData RatingDataObj
		{
			get { return (RatingData)GetValue(RatingDataObjProperty); }
			set { SetValue(RatingDataObjProperty, value); }
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Only RatingDataObj is read below, so it must already hold data whenever
			// BindingContext is non-null, or the first dereference throws.
			if (BindingContext != null)
			{
				this.titleLabel.Text = RatingDataObj.Title;
				this.synopsisLabel.FormattedText =string.Format("{0} - {1}",RatingDataObj.ReleaseDate,RatingDataObj.synopsis);
				// A VoteCount of 12 gives " 12 reviews", with a leading space that separates it
				// from the right margin's neighbours.
				this.votesLabel.Text = string.Format(" {0} reviews",RatingDataObj.VoteCount);

				// Both branches set both views' visibility, so a cell rebound from a voted movie
				// to an unvoted one does not keep the tick; any VotedByUser of 1 or more counts as
				// voted.
				if (RatingDataObj.RatingsRecommendation.VotedByUser > 0) {
					this.voteNowButton.IsVisible = false;
					this.tickImg.IsVisible = true;
				} else {
					this.voteNowButton.IsVisible = true;
					this.voteNowButton.Text = "Review this!";
					this.tickImg.IsVisible = false;
				}
			}
		}
		public CustomCell()
		{
			// Any exception while building the views goes to Global.WriteException and is
			// swallowed; the cell is then left without a View.
			try{
			titleLabel = new Label()
			{
				LineBreakMode = LineBreakMode.NoWrap,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				Margin= new Thickness(22,10,0,0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				TextColor= Global.PinkColour
			};

			this.synopsisLabel = new CustomRenderer.CustomMultiLineLabel()
			{
				Lines=4,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = Color.White,
				Margin= new Thickness(22,0,10,0),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			this.votesLabel = new Label()
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = Color.White,
				Margin=new Thickness(0,0,10,0),
				HorizontalOptions = LayoutOptions.EndAndExpand
			};

			hrLabel= new Label()
			{
				BackgroundColor= Color.FromRgb(42,42,42),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 1
			};
			tickImg = new Image () {Margin=new Thickness(4,0,0,5),
				VerticalOptions = LayoutOptions.EndAndExpand,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				HeightRequest = 15,
				WidthRequest = 15,
				Source = ImageSource.FromFile ("tick.png")
			};


			// One star column and five rows; with GridUnitType.Auto the number does not set a
			// height, so each row takes its content's height. Rows are 0 title, 1 divider, 2
			// synopsis, 3 review count, 4 button bar.
			var grid = new Grid
			{
				Margin=new Thickness(0,0,0,0),

				ColumnSpacing=0,
				ColumnDefinitions =
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}

				},
				RowDefinitions =
				{
					new RowDefinition {Height = new GridLength(40,GridUnitType.Auto) },
					new RowDefinition {Height = new GridLength (35, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength (75, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength (75, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength (75, GridUnitType.Auto) },
				 }
			};

			grid.Children.Add(titleLabel, 0, 0);
			grid.Children.Add(hrLabel, 0, 1);
			grid.Children.Add(synopsisLabel, 0, 2);
			// The tick shares row 0 with the title and, added later, is drawn over it, held to the
			// bottom-left by its margin and layout options.
			grid.Children.Add(tickImg, 0, 0);
			grid.Children.Add(votesLabel, 0, 3);

			this.voteNowButton = new Button
			{
				Margin=new Thickness(0, 0, 0, 0),
				BackgroundColor= Color.FromRgb(42,42,42),
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button))
			};
			// Handlers are attached once per cell here, so rebinding the cell to other data never
			// adds duplicate handlers.
			this.voteNowButton.Clicked+= VoteNowButton_Clicked;

			this.viewVotesButton = new Button
			{
				Margin=new Thickness(0, 0, 0, 0),
				BackgroundColor= Color.FromRgb(42,42,42),
				Text = "View Review",
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.White,
				 HorizontalOptions = LayoutOptions.FillAndExpand,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button))
			};
				this.viewVotesButton.Clicked+= ViewVotesButton_Clicked;
			var stackLayoutMain = new StackLayout {Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,BackgroundColor = Color.FromRgb(42,42,42),
				Padding=new Thickness(10,0,10,0),
				Spacing=0,
				Children = { this.voteNowButton ,this.viewVotesButton}
			};

				grid.Children.Add(stackLayoutMain, 0, 4);
				this.View=grid;
		}
		catch (Exception ex) {
				Common.Global.WriteException(ex);
		}
		}

		/// <summary>
		/// Calls Global.ShowAdd, then opens HomeCarouselPage modally on whatever RatingDataObj the
		/// cell holds at click time.
		/// </summary>
		async void ViewVotesButton_Clicked(object sender,EventArgs e)
		{
		   Common.Global.ShowAdd ();
		await Application.Current.MainPage.Navigation.PushModalAsync (new HomeCarouselPage(this.RatingDataObj));
		}
		void VoteNowButton_Clicked(object sender,EventArgs e)
		{
			Common.Global.ShowAdd ();
			this.VoteButtonClicked ();
		}
		/// <summary>
		/// Builds a tabbed page with one pink tab holding a single label and returns it without
		/// displaying it.
		/// </summary>
		TabbedPage GetTabbedPage()
		{
			var mainPage = new TabbedPage()
			{
				Title = "Test"
			};
			mainPage.Children.Add(new ContentPage()
				{ BackgroundColor = Color.Pink,Title="1",
					Content = new StackLayout()
						{
							VerticalOptions = LayoutOptions.FillAndExpand,
							BackgroundColor = Color.Pink,
							Children = { new Label() { Text = "Haha" } }
						}
					});
			return mainPage;
		}
		/// <summary>
		/// VotedByUser is checked again at click time: a voted movie shows the stored UserVerdict
		/// in an alert, otherwise the title is stored in Global.CurrentMovieTitle before
		/// AddRatingLayout is pushed with the movie's id and title.
		/// </summary>
		async void VoteButtonClicked()
		{
if(RatingDataObj.RatingsRecommendation.VotedByUser>0)
			{
				Global.DisplayAlert ("Your Review", RatingDataObj.UserVerdict);
			}else{
				Global.CurrentMovieTitle=this.RatingDataObj.Title;
				 await Application.Current.MainPage.Navigation.PushModalAsync(new AddRatingLayout(RatingDataObj.MovieId,RatingDataObj.Title));
			}
		}
		/// <summary>
		/// Starts popping the top modal page without awaiting the returned task, so the method
		/// returns before the pop completes.
		/// </summary>
		void CloseButton_Clicked(object sender,EventArgs e)
		{
			Application.Current.MainPage.Navigation.PopModalAsync ();
		}
	}
}
