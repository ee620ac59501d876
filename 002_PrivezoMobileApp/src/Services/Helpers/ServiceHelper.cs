namespace Privezo.Mobile.App.Services.Helpers;

/// <summary>
/// Resolves services where nothing can be injected: static members and XAML-created objects.
/// </summary>
public static class ServiceHelper
{
    public static IServiceProvider Services { get; private set; }

    public static void Initialize(IServiceProvider services) => Services = services;

    public static T GetService<T>() => Services.GetService<T>();
}
