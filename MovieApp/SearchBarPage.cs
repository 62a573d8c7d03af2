/*
 * Provides a search page that closes by popping modal navigation and holds a header with a close
 * button, a search bar, a status label and the shared Global.listViewSearch list. Each keystroke
 * cancels the pending search and starts a 400 ms delay. Only a delay that completes runs
 * populateSearchResult on the UI thread, which calls Global.LoadSearchData and then shows
 * Global.NEWcurrentSearchDatas or a no-results message. The throttleCts field is shared between
 * the keystroke handler and the search, so a result that arrives after a newer keystroke is
 * dropped. SearchResultRootObject, SearchResultItemObject and SearchVM are plain data classes
 * holding result fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using MovieApp.Common;
using static MovieApp.Common.Global;
using System.Threading;

namespace MovieApp
{
    public class SearchResultRootObject
    {
        public List<SearchResultItemObject> Results { get; set; }
    }

    public class SearchResultItemObject
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Img { get; set; }
        public string ActorName { get; set; }
        public int Type { get; set; }
    }

    public class SearchVM
    {
        public int Type { get; set; }
        public int Id { get; set; }
        public string Title { get; set; }
        public string Img { get; set; }
        public string ActorName { get; set; }
    }

    public class SearchBarPage : ContentPage
    {
        private SearchResultRootObject ProjectSearchResult;
        private Label lNoResult;
        private List<SearchVM> slist = new List<SearchVM>();
        SearchBar searchBar = new SearchBar();
        /// <summary>
        /// Replaced on every keystroke; its token marks which search is current.
        /// </summary>
        private CancellationTokenSource throttleCts = new CancellationTokenSource();

        public SearchBarPage()
        {
            this.BackgroundColor = Color.Black;

            searchBar.Placeholder = "Search";
            searchBar.TextChanged += searchBar_TextChanged;
            searchBar.BackgroundColor = PinkColour;
            searchBar.TextColor = Color.White;

            Button crossButton = new Button() { Style = Global.CloseButtonStyle };
            crossButton.Clicked += CloseButton_Clicked;
            var labelHeader = new Label() { Text = "Search", Style = Global.HeaderButtonStyle };

            var labelLine = new Label() { BackgroundColor = Color.FromRgb(42, 42, 42), HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 1 };

            lNoResult = new Label()
            {
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Global.PinkColour,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            Grid gridHeader = new Grid()
            {
                ColumnDefinitions = { 
                    new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) }, 
                    new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) } },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
            };
            gridHeader.Children.Add(labelHeader, 0, 0);
            gridHeader.Children.Add(crossButton, 1, 0);

            StackLayout stack = new StackLayout() { Spacing = 0, Orientation = StackOrientation.Vertical };
            stack.Children.Add(gridHeader);
            stack.Children.Add(searchBar);
            stack.Children.Add(lNoResult);
            // listViewSearch is held by Global, so every instance of this page shows the same
            // control, along with whatever ItemsSource it last received, until a new search sets
            // it.
            stack.Children.Add(Global.listViewSearch);

            this.Content = stack;

            try
            {
                // Each cell's RatingDataObj property is bound to a property of the same name on
                // each item, so the items placed in ItemsSource must expose it.
                var cell = new DataTemplate(typeof(CustomCellWithImage));
                cell.SetBinding(CustomCellWithImage.RatingDataObjProperty, "RatingDataObj");
                Global.listViewSearch.ItemTemplate = cell;
                // Because the list view is shared and the handler is static, removing it first
                // keeps exactly one subscription however many times this page is constructed.
                Global.listViewSearch.ItemTapped -= ListView_ItemTapped;
                Global.listViewSearch.ItemTapped += ListView_ItemTapped;
            }
            catch (Exception exMain)
            {
                WriteException(exMain);
            }
        }

        static void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e == null) return; // has been set to null, do not 'process' tapped event

            ((ListView)sender).SelectedItem = null; // de-select the row since you've already gotten what you need out of this event
        }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        public void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Swaps in a fresh source and cancels the previous one, so the delay started by the
            // prior keystroke ends cancelled; typing "abc" quickly leaves only the delay started
            // after "c" running.
            Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
            // OnlyOnRanToCompletion skips the continuation for cancelled delays, and the captured
            // synchronization context lets the search update labels and the list on the UI thread.
            Task.Delay(TimeSpan.FromMilliseconds(400), throttleCts.Token).ContinueWith(_ =>
            {
                populateSearchResult(((SearchBar)sender).Text);
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async Task populateSearchResult(string s)
        {
            lNoResult.Text = "Searching...";
            // Trimming sends input made only of spaces down the empty branch of getSearchResult,
            // which clears the list and the status text.
            s = s.Trim();
            await getSearchResult(s, 3);
        }

        private async Task getSearchResult(string s, int i)
        {
            if (s.Length > 0)
            {
                // The token is captured before the await; if a newer keystroke cancels this source
                // during the load, the results are discarded, so an older, slower query cannot
                // overwrite a newer one.
                var token = throttleCts.Token;
                // The term is stored in Global.SearchTerm and passed from there, and the results
                // are read afterwards from NEWcurrentSearchDatas rather than from a return value.
                SearchTerm = s;
                await Global.LoadSearchData(Global.SearchTerm);
                if (token.IsCancellationRequested) return;
                if (NEWcurrentSearchDatas.Count > 0)
                {
                    // For example, 7 loaded items show "Displaying top 7 results".
                    lNoResult.Text = string.Format("Displaying top {0} results", NEWcurrentSearchDatas.Count);
                    Global.listViewSearch.ItemsSource = NEWcurrentSearchDatas;
                }
                else
                {
                    lNoResult.Text = "No results for " + s;
                    Global.listViewSearch.ItemsSource = null;
                }
            }
            else
            {
                Global.listViewSearch.ItemsSource = null;
                lNoResult.Text = string.Empty;
            }
        }

        private void btnBack_Clicked(object sender, EventArgs e)
        {
            try
            {
                WriteLines("Trying PopmodalAsync");
                this.Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                WriteException(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            WriteLines("Inside OnAppearing..");
            try
            {
                // Focuses the search bar each time the page appears; a failure is only logged.
                searchBar.Focus();
            }
            catch (Exception ex)
            {
                WriteLines("OnAppearing..: " + ex.Message);
            }
        }
    }
}
