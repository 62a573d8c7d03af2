/*
 * Builds the home screen from a header bar, a row of language toggle buttons, the shared
 * Global.listView and a banner ad. GO runs from the constructor without being awaited. It shows
 * the cached Akavache "maindata" entry if it is complete, otherwise it loads from the server
 * through Global.LoadData, then builds the layout and refreshes again from the server. The list,
 * its data in Global.NEWcurrentRatingDatas and the language flags all live in Global, so this page
 * only rebinds ItemsSource after each load. Pull-to-refresh and every language toggle call
 * LoadData, ignore failures, rebind and end the refresh.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using MovieApp.Common;
using MovieApp.Model;
using Xamarin.Forms;

namespace MovieApp
{

    public class HomeListViewContentPage : BaseContentPage
    {

        /// <summary>
        /// Gets or sets the load dataxx.
        /// </summary>
        /// <value>The load dataxx.</value>
        public Task LoadDataxx { get; private set; }

        private List<Image> imageList;
        private StackLayout slInfo = new StackLayout();
        private Grid g;
        /// <summary>
        /// Created in CreateSelectionButtons and used again by SetLanguageStatus, which recolours
        /// bOther and, when All is chosen, every other button; toggles can only happen after these
        /// exist, because the click handlers are attached where the buttons are created.
        /// </summary>
        private Button bOther, bHindi, bTamil, bTelugu, bMalayalam, bKannada, bEnglish;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:MovieApp.HomeListViewContentPage"/> class.
        /// </summary>
        public HomeListViewContentPage()
        {

            // GO is async void and is not awaited, so the constructor returns at GO's first await,
            // before any data is loaded or Content is set.
            IndicatorOn(string.Empty);
            GO();
        }



        /// <summary>
        /// Gos this instance.
        /// </summary>
        /// <returns>The go.</returns>
        public async void GO()
        {
            // Completes before the cache read and before GenerateListView builds the language
            // buttons, whose starting colours come from the Global language flags.
            await Global.setButtonStatus();

            // A missing "maindata" key makes Akavache's GetObject throw KeyNotFoundException,
            // which the catch below turns into a server load; other exceptions, including one from
            // LoadData in the else branch, are not handled here and leave GO.
            try
            {
                // Try to get data from cache.
                MovieApp.Model.MainData results = await BlobCache.LocalMachine.GetObject<MainData>("maindata");

                // The cached object is used only when it and both its alerts and ratingDatas are
                // non-null; a partially filled entry gets a fresh server load, the same as a cache
                // miss.
                if (results != null && results.alerts != null &&
                   results.ratingDatas != null)
                {
                    Global.SetMainData(results);


                    Global.ShowAlerts();
                }
                else
                {
                    await Global.LoadData();

                    Global.ShowAlerts();
                }

            }
            catch (KeyNotFoundException)
            {
                // Not found in cache, so let's just get server data
                try
                {
                    await Global.LoadData();

                    Global.ShowAlerts();
                }
                catch (Exception)
                {
                    // Cache and server both failed, so the indicator is stopped, the error text is
                    // shown and GO returns early, which skips building the list and the trailing
                    // server refresh.
                    IndicatorOff(string.Empty);
                    SetLableText("Error!");
                    return;
                }
            }

            // If no data then show error.
            if (Global.NEWcurrentRatingDatas.Count > 0)
            {
                // The full layout replaces Content only when there is at least one item; with zero
                // items the page keeps its earlier content and only gets the error text.
                Content = GenerateListView();



                // set the item source
                Global.listView.ItemsSource = Global.NEWcurrentRatingDatas;

            }
            else
            {
                IndicatorOff(string.Empty);
                SetLableText("Error!");

            }

            // This second server load runs whether the list or the error text is showing; a
            // failure is ignored so a cached list stays in place, and a success rebinds the list
            // to the refreshed Global data.
            try
            {
                // Lets try update data from the server
                await Global.LoadData();

                Global.listView.ItemsSource = Global.NEWcurrentRatingDatas;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tap handler attached in GenerateListView; clearing SelectedItem right after a tap keeps
        /// the tapped row from staying highlighted.
        /// </summary>
        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e == null)
                return; // has been set to null, do not 'process' tapped event
            ((ListView)sender).SelectedItem = null; // de-select the row
        }

        /// <summary>
        /// Generates a list view.
        /// The center of the app    
        /// </summary>
        /// <returns>The list view.</returns>
        public StackLayout GenerateListView()
        {
            try
            {
                // Each row is a CustomCellWithImage whose RatingDataObjProperty is bound to the
                // item's RatingDataObj, so objects in ItemsSource need a property of that name, as
                // RatingDatas has, for the cell to get its data.
                var dt = new DataTemplate(typeof(MovieApp.CustomCellWithImage));
                dt.SetBinding(CustomCellWithImage.RatingDataObjProperty, "RatingDataObj");
                Global.listView.ItemTemplate = dt;

                // Handlers are added with += to the shared Global.listView and never removed here,
                // so each call of this method subscribes them once more.
                Global.listView.ItemTapped += ListView_ItemTapped;

                Global.listView.Refreshing += ListView_Refreshing;

            }
            catch (Exception ex)
            {
                // A failure while configuring the list is only logged; the layout is still built
                // around the list as it stands.
                Global.WriteException(ex);

            }

            // Top-to-bottom order is header bar, scrolling language buttons, the movie list and
            // then a banner ad built from Global.AdmobBannerAdId.
            var sl = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0)
            };
            sl.Children.Add(CreateHeader());
            sl.Children.Add(CreateSelectionButtons());
            sl.Children.Add(Global.listView);

            var ambv = new Abstraction.AdmobBannerView(Global.AdmobBannerAdId);
            sl.Children.Add(ambv);

            return sl;
        }

        /// <summary>
        /// Pull-to-refresh handler: a failed LoadData is ignored and the list is rebound to
        /// whatever Global.NEWcurrentRatingDatas holds, so EndRefresh is reached after every pull,
        /// followed by Global.ShowAdd.
        /// </summary>
        private async void ListView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                await Global.LoadData();
            }
            catch (Exception)
            {
            }

            Global.listView.ItemsSource = Global.NEWcurrentRatingDatas;

            Global.listView.EndRefresh();
            Global.ShowAdd();
        }

        /// <summary>
        /// Loads the search page.
        /// </summary>
        /// <returns>
        /// The search page.
        /// </returns>
        async Task LoadSearchPage()
        {
            Global.WriteLines("Going to load the search page.");

            // Pushes the same SearchBarPage that showSearch opens from the header's search icon.
            await Application.Current.MainPage.Navigation.PushModalAsync(new SearchBarPage());
        }

        // Header start

        /// <summary>
        /// Creates the header for the page.
        /// </summary>
        /// <returns>The header.</returns>
        public Layout CreateHeader()
        {
            // The Start, Center and End expand options on the images below group the search images
            // to the left, the logo in the middle and profile and info to the right of this
            // 50-unit bar.
            var stack = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                BackgroundColor = Global.DarkColour,
                HeightRequest = 50,
                Orientation = StackOrientation.Horizontal,
            };

            // The info and profile taps call Global.ShowAdd before opening their modal page; the
            // search tap opens its page without it.
            var tgrInfo = new TapGestureRecognizer();
            tgrInfo.Tapped += (s, e) =>
            {
                Global.ShowAdd();
                showInfo();
            };

            var tgrProfile = new TapGestureRecognizer();
            tgrProfile.Tapped += (s, e) =>
            {
                Global.ShowAdd();
                showProfile();
            };

            // Tapping the logo scrolls the shared list back to its Header with animation.
            var tgrLList = new TapGestureRecognizer();
            tgrLList.Tapped += (s, e) =>
            {
                Global.listView.ScrollTo(Global.listView.Header, ScrollToPosition.Start, true);

            };

            var tgrSearch = new TapGestureRecognizer();
            tgrSearch.Tapped += (s, e) =>
            {
                showSearch();
            };


            var infoImage = new Image
            {
                Source = ImageSource.FromFile("newinfo.png"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
            };
            infoImage.GestureRecognizers.Add(tgrInfo);

            var profileImage = new Image
            {
                Source = ImageSource.FromFile("profile.png"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
            };
            profileImage.GestureRecognizers.Add(tgrProfile);



            var logo = new Image
            {
                Source = ImageSource.FromFile("newlogo.png"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 45,

            };
            logo.GestureRecognizers.Add(tgrLList);

            var searchImage = new Image
            {
                Source = ImageSource.FromFile("search.png"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 25,
            };
            searchImage.GestureRecognizers.Add(tgrSearch);


            // This image gets no gesture recognizer, so tapping it does nothing.
            var unknownImage = new Image
            {
                Source = ImageSource.FromFile("unknown.png"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 25,
            };

            stack.Children.Add(searchImage);
            stack.Children.Add(unknownImage);
            stack.Children.Add(logo);
            stack.Children.Add(profileImage);
            stack.Children.Add(infoImage);

            return stack;
        }

        /// <summary>
        /// Creates one toggle button per language plus All, each wired to SetLanguageStatus with
        /// its own Global.languageList value; the Telugu button passes the Telegu member.
        /// </summary>
        public ScrollView CreateSelectionButtons()
        {


            bHindi = new Button
            {
                Text = "Hindi"
            };
            bHindi.Clicked += async (sender, args) =>
            {
                await SetLanguageStatus(Global.languageList.Hindi, (Button)sender, false);
            };
            // The starting colour comes from the current Global flag; GO awaits
            // Global.setButtonStatus before this layout is built.
            SetLanguageBackground(Global.languageList.Hindi, bHindi);

            bTamil = new Button
            {
                Text = "Tamil"
            };
            bTamil.Clicked += async (sender, args) =>
            {
                await SetLanguageStatus(Global.languageList.Tamil, (Button)sender, false);
            };
            SetLanguageBackground(Global.languageList.Tamil, bTamil);

            bTelugu = new Button
            {
                Text = "Telugu"
            };
            bTelugu.Clicked += async (sender, args) =>
            {
                await SetLanguageStatus(Global.languageList.Telegu, (Button)sender, false);
            };
            SetLanguageBackground(Global.languageList.Telegu, bTelugu);


            bMalayalam = new Button
            {
                Text = "  Malayalam  "
            };
            bMalayalam.Clicked += async (sender, args) =>
            {
                await SetLanguageStatus(Global.languageList.Malayalam, (Button)sender, false);
            };
            SetLanguageBackground(Global.languageList.Malayalam, bMalayalam);

            bKannada = new Button
            {
                Text = "Kannada"
            };
            bKannada.Clicked += async (sender, args) =>
            {
                await SetLanguageStatus(Global.languageList.Kannada, (Button)sender, false);
            };
            SetLanguageBackground(Global.languageList.Kannada, bKannada);

            bEnglish = new Button
            {
                Text = "English"
            };
            bEnglish.Clicked += async (sender, args) =>
            {
                await SetLanguageStatus(Global.languageList.English, (Button)sender, false);
            };
            SetLanguageBackground(Global.languageList.English, bEnglish);

            bOther = new Button
            {
                Text = "All"
            };
            bOther.Clicked += async (sender, args) =>
            {
                await SetLanguageStatus(Global.languageList.Other, (Button)sender, false);
            };
            SetLanguageBackground(Global.languageList.Other, bOther);

            var sl = new StackLayout
            {

                Orientation = StackOrientation.Horizontal,
                Spacing = 1,
            };

            // The buttons are shown with All first, and the horizontal ScrollView lets the row run
            // wider than the screen.
            sl.Children.Add(bOther);
            sl.Children.Add(bEnglish);
            sl.Children.Add(bHindi);
            sl.Children.Add(bTamil);
            sl.Children.Add(bTelugu);
            sl.Children.Add(bMalayalam);
            sl.Children.Add(bKannada);

            return (new ScrollView()
            {
                Orientation = ScrollOrientation.Horizontal,
                Content = sl
            }
            );
        }

        /// <summary>
        /// Colours a button with Global.PinkColour when its Global flag is on and Color.Default
        /// otherwise; a value with no case here leaves the colour unchanged.
        /// </summary>
        private void SetLanguageBackground(Global.languageList lang, Button sender)
        {


            switch (lang)
            {
                case Global.languageList.Other:
                    sender.BackgroundColor = Global.LangOther ? Global.PinkColour : Color.Default;
                    break;
                case Global.languageList.Hindi:
                    sender.BackgroundColor = Global.LangHindi ? Global.PinkColour : Color.Default;
                    break;
                case Global.languageList.English:
                    sender.BackgroundColor = Global.LangEnglish ? Global.PinkColour : Color.Default;
                    break;
                case Global.languageList.Tamil:
                    sender.BackgroundColor = Global.LangTamil ? Global.PinkColour : Color.Default;

                    break;
                case Global.languageList.Telegu:
                    sender.BackgroundColor = Global.LangTelegu ? Global.PinkColour : Color.Default;
                    break;
                case Global.languageList.Malayalam:
                    sender.BackgroundColor = Global.LangMalayalam ? Global.PinkColour : Color.Default;
                    break;
                case Global.languageList.Kannada:
                    sender.BackgroundColor = Global.LangKannada ? Global.PinkColour : Color.Default;

                    break;
            }
        }


        /// <summary>
        /// Sets the language status.
        /// </summary>
        /// <param name="lang">Lang.</param>
        /// <param name="sender">Sender.</param>
        /// <param name="dataRefreshReq">If set to <c>true</c> data refresh req.</param>
        private async Task SetLanguageStatus(Global.languageList lang, Button sender, bool dataRefreshReq)
        {

            // Toggles one language, saves each changed flag through Global.setBlobCacheValue with
            // the enum name as key, then adjusts All so that at least one flag stays on, and
            // finally reloads the list.
            Global.languageList languageValue;

            // Each specific language case flips its flag, recolours the tapped button to match and
            // saves the new value.
            switch (lang)
            {
                case Global.languageList.English:
                    Global.LangEnglish = !Global.LangEnglish;
                    sender.BackgroundColor = Global.LangEnglish ? Global.PinkColour : Color.Default;
                    Global.setBlobCacheValue(lang.ToString(), Global.LangEnglish);
                    break;
                case Global.languageList.Hindi:
                    Global.LangHindi = !Global.LangHindi;
                    sender.BackgroundColor = Global.LangHindi ? Global.PinkColour : Color.Default;
                    Global.setBlobCacheValue(lang.ToString(), Global.LangHindi);
                    break;
                // Choosing All clears, saves and uncolours every specific language, whichever way
                // LangOther itself was just flipped.
                case Global.languageList.Other:
                    Global.LangOther = !Global.LangOther;
                    sender.BackgroundColor = Global.LangOther ? Global.PinkColour : Color.Default;
                    Global.setBlobCacheValue(lang.ToString(), Global.LangOther);

                    // Set all off
                    Global.LangEnglish = false;
                    Global.LangHindi = false;
                    Global.LangTelegu = false;
                    Global.LangTamil = false;
                    Global.LangKannada = false;
                    Global.LangMalayalam = false;

                    bEnglish.BackgroundColor = Color.Default;
                    bHindi.BackgroundColor = Color.Default;
                    bTamil.BackgroundColor = Color.Default;
                    bTelugu.BackgroundColor = Color.Default;
                    bKannada.BackgroundColor = Color.Default;
                    bMalayalam.BackgroundColor = Color.Default;

                    languageValue = Global.languageList.English;
                    Global.setBlobCacheValue(languageValue.ToString(), Global.LangEnglish);
                    languageValue = Global.languageList.Hindi;
                    Global.setBlobCacheValue(languageValue.ToString(), Global.LangHindi);
                    languageValue = Global.languageList.Tamil;
                    Global.setBlobCacheValue(languageValue.ToString(), Global.LangTamil);
                    languageValue = Global.languageList.Telegu;
                    Global.setBlobCacheValue(languageValue.ToString(), Global.LangTelegu);
                    languageValue = Global.languageList.Kannada;
                    Global.setBlobCacheValue(languageValue.ToString(), Global.LangKannada);
                    languageValue = Global.languageList.Malayalam;
                    Global.setBlobCacheValue(languageValue.ToString(), Global.LangMalayalam);
                    break;
                case Global.languageList.Tamil:
                    Global.LangTamil = !Global.LangTamil;
                    sender.BackgroundColor = Global.LangTamil ? Global.PinkColour : Color.Default;
                    Global.setBlobCacheValue(lang.ToString(), Global.LangTamil);
                    break;
                case Global.languageList.Telegu:
                    Global.LangTelegu = !Global.LangTelegu;
                    sender.BackgroundColor = Global.LangTelegu ? Global.PinkColour : Color.Default;
                    Global.setBlobCacheValue(lang.ToString(), Global.LangTelegu);
                    break;
                case Global.languageList.Kannada:
                    Global.LangKannada = !Global.LangKannada;
                    sender.BackgroundColor = Global.LangKannada ? Global.PinkColour : Color.Default;
                    Global.setBlobCacheValue(lang.ToString(), Global.LangKannada);
                    break;
                case Global.languageList.Malayalam:
                    Global.LangMalayalam = !Global.LangMalayalam;
                    sender.BackgroundColor = Global.LangMalayalam ? Global.PinkColour : Color.Default;
                    Global.setBlobCacheValue(lang.ToString(), Global.LangMalayalam);
                    break;
            }

            // Example: with only Hindi on, tapping Hindi leaves every flag off and this branch
            // turns All back on; tapping All while it is already on also ends here, so All cannot
            // be switched off directly.
            if (!Global.LangOther && !Global.LangHindi &&
                !Global.LangEnglish && !Global.LangTamil && !Global.LangTelegu && !Global.LangKannada && !Global.LangMalayalam)
            {
                Global.LangOther = true;
                bOther.BackgroundColor = Global.PinkColour;
                languageValue = Global.languageList.Other;
                Global.setBlobCacheValue(languageValue.ToString(), Global.LangOther);
            }

            else if (Global.LangHindi ||
                     Global.LangEnglish || Global.LangTamil || Global.LangTelegu || Global.LangKannada || Global.LangMalayalam)
            {
                // Example: with All on, tapping English leaves English on and All off. Tapping All
                // while Hindi is on clears Hindi and leaves All on, which matches neither branch.
                Global.LangOther = false;
                bOther.BackgroundColor = Color.Default;
                languageValue = Global.languageList.Other;
                Global.setBlobCacheValue(languageValue.ToString(), Global.LangOther);
            }

            // The list enters its refreshing state before the reload and is rebound to
            // Global.NEWcurrentRatingDatas afterwards even if LoadData threw, so EndRefresh is
            // always reached.
            Global.listView.BeginRefresh();
            try
            {
                await Global.LoadData();
            }
            catch (Exception)
            {
            }
            Global.listView.ItemsSource = Global.NEWcurrentRatingDatas;
            Global.listView.EndRefresh();
        }






        // Header end

        /// <summary>
        /// Shows the social.
        /// </summary>
        private async void showSocial()
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new SocialContentPage());
        }

        /// <summary>
        /// Shows the info.
        /// </summary>
        private async void showInfo()
        {
            // Opens the info page modally over Application.Current.MainPage when the header's info
            // image is tapped.
            await Application.Current.MainPage.Navigation.PushModalAsync(new InfoContentPage());
        }

        /// <summary>
        /// Shows the search.
        /// </summary>
        private async void showSearch()
        {
            // Opens the search page modally when the header's search image is tapped.
            await Application.Current.MainPage.Navigation.PushModalAsync(new SearchBarPage());
        }

        /// <summary>
        /// Handles Close button being clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();

        }

        /// <summary>
        /// Shows the profile.
        /// </summary>
        private async void showProfile()
        {
            // Opens the profile page modally when the header's profile image is tapped.
            await Application.Current.MainPage.Navigation.PushModalAsync(new MyProfile());
        }

        /// <summary>
        /// Ons the appearing.
        /// </summary>
        protected override void OnAppearing()
        {
            // Only calls the base page; loading starts from the constructor, not here.
            base.OnAppearing();
        }
    }
}
