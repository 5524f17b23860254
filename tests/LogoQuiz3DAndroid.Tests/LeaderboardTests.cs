/*
 * Checks the leaderboard screen against a ScoreServer that each test creates at the fixed
 * ScoreServer.Url, which xUnit starts through InitializeAsync before the test and disposes through
 * DisposeAsync after it. The server keeps its players only in memory, so every test begins with an
 * empty board.
 */
using System.Net.Http.Json;

namespace LogoQuiz3DAndroid.Tests;

public class LeaderboardTests : DeviceTest, IAsyncLifetime
{
    private readonly Microsoft.AspNetCore.Builder.WebApplication _server = ScoreServer.Create(ScoreServer.Url);

    public Task InitializeAsync() => _server.StartAsync();

    public async Task DisposeAsync() => await _server.DisposeAsync();

    [Fact]
    public void TheTopListIsInScoreOrderWithThePlayersPositionAndANewNameReplacesTheOld()
    {
        Start();
        Do("tap btnLeaderboards", "type Name Ann", "tap ChangeName");
        // The name is set before any score exists, and Restart reopens the app on the same data
        // folder, so the later score can carry that name only if it was stored.
        Restart();
        Do("tap btnLevels", "tap ImageLevelSelect1");
        Solve(0, 0);

        var screen = Do("back", "back", "tap btnLeaderboards");
        Assert.Contains("col2 TextView \"PlayerAnn\"", screen);
        // One solved logo gives a score of 1 here.
        Assert.Contains("col3 TextView \"1\"", screen);
        Assert.Contains("PlayerPositionAmount TextView \"Your position: 1\"", screen);

        Assert.Contains("col2 TextView \"PlayerAnnBo\"", Do("type Name Bo", "tap ChangeName"));
    }

    [Fact]
    public async Task TwoPlayersAreRankedAndStartAndStopAreReported()
    {
        var client = new HttpClient { BaseAddress = new Uri(ScoreServer.Url) };
        // A rival with score 7 is posted straight to the server before the app starts, so the
        // device's player, still at 0, ranks second; each column of the list joins its rows with a
        // newline.
        await client.PostAsync("/highscore", new FormUrlEncodedContent(new Dictionary<string, string> { ["id"] = "x", ["name"] = "Top", ["score"] = "7" }));
        Start();

        var screen = Do("tap btnLeaderboards");
        Assert.Contains("col1 TextView \"1\\n2\"", screen);
        Assert.Contains("col2 TextView \"Top\\nPlayer\"", screen);
        Assert.Contains("col3 TextView \"7\\n0\"", screen);
        Assert.Contains("Your position: 2", screen);

        Device.Close();
        // The app's start and the Close just before it should each have been reported once.
        var stats = await client.GetFromJsonAsync<Dictionary<string, int>>("/stats");
        Assert.Equal((1, 1), (stats["starts"], stats["stops"]));
    }

    [Fact]
    public async Task WithTheServerDownTheListSaysSoAndTheChangeButtonComesBack()
    {
        // The server is stopped before Start, so every request the app makes fails.
        await _server.StopAsync();
        Start();

        var screen = Do("tap btnLeaderboards", "type Name Zed", "tap ChangeName");
        // The newline right after the text checks that no further state, such as disabled, follows
        // on the button's line.
        Assert.Contains("ChangeName Button \"Change name\"\n", screen);
        Assert.Contains("col2 TextView \"The leaderboard could not be reached.\"", screen);
    }
}
