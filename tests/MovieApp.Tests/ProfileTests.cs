/*
 * Checks the about page, the profile page with its totals, ranks, recent reviews and referral
 * code, and sending a referral code, each against a fresh reviews server. Figures shown on the
 * phone are compared with what the server returns from api/Profile. That JSON comes out with
 * camel-cased names from Results.Json, hence the "ref" pattern.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace MovieApp.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void AboutRatesAndSharesThroughThePhone()
        {
            using (var server = Server.Start())
            {
                var output = Server.Phone(server.Url, Server.NewHome(), "about-device", "tap newinfo.png", "tap rate.png", "tap share.png", "tap CLOSE");
                var about = output.Substring(output.IndexOf("> tap newinfo.png"));
                Assert.Contains("[ad] interstitial ADMOB_INTERSTITIAL_AD_ID", about);
                Assert.Contains("Rate on Google Play", about);
                // Rating and sharing go out through the share plugin, which prints them.
                Assert.Contains("[browser] market://details?id=com.flicktick.android", about);
                Assert.Contains("[share] FlickTick | Checkout FlickTick - The movie review app I am using ! | https://play.google.com/store/apps/details?id=com.flicktick.android", about);
                Assert.Contains("== HomeListViewContentPage ==", Server.LastScreen(output));
            }
        }

        [Fact]
        public void ProfileShowsTotalsRanksRecentReviewsAndTheReferralCode()
        {
            var home = Server.NewHome();
            string url;
            using (var server = Server.Start())
            {
                url = server.Url;
                // One vote by profile-device gives it one review worth 10 points. As the first
                // device the server knows, its code is 1001 + 0 = 1001.
                server.Post("Api/Values", "{\"DeviceID\":\"profile-device\",\"MovieID\":12,\"Recommended\":1,\"Expectation\":1,\"MoviePart\":1,\"Songs\":1,\"Story\":1,\"Acting\":1}");
                // The code is read back from the server rather than written into the test.
                var code = Regex.Match(server.Get("api/Profile/profile-device"), "\"ref\":(\\d+)").Groups[1].Value;
                var output = Server.Phone(server.Url, home, "profile-device", "tap profile.png", "tap share.png");
                var profile = output.Substring(output.IndexOf("> tap profile.png"), output.IndexOf("> tap share.png") - output.IndexOf("> tap profile.png"));
                Assert.Contains("[ad] interstitial ADMOB_INTERSTITIAL_AD_ID", profile);
                // Reviews 1, referrals 0 and points 10 are each printed above their labels.
                Assert.Matches(@"1\n  Total Reviews\n  0\n  Total Referrals\n  10\n  Total Points", profile);
                // As the only device with points, it ranks 1 both overall and for this month.
                Assert.Contains("Current Month Rank: 1", profile);
                Assert.Contains("Overall Rank: 1", profile);
                Assert.Contains("1. " + code + " (10)", profile);
                // The four empty places in the top five are padded with UserId 0, Points 0 and
                // Rank 0.
                Assert.Contains("0. 0 (0)", profile);
                Assert.Contains("Referral code: " + code, profile);
                Assert.Contains("[Submit] bg=#2A2A2A (disabled)", profile);
                Assert.Contains("Your recent 10 reviews", profile);
                // The film from the posted vote appears under the recent reviews.
                Assert.Contains("Dilli Diaries", profile.Substring(profile.IndexOf("Your recent 10 reviews")));
                // The share text printed after tapping share.png carries the code.
                Assert.Contains("Use Referral Code: " + code + " to get special bonus !", output);
            }
            // With the server down, the profile says so and Close leaves it.
            var offline = Server.Phone(url, home, "profile-device", "tap OK", "tap profile.png", "tap OK", "tap Close");
            Assert.DoesNotContain("[error]", offline);
            Assert.Contains("** Network Error", offline.Substring(offline.IndexOf("> tap profile.png")));
            Assert.Contains("== HomeListViewContentPage ==", Server.LastScreen(offline));
        }

        [Fact]
        public void AReferralCodeIsSentAndCreditsTheReferrer()
        {
            using (var server = Server.Start())
            {
                // A run that only quits still registers friend-device, because the list request
                // creates the device on the server and gives it a code.
                Server.Phone(server.Url, Server.NewHome(), "friend-device", "quit");
                var code = Regex.Match(server.Get("api/Profile/friend-device"), "\"ref\":(\\d+)").Groups[1].Value;
                // 999 is refused because the server hands out codes starting at 1001.
                var output = Server.Phone(server.Url, Server.NewHome(), "new-device", "tap profile.png", "tap Enter referral code...", "type abc", "type 999", "tap Submit", "tap OK", "type " + code, "tap " + code, "tap Submit", "tap OK");
                var focused = output.Substring(output.IndexOf("> tap Enter"), output.IndexOf("> type abc") - output.IndexOf("> tap Enter"));
                // Focusing the entry shows it empty between < and >.
                Assert.Contains("<>", focused);
                var letters = output.Substring(output.IndexOf("> type abc"), output.IndexOf("> type 999") - output.IndexOf("> type abc"));
                Assert.Contains("<abc>", letters);
                // Letters leave Submit disabled.
                Assert.Contains("[Submit] bg=#2A2A2A (disabled)", letters);
                // A code that no one has is refused, and the button is back for another.
                var refused = output.Substring(output.IndexOf("> tap Submit"), output.IndexOf("> type " + code) - output.IndexOf("> tap Submit"));
                // The server answers BadRequest, and the app shows HttpClient's status message.
                Assert.Contains("** : Response status code does not indicate success: 400 (Bad Request).", refused);
                Assert.Contains("[Submit] bg=#2A2A2A\n", Server.LastScreen(refused));
                Assert.DoesNotContain("[error]", output);
                // Focusing the entry again keeps the code typed into it.
                var number = output.Substring(output.IndexOf("> tap " + code), output.LastIndexOf("> tap Submit") - output.IndexOf("> tap " + code));
                Assert.Contains("<" + code + ">", number);
                Assert.DoesNotContain("(disabled)", number);
                var sent = output.Substring(output.LastIndexOf("> tap Submit"));
                // A known code is accepted: the server sets RefBy and credits 50 points to the
                // referrer and 100 to new-device.
                Assert.Contains("** Success: Referral code " + code + " added successfully !", sent);
                Assert.Contains("Referred by: " + code, Server.LastScreen(output));
                Assert.DoesNotContain("Submit", Server.LastScreen(output));
                // totalRef counts the referrer's referral entries and totalBonus counts the new
                // device's bonus entries, so each is one.
                Assert.Contains("\"totalRef\":1", server.Get("api/Profile/friend-device"));
                Assert.Contains("\"totalBonus\":1", server.Get("api/Profile/new-device"));
            }
        }
    }
}
