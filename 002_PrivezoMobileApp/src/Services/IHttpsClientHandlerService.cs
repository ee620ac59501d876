/*
 * Abstraction that returns a platform-specific HttpMessageHandler.
 */
namespace Privezo.Mobile.App.Services;

public interface IHttpsClientHandlerService
{
    HttpMessageHandler GetPlatformMessageHandler();
}
