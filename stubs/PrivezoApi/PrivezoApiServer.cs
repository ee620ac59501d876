// Stand-in for the app's backend web API: PIN sign-in with signed access and refresh tokens,
// today's playlists, search, items, per-user events, tags, the user's page and the about page,
// all over seed.json. Users' events are kept in memory for the server's lifetime.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace PrivezoApi;

public record SeedUser(int Id, string Pin, string? Name, DateTime DateOfBirth, byte? Gender, string AppLanguage, byte Tier, DateTime? SubscriptionEndDate);
public record SeedItem(string Id, string Name, byte ContentType, byte MinTier, int[] Tags, int? Playlist, TimeSpan? Duration, byte Difficulty, bool IsNew, string? StreamingPath, string? TextContent, string? Thumbnail);
public record SeedTag(int Id, string Title, string? IconUrl);
public record Seed(List<SeedUser> Users, List<SeedTag> Playlists, List<SeedTag> Categories, List<SeedTag> GenericTags, List<SeedItem> Items);
public record PinRequest(string? Pin);
public record RefreshRequest(string? RefreshToken);
public record EventRequest(int? Playlist, bool? Liked);

public class UserState
{
    public HashSet<string> Liked { get; } = new();
    public HashSet<string> Played { get; } = new();
    public List<(string Item, int? Playlist, DateTime At)> Viewed { get; } = new();
}

public static class PrivezoApiServer
{
    private const byte GuestTier = 255;

