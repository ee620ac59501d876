/*
 * Byte-backed enums for a media item's content kind and difficulty; DifficultyLevel starts at 1,
 * so 0 is not a defined level.
 */
namespace Privezo.Mobile.App.Models;

public enum MediaContentType : byte
{
    NotSpecified,
    Audio,
    Video,
    Text
}

public enum DifficultyLevel : byte
{
    Easy = 1,
    Moderate = 2,
    Advanced = 3
}
