/*
 * Content tag mapped from JSON; its "name" field fills Label.
 */
using System.Text.Json.Serialization;

namespace Privezo.Mobile.App.Models;

public class Tag
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    [JsonPropertyName("name")]
    public string? Label { get; set; }
}
