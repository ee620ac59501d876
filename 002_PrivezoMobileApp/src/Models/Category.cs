/*
 * Category tag mapped from JSON by id, title and icon URL. BgColor is computed once per instance
 * from a fixed base colour via Vary.
 */
using System.Text.Json.Serialization;
using Privezo.Mobile.App.Extensions;

namespace Privezo.Mobile.App.Models;

public class Category : ITag
{
    [JsonPropertyName("id")]
    public int TagId { get; set; }
    [JsonPropertyName("title")]
    public string? Title { get; set; }
    [JsonPropertyName("iconUrl")]
    public string? IconUrl { get; set; }
    public Color BgColor { get; private set; } = Color.Parse("#8BAD42").Vary(5, 5, 0);
}
