/*
 * Runs a six-step rating questionnaire for one movie in a modal page and submits the answers. The
 * constructor seeds a question model at step 1 of 6 and builds the page through Body() and
 * LoadQuestion(). Those methods keep the option buttons, labels and grid in fields so that
 * LoadNextQuestion can change them in place. Each option tap stores its number in the SubmitRating
 * field for the current step and animates to the next question. After step 6 the page submits,
 * reloads the shared lists and shows a verdict summary with a share action. It also rewires the
 * close button so that closing refreshes the list views.
 */
using System;
using System.Threading.Tasks;
using Plugin.Share;
using Akavache;
using MovieApp.Abstraction;
using MovieApp.Common;
using MovieApp.Model;
using Plugin.Share.Abstractions;
using Xamarin.Forms;

namespace MovieApp
{
	//This Page is to submit for movie
	public class AddRatingLayout : ContentPage
	{
		EventHandler button1Event;
		Grid g;
		/// <summary>
		/// Holds the current step, the total and the question text that lQuestionText is bound to.
		/// It also collects every tapped option as a "n;" string in Answer.
		/// </summary>
		QuestionViewModel qVieModel;

		Button button1, button2, button3, button4, buttonRate,buttonShare;
		/// <summary>
		/// Gets one answer per step from LoadNextQuestion and is sent as the payload after step 6;
		/// it also feeds the verdict summary.
		/// </summary>
		SubmitRating submitRating;

		/// <summary>
		/// l shows the "current / total" progress. lyourreview, lUserVerdict and labelShare stay
		/// hidden until a submission succeeds.
		/// </summary>
		Label lll, l, lUserVerdict,lyourreview,labelShare;
		StackLayout sl;
		Button closeButton;
		string movieTitle;
		Label lQuestionText;
		Image bgImage, bgImagestripe,imageShare;

		/// <summary>
		/// Maps a step number from 1 to 6 to the Global string used as that step's question text.
		/// Any other number gives a placeholder string.
		/// </summary>
		string getCurrentQuestionText(int i)
		{
			switch (i)
			{
				case 1:
					return Global.RQ;
				case 2:
					return Global.EQ;
				case 3:
					return Global.MQ;
				case 4:
					return Global.SQ;
				case 5:
					return Global.STQ;
				case 6:
					return Global.AQ;
				default:
					return "QUEST NOT VALID";
			}
		}

		/// <summary>
		/// The id and the device id go into the submission payload, and the title is kept for the
		/// share text. qVieModel must be set up before Body() runs, because Body() and
		/// LoadQuestion() read CurrentQNo and TotalQNo.
		/// </summary>
		public AddRatingLayout(int id, string title)
		{
			movieTitle = title;
			submitRating = new SubmitRating();
			submitRating.MovieID = id;
			submitRating.DeviceID = Global.DeviceID;
			qVieModel = new QuestionViewModel();
			qVieModel.QuestionText = getCurrentQuestionText(1);
			qVieModel.CurrentQNo = 1;
			qVieModel.TotalQNo = 6;
			Global.WriteLines("Inside AddRating(p,i);");
			Global.WriteLines("p:" + Global.CurrentMovieTitle);
			StackLayout mainStackLayout = new StackLayout();
			mainStackLayout.BackgroundColor = Color.Black;
			

			closeButton = new Button { Text = "CLOSE", Style = Global.CloseButtonStyle };
			closeButton.IsVisible = true;


			closeButton.Clicked+= CloseButton_Clicked;
			mainStackLayout.Children.Add(closeButton);
			// Order of children: close button on top, the questionnaire body in the middle, the ad
			// banner at the bottom.
			mainStackLayout.Children.Add(Body());

			AdmobBannerView b = new AdmobBannerView(Global.AdmobBannerAdId);
			mainStackLayout.Children.Add(b);
			mainStackLayout.Spacing = 0;
			mainStackLayout.Padding = new Thickness(10, 0, 10, 0);

			// The ScrollView lets the fixed-height grid rows scroll on short screens.
			Content = new ScrollView() { Content = mainStackLayout };
		}

		void CloseButton_Clicked(Object sender, EventArgs e)
		{
			// Closes the modal without refreshing any list. This handler is detached once a
			// submission finishes or fails.
			Application.Current.MainPage.Navigation.PopModalAsync();
		}

