// Stand-in for the .NET MAUI Community Toolkit media element (not served here).
namespace CommunityToolkit.Maui;

public static class MediaElementAppBuilderExtensions
{
    /// <summary>
    /// The stand-in has no platform player to register.
    /// </summary>
    public static MauiAppBuilder UseMauiCommunityToolkitMediaElement(this MauiAppBuilder builder) => builder;
}
