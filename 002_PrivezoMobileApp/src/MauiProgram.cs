using CommunityToolkit.Maui;
using LocalizationResourceManager.Maui;
using Privezo.Mobile.App.Extensions;
using Privezo.Mobile.App.Resources;
using Privezo.Mobile.App.Services.Helpers;
#if ANDROID
using Privezo.Mobile.App.Handlers;
using Privezo.Mobile.App.Views;
#endif

namespace Privezo.Mobile.App;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseMauiCommunityToolkitMediaElement()
            .UseLocalizationResourceManager(Strings.ResourceManager)
            .RegisterAppServices()
            .RegisterAppViews()
            .RegisterAppViewModels();
#if ANDROID
        builder.ConfigureMauiHandlers(handlers => handlers.AddHandler<MediaContentPage, MediaContentPageHandler>());
#endif

        var app = builder.Build();
        ServiceHelper.Initialize(app.Services);
        return app;
    }
}
