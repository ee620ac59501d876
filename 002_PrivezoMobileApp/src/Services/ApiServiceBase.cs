using System.Net.Http.Json;
using Privezo.Mobile.App.Extensions;

namespace Privezo.Mobile.App.Services;

/// <summary>
/// Calls the web API at App.ApiUrl. Each request gets its own client over the shared handler, so
/// WithAuth's headers never mix between requests; a failed status throws HttpRequestException
/// with that status.
/// </summary>
public abstract class ApiServiceBase
{
    private readonly IHttpsClientHandlerService _handlerService;

    protected ApiServiceBase(IHttpsClientHandlerService handlerService)
    {
        _handlerService = handlerService;
    }

    protected async Task<T> Get<T>(string path, Dictionary<string, string>? queryParams = null, CancellationToken cancellationToken = default)
    {
        using var client = await new HttpClient(_handlerService.GetPlatformMessageHandler(), false).WithAuth();
        using var response = await client.GetAsync(client.BuildUrl(App.ApiUrl + path, queryParams), cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>(cancellationToken);
    }

    protected async Task<HttpResponseMessage> Post(string path, object body, bool withAuth = true, CancellationToken cancellationToken = default)
    {
        using var client = new HttpClient(_handlerService.GetPlatformMessageHandler(), false);
        if (withAuth)
            await client.WithAuth();
        var response = await client.PostAsJsonAsync(client.BuildUrl(App.ApiUrl + path), body, cancellationToken);
        response.EnsureSuccessStatusCode();
        return response;
    }
}
