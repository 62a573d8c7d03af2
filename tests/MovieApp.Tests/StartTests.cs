/*
 * Runs the app against a live local server through Server.Phone, which takes a server URL, a home
 * from Server.NewHome, a device name and a command, and checks the last screen the run prints.
 * Reusing one home across calls carries state from one run to the next, such as the cached film
 * list and the chosen language.
 */
using Xunit;

namespace MovieApp.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheHomeListFromTheServer()
        {
            using (var server = Server.Start())
            {
                var output = Server.Phone(server.Url, Server.NewHome(), "start-device", "show");
                var screen = Server.LastScreen(output);
                // Every listed piece must appear: toolbar images, language buttons with the
                // selected one's colour, film rows with date and blurb, review counts, review
                // buttons and the banner.
                foreach (var expected in new[] { "search.png", "newlogo.png", "profile.png", "newinfo.png", "[All] bg=#E80E8A", "[English]", "[Kannada]",
                    "Harbour Lights", "2026-12-04 - A lighthouse keeper's last winter.", "Dilli Diaries", "The Glass Orchard", " 0 review", "[Review this!]", "[View Review]", "AdmobBannerView" })
                {
                    Assert.Contains(expected, screen);
                }
                Assert.DoesNotContain("Network Error", screen);
            }
        }

        [Fact]
        public void LaterStartShowsTheCachedListWithTheServerDown()
        {
            var home = Server.NewHome();
            string url;
            using (var server = Server.Start())
            {
                url = server.Url;
                // Quitting after a run against the live server leaves the list cached in this home
                // for the later starts.
                Server.Phone(url, home, "cache-device", "quit");
                // A server that answers with an error leaves the cached list as it was.
                Assert.Contains("Harbour Lights", Server.LastScreen(Server.Phone(url + "gone/", home, "cache-device", "show")));
            }
            // The server is disposed by now, so this start can only show the cached list, and it
            // adds the network error line.
            var screen = Server.LastScreen(Server.Phone(url, home, "cache-device", "show"));
            Assert.Contains("Harbour Lights", screen);
            Assert.Contains("The Glass Orchard", screen);
            Assert.Contains("** Network Error: Please check your internet connection and try again later.", screen);
            // With nothing cached, the start says so instead of failing.
            var output = Server.Phone(url, Server.NewHome(), "cache-device", "show");
            // The output as a whole must carry no "[error]" line, while its last screen still
            // shows the Error! text.
            Assert.DoesNotContain("[error]", output);
            Assert.Contains("Error!", Server.LastScreen(output));
        }

        [Fact]
        public void StartShowsTheOneFilmOfTheChosenLanguage()
        {
            using (var server = Server.Start())
            {
                var home = Server.NewHome();
                // The tap stores Tamil in this home, so the next start in the same home lists
                // Kaveri Tides without Error!.
                Server.Phone(server.Url, home, "one-device", "tap Tamil");
                var screen = Server.LastScreen(Server.Phone(server.Url, home, "one-device", "show"));
                Assert.Contains("Kaveri Tides", screen);
                Assert.DoesNotContain("Error!", screen);
            }
        }
    }
}
