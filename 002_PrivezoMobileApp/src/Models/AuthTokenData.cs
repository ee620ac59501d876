/*
 * Access and refresh token pair with expiry times, mapped from the authentication JSON. WithAuth
 * compares AccessTokenExpires with DateTime.UtcNow, treating it as UTC.
 */
using System.Text.Json.Serialization;

namespace Privezo.Mobile.App.Models;

public class AuthTokenData
{
    [JsonPropertyName("token")]
    public string? AccessToken { get; set; }
    [JsonPropertyName("tokenExpires")]
    public DateTime AccessTokenExpires { get; set; }
    [JsonPropertyName("refreshToken")]
    public string? RefreshToken { get; set; }
    [JsonPropertyName("refreshTokenCreated")]
    public DateTime RefreshTokenCreated { get; set; }
    [JsonPropertyName("refreshTokenExpires")]
    public DateTime RefreshTokenExpires { get; set; }
}
