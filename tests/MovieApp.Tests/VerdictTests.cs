/*
 * Checks how Global turns a film's RatingData into text: each question's top answer makes up
 * Verdict, the user's own answers make up UserVerdict, and row text pairs a top percentage with
 * its answer label. Film gives every test the same answer shares, so each question has a known top
 * answer, and only VoteCount and VotedByUser change.
 */
using MovieApp.Common;
using MovieApp.Model;
using Xunit;

namespace MovieApp.Tests
{
    public class VerdictTests
    {
        /// <summary>
        /// Builds one question's answer shares r1 to r4 and the answer the user chose; r4 defaults
        /// to 0, as Expectation uses it.
        /// </summary>
        static SingleRating Answers(int voted, int r1, int r2, int r3, int r4 = 0)
        {
            return new SingleRating { VotedByUser = voted, r1 = r1, r2 = r2, r3 = r3, r4 = r4 };
        }

        static RatingData Film(int voteCount, int voted)
        {
            return new RatingData
            {
                VoteCount = voteCount,
                RatingsRecommendation = Answers(voted, 10, 60, 20, 10),
                RatingsExpectation = Answers(voted, 50, 50, 0),
                RatingsMovie = Answers(voted, 0, 0, 0, 100),
                RatingsSongs = Answers(voted, 25, 25, 25, 25),
                RatingsStory = Answers(voted, 0, 30, 70, 0),
                RatingsActing = Answers(voted, 0, 0, 40, 60)
            };
        }

        [Fact]
        public void VerdictTakesEachQuestionsTopAnswerTheFirstOnATieAndTheUsersOwnAnswers()
        {
            // Recommendation's 10/60/20/10 tops at r2, Expectation's 50/50 tie goes to the first
            // answer, E1, and Story's 0/30/70/0 gives ST3; a VotedByUser of 0 leaves UserVerdict
            // empty.
            var film = Film(3, 0);
            Global.getReviewRowDisplayTextForRD(film);
            Assert.Equal(Global.R2 + Global.E1 + Global.M4 + Global.S1 + Global.ST3 + Global.A4, film.Verdict);
            Assert.Equal(string.Empty, film.UserVerdict);

            // A VotedByUser of 3 on every question puts answer 3 of each question into
            // UserVerdict.
            film = Film(3, 3);
            Global.getReviewRowDisplayTextForRD(film);
            Assert.Equal(Global.R3 + Global.E3 + Global.M3 + Global.S3 + Global.ST3 + Global.A3, film.UserVerdict);

            // A VoteCount of 0 gives the No reviews! verdict and an empty user verdict, even
            // though the user voted 1.
            film = Film(0, 1);
            Global.getReviewRowDisplayTextForRD(film);
            Assert.Equal("No reviews!", film.Verdict);
            Assert.Equal(string.Empty, film.UserVerdict);
        }

        [Fact]
        public void RowTextShowsTheTopPercentageOfAQuestion()
        {
            var film = Film(3, 0);
            // Expectation's tie shows the first answer's 50%, and Actors reads the Acting shares,
            // where 60 beats 40.
            Assert.Equal("60% One time watch", Global.getReviewRowDisplayText(film, Global.DisplayTextType.Recommendation));
            Assert.Equal("50% Above Expectation", Global.getReviewRowDisplayText(film, Global.DisplayTextType.Expectation));
            Assert.Equal("25% Just loved it !", Global.getReviewRowDisplayText(film, Global.DisplayTextType.Songs));
            Assert.Equal("60% Worst ever !", Global.getReviewRowDisplayText(film, Global.DisplayTextType.Actors));
        }

        [Fact]
        public void UserVerdictTextNamesTheAnswerAndNothingForNoAnswer()
        {
            Assert.Equal(Global.R4, Global.getUserVerdictText(Global.RatingList.Recommendation, 4));
            Assert.Equal(Global.E2, Global.getUserVerdictText(Global.RatingList.Expectation, 2));
            // Answer 4 for Expectation and answer 0 for Acting both map to an empty string.
            Assert.Equal(string.Empty, Global.getUserVerdictText(Global.RatingList.Expectation, 4));
            Assert.Equal(string.Empty, Global.getUserVerdictText(Global.RatingList.Acting, 0));
        }
    }
}
