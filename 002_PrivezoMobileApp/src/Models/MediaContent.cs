/*
 * Media item as received from JSON, with derived display properties and a resolved streaming
 * address. Liked and Played are observable, so bound views update when they change.
 * ResolvedStreamingPath removes a trailing "(format=…)" selector from StreamingPath.
 */
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using Privezo.Mobile.App.Extensions;

namespace Privezo.Mobile.App.Models;

public partial class MediaContent : ObservableObject
{
    [JsonPropertyName("id")]
    public string? EncodedId { get; set; }
    [JsonPropertyName("name")]
    public string? Name { get; set; }
    [JsonPropertyName("contentType")]
    public MediaContentType ContentType { get; set; }
    [JsonPropertyName("textContent")]
    public string? TextContent { get; set; }
    [JsonPropertyName("minSubscriptionTierId")]
    public SubscriptionTier MinSubscriptionTierId { get; set; }
    [JsonPropertyName("tags")]
    public ICollection<Tag>? Tags { get; set; }
    [JsonPropertyName("thumbnail")]
    public string? ThumbnailUrl { get; set; }
    [JsonPropertyName("streamingPath")]
    public string? StreamingPath { get; set; }
    [JsonPropertyName("duration")]
    public TimeSpan? Duration { get; set; }
    [JsonPropertyName("locked")]
    public bool Locked { get; set; }
    [property: JsonPropertyName("liked")]
    [ObservableProperty] private bool liked;
    [property: JsonPropertyName("played")]
    [ObservableProperty] private bool played;
    [JsonPropertyName("playlist")]
    public int? PlaylistId { get; set; }
    [JsonPropertyName("difficulty")]
    public DifficultyLevel Difficulty { get; set; }
    [JsonPropertyName("isNew")]
    public bool IsNew { get; set; }
    public bool IsVideo => ContentType == MediaContentType.Video;
    public bool IsAudio => ContentType == MediaContentType.Audio;
    public string ContentTypeName => ContentType.GetName();
    /// <summary>
    /// Always asks for SmoothStream, whose suffix is empty, so only the stripping branch below can
    /// apply.
    /// </summary>
    public string? ResolvedStreamingPath => GetAzureStreamUriWithFormat(StreamingPath!, StreamFormat.SmoothStream);

    private static string? GetAzureStreamUriWithFormat(string streamUri, StreamFormat streamFormat)
    {
        // Null or empty input is returned as is, so a missing StreamingPath yields null.
        if (string.IsNullOrEmpty(streamUri))
        {
            return streamUri;
        }
        var streamFormatSuffix = GetStreamFormatSuffix(streamFormat);

        if (string.IsNullOrEmpty(streamFormatSuffix))
        {
            // With no suffix wanted, a trailing selector is cut at "(format=":
            // ".../manifest(format=m3u8-cmaf)" becomes ".../manifest".
            if (streamUri.TrimEnd().EndsWith(')'))
            {
                streamUri = streamUri.Substring(0, streamUri.IndexOf("(format="));
            }
            return streamUri;
        }
        else if (streamUri.TrimEnd().EndsWith(streamFormatSuffix))
        {
            return streamUri;
        }

        // Replaces an existing selector: ".../manifest(format=mpd-time-cmaf)" with HLS becomes
        // ".../manifest(format=m3u8-cmaf)".
        return streamUri.Substring(0, streamUri.IndexOf("(format=")) + streamFormatSuffix;
    }

    private static string GetStreamFormatSuffix(StreamFormat streamFormat) =>
        streamFormat switch
        {
            StreamFormat.HLS => "(format=m3u8-cmaf)",
            StreamFormat.DASH => "(format=mpd-time-cmaf)",
            StreamFormat.SmoothStream => string.Empty,
            _ => string.Empty
        };
}
