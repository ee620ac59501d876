/*
 * Names three adaptive streaming formats: DASH, HLS and Smooth Streaming.
 */
namespace Privezo.Mobile.App.Models;

public enum StreamFormat
{
    DASH, HLS, SmoothStream
}
