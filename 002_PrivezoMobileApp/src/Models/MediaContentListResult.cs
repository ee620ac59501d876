/*
 * Media list response mapped from JSON. It holds the media items, a set of playlists with id and
 * title, and an app language code.
 */
using System.Text.Json.Serialization;

namespace Privezo.Mobile.App.Models;

public class MediaContentListResult
{
    [JsonPropertyName("playlists")]
    public ICollection<MediaPlayList>? PlayLists { get; set; }
    [JsonPropertyName("list")]
    public ICollection<MediaContent>? List { get; set; }
    [JsonPropertyName("appLanguage")]
    public string? AppLanguage { get; set; }
    public class MediaPlayList
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }
        [JsonPropertyName("title")]
        public string? Title { get; set; }
    }
}
