/*
 * Runs a six-question multiple-choice rating for one movie, stores each choice in a SubmitRating,
 * then submits it and reloads data. The constructor sets the view model to question 1 of 6 and
 * builds a header and a body. The question label is bound to the view model, so setting
 * QuestionText updates the screen. Each of the four buttons appends its number to Answer and calls
 * LoadNextQuestion. That method writes the choice into the field for the current question, then
 * either relabels the same buttons for the next question or, after question six, hides them,
 * submits, and turns button1 into an OK button that pops the modal.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using System.Threading.Tasks;
using MovieApp.Common;
using MovieApp.Model;
using System.Reactive.Linq;
using System.Reactive;
using Akavache;

namespace MovieApp
{
    public class AddRating : ContentPage
    {
        /// <summary>
        /// Kept in a field so it can be detached from button1.Clicked when button1 becomes the OK
        /// button; the other three handlers are anonymous and stay attached.
        /// </summary>
        EventHandler button1Event;
        Grid g;

        /// <summary>
        /// Shared state: CurrentQNo chooses which SubmitRating field gets an answer and which
        /// labels are shown, and QuestionText feeds the bound question label.
        /// </summary>
        QuestionViewModel qVieModel;

        Button button1;
        Button button2;
        Button button3;
        Button button4;

        /// <summary>
        /// Collects one value per question and is sent only once, after the last answer.
        /// </summary>
        SubmitRating submitRating;

        /// <summary>
        /// l shows progress as "current / total" and sits in the last grid row.
        /// </summary>
        Label lll, l;
        /// <summary>
        /// layout is the page root; sl is the body that is scaled out and back in around every
        /// question change.
        /// </summary>
        StackLayout layout;
        StackLayout sl;

        string movieTitle;

        Label lQuestionText;

        /// <summary>
        /// Maps question numbers 1 to 6 to their text; for example, 4 gives the music question, and
        /// any other number returns a fixed invalid-number message.
        /// </summary>
        string getCurrentQuestionText(int i)
        {
            if (i == 1)
                return "How would you recommend it? ";
            else if (i == 2)
                return "How well did it meet your expectation ? ";
            else if (i == 3)
                return "Which part of the movie you enjoyed the most ? ";
            else if (i == 4)
                return "How was the music ? ";
            else if (i == 5)
                return "What do you think about story line ? ";
            else if (i == 6)
                return "How was the acting like ? ";
            else
                return "QUEST NO INVALID";
        }

        /// <summary>
        /// The id becomes MovieID and the device id comes from Global; the view model must be
        /// filled before Body() runs, because Body reads CurrentQNo and binds to QuestionText.
        /// </summary>
        public AddRating(int id, string title)
        {
            movieTitle = title;

            submitRating = new SubmitRating();
            submitRating.MovieID = id;
            submitRating.DeviceID = Global.DeviceID;

            qVieModel = new QuestionViewModel();
            qVieModel.QuestionText = getCurrentQuestionText(1);
            qVieModel.CurrentQNo = 1;
            // TotalQNo is the bound LoadNextQuestion compares against to decide between advancing
            // and submitting.
            qVieModel.TotalQNo = 6;

            Global.WriteLines("Inside AddRating(p,i);"); 
            Global.WriteLines("p:"+ Global.CurrentMovieTitle);

            this.BackgroundImage = "votebg.png";

            Title = "Add Rating";
            layout = new StackLayout
            {
                Children = {
                                CreateHeader(),
                                Body()
                            },
                Spacing = 0
            };
            layout.Padding = new Thickness(10, 0, 10, 0);

            Content = layout;
           
        }

        private View Body()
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
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                TextColor = Global.PinkColour,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // Starts as "1 / 6" and is rewritten by LoadNextQuestion after each increment.
            l.Text = string.Format("{0} / {1}", qVieModel.CurrentQNo, qVieModel.TotalQNo);

            lQuestionText = new Label
            {
                Text = Global.CurrentMovieTitle,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                TextColor = Global.PinkColour,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // Once BindingContext is assigned below, the binding replaces the movie-title text set
            // above with QuestionText.
            lQuestionText.SetBinding(Label.TextProperty, "QuestionText");
            lQuestionText.BindingContext = qVieModel;

            // A 1-unit-high black label that acts as a divider under the question.
            Label spacer = new Label
            {
                Text = " ",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                HeightRequest = 1
            };

            lll = new Label
            {
                Text = "(Select one option from above)",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            sl.Children.Add(lQuestionText);

            sl.Children.Add(spacer);          
           
            sl.Children.Add(LoadQuestion());

            return sl;
        }

        /// <summary>
        /// Builds a 2-by-5 grid with every child in column 1, so column 0 stays as empty half-width
        /// space; buttons fill rows 0 to 3 and the progress label fills row 4. The buttons are
        /// created once; later questions only change their text and visibility.
        /// </summary>
        public Grid LoadQuestion()
        {
                       
                g = new Grid();
		        g.ColumnDefinitions = new ColumnDefinitionCollection
		      {
		         new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
		         new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) } 
		      };
	            g.RowDefinitions = new RowDefinitionCollection
	            {
	               new RowDefinition {Height = new GridLength(1, GridUnitType.Star) },
	               new RowDefinition {Height = new GridLength(1, GridUnitType.Star) },
	                new RowDefinition {Height = new GridLength(1, GridUnitType.Star) },
					new RowDefinition {Height = new GridLength(1, GridUnitType.Star) },
	                new RowDefinition {Height = new GridLength(1, GridUnitType.Star) }

	            };

                Global.WriteLines("Loading Question: "+qVieModel.CurrentQNo);
                
                button1 = new Button { Text = "Must Watch",HeightRequest = 50, Style =Global.ButtonStyle };
                
                button1Event = async (object e, EventArgs o) =>
                {
                    // Answer grows by one entry per tap, e.g. picks 1, 3, 2 give "1;3;2;".
                    qVieModel.Answer += "1;";
                    await LoadNextQuestion(1);
                };
                button1.Clicked += button1Event;
                button2 = new Button { Text = "One time watch", HeightRequest = 50, Style = Global.ButtonStyle };
                button2.Clicked += async (object e, EventArgs o) => 
                                    { 
                                        qVieModel.Answer += "2;";                                       
                                        await LoadNextQuestion(2);
                                    };

                button3 = new Button { Text = "Watch only if you have nothing else to do", HeightRequest = 50, Style = Global.ButtonStyle };
                button3.Clicked += async (object e, EventArgs o) =>
                                    { 
                                        qVieModel.Answer += "3;";                                       
                                        await LoadNextQuestion(3);
                                    };

                button4 = new Button { Text = "Don't even dare !", HeightRequest = 50, Style = Global.ButtonStyle };
                button4.Clicked += async (object e, EventArgs o) =>
                                    { 
                                        qVieModel.Answer += "4;";                                       
                                        await LoadNextQuestion(4);
                                    };

                g.Children.Clear();
                g.Children.Add(button1,1,0);
                g.Children.Add(button2,1,1);
                g.Children.Add(button3,1,2);
                g.Children.Add(button4,1,3);
                g.Children.Add(l,1,4);
            return g;
        }

        /// <summary>
        /// prevAnswer is the tapped button's number (1 to 4). It is stored against the question
        /// still in CurrentQNo before that number is incremented.
        /// </summary>
        public async Task LoadNextQuestion(int prevAnswer)
        {
            // Disabling first means taps during the awaited animations cannot start a second run
            // for the same question.
            button1.IsEnabled = button2.IsEnabled = button3.IsEnabled = button4.IsEnabled = false;
            //update result 
            if (qVieModel.CurrentQNo == 1)
            {
                // The field chosen follows the question number, e.g. on question 3, tapping button
                // 2 sets MoviePart to 2.
                submitRating.Recommended = prevAnswer;
            }
            else if (qVieModel.CurrentQNo == 2)
            {
                submitRating.Expectation = prevAnswer;
            }
            else if (qVieModel.CurrentQNo == 3)
            {
                submitRating.MoviePart = prevAnswer;
            }
            else if (qVieModel.CurrentQNo == 4)
            {
                submitRating.Songs = prevAnswer;
            }
            else if (qVieModel.CurrentQNo == 5)
            {
                submitRating.Story = prevAnswer;
            }
            else if (qVieModel.CurrentQNo == 6)
            {
                submitRating.Acting = prevAnswer;
            }
            

            // After the sixth answer, CurrentQNo equals TotalQNo, so control goes to the submit
            // branch instead.
            if (qVieModel.CurrentQNo < qVieModel.TotalQNo)
            {
                Global.WriteLines("Going to loadNextQuestion()");

                // Scales the body to 0 over 300 ms so the labels change while hidden, then scales
                // it back to 1 below.
                await sl.ScaleTo(0, 300, Easing.CubicOut);

                qVieModel.CurrentQNo++;
                l.Text = string.Format("{0} / {1}", qVieModel.CurrentQNo, qVieModel.TotalQNo);
                if (qVieModel.CurrentQNo == 2)
                {
                    button1.Text = "Above Expectation";
                    button2.Text = "At Par";
					button3.Text = "Below Expectation";
					                   
                        // Question 2 has only three options, so button4 is hidden; question 3
                        // shows it again, and questions 4 to 6 leave it visible.
                        button4.IsVisible = false;
                    
                }
                else if (qVieModel.CurrentQNo == 3)
                {
                    button1.Text = "First half & Second half";
                    button2.Text = "Only first half";
                    button3.Text = "Only second half";
                    button4.Text = "None";
                    button4.IsVisible = true;
                }
                else if (qVieModel.CurrentQNo == 4)
                {
                    button1.Text = "Just loved it ! ";
                    button2.Text = "Can listen them sometime ";
                    button3.Text = "Only good for movie ";
                    button4.Text = "Will never listen again ";
                }
                else if (qVieModel.CurrentQNo == 5)
                {
                    button1.Text = "Something new ! ";
                    button2.Text = "Interesting ";
                    button3.Text = "Nothing new ";
                    button4.Text = "Boring ";
                }
                else if (qVieModel.CurrentQNo == 6)
                {
                    button1.Text = "Best performance ever ! ";
                    button2.Text = "One of the best performances ";
                    button3.Text = "Alright - same as usual ";
                    button4.Text = "Worst ever ! ";
                }
                // Updates the bound label with the text for the new question number.
                qVieModel.QuestionText = getCurrentQuestionText(qVieModel.CurrentQNo);

                await sl.ScaleTo(1, 300, Easing.CubicIn);
                // Buttons come back only after the scale-in animation has finished.
                button1.IsEnabled = button2.IsEnabled = button3.IsEnabled = button4.IsEnabled = true;

            }
            //complete
            else
            {

                layout.GestureRecognizers.Clear();

                // Hides the body, swaps the question text for a wait message and hides all four
                // buttons and both labels, then scales back in to show only that message.
                await sl.ScaleTo(0, 300, Easing.CubicOut);
                qVieModel.QuestionText = "Please wait while we save your vote...";
                button1.IsVisible = false;
                button2.IsVisible = false;
                button3.IsVisible = false;
                button4.IsVisible = false;
                lll.IsVisible = false;
                l.IsVisible = false;
                await sl.ScaleTo(1, 300, Easing.CubicIn);

                try
                {
                    // Sends the collected rating, then reloads data; if either call throws, the
                    // catch block shows the connection message instead of success.
                    await Global.SubmitDataAsync<SubmitRating>(submitRating, Global.SubmitType.Rating);
                    await Global.LoadData();

                    qVieModel.QuestionText = "Success !";
                    button1.Text = "OK";
                    // Without removing the answer handler, tapping OK would append to Answer and
                    // rerun LoadNextQuestion with CurrentQNo still 6, submitting again.
                    button1.Clicked -= button1Event;
                    // On success the modal is popped with animation; the error path below pops it
                    // with the default call.
                    button1.Clicked += async (object o, EventArgs e) => { await App.Current.MainPage.Navigation.PopModalAsync(true); };
                    button1.IsVisible = button1.IsEnabled = true;
                }
                catch(Exception exc)
                {
                    Global.WriteNetworkException(exc);
                    qVieModel.QuestionText = "Oops... Something went wrong !! Please check your internet connection and try again.";
                    button1.Text = "OK";
                    button1.Clicked -= button1Event;
                    button1.Clicked += async (object o, EventArgs e) => { await App.Current.MainPage.Navigation.PopModalAsync(); };
                    button1.IsVisible = button1.IsEnabled = true;
                }
                
            }
        }

        /// <summary>
        /// Builds a 50-high horizontal bar holding three images placed at start, centre and end.
        /// </summary>
        public Xamarin.Forms.Layout CreateHeader()
        {   
           
            var header = new StackLayout()
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                BackgroundColor = Global.DarkColour,
                HeightRequest = 50,
                Orientation = StackOrientation.Horizontal,
                Children =
                        {
                            new Image{Source = ImageSource.FromFile("search.png"),
                                HorizontalOptions=LayoutOptions.StartAndExpand,
                                VerticalOptions =LayoutOptions.FillAndExpand,
                                HeightRequest=30
                            },
							new Image{Source = ImageSource.FromFile("newlogo.png"),
                                HorizontalOptions =LayoutOptions.CenterAndExpand,
                                VerticalOptions =LayoutOptions.FillAndExpand,
                                HeightRequest=30
                            },
                            new Image{Source = ImageSource.FromFile("newinfo.png"),
                                HorizontalOptions=LayoutOptions.EndAndExpand,
                                HeightRequest=30
                            }
                         }
            };

            var tgr7 = new TapGestureRecognizer();
            tgr7.Tapped += (s, e) =>
            {
                Global.DisplayAlert("Coming soon !", "Many more features are coming very soon. Keep using the app to get the latest updates. Thank you.");
            };

            // Index 2 is the third image, newinfo.png; only it gets the tap recognizer that shows
            // the coming-soon alert.
            header.Children[2].GestureRecognizers.Add(tgr7);

            return header;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();            
        }
     }
}
