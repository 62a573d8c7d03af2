// Replacement for the FlickTick reviews server: the calls the app makes, served from a data file of films and alerts
// (the setting DataFile, films.json beside the program otherwise), with devices, votes and referrals kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var dataFile = builder.Configuration["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "films.json");
var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), options);
var server = new Reviews(data);

// The app posts its rating to "//Api/Values".
app.Use((context, next) =>
{
    context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value ?? "/", "/{2,}", "/"));
    return next(context);
});
app.UseRouting();

app.MapGet("/api/values", (string id, string l1, string l2, string l3, string l4, string l5, string l6, string l7) =>
{
    lock (server)
    {
        var languages = new[] { l1, l2, l3, l4, l5, l6 };
        var films = data.Films.Where(f => l7 == "xx" || languages.Contains(f.Language));
        return Results.Json(new { ratingDatas = films.Select(f => server.RatingData(f, id)).ToList(), alerts = data.Alerts });
    }
});

app.MapGet("/api/Search/{id}", (string id, string s) =>
{
    lock (server)
    {
        var pattern = new Regex("^" + Regex.Escape(s ?? string.Empty).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        return Results.Json(data.Films.Where(f => pattern.IsMatch(f.Title)).Take(10).Select(f => server.RatingData(f, id)).ToList());
    }
});

app.MapPost("/Api/Values", (Rating rating) =>
{
    lock (server)
    {
        if (data.Films.All(f => f.MovieId != rating.MovieID))
        {
            return Results.NotFound();
        }
        server.Rate(rating);
        return Results.Ok();
    }
});

app.MapGet("/api/Profile/{id}", (string id) =>
{
    lock (server)
    {
        return Results.Json(server.Profile(id));
    }
});

app.MapGet("/Profile/New", (string id) =>
{
    lock (server)
    {
        return Results.Json(server.NewProfile(id));
    }
});

app.MapPost("/Api/Referral", (Referral referral) =>
{
    lock (server)
    {
        return server.Refer(referral.DeviceID, referral.ReferralId) ? Results.Ok() : Results.BadRequest();
    }
});

app.MapPost("/Api/Profile", (Facebook facebook) =>
{
    lock (server)
    {
        server.Device(facebook.DeviceID).FBId = facebook.FBId;
        return Results.Ok();
    }
});

app.Run();

class Data
{
    public List<Film> Films { get; set; }
    public List<Alert> Alerts { get; set; }
}

class Film
{
    public int MovieId { get; set; }
    public string Title { get; set; }
    public string ImgURL { get; set; }
    public string ReleaseDate { get; set; }
    public string Language { get; set; }
    public string synopsis { get; set; }
}

class Alert
{
    public string Tag { get; set; }
    public string S { get; set; }
}

class Rating
{
    public string DeviceID { get; set; }
    public int MovieID { get; set; }
    public int Recommended { get; set; }
    public int Expectation { get; set; }
    public int MoviePart { get; set; }
    public int Songs { get; set; }
    public int Story { get; set; }
    public int Acting { get; set; }

    public int[] Answers => new[] { Recommended, Expectation, MoviePart, Songs, Story, Acting };
    public DateTime Time { get; set; }
}

class Referral
{
    public string DeviceID { get; set; }
    public int ReferralId { get; set; }
}

class Facebook
{
    public string DeviceID { get; set; }
    public string FBId { get; set; }
}

class DeviceInfo
{
    public string Id { get; set; }
    public int Ref { get; set; }
    public int RefBy { get; set; }
    public string FBId { get; set; }
}

// Points, as the profile page says: 10 a review, 50 a referral, 100 a bonus (given for entering a referral code).
class Reviews
{
    const int ReviewPoints = 10, ReferralPoints = 50, BonusPoints = 100;
    readonly Data data;
    readonly Dictionary<string, DeviceInfo> devices = new Dictionary<string, DeviceInfo>();
    readonly List<Rating> ratings = new List<Rating>();
    readonly List<(string Device, int Points, DateTime Time, int Kind)> points = new List<(string, int, DateTime, int)>();

    public Reviews(Data data)
    {
        this.data = data;
    }

    public DeviceInfo Device(string id)
    {
        id = id ?? string.Empty;
        if (!devices.TryGetValue(id, out var device))
        {
            device = new DeviceInfo { Id = id, Ref = 1001 + devices.Count };
            devices[id] = device;
        }
        return device;
    }

    public object RatingData(Film film, string deviceId)
    {
        Device(deviceId);
        var votes = ratings.Where(r => r.MovieID == film.MovieId).ToList();
        var mine = votes.FirstOrDefault(r => r.DeviceID == deviceId);
        object Single(int question) => new
        {
            VotedByUser = mine == null ? 0 : mine.Answers[question],
            r1 = Percent(votes, question, 1),
            r2 = Percent(votes, question, 2),
            r3 = Percent(votes, question, 3),
            r4 = Percent(votes, question, 4)
        };
        return new
        {
            film.MovieId,
            film.Title,
            film.ImgURL,
            film.synopsis,
            film.ReleaseDate,
            VoteCount = votes.Count,
            RatingsRecommendation = Single(0),
            RatingsExpectation = Single(1),
            RatingsMovie = Single(2),
            RatingsSongs = Single(3),
            RatingsStory = Single(4),
            RatingsActing = Single(5),
            RatingsWatched = new { VotedByUser = 0, r1 = 0, r2 = 0, r3 = 0, r4 = 0 }
        };
    }

    static int Percent(List<Rating> votes, int question, int answer)
    {
        return votes.Count == 0 ? 0 : (int)Math.Round(100.0 * votes.Count(v => v.Answers[question] == answer) / votes.Count);
    }

    public void Rate(Rating rating)
    {
        Device(rating.DeviceID);
        rating.Time = DateTime.UtcNow;
        if (ratings.RemoveAll(r => r.DeviceID == rating.DeviceID && r.MovieID == rating.MovieID) == 0)
        {
            points.Add((rating.DeviceID, ReviewPoints, rating.Time, 0));
        }
        ratings.Add(rating);
    }

    public bool Refer(string deviceId, int referralId)
    {
        var device = Device(deviceId);
        var referrer = devices.Values.FirstOrDefault(d => d.Ref == referralId);
        if (referrer == null || referrer == device || device.RefBy != 0)
        {
            return false;
        }
        device.RefBy = referralId;
        points.Add((referrer.Id, ReferralPoints, DateTime.UtcNow, 1));
        points.Add((device.Id, BonusPoints, DateTime.UtcNow, 2));
        return true;
    }

    public object Profile(string deviceId)
    {
        var device = Device(deviceId);
        int Count(int kind) => points.Count(p => p.Device == device.Id && p.Kind == kind);
        return new
        {
            TotalVotes = Count(0),
            TotalPoints = Count(0) * ReviewPoints,
            TotalRef = Count(1),
            TotalRefPoints = Count(1) * ReferralPoints,
            TotalBonus = Count(2),
            TotalBonusPoints = Count(2) * BonusPoints,
            device.Ref,
            device.RefBy
        };
    }

    // Five entries in each ranking, padded with zero entries; the device's ranks; its ten latest reviewed films.
    public object NewProfile(string deviceId)
    {
        var device = Device(deviceId);
        var now = DateTime.UtcNow;
        var overall = Ranking(deviceId, p => true, out var overallRank);
        var monthly = Ranking(deviceId, p => p.Year == now.Year && p.Month == now.Month, out var monthlyRank);
        var latest = ratings.Where(r => r.DeviceID == device.Id).OrderByDescending(r => r.Time).Take(10)
            .Select(r => RatingData(data.Films.First(f => f.MovieId == r.MovieID), device.Id)).ToList();
        return new
        {
            profileData = Profile(deviceId),
            OverallRanking = overall,
            MonthlyRanking = monthly,
            OverallRank = overallRank,
            MonthlyRank = monthlyRank,
            ratingDatas = latest
        };
    }

    List<object> Ranking(string deviceId, Func<DateTime, bool> period, out int rank)
    {
        var totals = devices.Values
            .Select(d => new { d.Id, d.Ref, Points = points.Where(p => p.Device == d.Id && period(p.Time)).Sum(p => p.Points) })
            .OrderByDescending(t => t.Points).ThenBy(t => t.Ref).ToList();
        rank = totals.FindIndex(t => t.Id == deviceId) + 1;
        var top = totals.Where(t => t.Points > 0).Take(5).Select((t, i) => (object)new { UserId = t.Ref, t.Points, Rank = i + 1 }).ToList();
        while (top.Count < 5)
        {
            top.Add(new { UserId = 0, Points = 0, Rank = 0 });
        }
        return top;
    }
}
