/*
 * Holds the app-wide state, styles, rating text and network helpers for a movie review client, all
 * as static members of one class. LoadData fetches the main feed from the review API with the
 * user's language choices, caches it with Akavache and hands it to SetMainData. SetMainData turns
 * each movie's vote counts into verdict sentences and wraps the items into the lists that pages
 * bind to, and LoadSearchData does the same for search results. Call setButtonStatus before
 * LoadData, because it loads the language flags that GenerateLangString puts into the query, and
 * ShowAlerts reads the Alerts that SetMainData stores. The verdict builders pick rating text
 * fragments by vote number, where 1 is the first option, and chain them into one paragraph.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using System.Net.Http;
using MovieApp.Model;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Plugin.Share;
using Plugin.Share.Abstractions;
using MovieApp.CustomRenderer;
using MovieApp.Abstraction;
using System.Text;
using System.Reactive.Linq;
using Akavache;
namespace MovieApp.Common
{
    /// <summary>
    /// Nothing here needs an instance except DisplayAlertOkCancel. Every other member is static and
    /// shared across the whole app.
    /// </summary>
    public class Global
    {
        /// <summary>
        /// Zero-based categories that getUserVerdictText switches on. The order Recommendation,
        /// Expectation, Movie, Songs, Story, Acting matches the six question groups further down.
        /// </summary>
        public enum RatingList
        {
            Recommendation,
            Expectation,
            Movie,
            Songs,
            Story,
            Acting
        }

        /// <summary>
        /// Numbered from 1, unlike RatingList. It selects which category getReviewRowDisplayText
        /// summarises, and MovieTimeline and Actors stand for the Movie and Acting groups.
        /// </summary>
        public enum DisplayTextType
        {
            Recommendation = 1,
            Expectation,
            MovieTimeline,
            Songs,
            Story,
            Actors
        }

        /// <summary>
        /// Chooses which endpoint path SubmitDataAsync posts the serialised object to.
        /// </summary>
        public enum SubmitType
        {            
            Rating=1,
            Referral,
            Facebook
        }

        /// <summary>
        /// The member names are also Akavache keys, through ToString in setButtonStatus. Renaming a
        /// member orphans its stored choice, which then reads back as false.
        /// </summary>
        public enum languageList
        {
            Hindi,
            English,
            Tamil,
            Telegu,
            Other,
            Malayalam,
            Kannada
        }

        /// <summary>
        /// Ad unit identifiers. In this class only AdmobInterstitialAdId is read, by ShowAdd.
        /// </summary>
        public static string AdmobProfile1BannerAdId = "ADMOB_PROFILE1_BANNER_AD_ID";
        public static string AdmobProfile2BannerAdId = "ADMOB_PROFILE2_BANNER_AD_ID";
        
        public static string AdmobInfo1BannerAdId = "ADMOB_INFO1_BANNER_AD_ID";
        public static string AdmobInfo2BannerAdId = "ADMOB_INFO2_BANNER_AD_ID";

        public static string AdmobBannerAdId = "ADMOB_BANNER_AD_ID";
        
        public static string AdmobNativeAdId = "ADMOB_NATIVE_AD_ID";
        
        public static string AdmobInterstitialAdId = "ADMOB_INTERSTITIAL_AD_ID";
        /// <summary>
        /// Base of every review API call. FetchDataAsync sets it as HttpClient.BaseAddress so
        /// relative paths resolve against it, while SubmitDataAsync concatenates paths onto it
        /// directly.
        /// </summary>
        public static string ApiURL = "https://reviews-api.example/";
        /// <summary>
        /// Build number that ShowAlerts compares with the server's "VNo" alert. A larger server
        /// value triggers the update prompt.
        /// </summary>
        private static int VersionNo = 30;
        /// <summary>
        /// Store page that ShowAlerts opens when the user accepts the update prompt.
        /// </summary>
        public static string MarketURL = "market://details?id=com.flicktick.android";
        /// <summary>
        /// The static style initializers below read these colours. Static members initialise in
        /// textual order, so they must stay declared above the styles that use them, or those
        /// setters would get a default Color.
        /// </summary>
        public static Color DarkColour { get; } = Color.FromRgb(0, 0, 0);
        public static Color LightColour { get; } = Color.FromRgb(0, 73, 88);
        public static Color YellowColour { get; } = Color.FromRgb(243,166,33);
        public static Color PinkColour { get; } = Color.FromRgb(232,14, 138);
        public static string StoreSource { get; } = "G: ";

        /// <summary>
        /// Each category has a question (xQ), its answer labels (xO1 onward) and sentence fragments
        /// (x1 onward) whose suffix is the vote number stored for that answer. Recommendation
        /// fragments end with ". " so the Expectation fragment can follow directly.
        /// </summary>
        public static readonly string RQ = "How would you recommend it? ";
        public static readonly string RO1 = "Must Watch";
        public static readonly string RO2 = "One time watch";
        public static readonly string RO3 = "Watch only if you are bored";
        public static readonly string RO4 = "Don't even dare !";

        public static readonly string R1 = "Its a must watch movie. ";
        public static readonly string R2 = "Its a one time watch. ";
        public static readonly string R3 = "It should only be watched if you have nothing else to do. ";
        public static readonly string R4 = "It is not recommended to watch this movie. ";

        /// <summary>
        /// Expectation has only three options, so its fragments stop at E3 and a vote of 4 maps to
        /// nothing.
        /// </summary>
        public static readonly string EQ = "How well did it meet your expectation ? ";
        public static readonly string EO1 = "Above Expectation";
        public static readonly string EO2 = "At Par";
        public static readonly string EO3 = "Below Expectation";

        public static readonly string E1 = "It was above the initial expectation ";
        public static readonly string E2 = "It met the initial expectation ";
        public static readonly string E3 = "It was below the initial expectation ";

        public static readonly string MQ = "Which part of the movie you enjoyed the most ? ";
        public static readonly string MO1 = "First half & Second half";
        public static readonly string MO2 = "Only first half";
        public static readonly string MO3 = "Only second half";
        public static readonly string MO4 = "None";

        /// <summary>
        /// Movie fragments begin with "and" because they continue the Expectation fragment in the
        /// assembled verdict.
        /// </summary>
        public static readonly string M1 = "and is enjoyable. ";
        public static readonly string M2 = "and only first half is enjoyable. ";
        public static readonly string M3 = "and only second half is enjoyable. ";
        public static readonly string M4 = "and is not enjoyable. ";

        public static readonly string SQ = "How was the music ? ";
        public static readonly string SO1 = "Just loved it ! ";
        public static readonly string SO2 = "Can listen them sometime ";
        public static readonly string SO3 = "Only good for movie ";
        public static readonly string SO4 = "Will never listen again ";

        /// <summary>
        /// Music fragments start a new sentence without closing punctuation, so the Story fragment,
        /// which opens with a comma, can extend it.
        /// </summary>
        public static readonly string S1 = "Music is lovable";
        public static readonly string S2 = "Music you can listen it sometimes";
        public static readonly string S3 = "Music is only good for movie";
        public static readonly string S4 = "Music you will probabaly never listen again";

        public static readonly string STQ = "What do you think about story line ? ";
        public static readonly string STO1 = "Something new ! ";
        public static readonly string STO2 = "Interesting ";
        public static readonly string STO3 = "Nothing new ";
        public static readonly string STO4 = "Boring ";

        /// <summary>
        /// The leading comma joins onto the Music fragment, and the trailing space lets the Acting
        /// fragment follow.
        /// </summary>
        public static readonly string ST1 = ", story is something new ";
        public static readonly string ST2 = ", story is interesting ";
        public static readonly string ST3 = ", story is nothing new ";
        public static readonly string ST4 = ", story is boring ";

        public static readonly string AQ = "How was the acting like ? ";
        public static readonly string AO1 = "Best performance ever ! ";
        public static readonly string AO2 = "One of the best performances ";
        public static readonly string AO3 = "Alright - same as usual ";
        public static readonly string AO4 = "Worst ever ! ";

        /// <summary>
        /// Acting fragments come last in the assembled verdict, so they carry the final full stop.
        /// </summary>
        public static readonly string A1 = "and its the best performance of actors.";
        public static readonly string A2 = "and its one of the best performances of actors.";
        public static readonly string A3 = "and acting is same as usual.";
        public static readonly string A4 = "and acting is at worst! ";

        /// <summary>
        /// Each style is built once and shared, so every view given the same style receives the
        /// same setters.
        /// </summary>
        public static Style ButtonStyle = new Style(typeof(Button))
        {
            Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromRgb(42, 42, 42) },
                new Setter {Property = Button.TextColorProperty, Value = Color.White }
            }
        };

        /// <summary>
        /// Presets the text to CLOSE and a transparent background, so a button using this style
        /// needs no text of its own.
        /// </summary>
        public static Style CloseButtonStyle = new Style(typeof(Button))
        {
            Setters = {new Setter {Property = Button.TextColorProperty, Value = Color.White },
                new Setter {Property = Button.MarginProperty, Value = new Thickness(0) },
                new Setter {Property = Button.TextProperty, Value = "CLOSE" },
                new Setter {Property = Button.BackgroundColorProperty, Value = Color.Transparent },
                new Setter {Property = Button.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand }
            }
        };

        /// <summary>
        /// Targets Label despite its name. Its font size comes from GetXTraLargeSize, which is 44.
        /// </summary>
        public static Style HeaderButtonStyle = new Style(typeof(Label))
        {
            Setters = { new Setter {Property = Label.FontSizeProperty, Value = GetXTraLargeSize },
                new Setter {Property = Label.TextColorProperty, Value = PinkColour },
                new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter {Property = Label.MarginProperty, Value = new Thickness(10,0,0,0) },
                new Setter {Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand }
            }
        };

        public static Style LabelStyle = new Style(typeof(Label))
        {
            Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromRgb(42, 42, 42) },
                new Setter { Property = Label.TextColorProperty, Value = Color.White },
                new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
            }
        };

        public static Style LabelPercentStyle = new Style(typeof(Label))
        {
            Setters = {new Setter { Property = Label.TextColorProperty, Value = Color.White },
                new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }
            }
        };

        public static Style ReviewRowTitle = new Style(typeof(Label))
        {
            Setters = { new Setter {Property = Label.TextColorProperty, Value = Color.FromRgb(245,245,220) },
                new Setter {Property = Label.BackgroundColorProperty, Value = Color.FromRgb(181,111,87) },
                new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                new Setter {Property = Label.FontSizeProperty, Value = 12 },
                new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold}
           }
        };

        public static Style PriorityName = new Style(typeof(Label))
        {
            Setters = {new Setter {Property = Label.TextColorProperty, Value = Color.Black },
                new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                new Setter {Property = Label.FontSizeProperty, Value = 12 },
                new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter {Property = VisualElement.BackgroundColorProperty, Value = Color.FromRgb(243,243,243) } //#F3F3F3
            }
        };

        public static Style GridTitle = new Style(typeof(Label))
        {
            Setters = { new Setter {Property = Label.TextColorProperty, Value = LightColour },
                new Setter {Property = Label.BackgroundColorProperty, Value = DarkColour },
                new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                new Setter {Property = Label.FontSizeProperty, Value = 12 },
                new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold},
                new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start }
           }
        };

        public static Style ReviewRowOptions = new Style(typeof(Label))
        {
            Setters = { new Setter {Property = Label.BackgroundColorProperty, Value = LightColour },
                new Setter {Property = Label.TextColorProperty, Value = DarkColour }
            }
        };

        /// <summary>
        /// Same setters as ReviewRowOptions, plus bold font attributes.
        /// </summary>
        public static Style ReviewRowOptionsUserSelected = new Style(typeof(Label))
        {
            Setters = { new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter {Property = Label.BackgroundColorProperty, Value = LightColour },
                new Setter {Property = Label.TextColorProperty, Value = DarkColour }
            }
        };

        public static Style RatingButtonStlye = new Style(typeof(Button))
        {
            Setters = { new Setter {Property = Button.TextColorProperty, Value = DarkColour },
                new Setter {Property = Button.BackgroundColorProperty, Value = LightColour }
            }
        };

        public static Style MoreButtonStlye = new Style(typeof(Button))
        {
            Setters = { new Setter {Property = Button.TextColorProperty, Value = PinkColour },
                new Setter {Property = Button.BackgroundColorProperty, Value = Color.Black },
            new Setter {Property = Button.HeightRequestProperty, Value = 30 }
            }
        };

         public static Style HeadingLableStlye = new Style(typeof(Label))
        {
            Setters = { new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter {Property = Label.MarginProperty, Value = new Thickness(20,0,20,0) },
                new Setter {Property = Label.TextColorProperty, Value=Color.White},
                new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                new Setter {Property = Label.HeightRequestProperty, Value = 30}
            }
        };
        
        public static Task task;
        
        /// <summary>
        /// Server messages that SetMainData copies from the main feed and ShowAlerts reads. It
        /// stays null until SetMainData has run.
        /// </summary>
        public static IList<Alert> Alerts { get; set; }

        /// <summary>
        /// Backing stores for the lazily built list views below. Each one is created on its first
        /// read and then kept.
        /// </summary>
        private static CustomListView ListViewObj { get; set; }

        private static CustomListView ListViewSearchObj { get; set; }

        private static CustomListView ListViewProfileObj { get; set; }
        /// <summary>
        /// Returns one shared list view, built on first access with recycled cells, no separators,
        /// uneven rows and pull-to-refresh on. Later reads return the same instance, so settings
        /// one caller changes are seen by every other caller.
        /// </summary>
        public static CustomListView listView
        {
            get
            {
                if (ListViewObj == null)
                {
                    // RecycleElement reuses cell objects while scrolling, so cells must refresh
                    // their content from their binding context rather than keep per-row state.
                    ListViewObj = new CustomListView(ListViewCachingStrategy.RecycleElement);
                    ListViewObj.SeparatorColor = Color.Gray;
                    ListViewObj.SeparatorVisibility = SeparatorVisibility.None;
                    ListViewObj.IsPullToRefreshEnabled = true;
                    ListViewObj.Margin = new Thickness(0, 0, 0, 0);
                    ListViewObj.BackgroundColor = DarkColour;
                    ListViewObj.HasUnevenRows = true;
                }
                return ListViewObj;
            }
             
        }

        /// <summary>
        /// Built the same way as listView, but kept as a separate instance.
        /// </summary>
        public static CustomListView listViewSearch
        {
            get
            {
                if (ListViewSearchObj == null)
                {
                    ListViewSearchObj = new CustomListView(ListViewCachingStrategy.RecycleElement);
                    ListViewSearchObj.SeparatorColor = Color.Gray;
                    ListViewSearchObj.SeparatorVisibility = SeparatorVisibility.None;
                    ListViewSearchObj.IsPullToRefreshEnabled = true;
                    ListViewSearchObj.Margin = new Thickness(0, 0, 0, 0);
                    ListViewSearchObj.BackgroundColor = DarkColour;
                    ListViewSearchObj.HasUnevenRows = true;
                }
                return ListViewSearchObj;
            }
        }

        /// <summary>
        /// Differs from the other two list views only in having pull-to-refresh turned off.
        /// </summary>
        public static CustomListView listViewProfile
        {
            get
            {
                if (ListViewProfileObj == null)
                {
                    ListViewProfileObj = new CustomListView(ListViewCachingStrategy.RecycleElement);
                    ListViewProfileObj.SeparatorColor = Color.Gray;
                    ListViewProfileObj.SeparatorVisibility = SeparatorVisibility.None;
                    ListViewProfileObj.IsPullToRefreshEnabled = false;
                    ListViewProfileObj.Margin = new Thickness(0, 0, 0, 0);
                    ListViewProfileObj.BackgroundColor = DarkColour;
                    ListViewProfileObj.HasUnevenRows = true;
                }
                return ListViewProfileObj;
            }
        }

        /// <summary>
        /// Language filter flags. setButtonStatus loads them from the cache, and GenerateLangString
        /// turns them into query parameters.
        /// </summary>
        public static bool LangHindi { get; set; }
        public static bool LangEnglish { get; set; }
        public static bool LangTelegu { get; set; }
        public static bool LangOther { get; set; }
        public static bool LangTamil { get; set; }
        public static bool LangMalayalam { get; set; }
        public static bool LangKannada { get; set; }
        
        /// <summary>
        /// Backing fields for FBName and FBImage. They stay null until first read or until a caller
        /// assigns a control.
        /// </summary>
        private static Label _FBName = null;
        private static Image _FBImage = null;

        /// <summary>
        /// Creates a large, bold, pink label on first read and returns that same instance
        /// afterwards. FBLoginSuccess writes the profile name into it, so any page already showing
        /// it updates in place.
        /// </summary>
        public static Label FBName
        {
            get
            {
                if (_FBName == null)
                {
                    _FBName = new Label { FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) ,FontAttributes=FontAttributes.Bold,TextColor=PinkColour };
                    _FBName.HorizontalOptions = LayoutOptions.StartAndExpand;
                    _FBName.VerticalOptions = LayoutOptions.CenterAndExpand;
                }
                return _FBName;
            }
            set
            {
                _FBName = value;
            }
        }

        /// <summary>
        /// Creates an image with an empty source and 20-unit side margins on first read.
        /// FBLoginSuccess later points its Source at the profile picture.
        /// </summary>
        public static Image FBImage
        {
            get
            {
                if (_FBImage == null)
                {
                    _FBImage = new Image();
                    _FBImage.HorizontalOptions = LayoutOptions.Start;
                    _FBImage.Margin = new Thickness(20, 0, 20, 0);
                    _FBImage.Source = "";
                }
                return _FBImage;
            }
            set
            {
                _FBImage = value;
            }
        }

        /// <summary>
        /// Read by FBLoginSuccess, so both must be set before it runs. Both go into the submitted
        /// record and into the Graph API URLs.
        /// </summary>
        public static string FBToken;
        public static string FBUserId;

        /// <summary>
        /// Registers the Facebook session with the review API, then fills FBName and FBImage from
        /// the Graph API. It is async void, so callers cannot await it and never see its errors;
        /// every exception is caught here. A failure in the submit step skips the profile lookup
        /// entirely.
        /// </summary>
        public static async void FBLoginSuccess()
        {
            try
            {
                // SubmitDataAsync throws on a non-success status. That jumps to the catch and
                // leaves the name and picture unchanged.
                await SubmitDataAsync<SubmitFacebook>(new SubmitFacebook {DeviceID=DeviceID ,FBId=FBUserId,FBToken=FBToken},SubmitType.Facebook);            
                // An absolute URL overrides FetchDataAsync's BaseAddress, so this request goes to
                // the Graph API rather than the review API. A non-success status returns null here
                // instead of throwing.
                var fbProfile = await FetchDataAsync<MovieApp.Model.FBProfile>("https://graph.facebook.com/" + FBUserId + "?fields=name&access_token=" + FBToken);
                if (fbProfile != null)
                {
                    // A missing name becomes an empty string rather than null.
                    FBName.Text = fbProfile.name ?? "";
                }
                // Runs even when the name lookup returned null. The Image loads the picture from
                // the URI itself.
                FBImage.Source = ImageSource.FromUri(new System.Uri("https://graph.facebook.com/" + FBUserId + "/picture?type=large&access_token=" + FBToken));
            }
            catch (System.Exception ex)
            {
                WriteNetworkException(ex);
            }
        }

        public static string CurrentMovieTitle { get; set; }
        public static string SearchTerm { get; set; }

        /// <summary>
        /// Sent with every fetch in this class, either as an id parameter or a path segment, and
        /// inside the Facebook submission.
        /// </summary>
        public static string DeviceID { get; set; }
        /// <summary>
        /// SetMainData sets this to the wrapped feed items and assigns the same list object to
        /// NEWcurrentRatingDatas.
        /// </summary>
        public static List<RatingDatas> currentRatingDatas { get; set; }
        public static List<RatingDatas> _NEWcurrentRatingDatas { get; set; }

        /// <summary>
        /// While nothing has been assigned, each read returns a fresh one-item list holding an
        /// empty RatingData, so bound views have a row to show. The placeholder is not stored, so
        /// changes made to it are lost on the next read.
        /// </summary>
        public static List<RatingDatas> NEWcurrentRatingDatas
        {
            get
            {
                if (_NEWcurrentRatingDatas == null)
                {
                    return new List<RatingDatas> { new RatingDatas { RatingDataObj = new RatingData() } };
                }
                return _NEWcurrentRatingDatas;
            }
            set
            {
                _NEWcurrentRatingDatas = value;
            }
        }
        /// <summary>
        /// Raw results from LoadSearchData. currentSearchDatas and NEWcurrentSearchDatas hold the
        /// same items wrapped, as one shared list.
        /// </summary>
        public static List<RatingData> currentSearchData { get; set; }
        public static List<RatingDatas> currentSearchDatas { get; set; }
        public static List<RatingDatas> NEWcurrentSearchDatas { get; set; }
        /// <summary>
        /// Filled by LoadProfileData and LoadNewProfileData. Each becomes null if its request
        /// returned a non-success status.
        /// </summary>
        public static ProfileData currentProfileData { get; set; }        
        public static NewProfileData newProfileData { get; set; }
        public static List<RatingDatas> NEWProfileDatas { get; set; }

        /// <summary>
        /// Fixed size of 44, used by HeaderButtonStyle.
        /// </summary>
        public static double GetXTraLargeSize{
            get{ return 44; }
        }

        /// <summary>
        /// Builds a new card Grid for one RatingData. It holds a title row with a tick overlay, a
        /// one-unit divider, the poster, the review count and two buttons in the last row.
        /// Application.Current.MainPage must already be set, because the width request is half of
        /// its width. No event handlers are attached here.
        /// </summary>
        public static Grid CustomMovieCell(RatingData ratingData)
        {
            var mainImage = new Image();

            //Code for row            
            var headingLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Global.PinkColour
            };            
            // The 22-unit left margin leaves room for ratingImage, which shares row 0. Its 4-unit
            // margin plus 15-unit width end at 19, inside that margin.
            headingLabel.Margin = new Thickness(22, 0, 0, 0);
            headingLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            
            var synopsisLabel = new CustomMultiLineLabel
            {
                
                Lines=4,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White
            };
            synopsisLabel.Margin = new Thickness(22, 0, 10, 0);
            synopsisLabel.HorizontalOptions = LayoutOptions.FillAndExpand;

            var cmntCountLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White
            };
            cmntCountLabel.Margin = new Thickness(0, 0, 10, 0);
            cmntCountLabel.HorizontalOptions = LayoutOptions.EndAndExpand;

            //Add insidebox            
            var topLine = new Label { BackgroundColor = Color.FromRgb(42, 42, 42) };
            topLine.HorizontalOptions = LayoutOptions.FillAndExpand;
            topLine.HeightRequest = 1;

            // The tick is shown instead of the vote button once the user has reviewed. It is
            // aligned to the bottom of the title row.
            var ratingImage = new Image { Margin = new Thickness(4, 0, 0, 5), VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, HeightRequest = 15, WidthRequest = 15 };
            ratingImage.Source = ImageSource.FromFile("tick.png");                                                

            var voteNowButton = new Button
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White
            };
            voteNowButton.HorizontalOptions = LayoutOptions.FillAndExpand;

            var viewVotesButton = new Button
            {
                Margin = new Thickness(0, 0, 0, 0),
                Text="View Review",
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White
            };
            viewVotesButton.HorizontalOptions = LayoutOptions.FillAndExpand;           

            // ImgURL is appended to a fixed w500 poster path on the image host, so it must hold
            // only the path part.
            mainImage.Source = ImageSource.FromUri(new System.Uri("http://image.tmdb.org/t/p/w500" + ratingData.ImgURL));

            headingLabel.Text = ratingData.Title;            
            synopsisLabel.FormattedText = ratingData.ReleaseDate + " - " + ratingData.synopsis;
            // Example: a VoteCount of 12 shows "12 reviews".
            cmntCountLabel.Text = string.Format("{0} reviews",ratingData.VoteCount);
            
            
            // Only the Recommendation vote decides whether the user counts as having reviewed. Any
            // positive value hides the vote button and shows the tick; 0 or less does the
            // opposite.
            if (ratingData.RatingsRecommendation.VotedByUser > 0)
            {
                voteNowButton.IsVisible = false;                                               
                ratingImage.IsVisible = true;
            }
            else
            {
                voteNowButton.IsVisible = true;            
                voteNowButton.Text = "Review this!";                
                ratingImage.IsVisible = false;
            }
            
            
            // Two equal star columns let the two buttons split the last row evenly. The first four
            // rows are Auto-sized, and the button row is a fixed 30 units.
            var gridInsideBox = new Grid
            {
                Margin = new Thickness(0,0,0,0),
                WidthRequest =Application.Current.MainPage.Width*0.5,
                ColumnSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width=new GridLength(1,GridUnitType.Star) },
                    new ColumnDefinition {Width=new GridLength(1,GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height=new GridLength(40,GridUnitType.Auto) },
                    new RowDefinition { Height=new GridLength(35,GridUnitType.Auto) },
                    new RowDefinition { Height=new GridLength(75,GridUnitType.Auto) },
                    new RowDefinition { Height=new GridLength(75,GridUnitType.Auto) },
                    new RowDefinition { Height=new GridLength(30,GridUnitType.Absolute) }
                }
            };
                            
            // Children added at column 0 with a span of 2 cover the full width. Only the two
            // buttons take one column each.
            gridInsideBox.Children.Add(headingLabel, 0, 0);
            Grid.SetColumnSpan(headingLabel, 2);
            gridInsideBox.Children.Add(topLine, 0, 1);
            Grid.SetColumnSpan(topLine, 2);
            gridInsideBox.Children.Add(mainImage, 0, 2);
            Grid.SetColumnSpan(mainImage, 2);
            // Shares row 0 with headingLabel and is drawn above it, because it is added later.
            gridInsideBox.Children.Add(ratingImage, 0, 0);
            Grid.SetColumnSpan(ratingImage, 2);
            gridInsideBox.Children.Add(cmntCountLabel, 0, 3);
            Grid.SetColumnSpan(cmntCountLabel, 2);            

            gridInsideBox.Children.Add(voteNowButton, 0, 4);
            gridInsideBox.Children.Add(viewVotesButton, 1, 4);
            return gridInsideBox;
        }

        /// <summary>
        /// Returns the sentence fragment for one category and vote number, or an empty string when
        /// the vote is outside that category's range. For example, (Songs, 3) gives S3, and
        /// (Expectation, 4) gives "" because Expectation has only three options.
        /// </summary>
        public static string getUserVerdictText(RatingList ratingList, int votedByUser)
        {
            string str = string.Empty;

            switch (ratingList)
            {
                case RatingList.Recommendation:
                    switch (votedByUser)
                    {
                        case 1: str = R1;
                            break;
                        case 2: str = R2;
                            break;
                        case 3: str = R3;
                            break;
                        case 4: str = R4;
                            break;
                        default:
                            break;
                    }
                    break;
                case RatingList.Expectation:
                    switch (votedByUser)
                    {
                        case 1: str = E1;
                            break;
                        case 2: str = E2;
                            break;
                        case 3: str = E3;
                            break;                        
                        default:
                            break;
                    }
                    break;
                case RatingList.Movie:
                    switch (votedByUser)
                    {
                        case 1: str = M1;
                            break;
                        case 2: str = M2;
                            break;
                        case 3: str = M3;
                            break;
                        case 4: str = M4;
                            break;
                        default:
                            break;
                    }
                    break;
                case RatingList.Songs:
                    switch (votedByUser)
                    {
                        case 1: str = S1;
                            break;
                        case 2: str = S2;
                            break;
                        case 3: str = S3;
                            break;
                        case 4: str = S4;
                            break;
                        default:
                            break;
                    }
                    break;
                case RatingList.Story:
                    switch (votedByUser)
                    {
                        case 1: str = ST1;
                            break;
                        case 2: str = ST2;
                            break;
                        case 3: str = ST3;
                            break;
                        case 4: str = ST4;
                            break;
                        default:
                            break;
                    }
                    break;
                case RatingList.Acting:
                    switch (votedByUser)
                    {
                        case 1: str = A1;
                            break;
                        case 2: str = A2;
                            break;
                        case 3: str = A3;
                            break;
                        case 4: str = A4;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }


            return str;
        }

        /// <summary>
        /// Fills rd.Verdict with the most-voted answer in each of the six categories and
        /// rd.UserVerdict with the user's own answers. Fragments are chained in the order
        /// Recommendation, Expectation, Movie, Songs, Story, Acting so they read as one paragraph.
        /// It changes rd in place, and SetMainData and LoadSearchData call it for every item before
        /// wrapping.
        /// </summary>
        public static void getReviewRowDisplayTextForRD(RatingData rd)
        {
            // With a VoteCount of zero or less, no category is inspected and UserVerdict is left
            // as it was.
            if (rd.VoteCount <= 0)
            {
                rd.Verdict = "No reviews!";
                return;
            }

            // The result of MoreMath.Max is compared with r1 to r4 in order, and the first equal
            // count wins, so ties go to the earlier option. For example, counts 20, 45, 45, 10
            // with a result of 45 pick R2. If no count matches, Verdict is not assigned here.
            int maxValue = MoreMath.Max(rd.RatingsRecommendation.r1, rd.RatingsRecommendation.r2, rd.RatingsRecommendation.r3, rd.RatingsRecommendation.r4);
            Global.WriteLines("The max value for recomm is: " + maxValue);
            if (maxValue == rd.RatingsRecommendation.r1)
            {                    
                // This is an assignment, not an append, so Verdict starts from this fragment.
                // Every later category appends to it.
                rd.Verdict = R1;
            }
            else if (maxValue == rd.RatingsRecommendation.r2)
            {
                rd.Verdict = R2;
            }
            else if (maxValue == rd.RatingsRecommendation.r3)
            {
                rd.Verdict = R3;
            }
            else if (maxValue == rd.RatingsRecommendation.r4)
            {
                rd.Verdict = R4;
            }

            // UserVerdict is assigned only when the Recommendation vote is 1 to 4. For any other
            // value it keeps its earlier content, and the appends below add to that.
            switch (rd.RatingsRecommendation.VotedByUser)
            {
                case 1: rd.UserVerdict = R1;
                    break;
                case 2: rd.UserVerdict = R2;
                    break;
                case 3: rd.UserVerdict = R3;
                    break;
                case 4: rd.UserVerdict = R4;
                    break;
                default:
                    break;
            }

            //Expectation
            maxValue = MoreMath.Max(rd.RatingsExpectation.r1, rd.RatingsExpectation.r2, rd.RatingsExpectation.r3);
            Global.WriteLines("The max value for expection is: " + maxValue);
            // Expectation compares only r1 to r3, matching its three options.
            if (maxValue == rd.RatingsExpectation.r1)
            {
                rd.Verdict += E1;
            }
            else if (maxValue == rd.RatingsExpectation.r2)
            {
                rd.Verdict += E2;
            }
            else if (maxValue == rd.RatingsExpectation.r3)
            {
                rd.Verdict += E3;
            }
            
            // A user who has not answered Expectation (vote 0) adds nothing here, so their
            // UserVerdict skips this clause while later clauses still append.
            switch (rd.RatingsExpectation.VotedByUser)
            {
                case 1: rd.UserVerdict += E1;
                    break;
                case 2: rd.UserVerdict += E2;
                    break;
                case 3: rd.UserVerdict += E3;
                    break;
                default:
                    break;
            }

            maxValue = MoreMath.Max(rd.RatingsMovie.r1, rd.RatingsMovie.r2, rd.RatingsMovie.r3, rd.RatingsMovie.r4);
            Global.WriteLines("The max value for movie is: " + maxValue);
            if (maxValue == rd.RatingsMovie.r1)
            {
                rd.Verdict += M1;
            }
            else if (maxValue == rd.RatingsMovie.r2)
            {
                rd.Verdict += M2;
            }
            else if (maxValue == rd.RatingsMovie.r3)
            {
                rd.Verdict += M3;
            }
            else if (maxValue == rd.RatingsMovie.r4)
            {
                rd.Verdict += M4;
            }

            switch (rd.RatingsMovie.VotedByUser)
            {
                case 1: rd.UserVerdict += M1;
                    break;
                case 2: rd.UserVerdict += M2;
                    break;
                case 3: rd.UserVerdict += M3;
                    break;
                case 4: rd.UserVerdict += M4;
                    break;
                default:
                    break;
            }

            maxValue = MoreMath.Max(rd.RatingsSongs.r1, rd.RatingsSongs.r2, rd.RatingsSongs.r3, rd.RatingsSongs.r4);
            Global.WriteLines("The max value for songs is: " + maxValue);
            if (maxValue == rd.RatingsSongs.r1)
            {
                rd.Verdict += S1;
            }
            else if (maxValue == rd.RatingsSongs.r2)
            {
                rd.Verdict += S2;
            }
            else if (maxValue == rd.RatingsSongs.r3)
            {
                rd.Verdict += S3;
            }
            else if (maxValue == rd.RatingsSongs.r4)
            {
                rd.Verdict += S4;
            }

            switch (rd.RatingsSongs.VotedByUser)
            {
                case 1: rd.UserVerdict += S1;
                    break;
                case 2: rd.UserVerdict += S2;
                    break;
                case 3: rd.UserVerdict += S3;
                    break;
                case 4: rd.UserVerdict += S4;
                    break;
                default:
                    break;
            }

            maxValue = MoreMath.Max(rd.RatingsStory.r1, rd.RatingsStory.r2, rd.RatingsStory.r3, rd.RatingsStory.r4);
            Global.WriteLines("The max value for story is: " + maxValue);
            if (maxValue == rd.RatingsStory.r1)
            {
                rd.Verdict += ST1;
            }
            else if (maxValue == rd.RatingsStory.r2)
            {
                rd.Verdict += ST2;
            }
            else if (maxValue == rd.RatingsStory.r3)
            {
                rd.Verdict += ST3;
            }
            else if (maxValue == rd.RatingsStory.r4)
            {
                rd.Verdict += ST4;
            }

            switch (rd.RatingsStory.VotedByUser)
            {
                case 1: rd.UserVerdict += ST1;
                    break;
                case 2: rd.UserVerdict += ST2;
                    break;
                case 3: rd.UserVerdict += ST3;
                    break;
                case 4: rd.UserVerdict += ST4;
                    break;
                default:
                    break;
            }

            // Example of a full result: the winners Must Watch, At Par, both halves, loved music,
            // interesting story and usual acting give "Its a must watch movie. It met the initial
            // expectation and is enjoyable. Music is lovable, story is interesting and acting is
            // same as usual."
            maxValue = MoreMath.Max(rd.RatingsActing.r1, rd.RatingsActing.r2, rd.RatingsActing.r3, rd.RatingsActing.r4);
            Global.WriteLines("The max value for Acting is: " + maxValue);
            if (maxValue == rd.RatingsActing.r1)
            {
                rd.Verdict += A1;
            }
            else if (maxValue == rd.RatingsActing.r2)
            {
                rd.Verdict += A2;
            }
            else if (maxValue == rd.RatingsActing.r3)
            {
                rd.Verdict += A3;
            }
            else if (maxValue == rd.RatingsActing.r4)
            {
                rd.Verdict += A4;
            }

            switch (rd.RatingsActing.VotedByUser)
            {
                case 1: rd.UserVerdict += A1;
                    break;
                case 2: rd.UserVerdict += A2;
                    break;
                case 3: rd.UserVerdict += A3;
                    break;
                case 4: rd.UserVerdict += A4;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Returns one category's winning answer prefixed by its count as a percentage. For
        /// example, Songs counts 10, 60, 20, 10 with a MoreMath.Max result of 60 give "60% Can
        /// listen them sometime". The labels are literals rather than the option constants, so
        /// editing those constants does not change this text. Ties resolve to the earliest option.
        /// </summary>
        public static string getReviewRowDisplayText(RatingData rd, DisplayTextType displayTextType)
		{
            string str = string.Empty;
            
            if (displayTextType == DisplayTextType.Recommendation)
			{
				int maxValue = MoreMath.Max(rd.RatingsRecommendation.r1, rd.RatingsRecommendation.r2, rd.RatingsRecommendation.r3, rd.RatingsRecommendation.r4);
				Global.WriteLines ("The max value for recomm is: " + maxValue);
				if (maxValue == rd.RatingsRecommendation.r1) {
					str = "% Must Watch";
				} else if (maxValue == rd.RatingsRecommendation.r2) {
					str = "% One time watch";
				} else if (maxValue == rd.RatingsRecommendation.r3) {
					str = "% Watch only if you have nothing else to do";
				} else if (maxValue == rd.RatingsRecommendation.r4) {
					str = "% Don't even dare !";
				}

				// If no count matched, str is still empty, so the result is just the number, for
				// example "60".
				str = maxValue + str;
			} 
			else if (displayTextType == DisplayTextType.Expectation)
			{
				int maxValue = MoreMath.Max(rd.RatingsExpectation.r1, rd.RatingsExpectation.r2, rd.RatingsExpectation.r3);
				Global.WriteLines ("The max value for expection is: " + maxValue);
				if (maxValue == rd.RatingsExpectation.r1) {
					str = "% Above Expectation";
				} else if (maxValue == rd.RatingsExpectation.r2) {
					str = "% At par";
				} else if (maxValue == rd.RatingsExpectation.r3) {
					str = "% Below Expectation";
				} 

				str = maxValue + str;
			} 
			else if (displayTextType == DisplayTextType.MovieTimeline)
			{
				int maxValue = MoreMath.Max(rd.RatingsMovie.r1, rd.RatingsMovie.r2, rd.RatingsMovie.r3, rd.RatingsMovie.r4);
				Global.WriteLines ("The max value for movie is: " + maxValue);
				if (maxValue == rd.RatingsMovie.r1) {
					str = "% First half & Second half";
				} else if (maxValue == rd.RatingsMovie.r2) {
					str = "% Only first half";
				} else if (maxValue == rd.RatingsMovie.r3) {
					str = "% Only second Half";
				} else if (maxValue == rd.RatingsMovie.r4) {
					str = "% None";
				} 


				str = maxValue + str;
			} 
			else if (displayTextType == DisplayTextType.Songs)
			{
				int maxValue = MoreMath.Max(rd.RatingsSongs.r1, rd.RatingsSongs.r2, rd.RatingsSongs.r3, rd.RatingsSongs.r4);
				Global.WriteLines ("The max value for songs is: " + maxValue);
				if (maxValue == rd.RatingsSongs.r1) {
					str = "% Just loved it !";
				} else if (maxValue == rd.RatingsSongs.r2) {
					str = "% Can listen them sometime";
				} else if (maxValue == rd.RatingsSongs.r3) {
					str = "% Only good for movie";
				} else if (maxValue == rd.RatingsSongs.r4) {
					str = "% Will never listen again";
				}

				str = maxValue + str;
			} 
			else if (displayTextType == DisplayTextType.Story)
			{
				int maxValue = MoreMath.Max(rd.RatingsStory.r1, rd.RatingsStory.r2, rd.RatingsStory.r3, rd.RatingsStory.r4);
				Global.WriteLines ("The max value for story is: " + maxValue);
				if (maxValue == rd.RatingsStory.r1) {
					str = "% Wow something new !";
				} else if (maxValue == rd.RatingsStory.r2) {
					str = "% Interesting";
				} else if (maxValue == rd.RatingsStory.r3) {
					str = "% Nothing new";
				} else if (maxValue == rd.RatingsStory.r4) {
					str = "% Boring";
				}

				str = maxValue + str;
			} 
			else if (displayTextType == DisplayTextType.Actors)
			{
				int maxValue = MoreMath.Max(rd.RatingsActing.r1, rd.RatingsActing.r2, rd.RatingsActing.r3, rd.RatingsActing.r4);
				Global.WriteLines ("The max value for Acting is: " + maxValue);
				if (maxValue == rd.RatingsActing.r1) {
					str = "% Best performance ever! ";
				} else if (maxValue == rd.RatingsActing.r2) {
					str = "% One of the best performances ";
				} else if (maxValue == rd.RatingsActing.r3) {
					str = "% Alright - same as usual ";
                }
                else if (maxValue == rd.RatingsActing.r4)
                {
                    str = "% Worst ever !";
                }

				str = maxValue + str;
			}
				
			// Returns an empty string when displayTextType matches none of the six branches.
			return str;
		}

        /// <summary>
        /// Sends a GET to url and deserialises the JSON body into T; relative URLs are resolved
        /// against ApiURL. A non-success status returns default(T), which is null for reference
        /// types, so LoadData and LoadSearchData convert null into an HttpRequestException
        /// themselves. Network or JSON failures show an alert and are rethrown, wrapped in a new
        /// Exception with the original as InnerException.
        /// </summary>
        public static async Task<T> FetchDataAsync<T>(string url)
        {
            Global.WriteLines("---------Ravi: Setting True.");            
            T objT = default(T);
            try
            {
                Global.WriteLines("---------------Ravi: 2");
                // Creates a new HttpClient per call, disposed by the using block once the body has
                // been read.
                using (var client = new HttpClient())
                {                    
                    // Absolute URLs passed in, such as the Graph API calls, ignore this base.
                    client.BaseAddress = new System.Uri(ApiURL);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    var response = await client.GetAsync(url);

                    if (response.IsSuccessStatusCode)
                    {

                        var jsonString = await response.Content.ReadAsStringAsync();
                        // JsonConvert throws on malformed JSON, which also reaches the catch below
                        // and shows the network alert.
                        objT = JsonConvert.DeserializeObject<T>(jsonString);
                    }
                }
            }
            catch (System.Exception ex)
            {
                WriteNetworkException(ex);
                // The alert is not awaited, so it appears while the exception continues to the
                // caller.
                DisplayAlert("Network Error", "Please check your internet connection and try again later.");
                throw new System.Exception("Fetch Data: Network Error Retry.", ex);
            }

            Global.WriteLines("---------Ravi: Setting False.");
            return objT;
        }

        public static void WriteNetworkException(System.Exception ex)
        {
 
        }

        /// <summary>
        /// Serialises objT to JSON and POSTs it to the path chosen by submitType. There is no
        /// catch, so network errors, and non-success statuses through EnsureSuccessStatusCode,
        /// reach the caller as exceptions.
        /// </summary>
        public static async Task SubmitDataAsync<T>(T objT, SubmitType submitType)
        {
            Global.WriteLines("---------Ravi: Inside SubmitDataAsync.");

            Global.WriteLines("------------Ravi: In Try");
            // Unlike FetchDataAsync, no BaseAddress is set here. Each path is concatenated onto
            // ApiURL to form an absolute URL.
            using (var client = new HttpClient())
            {
                // StringContent defaults to text/plain, so the Content-Type is replaced with
                // application/json for the server to parse the body.
                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(objT));
                httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                                

                HttpResponseMessage response=null;

                // Exactly one branch runs, because all three checks compare the same value against
                // distinct members.
                if(submitType==SubmitType.Rating)
                {
                    response = await client.PostAsync(Global.ApiURL + "/Api/Values", httpContent);
                }

                if (submitType == SubmitType.Referral)
                {
                    response = await client.PostAsync(Global.ApiURL + "Api/Referral", httpContent);
                }

                if (submitType == SubmitType.Facebook)
                {
                    response = await client.PostAsync(Global.ApiURL + "Api/Profile", httpContent);
                }

                response.EnsureSuccessStatusCode();
            }
            Global.WriteLines("---------Ravi: Setting False.");
        }
        /// <summary>
        /// Stores one bool under key k in Akavache's LocalMachine cache and requests a flush.
        /// setButtonStatus uses it to save the fallback language choice.
        /// </summary>
        public static void setBlobCacheValue(string k, bool v)
        {
            BlobCache.LocalMachine.InsertObject<bool>(k, v);
            BlobCache.LocalMachine.Flush();
        }

        /// <summary>
        /// Reads a bool stored under key k. Akavache throws for a missing key, and that or any
        /// other failure is returned as false, so languages never stored count as off.
        /// </summary>
        public static async Task<bool> getBlobCacheValue(string k)
        {
            try
            {
                return await BlobCache.LocalMachine.GetObject<bool>(k);
            }
            catch (System.Exception)
            {
                return false;
            }

        }
        
        /// <summary>
        /// Loads all seven language flags from the cache. If none is set, as when nothing has been
        /// stored yet, Other is switched on and saved, so at least one language is enabled after
        /// this runs. Call it before LoadData, which reads these flags.
        /// </summary>
        public static async Task setButtonStatus()
        {            
            LangEnglish = await getBlobCacheValue(languageList.English.ToString());
            LangHindi = await getBlobCacheValue(languageList.Hindi.ToString());
            LangOther = await getBlobCacheValue(languageList.Other.ToString());
            LangTamil = await getBlobCacheValue(languageList.Tamil.ToString());
            LangTelegu= await getBlobCacheValue(languageList.Telegu.ToString());
            LangMalayalam = await getBlobCacheValue(languageList.Malayalam.ToString());
            LangKannada = await getBlobCacheValue(languageList.Kannada.ToString());
            if (!LangOther && !LangHindi && !LangEnglish && !LangTamil && !LangTelegu && !LangMalayalam && !LangKannada)
            {
                LangOther = true;
                Global.setBlobCacheValue(Global.languageList.Other.ToString(), Global.LangOther);
            }
        }

        /// <summary>
        /// Builds the language part of the feed query: seven fixed parameters, l1 to l7, each
        /// carrying its language code when the flag is on and x1 when it is off. With only English
        /// and Tamil on, it returns
        /// "&amp;l1=en&amp;l2=x1&amp;l3=ta&amp;l4=x1&amp;l5=x1&amp;l6=x1&amp;l7=x1". The leading
        /// &amp; lets it be appended to a query that already has parameters.
        /// </summary>
        public static string GenerateLangString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append((LangEnglish) ? "&l1=en" : "&l1=x1");
            sb.Append((LangHindi) ? "&l2=hi" : "&l2=x1");
            sb.Append((LangTamil) ? "&l3=ta" : "&l3=x1");
            sb.Append((LangTelegu) ? "&l4=te" : "&l4=x1");
            sb.Append((LangMalayalam) ? "&l5=ml" : "&l5=x1");
            sb.Append((LangKannada) ? "&l6=kn" : "&l6=x1");
            sb.Append((LangOther) ? "&l7=xx" : "&l7=x1");
            return sb.ToString();

        }

        /// <summary>
        /// Fetches the main feed for DeviceID and the selected languages, caches it under
        /// "maindata", then publishes it through SetMainData. Any failure, including a null result
        /// from a non-success status, reaches the caller, and in that case nothing is cached or
        /// published.
        /// </summary>
        public static async Task LoadData()
        {
            // Akavache needs the application name before its caches are first used, because the
            // name sets where it stores data.
            BlobCache.ApplicationName = "FlickTick";
            
            try
            {
                // The ?? throw turns FetchDataAsync's null result for a non-success status into an
                // HttpRequestException.
                MainData mainData = await FetchDataAsync<MainData>("api/values?id=" + Global.DeviceID + "&b=true"+Global.GenerateLangString()) ?? throw new HttpRequestException("Fetch Data: Server Error Retry.");
                BlobCache.LocalMachine.InsertObject("maindata", mainData);
                BlobCache.LocalMachine.Flush();
                Global.SetMainData(mainData);
            }
            catch (System.Exception)
            {
                // A bare throw rethrows the same exception and keeps its stack trace.
                throw;
            }
        }
        
        /// <summary>
        /// Publishes a feed: stores its alerts, builds verdict text on every item in place, then
        /// wraps each item in a RatingDatas. The new list is assigned to both currentRatingDatas
        /// and NEWcurrentRatingDatas, so both names refer to one list. A null ratingDatas throws
        /// before either list is replaced, though Alerts has already been set by then.
        /// </summary>
        public static void SetMainData(MainData mainData)
        {
            Global.Alerts = mainData.alerts;
            foreach (var item in mainData.ratingDatas)
            {
                getReviewRowDisplayTextForRD(item);
            }

            currentRatingDatas = new List<RatingDatas>();
            foreach (var item in mainData.ratingDatas)
            {
                currentRatingDatas.Add(new RatingDatas { RatingDataObj = item });
            }
            Global.NEWcurrentRatingDatas = currentRatingDatas;
        }

        /// <summary>
        /// Shows each server alert in order. An alert tagged "VNo" carries a build number in S;
        /// when it exceeds VersionNo the user is asked to update, and the store page opens on
        /// acceptance. Other alerts use Tag as the title and S as the text. SetMainData must run
        /// first to set Alerts, and as an async void method its exceptions never reach a caller.
        /// </summary>
        public static async void ShowAlerts()
        {            

            foreach (var alert in Global.Alerts)
            {
                if (alert.Tag == "VNo")
                {
                    // S must be an integer string, or int.Parse throws. With VersionNo 30, an S of
                    // "31" prompts and "30" does not.
                    if (int.Parse(alert.S) > VersionNo)
                    {
                        if (await Application.Current.MainPage.DisplayAlert("New version available", "Please update your app to the latest version to have the best experience.", "UPDATE", "NO, THANKS"))
                        {
                            await CrossShare.Current.OpenBrowser(MarketURL); 
                        }
                    }
                }
                else
                {
                    // Not awaited, so the loop moves on and requests the next alert without
                    // waiting for this one to close.
                    DisplayAlert(alert.Tag, alert.S);
                }

            }
        }

        /// <summary>
        /// Searches for titles matching s and publishes the results the way SetMainData does for
        /// the feed: verdicts are built in place, items are wrapped, and one list is assigned to
        /// both currentSearchDatas and NEWcurrentSearchDatas. A non-success status throws
        /// HttpRequestException before anything is assigned, so the earlier results stay in place.
        /// </summary>
        public static async Task LoadSearchData(string s)
        {
            // s goes into the query as given, followed by a literal %.
            currentSearchData = await FetchDataAsync<List<RatingData>>("api/Search/" + Global.DeviceID + "?s=" + s + "%") ?? throw new HttpRequestException("Fetch Data: Server Error Retry.");
            foreach (var item in currentSearchData)
            {
                getReviewRowDisplayTextForRD(item);
            }

            currentSearchDatas = new List<RatingDatas>();
            foreach (var item in currentSearchData)
            {                
                currentSearchDatas.Add(new RatingDatas { RatingDataObj = item });                
            }

             Global.NEWcurrentSearchDatas = currentSearchDatas;
        }

        /// <summary>
        /// Unlike the feed and search loaders, a non-success status does not throw here;
        /// currentProfileData simply becomes null.
        /// </summary>
        public static async Task LoadProfileData()
        {
            currentProfileData = await FetchDataAsync<ProfileData>("api/Profile/" + Global.DeviceID);            
        }

        /// <summary>
        /// Same pattern as LoadProfileData, but the relative path has no api/ prefix.
        /// </summary>
        public static async Task LoadNewProfileData()
        {
            newProfileData = await FetchDataAsync<NewProfileData>("Profile/New?id=" + Global.DeviceID);            
        }
        /// <summary>
        /// WebUtility.UrlEncode encodes spaces as +, so "star wars" becomes "star+wars".
        /// </summary>
        public static string UrlEncode(string s)
        {            
            return System.Net.WebUtility.UrlEncode(s);            
        }
        public static void WriteLines(string s)
        {
            
        }

        /// <summary>
        /// Shows the exception's message in an untitled alert without waiting for it to close.
        /// </summary>
        public static void WriteException(System.Exception ex)
        {
            Application.Current.MainPage.DisplayAlert("", ex.Message, "OK"); 
        }
        /// <summary>
        /// Shows an alert with a single OK button without awaiting it, so callers such as
        /// FetchDataAsync continue at once.
        /// </summary>
        public static void DisplayAlert(string title, string msg)
		{
			Application.Current.MainPage.DisplayAlert (title, msg, "OK");
		}
		/// <summary>
		/// An instance method, so it needs a Global object. The task yields true when the accept
		/// button is tapped and false for cancel.
		/// </summary>
		public async Task<bool> DisplayAlertOkCancel(string title, string msg, string accept, string cancel)
		{	
			return await Application.Current.MainPage.DisplayAlert (title, msg, accept, cancel);
		}

		/// <summary>
		/// Passes HTMLmsg unchanged to the standard alert as its message text.
		/// </summary>
		public static void DisplayHTMLAlert(string title, string HTMLmsg)
		{
			Application.Current.MainPage.DisplayAlert (title, HTMLmsg, "OK");
		}
			
		/// <summary>
		/// Gets the platform's IAdmobInterstitial implementation through DependencyService and asks
		/// it to show the interstitial unit AdmobInterstitialAdId.
		/// </summary>
		public static void ShowAdd()
		{
			IAdmobInterstitial mService= DependencyService.Get<IAdmobInterstitial>();
			mService.Show(AdmobInterstitialAdId);
		}
    }
}
