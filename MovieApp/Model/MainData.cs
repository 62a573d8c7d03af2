/*
 * Plain data classes with public get/set properties and no logic. They describe movie rating
 * records, alerts, profile points and leaderboard ranks, plus outgoing payloads for referrals,
 * Facebook links and ratings. MainData and NewProfileData are containers that group lists of the
 * smaller types. FBProfile is the type that SocialContentPage asks Global.FetchDataAsync to return
 * for a Graph API lookup.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MovieApp.Model
{
    /// <summary>
    /// Pairs a list of per-movie rating records with a list of alerts; both lists stay null until
    /// they are assigned.
    /// </summary>
    public class MainData
    {
        public IList<RatingData> ratingDatas { get; set; }
        public IList<Alert> alerts { get; set; }
    }

    public class Alert
    {
        public string Tag { get; set; }
        public string S { get; set; }
    }

    public class RatingData
    {
        public int MovieId { get; set; }

        public string Title { get; set; }

        public string ImgURL { get; set; }

        /// <summary>
        /// Each rating category pairs a ...BoxText string with a SingleRating. The same pattern
        /// repeats for recommendation, expectation, movie, songs, story, acting and watched.
        /// </summary>
        public string RecommendationBoxText { get; set; }

        public string Verdict { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, unlike the other string properties, so
        /// reading it before assignment gives "".
        /// </summary>
        public string UserVerdict { get; set; } = string.Empty;

        public SingleRating RatingsRecommendation { get; set; }

        public string ExpectationBoxText { get; set; }

        public SingleRating RatingsExpectation { get; set; }

        public string MovieBoxText { get; set; }

        public SingleRating RatingsMovie { get; set; }

        public string SongsBoxText { get; set; }

        public SingleRating RatingsSongs { get; set; }

        public string StoryBoxText { get; set; }

        public SingleRating RatingsStory { get; set; }

        public string ActingBoxText { get; set; }

        public SingleRating RatingsActing { get; set; }

        public string WatchedBoxText { get; set; }

        public SingleRating RatingsWatched { get; set; }

        public int VoteCount { get; set; }

        public int FriendCount { get; set; }

        public string synopsis { get; set; }

        public string ReleaseDate { get; set; }

    }

    public class ProfileData
    {
        public int TotalPoints { get; set; }
        public int TotalVotes { get; set; }
        public int Ref { get; set; }
        public int TotalRef { get; set; }
        public int TotalRefPoints { get; set; }
        public int TotalBonus { get; set; }
        public int TotalBonusPoints { get; set; }
        public int RefBy { get; set; }
    }

    /// <summary>
    /// SubmitReferral and SubmitFacebook both identify the caller by a DeviceID string rather than
    /// by a user number.
    /// </summary>
    public class SubmitReferral
    {
        public string DeviceID { get; set; }
        public int ReferralId { get; set; }
    }

    public class SubmitFacebook
    {
        public string DeviceID { get; set; }
        public string FBId { get; set; }
        public string FBToken { get; set; }
    }

    /// <summary>
    /// Bundles the user's ProfileData with the overall and monthly leaderboards, the user's own
    /// position in each, and a list of rating records.
    /// </summary>
    public class NewProfileData
    {
        public ProfileData profileData { get; set; }
        public IList<Ranking> OverallRanking { get; set; }
        public IList<Ranking> MonthlyRanking { get; set; }
        public int OverallRank { get; set; }
        public int MonthlyRank { get; set; }
        public IList<RatingData> ratingDatas { get; set; }
    }

    public class Ranking
    {
        public int UserId { get; set; }
        public int Points { get; set; }
        public int Rank { get; set; }
    }

    /// <summary>
    /// Holds a VotedByUser value and four integer counts, r1 to r4; nothing in this file relates
    /// them to one another.
    /// </summary>
    public class SingleRating
    {
        public int VotedByUser { get; set; }
        public int r1 { get; set; }
        public int r2 { get; set; }
        public int r3 { get; set; }
        public int r4 { get; set; }
    }

    /// <summary>
    /// Class for deserializing Facebook profile data from the server
    /// </summary>
    public class FBProfile
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Sends six category scores, one for each RatingData category except Watched, along with the
    /// device ID and the movie ID.
    /// </summary>
    public class SubmitRating
    {
        public string DeviceID { get; set; }
        public int MovieID { get; set; }
        public int Recommended { get; set; }
        public int Expectation { get; set; }
        public int MoviePart { get; set; }
        public int Songs { get; set; }
        public int Story { get; set; }
        public int Acting { get; set; }
    }
}
