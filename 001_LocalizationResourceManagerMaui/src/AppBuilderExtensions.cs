/*
 * Creates one manager over the given resources, sets it as the static instance Translate bindings
 * read, and registers that same object as the app's ILocalizationResourceManager.
 */
using System.Resources;

namespace LocalizationResourceManager.Maui;

public static class AppBuilderExtensions
{
    /// <summary>
    /// Registers ILocalizationResourceManager over the given resource.
    /// </summary>
    public static MauiAppBuilder UseLocalizationResourceManager(this MauiAppBuilder builder, ResourceManager resourceManager)
    {
        var manager = LocalizationResourceManager.Current = new LocalizationResourceManager(resourceManager);
        builder.Services.AddSingleton<ILocalizationResourceManager>(manager);
        return builder;
    }
}
