/*
 * Builds one review row for a movie from a RatingData. The row holds six rating categories side by
 * side: a header label, and under it a summary button whose text getReviewRowDisplayText takes
 * from the option with the largest percentage. Clicking a button hides it and shows a detail grid
 * in the same cell, listing every option's percentage with a progress bar. Tapping that grid swaps
 * back. The user's own pick in each category, read from its VotedByUser, gets a highlighted label
 * style, and column 0 shows either a voted tag or a rotated vote button.
 */
using System;
using MovieApp.CustomRenderer;
using MovieApp.Model;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace MovieApp.Common
{
	/// <summary>
	/// The row is itself the outer Grid, so MakeGrid sets this instance's layout and adds every
	/// child straight to it; a caller only needs to construct it with a RatingData and place it.
	/// </summary>
	public class CustomReviewRow : Grid
	{
		/// <summary>
		/// The detail grids are fields because each button's Clicked lambda is subscribed before
		/// its grid is created. The lambda reads the field when the click fires, and by then
		/// MakeGrid has assigned it.
		/// </summary>
		Grid gridRecommendation;
		Grid gridExpectation;
		Grid gridMovie;
		Grid gridSongs;
		Grid gridStory;
		Grid gridActing;
		Grid gridWatch; //Never used

		/// <summary>
		/// Kept as a field so the tap handler on gridRecommendation can make this button visible
		/// again; the other five summary buttons are locals captured by their lambdas instead.
		/// </summary>
		Button bRecommendation;

		/// <summary>
		/// All construction happens here at once. rd and each of its six Ratings members are
		/// dereferenced, so none of them may be null.
		/// </summary>
		public CustomReviewRow(RatingData rd)
		{
			MakeGrid(rd);
		}

		/// <summary>
		/// Lays out the outer grid, then builds the six categories in a fixed order:
		/// recommendation, expectation, movie timeline, songs, story, acting. Each one repeats the
		/// same steps: header in row 0, a summary button and a hidden detail grid sharing one cell
		/// in row 1, and click and tap handlers that swap which of the two is visible.
		/// </summary>
		void MakeGrid(RatingData rd)
		{
			// g is only an alias for this row, so every g.Children.Add lands on the row itself.
			Grid g = this;
			g.BackgroundColor = Color.FromRgb(245, 245, 220);
			// The 2-unit bottom padding leaves a strip of the row's own background below its
			// children, and the 2-unit column spacing leaves gaps of it between columns.
			g.Padding = new Thickness(0, 0, 0, 2);
			g.RowSpacing = 0;
			g.ColumnSpacing = 2;

			//numbers define the width of the grid column
			g.RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition {Height=new GridLength(20)},
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
			};

			// Thirteen star columns whose weights total 75 + 4×175 + 8×75 = 1375, so each 175
			// column takes 175/1375, about 12.7% of the width, and each 75 column about 5.5%.
			// Content goes only into column 0 and the odd columns 1, 3, 5, 7, 9 and 11. The even
			// columns from 2 to 12 stay empty and act as spacers between categories.
			g.ColumnDefinitions = new ColumnDefinitionCollection
			{

				new ColumnDefinition {Width=new GridLength(75,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(175,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(175,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(175,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(175,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(75,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(75,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(75,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(75,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(75,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(75,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(75,GridUnitType.Star) },
				new ColumnDefinition {Width=new GridLength(75,GridUnitType.Star) },
			};

			// Only the recommendation category decides between tag and button. Zero or any
			// negative value takes the vote-button branch.
			if (rd.RatingsRecommendation.VotedByUser > 0) //if voted (votedByUser will be 0 by default)
			{
				Label votedTag = new Label { Text = "Voted !" };
				votedTag.HeightRequest = 60;
				votedTag.WidthRequest = 75;
				votedTag.BackgroundColor = Color.FromRgb(245, 245, 220);
				votedTag.TextColor = Color.FromRgb(181, 111, 87);
				votedTag.VerticalTextAlignment = TextAlignment.Center;
				votedTag.HorizontalTextAlignment = TextAlignment.Center;
				// The tag sits in row 1 only, so column 0 of the 20-unit header row above it stays
				// empty.
				g.Children.Add(votedTag, 0, 1);
			}
			else
			{
				// The vote button takes the same size request and colors as the voted tag, so
				// column 0 keeps the same look in either branch.
				Button voteButton = new Button { Text = " VOTE NOW !" };
				voteButton.HeightRequest = 60;
				voteButton.WidthRequest = 75;
				voteButton.BackgroundColor = Color.FromRgb(245, 245, 220);
				voteButton.TextColor = Color.FromRgb(181, 111, 87);
				voteButton.Clicked += async (s, o) =>
				 {
					 return;
				 };
				// RotateTo starts a 45-degree rotation over 250 ms and returns a Task that is not
				// awaited, so MakeGrid keeps building while the animation runs.
				voteButton.RotateTo(45, 250);

				// Unlike the tag, the button starts at row 0 and spans both rows, filling all of
				// column 0.
				g.Children.Add(voteButton, 0, 0);
				Grid.SetRowSpan(voteButton, 2);
			}

			// The text color is the row's background color and the label's background is the
			// accent color, so each header reads as a light-on-accent strip.
			Label l = new Label();
			l.Text = " Voters recommendation ";
			l.TextColor = Color.FromRgb(245, 245, 220);
			l.Style = Global.PriorityName;
			l.BackgroundColor = Color.FromRgb(181, 111, 87); //FOR INVISIBLE COLOR - #B56F57
			l.HorizontalTextAlignment = TextAlignment.Start;
			// Header for the first category goes in column 1 of the 20-unit top row, directly
			// above the button and detail grid placed in column 1, row 1.
			g.Children.Add(l, 1, 0);

			CustomProgressBar cpbr1 = new CustomProgressBar();
			// Each percentage is scaled to the 0–1 range the bar expects. The d suffix forces
			// floating-point division, so an integer 45 gives 0.45 rather than 0.
			cpbr1.Progress = rd.RatingsRecommendation.r1 / 100d;
			CustomProgressBar cpbr2 = new CustomProgressBar();
			cpbr2.Progress = rd.RatingsRecommendation.r2 / 100d;
			CustomProgressBar cpbr3 = new CustomProgressBar();
			cpbr3.Progress = rd.RatingsRecommendation.r3 / 100d;
			CustomProgressBar cpbr4 = new CustomProgressBar();
			cpbr4.Progress = rd.RatingsRecommendation.r4 / 100d;

			bRecommendation = new Button();
			bRecommendation.Style = Global.RatingButtonStlye;
			// Clicking the summary swaps it for the detail view. Both sit in the same cell, so
			// hiding the button is what lets the grid show through.
			bRecommendation.Clicked +=
				(object s, EventArgs e) =>
				{
					bRecommendation.IsVisible = false;
					gridRecommendation.IsVisible = true;
				};

			// Shows only the winning option's percentage and text, for example "60% Must Watch";
			// the full breakdown is left for the detail grid.
			bRecommendation.Text = getReviewRowDisplayText(rd, Global.DisplayTextType.Recommendation);


			gridRecommendation = new Grid();
			gridRecommendation.Padding = new Thickness(0, 0, 0, 0);
			gridRecommendation.RowSpacing = 0;
			gridRecommendation.BackgroundColor = Color.FromRgb(245, 245, 220);

			// Nine equal rows, each taking 1/9 of the height. Labels go in rows 0, 2, 4 and 6,
			// with each bar in the odd row just below its label; row 8 stays empty and only adds
			// space at the bottom.
			gridRecommendation.RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
			};

			// Only this first switch is wrapped; an exception while adding its labels is logged
			// and building goes on, so the bars and the other five categories still appear.
			try
			{

				// Zero adds all four labels in the plain style. A value from 1 to 4 adds the same
				// four but highlights the option with that number, for example 3 highlights the
				// "nothing else to do" label. Any other value matches no case, so the detail grid
				// gets bars and no labels.
				switch (rd.RatingsRecommendation.VotedByUser) //if 0 or 5 then do nothing - so go out.
				{
					case 0:
						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r1}% Must watch ",
								Style = Global.ReviewRowOptions
							}
							, 0, 0);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r2}% One time watch ",
								Style = Global.ReviewRowOptions
							}
							, 0, 2);

						gridRecommendation.Children.Add(
							new Label
							{
								Text =
					$" {rd.RatingsRecommendation.r3}% Watch only if you have nothing else to do ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r4}% Don't even dare ! ",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
						break;
					// Cases 1 to 4 differ from case 0 only in which single label uses
					// ReviewRowOptionsUserSelected; the text and row positions stay the same.
					case 1:
						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r1}% Must watch ",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 0);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r2}% One time watch ",
								Style = Global.ReviewRowOptions
							}
							, 0, 2);

						gridRecommendation.Children.Add(
							new Label
							{
								Text =
					$" {rd.RatingsRecommendation.r3}% Watch only if you have nothing else to do ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r4}% Don't even dare ! ",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
						break;
					case 2:
						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r1}% Must watch ",
								Style = Global.ReviewRowOptions
							}
							, 0, 0);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r2}% One time watch ",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 2);

						gridRecommendation.Children.Add(
							new Label
							{
								Text =
					$" {rd.RatingsRecommendation.r3}% Watch only if you have nothing else to do ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r4}% Don't even dare ! ",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
						break;
					case 3:
						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r1}% Must watch ",
								Style = Global.ReviewRowOptions
							}
							, 0, 0);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r2}% One time watch ",
								Style = Global.ReviewRowOptions
							}
							, 0, 2);

						gridRecommendation.Children.Add(
							new Label
							{
								Text =
					$" {rd.RatingsRecommendation.r3}% Watch only if you have nothing else to do ",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 4);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r4}% Don't even dare ! ",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
						break;
					case 4:
						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r1}% Must watch ",
								Style = Global.ReviewRowOptions
							}
							, 0, 0);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r2}% One time watch ",
								Style = Global.ReviewRowOptions
							}
							, 0, 2);

						gridRecommendation.Children.Add(
							new Label
							{
								Text =
					$" {rd.RatingsRecommendation.r3}% Watch only if you have nothing else to do ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

						gridRecommendation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsRecommendation.r4}% Don't even dare ! ",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 6);
						break;
				}
			}
			catch (Exception ex)
			{
				// Logging through Global.WriteException replaces the exception, so MakeGrid does
				// not fail and the row is still returned with whatever labels were added before
				// the throw.
				Global.WriteException(ex);
			}

			// Bars go in the odd rows, one below each option label. They are added whatever
			// VotedByUser is, including values that added no labels.
			gridRecommendation.Children.Add(cpbr1, 0, 1);
			gridRecommendation.Children.Add(cpbr2, 0, 3);
			gridRecommendation.Children.Add(cpbr3, 0, 5);
			gridRecommendation.Children.Add(cpbr4, 0, 7);

			// The detail grid starts hidden, so a new row shows only the summary button in this
			// cell.
			gridRecommendation.IsVisible = false;
			// Tapping anywhere on the open detail grid reverses the button click: the grid hides
			// and the summary button returns.
			TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped +=
				(s, e) =>
				{
					Global.WriteLines("Inside tapGestureRecognizer.");
					gridRecommendation.IsVisible = false;
					bRecommendation.IsVisible = true;
				};
			gridRecommendation.GestureRecognizers.Add(tapGestureRecognizer);
			// Grid and button share column 1, row 1. Since their handlers keep exactly one of them
			// visible, the order they are added in only decides which is layered on top.
			g.Children.Add(gridRecommendation, 1, 1);
			g.Children.Add(bRecommendation, 1, 1);

			//EXPECTATION
			Label l2 = new Label();
			// Expectation header goes in column 3, leaving column 2 empty as a spacer after the
			// recommendation column.
			l2.Text = " How well did it meet voters expectation ";
			l2.TextColor = Color.FromRgb(245, 245, 220);
			l2.BackgroundColor = Color.FromRgb(181, 111, 87); //FOR INVISIBLE COLOR - #B56F57
			l2.HorizontalTextAlignment = TextAlignment.Start;
			l2.Style = Global.PriorityName;
			g.Children.Add(l2, 3, 0);

			// bExp is a local captured by both its own Clicked lambda and the grid's tap lambda,
			// which is how the two handlers reach the same button.
			Button bExp = new Button();
			bExp.Text = getReviewRowDisplayText(rd, Global.DisplayTextType.Expectation);
			bExp.Style = Global.RatingButtonStlye;
			bExp.Clicked +=
				(object s, EventArgs e) =>
				{
					bExp.IsVisible = false;
					gridExpectation.IsVisible = true;
				};

			gridExpectation = new Grid();
			gridExpectation.Padding = new Thickness(0, 0, 0, 0);
			gridExpectation.RowSpacing = 0;
			gridExpectation.BackgroundColor = Color.FromRgb(245, 245, 220);

			// Six equal rows for three options: labels in rows 0, 2 and 4, bars in rows 1, 3 and
			// 5, with no spare row at the bottom as the four-option grids have.
			gridExpectation.RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
			};

			// Expectation has three options, so cases 1 to 3 highlight one label. A VotedByUser of
			// 4 or more, or below 0, adds no labels and leaves only the bars.
			switch (rd.RatingsExpectation.VotedByUser) //if 0 or 5 then do nothing - so go out.
			{
				case 0:
					gridExpectation.Children.Add(
						new Label
						{
							Text = $" {rd.RatingsExpectation.r1}% Above",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridExpectation.Children.Add(
						new Label
						{
							Text = $" {rd.RatingsExpectation.r2}% At par",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridExpectation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsExpectation.r3}% Below",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);
					break;
				case 1:
					gridExpectation.Children.Add(
						new Label
						{
							Text = $" {rd.RatingsExpectation.r1}% Above",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 0);

					gridExpectation.Children.Add(
						new Label
						{
							Text = $" {rd.RatingsExpectation.r2}% At par",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridExpectation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsExpectation.r3}% Below",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);
					break;
				case 2:
					gridExpectation.Children.Add(
						new Label
						{
							Text = $" {rd.RatingsExpectation.r1}% Above",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridExpectation.Children.Add(
						new Label
						{
							Text = $" {rd.RatingsExpectation.r2}% At par",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 2);

					gridExpectation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsExpectation.r3}% Below",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);
					break;
				case 3:
					gridExpectation.Children.Add(
						new Label
						{
							Text = $" {rd.RatingsExpectation.r1}% Above",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridExpectation.Children.Add(
						new Label
						{
							Text = $" {rd.RatingsExpectation.r2}% At par",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridExpectation.Children.Add(
							new Label
							{
								Text = $" {rd.RatingsExpectation.r3}% Below",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 4);
					break;
			}

			// Same scaling as the recommendation bars: r1 of 20 becomes a Progress of 0.2.
			CustomProgressBar cpbrexp1 = new CustomProgressBar();
			cpbrexp1.Progress = rd.RatingsExpectation.r1 / 100d;
			CustomProgressBar cpbrexp2 = new CustomProgressBar();
			cpbrexp2.Progress = rd.RatingsExpectation.r2 / 100d;
			CustomProgressBar cpbrexp3 = new CustomProgressBar();
			cpbrexp3.Progress = rd.RatingsExpectation.r3 / 100d;

			gridExpectation.Children.Add(cpbrexp1, 0, 1);
			gridExpectation.Children.Add(cpbrexp2, 0, 3);
			gridExpectation.Children.Add(cpbrexp3, 0, 5);

			// Hidden at start, and toggled only by bExp's click and this grid's tap.
			gridExpectation.IsVisible = false;
			TapGestureRecognizer tapGestureRecognizergridExp = new TapGestureRecognizer();
			tapGestureRecognizergridExp.Tapped +=
				(s, e) =>
				{
					Global.WriteLines("Inside tapGestureRecognizergridExpectation.");
					gridExpectation.IsVisible = false;
					bExp.IsVisible = true;
				};
			gridExpectation.GestureRecognizers.Add(tapGestureRecognizergridExp);
			// Column 3 holds both views of the expectation category, stacked in one cell.
			g.Children.Add(gridExpectation, 3, 1);
			g.Children.Add(bExp, 3, 1);

			/////MOVIE TIMELINE////////////MOVIE TIMELINE
			/////MOVIE TIMELINE////////////MOVIE TIMELINE
			/////MOVIE TIMELINE////////////MOVIE TIMELINE

			Label l3 = new Label();
			// Header for the movie-timeline category, in column 5, the first of the narrower
			// 75-weight columns.
			l3.Text = " Which part of movie did voters enjoyed the most ";
			l3.TextColor = Color.FromRgb(245, 245, 220);
			l3.BackgroundColor = Color.FromRgb(181, 111, 87); //FOR INVISIBLE COLOR - #B56F57
			l3.HorizontalTextAlignment = TextAlignment.Start;
			l3.Style = Global.PriorityName;
			g.Children.Add(l3, 5, 0);

			// The summary names which part of the film most voters chose, from
			// getReviewRowDisplayText with the MovieTimeline type.
			Button bMovie = new Button();
			bMovie.Text = getReviewRowDisplayText(rd, Global.DisplayTextType.MovieTimeline);
			bMovie.Style = Global.RatingButtonStlye;
			bMovie.Clicked +=
				(object s, EventArgs e) =>
				{
					bMovie.IsVisible = false;
					gridMovie.IsVisible = true;
				};

			// No BackgroundColor is set on this grid or on the songs, story and acting grids, so
			// the row's own background shows behind their labels and bars.
			gridMovie = new Grid();
			gridMovie.RowSpacing = 0;
			gridMovie.Padding = new Thickness(0, 0, 0, 0);

			gridMovie.RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
			};

			// Same mapping as the other categories: 0 means no highlighted label, 1 to 4
			// highlights the matching half option, and any other value adds no labels.
			switch (rd.RatingsMovie.VotedByUser) //if 0 or 5 then do nothing - so go out.
			{
				case 0:
					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r1}% First half & Second half ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r2}% Only first Half ",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r3}% Only second Half ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r4}% None ",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
					break;
				case 1:
					// The label texts for a highlighted vote have no trailing space, while case 0
					// adds one. Only the displayed text changes, not the layout.
					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r1}% First half & Second half",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 0);

					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r2}% Only first Half",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r3}% Only second Half",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r4}% None",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
					break;
				case 2:
					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r1}% First half & Second half",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r2}% Only first Half",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 2);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r3}% Only second Half",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r4}% None",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
					break;
				case 3:
					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r1}% First half & Second half",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r2}% Only first Half",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r3}% Only second Half",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 4);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r4}% None",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);

					break;
				case 4:
					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r1}% First half & Second half",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridMovie.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsMovie.r2}% Only first Half",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r3}% Only second Half",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridMovie.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsMovie.r4}% None",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 6);

					break;
			}

			// Four bars for the four timeline options, each scaled from a percentage to 0–1.
			CustomProgressBar cpbrMov1 = new CustomProgressBar();
			cpbrMov1.Progress = rd.RatingsMovie.r1 / 100d;
			CustomProgressBar cpbrMov2 = new CustomProgressBar();
			cpbrMov2.Progress = rd.RatingsMovie.r2 / 100d;
			CustomProgressBar cpbrMov3 = new CustomProgressBar();
			cpbrMov3.Progress = rd.RatingsMovie.r3 / 100d;
			CustomProgressBar cpbrMov4 = new CustomProgressBar();
			cpbrMov4.Progress = rd.RatingsMovie.r4 / 100d;

			gridMovie.Children.Add(cpbrMov1, 0, 1);
			gridMovie.Children.Add(cpbrMov2, 0, 3);
			gridMovie.Children.Add(cpbrMov3, 0, 5);
			gridMovie.Children.Add(cpbrMov4, 0, 7);

			// The movie detail grid starts hidden like the others; its tap handler brings bMovie
			// back.
			gridMovie.IsVisible = false;
			TapGestureRecognizer tapGestureRecognizergridMov = new TapGestureRecognizer();
			tapGestureRecognizergridMov.Tapped +=
				(s, e) =>
				{
					Global.WriteLines("Inside tapGestureRecognizergridMovie.");
					gridMovie.IsVisible = false;
					bMovie.IsVisible = true;
				};
			gridMovie.GestureRecognizers.Add(tapGestureRecognizergridMov);
			// Column 5, row 1 holds the movie grid and its button, below the header added at
			// column 5, row 0.
			g.Children.Add(gridMovie, 5, 1);
			g.Children.Add(bMovie, 5, 1);

			////SONGS DIVISION////SONGS DIVISION
			////SONGS DIVISION////SONGS DIVISION
			////SONGS DIVISION////SONGS DIVISION
			Label l4 = new Label();
			// From the songs category on, the header takes all its look from Global.ReviewRowTitle
			// instead of setting colors and PriorityName here as the first three headers do.
			l4.Text = " What voters think about the music ";
			l4.Style = Global.ReviewRowTitle;

			// Songs go in column 7, after column 6 is left empty as a spacer.
			g.Children.Add(l4, 7, 0);

			// Clicking the songs summary reveals gridSongs; the tap handler on gridSongs restores
			// the button.
			Button bSongs = new Button();
			bSongs.Text = getReviewRowDisplayText(rd, Global.DisplayTextType.Songs);
			bSongs.Style = Global.RatingButtonStlye;
			bSongs.Clicked +=
				(object s, EventArgs e) =>
				{
					bSongs.IsVisible = false;
					gridSongs.IsVisible = true;
				};

			gridSongs = new Grid();
			gridSongs.RowSpacing = 0;
			gridSongs.Padding = new Thickness(0, 0, 0, 0);

			// Nine rows again: four labels on even rows, four bars on odd rows, and an empty last
			// row.
			gridSongs.RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
			};

			// VotedByUser from 1 to 4 picks which music option is highlighted; 0 shows all four
			// plain, and any other value adds no labels.
			switch (rd.RatingsSongs.VotedByUser) //if 0 or 5 then do nothing - so go out.
			{
				case 0:
					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r1}% Just loved it ! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r2}% Can listen them sometime ",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r3}% Only good for movie ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r4}% Will never listen again ",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
					break;
				case 1:
					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r1}% Just loved it ! ",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 0);

					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r2}% Can listen them sometime ",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r3}% Only good for movie ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r4}% Will never listen again ",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
					break;
				case 2:
					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r1}% Just loved it ! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r2}% Can listen them sometime ",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 2);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r3}% Only good for movie ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r4}% Will never listen again ",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
					break;
				case 3:
					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r1}% Just loved it ! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r2}% Can listen them sometime ",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r3}% Only good for movie ",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 4);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r4}% Will never listen again ",
								Style = Global.ReviewRowOptions
							}
							, 0, 6);
					break;
				case 4:
					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r1}% Just loved it ! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridSongs.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsSongs.r2}% Can listen them sometime ",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r3}% Only good for movie ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridSongs.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsSongs.r4}% Will never listen again ",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 6);

					break;
			}

			// The four songs percentages become bar values in the 0–1 range, for example 75
			// becomes 0.75.
			CustomProgressBar cpbrSong1 = new CustomProgressBar();
			cpbrSong1.Progress = rd.RatingsSongs.r1 / 100d;
			CustomProgressBar cpbrSong2 = new CustomProgressBar();
			cpbrSong2.Progress = rd.RatingsSongs.r2 / 100d;
			CustomProgressBar cpbrSong3 = new CustomProgressBar();
			cpbrSong3.Progress = rd.RatingsSongs.r3 / 100d;
			CustomProgressBar cpbrSong4 = new CustomProgressBar();
			cpbrSong4.Progress = rd.RatingsSongs.r4 / 100d;

			gridSongs.Children.Add(cpbrSong1, 0, 1);
			gridSongs.Children.Add(cpbrSong2, 0, 3);
			gridSongs.Children.Add(cpbrSong3, 0, 5);
			gridSongs.Children.Add(cpbrSong4, 0, 7);

			// Hidden until bSongs is clicked.
			gridSongs.IsVisible = false;
			TapGestureRecognizer tapGestureRecognizergridSongs = new TapGestureRecognizer();
			tapGestureRecognizergridSongs.Tapped +=
				(s, e) =>
				{
					Global.WriteLines("Inside tapGestureRecognizergridSongs.");
					gridSongs.IsVisible = false;
					bSongs.IsVisible = true;
				};
			gridSongs.GestureRecognizers.Add(tapGestureRecognizergridSongs);

			// Here the button is added before the grid, the reverse of the first three categories.
			// Because only one of the two is visible at a time, this changes only which one is
			// layered on top.
			g.Children.Add(bSongs, 7, 1);
			g.Children.Add(gridSongs, 7, 1);

			////SONGS DIVISION////SONGS DIVISION

			////STORY DIVISION/////STORY DIVISION
			////STORY DIVISION/////STORY DIVISION
			////STORY DIVISION/////STORY DIVISION
			////STORY DIVISION/////STORY DIVISION
			Label l5 = new Label();
			// Story header uses the same shared title style as the songs and acting headers.
			l5.Text = " What voters think about story line ";
			l5.Style = Global.ReviewRowTitle;
			// Column 9, with column 8 empty as a spacer.
			g.Children.Add(l5, 9, 0);

			// The summary text comes from the story percentages through getReviewRowDisplayText.
			Button bStory = new Button();
			bStory.Text = getReviewRowDisplayText(rd, Global.DisplayTextType.Story);
			bStory.Style = Global.RatingButtonStlye;
			bStory.Clicked +=
				(object s, EventArgs e) =>
				{
					bStory.IsVisible = false;
					gridStory.IsVisible = true;
				};

			gridStory = new Grid();
			gridStory.RowSpacing = 0;
			gridStory.Padding = new Thickness(0, 0, 0, 0);

			// Nine equal rows with the same label and bar pattern as the other four-option grids.
			gridStory.RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
			};

			// Same rule as the other categories: 0 gives plain labels, 1 to 4 highlights the
			// matching story option, and anything else adds no labels.
			switch (rd.RatingsStory.VotedByUser) //if 0 or 5 then do nothing - so go out.
			{
				case 0:
					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r1}% Wow something new ! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r2}% Interesting ",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridStory.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsStory.r3}% Nothing new  ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r4}% Boring ",
							Style = Global.ReviewRowOptions
						}
						, 0, 6);
					break;
				case 1:
					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r1}% Wow something new ! ",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 0);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r2}% Interesting ",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridStory.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsStory.r3}% Nothing new  ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r4}% Boring ",
							Style = Global.ReviewRowOptions
						}
						, 0, 6);
					break;
				case 2:
					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r1}% Wow something new ! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r2}% Interesting ",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 2);

					gridStory.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsStory.r3}% Nothing new  ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r4}% Boring ",
							Style = Global.ReviewRowOptions
						}
						, 0, 6);
					break;
				case 3:
					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r1}% Wow something new ! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r2}% Interesting ",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridStory.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsStory.r3}% Nothing new  ",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 4);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r4}% Boring ",
							Style = Global.ReviewRowOptions
						}
						, 0, 6);
					break;
				case 4:
					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r1}% Wow something new ! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r2}% Interesting ",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridStory.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsStory.r3}% Nothing new  ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridStory.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsStory.r4}% Boring ",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 6);

					break;
			}

			// Each story percentage divided by 100d, so 10 becomes 0.1 on its bar.
			CustomProgressBar cpbrStor1 = new CustomProgressBar();
			cpbrStor1.Progress = rd.RatingsStory.r1 / 100d;
			CustomProgressBar cpbrStor2 = new CustomProgressBar();
			cpbrStor2.Progress = rd.RatingsStory.r2 / 100d;
			CustomProgressBar cpbrStor3 = new CustomProgressBar();
			cpbrStor3.Progress = rd.RatingsStory.r3 / 100d;
			CustomProgressBar cpbrSour4 = new CustomProgressBar();
			cpbrSour4.Progress = rd.RatingsStory.r4 / 100d;

			gridStory.Children.Add(cpbrStor1, 0, 1);
			gridStory.Children.Add(cpbrStor2, 0, 3);
			gridStory.Children.Add(cpbrStor3, 0, 5);
			gridStory.Children.Add(cpbrSour4, 0, 7);

			// The story grid stays hidden until bStory is clicked; tapping it hides it again.
			gridStory.IsVisible = false;
			TapGestureRecognizer tapGestureRecognizergridStory = new TapGestureRecognizer();
			tapGestureRecognizergridStory.Tapped +=
				(s, e) =>
				{
					Global.WriteLines("Inside tapGestureRecognizergridStory.");
					gridStory.IsVisible = false;
					bStory.IsVisible = true;
				};
			gridStory.GestureRecognizers.Add(tapGestureRecognizergridStory);

			// Button first, then grid, in column 9, row 1, as in the songs category.
			g.Children.Add(bStory, 9, 1);
			g.Children.Add(gridStory, 9, 1);
			////STORY DIVISION/////STORY DIVISION

			////ACTING RATING/////ACTING RATING
			////ACTING RATING/////ACTING RATING
			////ACTING RATING/////ACTING RATING
			////ACTING RATING/////ACTING RATING
			Label l6 = new Label();
			// Acting header, the last of the six categories.
			l6.Text = " How voters think about actors performance ";
			l6.Style = Global.ReviewRowTitle;
			// Column 11 is the last filled column; column 12 after it holds nothing.
			g.Children.Add(l6, 11, 0);

			// The acting summary names the most chosen performance rating.
			Button bActing = new Button();
			bActing.Text = getReviewRowDisplayText(rd, Global.DisplayTextType.Actors);
			bActing.Style = Global.RatingButtonStlye;
			bActing.Clicked +=
				(object s, EventArgs e) =>
				{
					bActing.IsVisible = false;
					gridActing.IsVisible = true;
				};

			gridActing = new Grid();
			gridActing.RowSpacing = 0;
			gridActing.Padding = new Thickness(0, 0, 0, 0);

			// Nine star rows: four option labels on rows 0, 2, 4 and 6, bars right under each, and
			// an empty row 8.
			gridActing.RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
				new RowDefinition {Height=new GridLength(1,GridUnitType.Star) },
			};

			// A value from 1 to 4 highlights the matching acting option; 0 shows all four plain;
			// other values add only the bars.
			switch (rd.RatingsActing.VotedByUser) //if 0 or 5 then do nothing - so go out.
			{
				case 0:
					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r1}% Best performance ever! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r2}% One of the best performances",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridActing.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsActing.r3}% Alright - same as usual ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r4}% Worst ever !",
							Style = Global.ReviewRowOptions
						}
						, 0, 6);
					break;
				case 1:
					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r1}% Best performance ever! ",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 0);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r2}% One of the best performances",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridActing.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsActing.r3}% Alright - same as usual ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r4}% Worst ever !",
							Style = Global.ReviewRowOptions
						}
						, 0, 6);
					break;
				case 2:
					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r1}% Best performance ever! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r2}% One of the best performances",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 2);

					gridActing.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsActing.r3}% Alright - same as usual ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r4}% Worst ever !",
							Style = Global.ReviewRowOptions
						}
						, 0, 6);
					break;
				case 3:
					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r1}% Best performance ever! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r2}% One of the best performances",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridActing.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsActing.r3}% Alright - same as usual ",
								Style = Global.ReviewRowOptionsUserSelected
							}
							, 0, 4);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r4}% Worst ever !",
							Style = Global.ReviewRowOptions
						}
						, 0, 6);
					break;
				case 4:
					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r1}% Best performance ever! ",
							Style = Global.ReviewRowOptions
						}
						, 0, 0);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r2}% One of the best performances",
							Style = Global.ReviewRowOptions
						}
						, 0, 2);

					gridActing.Children.Add(
							new Label
							{
								Text = $"{rd.RatingsActing.r3}% Alright - same as usual ",
								Style = Global.ReviewRowOptions
							}
							, 0, 4);

					gridActing.Children.Add(
						new Label
						{
							Text = $"{rd.RatingsActing.r4}% Worst ever !",
							Style = Global.ReviewRowOptionsUserSelected
						}
						, 0, 6);
					break;
			}


			// Acting percentages scaled to 0–1 for the four bars.
			CustomProgressBar cpbrAct1 = new CustomProgressBar();
			cpbrAct1.Progress = rd.RatingsActing.r1 / 100d;
			CustomProgressBar cpbrAct2 = new CustomProgressBar();
			cpbrAct2.Progress = rd.RatingsActing.r2 / 100d;
			CustomProgressBar cpbrAct3 = new CustomProgressBar();
			cpbrAct3.Progress = rd.RatingsActing.r3 / 100d;
			CustomProgressBar cpbrAct4 = new CustomProgressBar();
			cpbrAct4.Progress = rd.RatingsActing.r4 / 100d;

			gridActing.Children.Add(cpbrAct1, 0, 1);
			gridActing.Children.Add(cpbrAct2, 0, 3);
			gridActing.Children.Add(cpbrAct3, 0, 5);
			gridActing.Children.Add(cpbrAct4, 0, 7);

			// Starts hidden; bActing's click shows it and its own tap hides it again.
			gridActing.IsVisible = false;
			TapGestureRecognizer tapGestureRecognizergridActing = new TapGestureRecognizer();
			tapGestureRecognizergridActing.Tapped +=
				(s, e) =>
				{
					Global.WriteLines("Inside tapGestureRecognizergridActing.");
					gridActing.IsVisible = false;
					bActing.IsVisible = true;
				};
			gridActing.GestureRecognizers.Add(tapGestureRecognizergridActing);

			// Button and grid share column 11, row 1, the same stacking as the other categories.
			g.Children.Add(bActing, 11, 1);
			g.Children.Add(gridActing, 11, 1);
			/////ACTING RATING///////ACTING RATING
			/////ACTING RATING///////ACTING RATING
			/////ACTING RATING///////ACTING RATING
			/////ACTING RATING///////ACTING RATING
		}
		/// <summary>
		/// Opens the AddRating page as a modal over the current main page for the given id and
		/// title. Application.Current.MainPage must already be set for the push to work.
		/// </summary>
		private async Task LoadAddRating(int id, string s)
		{
			Global.WriteLines("Going to load Rating:" + s);
			// The title is stored globally before the page is created and pushed, so code that
			// reads Global.CurrentMovieTitle while AddRating is built sees this movie.
			Global.CurrentMovieTitle = s;
			// Awaiting the push means the returned Task finishes only once the modal navigation
			// call itself has completed.
			await Application.Current.MainPage.Navigation.PushModalAsync(new AddRating(id, s));
		}

		/// <summary>
		/// Builds the summary text for one category: the largest of its percentages followed by the
		/// text of the option that holds it. A displayTextType that matches no branch returns the
		/// empty string.
		/// </summary>
		private string getReviewRowDisplayText(RatingData rd, Global.DisplayTextType displayTextType)
		{
			// Each branch first appends only the option text and then puts the number in front. If
			// no option equals the maximum, the result is just the number.
			string retVal = string.Empty;

			// For recommendation, the maximum is taken over all four values r1 to r4 from
			// MoreMath.Max and written to the log before the option is picked.
			if (displayTextType == Global.DisplayTextType.Recommendation)
			{
				//r1,r2,r3,r4

				int maxRecommendation = MoreMath.Max(rd.RatingsRecommendation.r1, rd.RatingsRecommendation.r2, rd.RatingsRecommendation.r3, rd.RatingsRecommendation.r4);
				Global.WriteLines("The max value for recomm is: " + maxRecommendation);
				// The checks run from r1 to r4 and stop at the first equal value, so ties go to
				// the lower-numbered option. For example, r1=20, r2=40, r3=40, r4=0 gives "One
				// time watch", not the r3 text.
				if (maxRecommendation == rd.RatingsRecommendation.r1)//Must watch
				{
					retVal += "% Must Watch";
				}
				else if (maxRecommendation == rd.RatingsRecommendation.r2)//One time watch
				{
					retVal += "% One time watch";
				}
				else if (maxRecommendation == rd.RatingsRecommendation.r3)//Watch only if you have nothing else to do
				{
					retVal += "% Watch only if you have nothing else to do";
				}
				else if (maxRecommendation == rd.RatingsRecommendation.r4)//Don't even dare
				{
					retVal += "% Don't even dare !";
				}
				// int plus string concatenates, so a maximum of 52 with "% Must Watch" becomes
				// "52% Must Watch".
				retVal = maxRecommendation + retVal;
			}
			else if (displayTextType == Global.DisplayTextType.Expectation)
			{
				//r1,r2,r3
				int maxExpectation = MoreMath.Max(rd.RatingsExpectation.r1, rd.RatingsExpectation.r2, rd.RatingsExpectation.r3);
				// Expectation has only three values, so its maximum and its checks cover r1 to r3
				// only.
				Global.WriteLines("The max value for expection is: " + maxExpectation);
				// The summary says "Above Expectation" and "Below Expectation", longer than the
				// "Above" and "Below" labels in the detail grid.
				if (maxExpectation == rd.RatingsExpectation.r1)
				{
					retVal += "% Above Expectation";
				}
				else if (maxExpectation == rd.RatingsExpectation.r2)
				{
					retVal += "% At par";
				}
				else if (maxExpectation == rd.RatingsExpectation.r3)
				{
					retVal += "% Below Expectation";
				}

				// For example, r1=30, r2=50, r3=20 gives "50% At par".
				retVal = maxExpectation + retVal;
			}
			else if (displayTextType == Global.DisplayTextType.MovieTimeline)
			{
				//r1,r2,r3,r4
				int maxMovie = MoreMath.Max(rd.RatingsMovie.r1, rd.RatingsMovie.r2, rd.RatingsMovie.r3, rd.RatingsMovie.r4);
				Global.WriteLines("The max value for movie is: " + maxMovie);
				// Timeline ties also go to the earlier option: r1=r4=35 picks "First half & Second
				// half".
				if (maxMovie == rd.RatingsMovie.r1)
				{
					retVal += "% First half & Second half";
				}
				else if (maxMovie == rd.RatingsMovie.r2)
				{
					retVal += "% Only first half";
				}
				else if (maxMovie == rd.RatingsMovie.r3)
				{
					retVal += "% Only second Half";
				}
				else if (maxMovie == rd.RatingsMovie.r4)
				{
					retVal += "% None";
				}
				retVal = maxMovie + retVal;
			}
			else if (displayTextType == Global.DisplayTextType.Songs)
			{
				//r1,r2,r3,r4
				int maxSong = MoreMath.Max(rd.RatingsSongs.r1, rd.RatingsSongs.r2, rd.RatingsSongs.r3, rd.RatingsSongs.r4);
				Global.WriteLines("The max value for songs is: " + maxSong);
				// Songs follow the same first-match order; a 25/25/25/25 split shows "25% Just
				// loved it !".
				if (maxSong == rd.RatingsSongs.r1)
				{
					retVal += "% Just loved it !";
				}
				else if (maxSong == rd.RatingsSongs.r2)
				{
					retVal += "% Can listen them sometime";
				}
				else if (maxSong == rd.RatingsSongs.r3)
				{
					retVal += "% Only good for movie";
				}
				else if (maxSong == rd.RatingsSongs.r4)
				{
					retVal += "% Will never listen again";
				}
				retVal = maxSong + retVal;
			}
			else if (displayTextType == Global.DisplayTextType.Story)
			{
				//r1,r2,r3,r4
				int maxStory = MoreMath.Max(rd.RatingsStory.r1, rd.RatingsStory.r2, rd.RatingsStory.r3, rd.RatingsStory.r4);
				Global.WriteLines("The max value for story is: " + maxStory);
				// Story ties go to the earlier option too, so "Wow something new !" wins any tie
				// it is part of.
				if (maxStory == rd.RatingsStory.r1)
				{
					retVal += "% Wow something new !";
				}
				else if (maxStory == rd.RatingsStory.r2)
				{
					retVal += "% Interesting";
				}
				else if (maxStory == rd.RatingsStory.r3)
				{
					retVal += "% Nothing new";
				}
				else if (maxStory == rd.RatingsStory.r4)
				{
					retVal += "% Boring";
				}
				retVal = maxStory + retVal;
			}
			else if (displayTextType == Global.DisplayTextType.Actors)
			{
				//r1,r2,r3,r4
				int maxActing = MoreMath.Max(rd.RatingsActing.r1, rd.RatingsActing.r2, rd.RatingsActing.r3, rd.RatingsActing.r4);
				Global.WriteLines("The max value for Acting is: " + maxActing);
				// Acting checks run r1 to r4 in order. The texts for r1 to r3 end with a space,
				// which stays at the end of the returned string.
				if (maxActing == rd.RatingsActing.r1)
				{
					retVal += "% Best performance ever! ";
				}
				else if (maxActing == rd.RatingsActing.r2)
				{
					retVal += "% One of the best performances ";
				}
				else if (maxActing == rd.RatingsActing.r3)
				{
					retVal += "% Alright - same as usual ";
				}
				else if (maxActing == rd.RatingsActing.r4)
				{
					retVal += "% Worst ever !";
				}
				retVal = maxActing + retVal;
			}

			// Each branch prepends its maximum, so whenever a category matched, the returned
			// string starts with the winning percentage.
			return retVal;
		}
	}
}
