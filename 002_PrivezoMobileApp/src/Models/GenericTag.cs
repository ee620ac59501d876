/*
 * Plain tag mapped from JSON by id and title. BgColor is computed per instance from its own fixed
 * base colour via Vary.
 */
using System.Text.Json.Serialization;
using Privezo.Mobile.App.Extensions;

namespace Privezo.Mobile.App.Models;

public class GenericTag : ITag
{
    [JsonPropertyName("id")]
    public int TagId { get; set; }
    [JsonPropertyName("title")]
    public string? Title { get; set; }
    public Color BgColor { get; private set; } = Color.Parse("#BA3180").Vary(5, 5, 0);
}
