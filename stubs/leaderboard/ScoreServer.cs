// Stand-in for the game's score server: keeps the players in memory, ranks them by score, and
// counts the app's reported starts and stops. Listens on loopback, at the app's scoreServer setting.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class ScoreServer
{
    public const string Url = "http://localhost:5180";

    public static void Main(string[] args) => Create(args.FirstOrDefault() ?? Url).Run();

    public static WebApplication Create(string url)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        var app = builder.Build();
        app.Urls.Add(url);
        var players = new List<(string Id, string Name, int Score)>();
        int starts = 0, stops = 0;

        app.MapPost("/stats", (HttpRequest request) =>
        {
            lock (players)
            {
                _ = request.Form["started"] == "1" ? starts++ : stops++;
            }
        });
        app.MapGet("/stats", () => new { starts, stops });
        app.MapPost("/highscore", (HttpRequest request) =>
        {
            if (!int.TryParse(request.Form["score"], out int score) || string.IsNullOrEmpty(request.Form["id"]))
            {
                return Results.BadRequest();
            }

            lock (players)
            {
                players.RemoveAll(p => p.Id == request.Form["id"]);
                players.Add((request.Form["id"], request.Form["name"], score));
                var ranked = players.OrderByDescending(p => p.Score).ToList();
                return Results.Json(new
                {
                    top = ranked.Take(10).Select(p => new { name = p.Name, score = p.Score }),
                    position = ranked.FindIndex(p => p.Id == request.Form["id"]) + 1
                });
            }
        });
        return app;
    }
}
