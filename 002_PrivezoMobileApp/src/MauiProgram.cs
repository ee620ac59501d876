using CommunityToolkit.Maui;
using LocalizationResourceManager.Maui;
using Privezo.Mobile.App.Extensions;
using Privezo.Mobile.App.Resources;
using Privezo.Mobile.App.Services.Helpers;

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

        var app = builder.Build();
        ServiceHelper.Initialize(app.Services);
        return app;
    }
}