    /// <summary>
    /// Builds the server on the given URL ("http://127.0.0.1:0" takes a free port). Settings:
    /// TokenSecret, AccessTokenSeconds (default 900), SeedFile. The users' events are the
    /// ConcurrentDictionary&lt;int, UserState&gt; service, by user id.
    /// </summary>
    public static WebApplication Create(string url, string[]? args = null)
    {
        var builder = WebApplication.CreateBuilder(args ?? []);
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        var config = builder.Configuration;
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(config["SeedFile"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json")), JsonSerializerOptions.Web)!;
        var secret = Encoding.UTF8.GetBytes(config["TokenSecret"] ?? "privezo-api-stand-in");
        var accessLifetime = TimeSpan.FromSeconds(config.GetValue("AccessTokenSeconds", 900));
        var states = new ConcurrentDictionary<int, UserState>();
        builder.Services.AddSingleton(states);

        var app = builder.Build();
        var api = app.MapGroup("/api");

        string Sign(string kind, int userId, DateTime expires)
        {
            var body = $"{kind}.{userId}.{new DateTimeOffset(expires).ToUnixTimeSeconds()}";
            return body + "." + Convert.ToHexString(HMACSHA256.HashData(secret, Encoding.UTF8.GetBytes(body)));
        }

        // The user of a token of that kind whose signature holds and that has not expired.
        SeedUser? Verify(string? token, string kind)
        {
            var parts = token?.Split('.');
            if (parts is not { Length: 4 } || parts[0] != kind || !int.TryParse(parts[1], out var userId) || !long.TryParse(parts[2], out var expires))
                return null;
            if (Sign(kind, userId, DateTimeOffset.FromUnixTimeSeconds(expires).UtcDateTime) != token || DateTimeOffset.FromUnixTimeSeconds(expires) < DateTimeOffset.UtcNow)
                return null;
            return seed.Users.FirstOrDefault(u => u.Id == userId);
        }

        object Tokens(SeedUser user)
        {
            var now = DateTime.UtcNow;
            var accessExpires = now.Add(accessLifetime);
            var refreshExpires = now.AddDays(30);
            return new
            {
                token = Sign("access", user.Id, accessExpires),
                tokenExpires = accessExpires,
                refreshToken = Sign("refresh", user.Id, refreshExpires),
                refreshTokenCreated = now,
                refreshTokenExpires = refreshExpires
            };
        }

        SeedUser? Caller(HttpContext context)
        {
            var header = context.Request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ") ? Verify(header["Bearer ".Length..], "access") : null;
        }

        int Rank(byte tier) => tier == GuestTier ? -1 : tier;

        object Item(SeedItem item, SeedUser user)
        {
            var state = states.GetOrAdd(user.Id, _ => new UserState());
            var tags = seed.Categories.Concat(seed.GenericTags).Where(t => item.Tags.Contains(t.Id)).Select(t => new { id = t.Id, name = t.Title });
            lock (state)
                return new
                {
                    id = item.Id, name = item.Name, contentType = item.ContentType, textContent = item.TextContent,
                    minSubscriptionTierId = item.MinTier, tags, thumbnail = item.Thumbnail, streamingPath = item.StreamingPath,
                    duration = item.Duration, locked = Rank(item.MinTier) > Rank(user.Tier),
                    liked = state.Liked.Contains(item.Id), played = state.Played.Contains(item.Id),
                    playlist = item.Playlist, difficulty = item.Difficulty, isNew = item.IsNew
                };
        }

        api.MapPost("/auth/pin", (PinRequest request) =>
            seed.Users.FirstOrDefault(u => u.Pin == request.Pin) is { } user ? Results.Ok(Tokens(user)) : Results.Unauthorized());

        api.MapPost("/auth/refresh", (RefreshRequest request) =>
            Verify(request.RefreshToken, "refresh") is { } user ? Results.Ok(Tokens(user)) : Results.Unauthorized());

        api.MapGet("/me", (HttpContext context) =>
        {
            if (Caller(context) is not { } user) return Results.Unauthorized();
            var liked = states.GetOrAdd(user.Id, _ => new UserState()).Liked;
            return Results.Ok(new
            {
                name = user.Name, dateOfBirth = user.DateOfBirth, gender = user.Gender, appLanguage = user.AppLanguage,
                subscriptionTier = user.Tier, subscriptionEndDate = user.SubscriptionEndDate,
                liked = seed.Items.Where(i => liked.Contains(i.Id)).Select(i => Item(i, user)).ToList()
            });
        });

        api.MapGet("/content/today", (HttpContext context) =>
            Caller(context) is { } user
                ? Results.Ok(new
                {
                    playlists = seed.Playlists.Select(p => new { id = p.Id, title = p.Title }),
                    list = seed.Items.Where(i => i.Playlist != null).Select(i => Item(i, user)).ToList(),
                    appLanguage = user.AppLanguage
                })
                : Results.Unauthorized());

        api.MapGet("/content/search", (HttpContext context, string? text, string? tags) =>
        {
            if (Caller(context) is not { } user) return Results.Unauthorized();
            var tagIds = (tags ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            var found = seed.Items
                .Where(i => string.IsNullOrEmpty(text) || i.Name.Contains(text, StringComparison.CurrentCultureIgnoreCase))
                .Where(i => tagIds.Count == 0 || i.Tags.Intersect(tagIds).Any());
            return Results.Ok(new { list = found.Select(i => Item(i, user)).ToList() });
        });

        api.MapGet("/content/{id}", (HttpContext context, string id) =>
            Caller(context) is not { } user ? Results.Unauthorized()
            : seed.Items.FirstOrDefault(i => i.Id == id) is { } item ? Results.Ok(Item(item, user)) : Results.NotFound());

        api.MapPost("/content/{id}/{kind}", (HttpContext context, string id, string kind, EventRequest request) =>
        {
            if (Caller(context) is not { } user) return Results.Unauthorized();
            if (seed.Items.All(i => i.Id != id)) return Results.NotFound();
            var state = states.GetOrAdd(user.Id, _ => new UserState());
            lock (state)
            {
                switch (kind)
                {
                    case "viewed": state.Viewed.Add((id, request.Playlist, DateTime.UtcNow)); break;
                    case "played": state.Played.Add(id); break;
                    case "liked" when request.Liked == true: state.Liked.Add(id); break;
                    case "liked": state.Liked.Remove(id); break;
                    default: return Results.NotFound();
                }
            }
            return Results.NoContent();
        });

        api.MapGet("/tags/categories", (HttpContext context) =>
            Caller(context) is null ? Results.Unauthorized() : Results.Ok(seed.Categories.Select(c => new { id = c.Id, title = c.Title, iconUrl = c.IconUrl })));

        api.MapGet("/tags/generic", (HttpContext context) =>
            Caller(context) is null ? Results.Unauthorized() : Results.Ok(seed.GenericTags.Select(t => new { id = t.Id, title = t.Title })));

        api.MapGet("/about", (HttpContext context, string? lang) => Results.Content(
            $"<html lang=\"{lang}\"><body><h1>Privezo</h1><p><a href=\"{context.Request.Scheme}://{context.Request.Host}/api/appinfo\">App info</a></p>" +
            "<p><a href=\"https://www.example.org/\">Website</a></p></body></html>", "text/html"));

        api.MapGet("/appinfo", () => Results.Content("<html><body><h1>Privezo</h1><p>Version 1.0</p></body></html>", "text/html"));

        return app;
    }
}
