/*
 * Holds the file name of the image used as a media placeholder.
 */
namespace Privezo.Mobile.App.Resources;

public static class Images
{
    public const string MediaPlaceholder = "media_placeholder.png";
}
