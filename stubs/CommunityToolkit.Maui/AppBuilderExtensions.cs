// Stand-in for the .NET MAUI Community Toolkit (not served here).
namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    /// <summary>
    /// The converters need no services; the call keeps the app's start as it is on the phone.
    /// </summary>
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}