		//Body
		View Body()
		{
			Global.WriteLines("inside Body()");
			sl = new StackLayout();
			sl.Orientation = StackOrientation.Vertical;
			sl.VerticalOptions = LayoutOptions.StartAndExpand;
			sl.HorizontalOptions = LayoutOptions.Center;
			sl.Spacing = 15;
			sl.Padding = new Thickness(10, 10, 10, 10);

			l = new Label
			{					
				VerticalOptions = LayoutOptions.StartAndExpand,
				VerticalTextAlignment = TextAlignment.Start,
				FontSize = 25,
				FontAttributes = FontAttributes.Bold,
				TextColor = Global.PinkColour,
				HorizontalTextAlignment=TextAlignment.Center
			};
			// Starts as "1 / 6". LoadNextQuestion rewrites it after each step.
			l.Text = String.Format("{0} / {1}", qVieModel.CurrentQNo,qVieModel.TotalQNo);
				

			lQuestionText = new Label{ 
				Text = Global.CurrentMovieTitle , VerticalTextAlignment = TextAlignment.Center,
				FontSize = 25,
				FontAttributes = FontAttributes.Bold,
				TextColor = Global.PinkColour,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center
			};
			// The binding replaces the movie-title text set above with QuestionText, so later
			// changes to the model's QuestionText update this label.
			lQuestionText.SetBinding(Label.TextProperty, "QuestionText");
			lQuestionText.BindingContext = qVieModel;


			// A blank one-unit-high label with a dark background serves as a horizontal divider.
			Label hr = new Label { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand,BackgroundColor=Color.FromRgb(42,42,42),HeightRequest=1};
			lll = new Label{ Text = "(Select one option from above)", TextColor=Color.Black, HorizontalOptions=LayoutOptions.CenterAndExpand};

			sl.Children.Add(lQuestionText);
			sl.Children.Add(hr);

			sl.Children.Add(LoadQuestion());
			return sl;
		}

		public Grid LoadQuestion()
		{
			// Two equal star columns and five rows: four 60-unit rows for the options and one
			// 200-unit row for the progress label.
			g = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition {Width = new GridLength(0.5,GridUnitType.Star)},
					new ColumnDefinition {Width = new GridLength(0.5,GridUnitType.Star)}
				},
				RowDefinitions =
				{
					new RowDefinition{Height=new GridLength(60)},
					new RowDefinition{Height=new GridLength(60)},
					new RowDefinition{Height=new GridLength(60)},
					new RowDefinition{Height=new GridLength(60)},
					new RowDefinition{Height=new GridLength(200)}
				}
			};

			Global.WriteLines("Loading Question: " + qVieModel.CurrentQNo);
			button1 = new Button{Text=Global.RO1 ,HeightRequest=60,Style = Global.ButtonStyle};
			// Each option handler first appends its number to Answer and then awaits
			// LoadNextQuestion with that number. For example, tapping button 3 on step 2 adds "3;"
			// and sets Expectation to 3.
			button1Event = async (e, o) =>
			{
				qVieModel.Answer += "1;";
				await LoadNextQuestion(1);

			};
			button1.Clicked += button1Event;
			button2 = new Button{Text=Global.RO2,HeightRequest=60, Style = Global.ButtonStyle };
			button2.Clicked += async (e, o) =>
			{
				qVieModel.Answer += "2;";
				await LoadNextQuestion(2);

			};
			button3 = new Button{Text=Global.RO3,HeightRequest=60, Style = Global.ButtonStyle };
			button3.Clicked += async (e, o) =>
			{
				qVieModel.Answer += "3;";
				await LoadNextQuestion(3);

			};
			button4 = new Button{Text=Global.RO4 ,HeightRequest=60, Style = Global.ButtonStyle};
			button4.Clicked += async (e, o) =>
			{
				qVieModel.Answer += "4;";
				await LoadNextQuestion(4);

			};

			lyourreview = new Label { 

				BackgroundColor = Color.Black, Text = "Your Review", VerticalTextAlignment = TextAlignment.Center,
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				TextColor = Global.PinkColour,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				IsVisible=false
			};

			lUserVerdict = new Label{VerticalOptions=LayoutOptions.FillAndExpand ,IsVisible=false, HorizontalTextAlignment=TextAlignment.Center, VerticalTextAlignment=TextAlignment.Start, FontSize=Device.GetNamedSize(NamedSize.Medium, typeof(Label)), TextColor=Color.White };


			labelShare = new Label { TextColor = Global.PinkColour, Text = "Share your review now !",VerticalOptions=LayoutOptions.CenterAndExpand,HorizontalOptions=LayoutOptions.EndAndExpand,HorizontalTextAlignment=TextAlignment.Center,IsVisible=false};
			imageShare = new Image { Source="share.png",HeightRequest=50,WidthRequest=50,HorizontalOptions=LayoutOptions.StartAndExpand ,IsVisible=false};

