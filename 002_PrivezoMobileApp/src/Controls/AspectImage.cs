/*
 * Keeps the image's height proportional to its width by setting HeightRequest from the current
 * Width and a given aspect ratio.
 */
namespace Privezo.Mobile.App.Controls;
public class AspectImage : Image
{
    public double IOSAspectRatio { get; set; }

    public AspectImage()
    {
    }

    private void SetHeightBasedOnAspectRatio(double aspectRatio)
    {
        if (Width > 0 && aspectRatio > 0)
        {
            var height = Width * aspectRatio;
            // Comparing truncated whole numbers skips sub-pixel changes, so a width of 300 at
            // ratio 0.5 requests 150 only once.
            if ((int)height != (int)HeightRequest)
            {
                HeightRequest = height;
                InvalidateMeasure();
            }
        }
    }
}
