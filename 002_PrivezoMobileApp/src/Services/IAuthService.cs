/*
 * Abstraction for PIN sign-in, token refresh, sign-out, and fetching My Page data, with an option
 * to skip the cache.
 */
using Privezo.Mobile.App.Models;
using System.Threading.Tasks;

namespace Privezo.Mobile.App.Services;

public interface IAuthService
{
    Task<AuthTokenData> RefreshToken();
    Task<AuthTokenData> AuthenticateUser(string pinCode);
    Task SignOut();
    Task<MyPageData> GetMyPageData(bool skipCache = false, CancellationToken cancellationToken = default);
}