			// Tapping the share icon starts ShareButton_Clicked. The icon is only visible after a
			// successful submission.
			var tapGestureRecognizerimageShare = new TapGestureRecognizer();
			tapGestureRecognizerimageShare.Tapped += (s, ee) => {
				// handle the tap
				Global.WriteLines("Inside tapGestureRecognizerimageShare.");
				ShareButton_Clicked();
			};
			imageShare.GestureRecognizers.Add(tapGestureRecognizerimageShare);



			g.Children.Clear();
			bgImage = new Image
			{

				Aspect = Aspect.AspectFit,
				Source = ImageSource.FromFile("votebg.png")
			};


			bgImagestripe = new Image
			{

				Aspect = Aspect.AspectFit,
				Source = ImageSource.FromFile("votebgstripe.png"),IsVisible=false
			};


			// Both background images span all 2×5 cells. Only one of them is visible at a time;
			// the striped one replaces the plain one after submission.
			g.Children.Add(bgImage,0,0);
			Grid.SetColumnSpan(bgImage,2);
			Grid.SetRowSpan(bgImage,5);

			g.Children.Add(bgImagestripe,0,0);
			Grid.SetColumnSpan(bgImagestripe,2);
			Grid.SetRowSpan(bgImagestripe,5);




			g.Children.Add(lyourreview,0,0);
			Grid.SetColumnSpan(lyourreview,2);

			g.Children.Add(lUserVerdict, 0, 1);
			Grid.SetColumnSpan(lUserVerdict, 2);
			Grid.SetRowSpan(lUserVerdict, 2);



			// The share label and icon sit in row 3, the same row as button4, and the verdict
			// covers rows 1–2 under the buttons. These cells only avoid clashing because the
			// review widgets stay hidden until the option buttons are hidden.
			g.Children.Add(labelShare,0,3);
			g.Children.Add(imageShare,1,3);

