/*
 * Runs the app against a fresh reviews server to search for films, view a film's review and answer
 * the review questions, then checks the printed screens. Each test cuts the output between the
 * echoed command lines that begin with "> ", so every check looks only at what one step printed.
 * Vote seeds one vote from another device, so the review screens have figures to show.
 */
using System.Linq;
using Xunit;

namespace MovieApp.Tests
{
    public class FilmTests
    {
        /// <summary>
        /// One vote from the device "other" on film 13. Its answers fill the six questions in the
        /// order that Rating.Answers lists them: Recommended, Expectation, MoviePart, Songs, Story,
        /// Acting.
        /// </summary>
        const string Vote = "{\"DeviceID\":\"other\",\"MovieID\":13,\"Recommended\":2,\"Expectation\":3,\"MoviePart\":1,\"Songs\":4,\"Story\":2,\"Acting\":1}";

        [Fact]
        public void SearchFindsTitlesSaysWhenNoneMatchAndCloses()
        {
            using (var server = Server.Start())
            {
                var output = Server.Phone(server.Url, Server.NewHome(), "search-device",
                    "tap search.png", "type the", "wait Displaying", "type zzz", "wait No results", "type", "tap CLOSE");
                // The text between "> wait Displaying" and "> type zzz" is what the search for
                // "the" printed, and it should list exactly one film.
                var found = output.Substring(output.IndexOf("> wait Displaying"), output.IndexOf("> type zzz") - output.IndexOf("> wait Displaying"));
                Assert.Contains("Displaying top 1 results", found);
                Assert.Contains("The Glass Orchard", found);
                Assert.DoesNotContain("Harbour Lights", found);
                // "> type\n" is the bare type command, which empties the search box. The newline
                // keeps it apart from "> type the" and "> type zzz", which have a space after
                // "type".
                var none = output.Substring(output.IndexOf("> wait No results"), output.IndexOf("> type\n") - output.IndexOf("> wait No results"));
                Assert.Contains("No results for zzz", none);
                Assert.DoesNotContain("The Glass Orchard", none);
                var emptied = output.Substring(output.IndexOf("> type\n"), output.IndexOf("> tap CLOSE") - output.IndexOf("> type\n"));
                // Once the box is empty, the no-results message is gone.
                Assert.DoesNotContain("No results", emptied);
                Assert.Contains("== HomeListViewContentPage ==", Server.LastScreen(output));
            }
        }

        [Fact]
        public void ViewReviewShowsTheVerdictAndEachQuestion()
        {
            using (var server = Server.Start())
            {
                // The vote is posted before the phone starts, so the first list already counts it.
                server.Post("Api/Values", Vote);
                var output = Server.Phone(server.Url, Server.NewHome(), "view-device", "tap 16", "tap CLOSE");
                var carousel = output.Substring(output.IndexOf("> tap 16"), output.IndexOf("> tap CLOSE") - output.IndexOf("> tap 16"));
                // Opening a review shows an interstitial with this ad unit, and the device prints
                // it.
                Assert.Contains("[ad] interstitial ADMOB_INTERSTITIAL_AD_ID", carousel);
                Assert.Contains("Overall Review (1)", carousel);
                Assert.Contains("Its a one time watch. It was below the initial expectation and is enjoyable. Music you will probabaly never listen again, story is interesting and its the best performance of actors.", carousel);
                // view-device has no vote on this film, so the server sends VotedByUser 0 for
                // every question.
                Assert.Contains("You have not reviewed yet!", carousel);
                Assert.Equal(7, carousel.Split("== ContentPage ==").Length - 1);
                Assert.Contains("How was the acting like ? ", carousel);
                // With one vote, each question's chosen answer gets 100 * 1 / 1 = 100 from
                // Percent, so the six questions print 100% six times.
                Assert.Equal(6, carousel.Split("100%").Length - 1);
                Assert.Contains("== HomeListViewContentPage ==", Server.LastScreen(output));
            }
        }

        [Fact]
        public void ReviewThisAsksSixQuestionsAndTheListThenShowsTheReview()
        {
            using (var server = Server.Start())
            {
                server.Post("Api/Values", Vote);
                var output = Server.Phone(server.Url, Server.NewHome(), "review-device",
                    "tap 17", "tap Must Watch", "tap Above Expectation", "tap Only first half", "tap Can listen them sometime", "tap Boring", "tap Worst ever !",
                    "tap share.png", "tap CLOSE", "tap 16");
                var second = output.Substring(output.IndexOf("> tap Must Watch"), output.IndexOf("> tap Above Expectation") - output.IndexOf("> tap Must Watch"));
                Assert.Contains("How well did it meet your expectation ? ", second);
                Assert.Equal(3, second.Split(" bg=#2A2A2A").Length - 1);
                const string verdict = "Its a must watch movie. It was above the initial expectation and only first half is enjoyable. Music you can listen it sometimes, story is boring and acting is at worst! ";
                // The thank-you screen comes right after the sixth answer, before anything is
                // shared.
                var thanks = output.Substring(output.IndexOf("> tap Worst ever !"), output.IndexOf("> tap share.png") - output.IndexOf("> tap Worst ever !"));
                Assert.Contains("Thank you !", thanks);
                Assert.Contains(verdict, thanks);
                // Sharing goes through the share plugin, which prints the title, text and link
                // joined by " | ". Here the text ends with the same verdict.
                Assert.Contains("[share] LorleTra - The Glass Orchard - Review | LorleTra - My review on film 'The Glass Orchard' is " + verdict, output);
                var list = output.Substring(output.IndexOf("> tap CLOSE"), output.IndexOf("> tap 16") - output.IndexOf("> tap CLOSE"));
                // The row runs from the film's title to the "- row 4" line that follows it in the
                // printed list.
                var row = list.Substring(list.IndexOf("The Glass Orchard"), list.IndexOf("- row 4") - list.IndexOf("The Glass Orchard"));
                Assert.Contains("Image tick.png", row);
                // The other device's vote and this device's review make two votes.
                Assert.Contains(" 2 reviews", row);
                Assert.DoesNotContain("Review this!", row);
                var review = Server.LastScreen(output);
                Assert.Contains("Overall Reviews (2)", review);
                Assert.Contains(verdict, review);
                // With two votes, an answer chosen by only one of them gets 100 * 1 / 2 = 50 from
                // Percent.
                Assert.Contains("50%", review);
            }
        }
    }
}
