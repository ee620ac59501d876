/*
 * Signs users in by PIN, renews their tokens and signs them out against the API through
 * ApiServiceBase. The PIN and refresh posts go without an auth header, since they are what produce
 * the tokens. RefreshToken stores the new token on App.AppUser and saves it to Preferences;
 * SignOut removes that saved user before returning to the login page.
 */
using System.Net.Http.Json;
using Privezo.Mobile.App.Models;

namespace Privezo.Mobile.App.Services;

public class AuthService : ApiServiceBase, IAuthService
{
    public AuthService(IHttpsClientHandlerService handlerService) : base(handlerService)
    {
    }

    public async Task<AuthTokenData> AuthenticateUser(string pinCode)
    {
        using var response = await Post("/auth/pin", new { pin = pinCode }, false);
        return await response.Content.ReadFromJsonAsync<AuthTokenData>();
    }

    /// <summary>
    /// Renews the signed-in user's tokens and saves them with the user. A refused refresh token
    /// throws HttpRequestException with status Unauthorized.
    /// </summary>
    public async Task<AuthTokenData> RefreshToken()
    {
        using var response = await Post("/auth/refresh", new { refreshToken = App.AuthToken?.RefreshToken }, false);
        var token = await response.Content.ReadFromJsonAsync<AuthTokenData>();
        App.AppUser.AuthToken = token;
        App.AppUser.Save();
        return token;
    }

    public async Task SignOut()
    {
        Preferences.Remove("AppUser");
        App.AppUser = null;
        await Shell.Current.GoToAsync("//LoginPage");
    }

    public Task<MyPageData> GetMyPageData(bool skipCache = false, CancellationToken cancellationToken = default) =>
        Get<MyPageData>("/me", null, cancellationToken);
}