			g.Children.Add(button1, 1, 0);
			g.Children.Add(button2, 1, 1);
			g.Children.Add(button3, 1, 2);
			g.Children.Add(button4, 1, 3);
			g.Children.Add(l, 1, 4);
			return g;
		}

		/// <summary>
		/// Uses the verdict text assembled after submission. Any exception from the share call is
		/// logged, not thrown, which matters because the method is async void.
		/// </summary>
		async void ShareButton_Clicked()
		{
			try
			{
				await CrossShare.Current.Share(new ShareMessage { 
					Title = "LorleTra - " + movieTitle + " - Review",
					Text = "LorleTra - My review on film '" + movieTitle + "' is " + lUserVerdict.Text,
					Url="Leave review on your latest film! Earn points, badges and much more! Install the app now! https://play.google.com/store/apps/details?id=com.lorletra.android" 
				});
			}
			catch (Exception ex)
			{
				Global.WriteException(ex);
			}
		}



		public async Task LoadNextQuestion(int prevAnswer)
		{
			// Disabling all four options first stops extra taps during the animations from
			// recording more answers or skipping steps.
			button1.IsEnabled = button2.IsEnabled = button3.IsEnabled = button4.IsEnabled = false;

			// Stores the tapped number in the payload field for the current step, before the step
			// counter moves on.
			if (qVieModel.CurrentQNo == 1)
				submitRating.Recommended = prevAnswer;
			else if (qVieModel.CurrentQNo == 2)
				submitRating.Expectation = prevAnswer;
			else if (qVieModel.CurrentQNo == 3)
				submitRating.MoviePart = prevAnswer;
			else if (qVieModel.CurrentQNo == 4)
				submitRating.Songs = prevAnswer;
			else if (qVieModel.CurrentQNo == 5)
				submitRating.Story = prevAnswer;
			else if (qVieModel.CurrentQNo == 6)
				submitRating.Acting = prevAnswer;

			// Steps 1–5 advance to the next question. Step 6 falls through to submission.
			if (qVieModel.CurrentQNo < qVieModel.TotalQNo)
			{

				Global.WriteLines("Going to loadNextQuestion()");
				// Shrinks the body to zero, swaps the texts while it is hidden, and then scales it
				// back to full size.
				await sl.ScaleTo(0, 300, Easing.CubicOut);

				qVieModel.CurrentQNo++;
				l.Text = String.Format("{0} / {1}", qVieModel.CurrentQNo,qVieModel.TotalQNo);


				if (qVieModel.CurrentQNo == 2 )
				{
					button1.Text = Global.EO1;
					button2.Text = Global.EO2;
					button3.Text = Global.EO3;
					// Step 2 offers three options, so the fourth button is collapsed to zero
					// height. Step 3 restores it to 60, and steps 4–6 rely on that restore.
					button4.HeightRequest = 0;
				}
				else if ( qVieModel.CurrentQNo == 3 )
				{
					button1.Text = Global.MO1;
					button2.Text = Global.MO2;
					button3.Text = Global.MO3;
					button4.Text = Global.MO4;
					button4.HeightRequest = 60;
				}
				else if (qVieModel.CurrentQNo  == 4 )
				{
					button1.Text = Global.SO1;
					button2.Text = Global.SO2;
					button3.Text = Global.SO3;
					button4.Text = Global.SO4;
				}
				else if ( qVieModel.CurrentQNo  == 5 )
				{
					button1.Text = Global.STO1;
					button2.Text = Global.STO2;
					button3.Text = Global.STO3;
					button4.Text = Global.STO4;
				}
				else if (qVieModel.CurrentQNo == 6 )
				{
					button1.Text = Global.AO1;
					button2.Text = Global.AO2;
					button3.Text = Global.AO3;
					button4.Text = Global.AO4;
				}
				// Updating QuestionText refreshes lQuestionText through the binding.
				qVieModel.QuestionText = getCurrentQuestionText(qVieModel.CurrentQNo);
				await sl.ScaleTo(1, 300, Easing.CubicIn);
				button1.IsEnabled = button2.IsEnabled = button3.IsEnabled = button4.IsEnabled = true;

			}
			else
			{
				await sl.ScaleTo(0, 300, Easing.CubicOut);
				// The close button stays disabled while the vote is saved, so the modal cannot be
				// dismissed mid-request.
				closeButton.IsEnabled = false;
				qVieModel.QuestionText = "Please wait while we save your vote...";
				button1.IsVisible = button2.IsVisible = button3.IsVisible = button4.IsVisible = false;
				lll.IsVisible = l.IsVisible = false;

				await sl.ScaleTo(1, 300, Easing.CubicIn);

				try
				{
					//show waiting...
					closeButton.IsEnabled = false;
					// Submits first, then reloads the main data, and also reloads search results
					// when a search term is non-empty. Any failure in these steps goes to the
					// catch block below.
					await Global.SubmitDataAsync<SubmitRating>(submitRating, Global.SubmitType.Rating);
					await Global.LoadData();
					if (Global.SearchTerm != null && Global.SearchTerm.Length > 0)
					{
						await Global.LoadSearchData(Global.SearchTerm);
					}
					closeButton.IsEnabled = true;
					qVieModel.QuestionText = "Thank you !";


					// Builds the summary by concatenating the verdict text for each of the six
					// stored answers, in question order.
					lUserVerdict.Text = Global.getUserVerdictText(Global.RatingList.Recommendation, submitRating.Recommended);
					lUserVerdict.Text += Global.getUserVerdictText(Global.RatingList.Expectation, submitRating.Expectation);
					lUserVerdict.Text += Global.getUserVerdictText(Global.RatingList.Movie, submitRating.MoviePart);
					lUserVerdict.Text += Global.getUserVerdictText(Global.RatingList.Songs, submitRating.Songs);
					lUserVerdict.Text += Global.getUserVerdictText(Global.RatingList.Story, submitRating.Story);
					lUserVerdict.Text += Global.getUserVerdictText(Global.RatingList.Acting, submitRating.Acting);

					// Shows the review, verdict and share widgets in the cells the hidden option
					// buttons left free.
					lyourreview.IsVisible = true;
					lUserVerdict.IsVisible = true;

					imageShare.IsVisible = true;
					labelShare.IsVisible = true;

					bgImage.IsVisible = false;
					bgImagestripe.IsVisible = true;

					// Removing the method-group handler and adding this lambda makes close, after
					// success, point the list views at the refreshed collections before popping
					// the modal.
					closeButton.Clicked -= CloseButton_Clicked;
					closeButton.Clicked += async (o, e) =>
					{
						//to be called when submitted

						Global.listView.ItemsSource = Global.currentRatingDatas;
						Global.listViewSearch.ItemsSource = Global.NEWcurrentSearchDatas;
						await Application.Current.MainPage.Navigation.PopModalAsync();
					};




				}
				catch (Exception ex)
				{
					// On failure the handler is still swapped, but the new one only pops the modal
					// and leaves the list sources alone.
					Global.WriteNetworkException(ex);
					qVieModel.QuestionText = "Oops... Something went wrong !! Please check your internet connection and try again.";
					closeButton.IsEnabled = true;
					closeButton.Clicked -= CloseButton_Clicked;
					closeButton.Clicked += async (o, e) =>
					{
						await Application.Current.MainPage.Navigation.PopModalAsync();
					};
				}
			}
		}
	}
}
