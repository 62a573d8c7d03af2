/*
 * Checks the home list: language buttons that filter the list and keep the choice, pulling to
 * reload, server alerts with an update prompt, the logo and the back button, and the language
 * query built from the Global flags. Tests that reuse one home directory run the phone several
 * times over the same saved local data. Their offline parts run after the server has been
 * disposed, so its address no longer answers.
 */
using MovieApp.Common;
using Xunit;

namespace MovieApp.Tests
{
    public class HomeTests
    {
        [Fact]
        public void LanguageButtonsFilterTheListAndTheChoiceIsKept()
        {
            // Every run below uses this one home, so a language choice saved by one run is read by
            // the next.
            var home = Server.NewHome();
            string url;
            using (var server = Server.Start())
            {
                url = server.Url;
                var output = Server.Phone(server.Url, home, "lang-device", "tap Hindi");
                var screen = Server.LastScreen(output);
                // The chosen button prints with the highlight colour, and All prints with none.
                Assert.Contains("[Hindi] bg=#E80E8A", screen);
                Assert.Contains("[All]\n", screen);
                Assert.Contains("Dilli Diaries", screen);
                Assert.DoesNotContain("Harbour Lights", screen);

                // A new run with the same home and device id starts already filtered to Hindi.
                screen = Server.LastScreen(Server.Phone(server.Url, home, "lang-device", "show"));
                Assert.Contains("[Hindi] bg=#E80E8A", screen);
                Assert.DoesNotContain("Harbour Lights", screen);

                // Choosing English, then Hindi, then All ends on All, which shows films in both
                // languages.
                output = Server.Phone(server.Url, home, "lang-device", "tap English", "tap Hindi", "tap All");
                screen = Server.LastScreen(output);
                Assert.Contains("[All] bg=#E80E8A", screen);
                Assert.Contains("[English]\n", screen);
                Assert.Contains("Harbour Lights", screen);
                Assert.Contains("Dilli Diaries", screen);

                // Tapping English on and then off again leaves no language chosen, and the screen
                // falls back to All.
                screen = Server.LastScreen(Server.Phone(server.Url, home, "lang-device", "tap English", "tap English"));
                Assert.Contains("[All] bg=#E80E8A", screen);
                Assert.Contains("[English]\n", screen);
                Assert.Contains("Harbour Lights", screen);
            }
            // With the server down, a button keeps the list it has.
            var offline = Server.Phone(url, home, "lang-device", "tap OK", "tap Hindi");
            Assert.DoesNotContain("[error]", offline);
            Assert.Contains("[Hindi] bg=#E80E8A", Server.LastScreen(offline));
            Assert.Contains("Harbour Lights", Server.LastScreen(offline));
        }

        [Fact]
        public void PullReloadsTheListAndShowsAnInterstitial()
        {
            var home = Server.NewHome();
            string url;
            using (var server = Server.Start())
            {
                url = server.Url;
                // afterStart posts a vote on film 11 once the first list has printed, so only a
                // reload can show that vote.
                var output = Server.Phone(server.Url, home, "pull-device",
                    () => server.Post("Api/Values", "{\"DeviceID\":\"other\",\"MovieID\":11,\"Recommended\":1,\"Expectation\":1,\"MoviePart\":1,\"Songs\":1,\"Story\":1,\"Acting\":1}"),
                    "pull");
                var start = output.Substring(0, output.IndexOf("> pull"));
                // Before the pull there is neither an ad nor a review count.
                Assert.DoesNotContain("[ad]", start);
                Assert.DoesNotContain(" 1 review", start);
                var pulled = output.Substring(output.IndexOf("> pull"));
                Assert.Contains("[ad] interstitial ADMOB_INTERSTITIAL_AD_ID", pulled);
                Assert.Contains(" 1 review", pulled);
            }
            // With the server down, a pull keeps the list it has.
            var offline = Server.Phone(url, home, "pull-device", "tap OK", "pull");
            Assert.DoesNotContain("[error]", offline);
            Assert.Contains(" 1 review", Server.LastScreen(offline));
        }

        [Fact]
        public void ServerAlertsShowAndANewerVersionOffersTheStore()
        {
            // Start splices these alerts into the data file. One is a general alert; the other is
            // a VNo alert, which brings the update prompt with S 31 and does not with S 30 below.
            using (var server = Server.Start("[{\"Tag\":\"Festival week\",\"S\":\"Double points!\"},{\"Tag\":\"VNo\",\"S\":\"31\"}]"))
            {
                var output = Server.Phone(server.Url, Server.NewHome(), "alert-device", "tap OK", "tap UPDATE");
                var first = output.Substring(0, output.IndexOf("> tap OK"));
                // A general alert prints as its Tag, a colon, then its S.
                Assert.Contains("** Festival week: Double points!", first);
                Assert.Contains("** New version available: Please update your app to the latest version to have the best experience.", first);
                // UPDATE opens the store link, which the share plugin prints as a browser line.
                Assert.Contains("[browser] market://details?id=com.flicktick.android", output);
                // After OK and UPDATE, no alert is left on the screen.
                Assert.DoesNotContain("**", Server.LastScreen(output));
            }
            using (var server = Server.Start("[{\"Tag\":\"VNo\",\"S\":\"30\"}]"))
            {
                // A VNo of 30 gives no update prompt.
                Assert.DoesNotContain("New version available", Server.Phone(server.Url, Server.NewHome(), "alert-device", "show"));
            }
        }

        [Fact]
        public void LogoScrollsToTopAndBackLeavesTheApp()
        {
            using (var server = Server.Start())
            {
                var output = Server.Phone(server.Url, Server.NewHome(), "logo-device", "tap newlogo.png", "back");
                Assert.DoesNotContain("[error]", output);
                // Nothing scrolls before the logo is tapped.
                Assert.DoesNotContain("[scroll]", output.Substring(0, output.IndexOf("> tap newlogo.png")));
                var tapped = output.Substring(output.IndexOf("> tap newlogo.png"));
                Assert.Contains("\n[scroll] list to its top\n", tapped);
                Assert.Contains("Harbour Lights", tapped);
                // Pressing back on the home list ends the app, and that is the last line it
                // prints.
                Assert.EndsWith("[device] left the app\n", output);
            }
        }

        [Fact]
        public void GenerateLangStringSendsTheChosenLanguagesAndMarksTheOthers()
        {
            // Global's flags are static and shared across tests, so all seven are set here before
            // the first call.
            Global.LangEnglish = true;
            Global.LangHindi = false;
            Global.LangTamil = true;
            Global.LangTelegu = false;
            Global.LangMalayalam = false;
            Global.LangKannada = true;
            Global.LangOther = false;
            // Each chosen language sends its code in its own slot (English in l1, Tamil in l3,
            // Kannada in l6), and every other slot gets x1.
            Assert.Equal("&l1=en&l2=x1&l3=ta&l4=x1&l5=x1&l6=kn&l7=x1", Global.GenerateLangString());
            Global.LangOther = true;
            Global.LangEnglish = Global.LangTamil = Global.LangKannada = false;
            // With Other chosen, l7 is xx, which makes the server skip the language filter. The
            // six language slots are x1 because none of them is set now.
            Assert.Equal("&l1=x1&l2=x1&l3=x1&l4=x1&l5=x1&l6=x1&l7=xx", Global.GenerateLangString());
        }
    }
}
