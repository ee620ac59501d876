/*
 * Adds two HttpClient helpers. One attaches the current bearer token, refreshing it first when it
 * is about to expire. The other appends URL-encoded query parameters to a base address.
 */
using System.Text;
using System.Web;
using Privezo.Mobile.App.Services.Helpers;
using System.Text.Json.Serialization;
using Privezo.Mobile.App.Services;

namespace Privezo.Mobile.App.Extensions;

internal static class HttpExtensions
{
    public static async Task<HttpClient> WithAuth(this HttpClient httpClient, bool autoRefreshToken = true)
    {
        var authToken = App.AuthToken;
        if (autoRefreshToken && authToken != null)
        {
            // Refreshes when the access token expires within five seconds. App.AuthToken is read
            // again below, so the refreshed token is the one sent.
            if (authToken.AccessTokenExpires < DateTime.UtcNow.AddSeconds(5))
            {
                // refresh token
                IAuthService? authService = ServiceHelper.GetService<IAuthService>();
                await authService?.RefreshToken()!;
            }
        }
        
        // Clearing first keeps repeated calls from stacking Authorization values, but it also
        // drops every other default header on this same client, which is changed in place and
        // returned.
        httpClient.DefaultRequestHeaders.Clear();
        httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + App.AuthToken?.AccessToken);
        return httpClient;
    }

    public static string BuildUrl(this HttpClient httpClient, string baseUrl, Dictionary<string, string>? queryParams = null)
    {
        StringBuilder sb = new(baseUrl);

        if (queryParams != null && queryParams.Any())
        {
            char paramDelimiter = '?';

            // The first pair gets '?' and later ones '&'. Only values are encoded, so {q: "a b",
            // p: "2"} gives baseUrl?q=a+b&p=2.
            foreach (var param in queryParams)
            {
                sb.Append($"{paramDelimiter}{param.Key}={HttpUtility.UrlEncode(param.Value)}");
                paramDelimiter = '&';
            }
        }
        return sb.ToString();
    }
}
