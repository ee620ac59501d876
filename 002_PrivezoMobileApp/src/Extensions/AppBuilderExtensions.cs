/*
 * Registers the app's services, pages and view models in the MAUI dependency container. Each
 * method returns the same builder, so the three calls can be chained during startup. Most services
 * are singletons shared for the app's lifetime, while every page and view model is transient and
 * built anew on each resolution.
 */
using Microsoft.Maui.Networking;
using Microsoft.Extensions.Logging;
using Privezo.Mobile.App.Services;
using Privezo.Mobile.App.ViewModels.Startup;
using Privezo.Mobile.App.Views.Startup;
using Privezo.Mobile.App.Views;

namespace Privezo.Mobile.App.Extensions;

public static class AppBuilderExtensions
{
	public static MauiAppBuilder RegisterAppServices(this MauiAppBuilder builder)
	{
        // Registers the existing platform connectivity instance, so every consumer receives that
        // same object rather than one the container creates.
        builder.Services.AddSingleton<IConnectivity>(Connectivity.Current);
        // Transient, unlike the other services: each resolution gets a new AuthService.
        builder.Services.AddTransient<IAuthService, AuthService>();
        builder.Services.AddSingleton<IHttpsClientHandlerService, HttpsClientHandlerService>();
        builder.Services.AddSingleton<IAlertService, AlertService>();
        builder.Services.AddSingleton<IMediaContentService, MediaContentService>();
        builder.Services.AddSingleton<ICacheService, CacheService>();
        builder.Services.AddSingleton<ITagService, TagService>();
		return builder;
    }

    public static MauiAppBuilder RegisterAppViews(this MauiAppBuilder builder)
    {
        // Transient, so resolving the same page twice through the container yields two separate
        // instances.
        builder.Services.AddTransient<LoadingPage>();
        builder.Services.AddTransient<LoginPage>();
        builder.Services.AddTransient<TodayPage>();
        builder.Services.AddTransient<MediaContentPage>();
        builder.Services.AddTransient<MyPage>();
        builder.Services.AddTransient<SearchPage>();
        builder.Services.AddTransient<AboutPage>();
        return builder;
    }

    public static MauiAppBuilder RegisterAppViewModels(this MauiAppBuilder builder)
    {
        builder.Services.AddTransient<LoadingPageViewModel>();
        builder.Services.AddTransient<LoginPageViewModel>();
        builder.Services.AddTransient<TodayPageViewModel>();
        builder.Services.AddTransient<MediaContentPageViewModel>();
        builder.Services.AddTransient<MyPageViewModel>();
        builder.Services.AddTransient<SearchPageViewModel>();
        builder.Services.AddTransient<AboutPageViewModel>();
        return builder;
    }
}
