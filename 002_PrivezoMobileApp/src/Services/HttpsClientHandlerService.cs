namespace Privezo.Mobile.App.Services;

public class HttpsClientHandlerService : IHttpsClientHandlerService
{
    private readonly HttpMessageHandler _handler = new HttpClientHandler();

    /// <summary>
    /// One handler for the whole app, so its connections are reused.
    /// </summary>
    public HttpMessageHandler GetPlatformMessageHandler() => _handler;
}
