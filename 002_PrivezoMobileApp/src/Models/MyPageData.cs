/*
 * Profile data for the user page, mapped from JSON, plus read-only strings built from it for
 * display. The info lines take their labels from App.LocalizationResourceManager, which is
 * dereferenced without a null check. Guests get no age and no validity line.
 */
using System.Text.Json.Serialization;
using Privezo.Mobile.App.Resources;

namespace Privezo.Mobile.App.Models;

public class MyPageData
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }
    [JsonPropertyName("dateOfBirth")]
    public DateTime DateOfBirth { get; set; }
    [JsonPropertyName("gender")]
    public byte? Gender { get; set; }
    [JsonPropertyName("appLanguage")]
    public string? AppLanguage { get; set; }
    [JsonPropertyName("subscriptionTier")]
    public SubscriptionTier CurrentSubscription { get; set; }
    [JsonPropertyName("subscriptionEndDate")]
    public DateTime? CurrentSubscriptionEndDate { get; set; }
    [JsonPropertyName("liked")]
    public IEnumerable<MediaContent>? LikedMediaContents { get; set; }

    /// <summary>
    /// Guests get null, which UserInfoLine1 shows as " - ".
    /// </summary>
    public int? Age
    {
        get
        {
            if (CurrentSubscription == SubscriptionTier.Guest)
            {
                return null;
            }

            DateTime utcNow = DateTime.UtcNow;
            int age = utcNow.Year - DateOfBirth.Year;
            // Steps back one year when this year's birthday hasn't come yet. Someone born 24 years
            // ago whose birthday falls later this year gets 23.
            if (DateOfBirth > utcNow.AddYears(-age))
            {
                age--;
            }
            return age;
        }
    }


    public string CurrentAppLanguage
    {
        get
        {
            string language = App.LocalizationResourceManager!.CurrentCulture.TwoLetterISOLanguageName;
            string stored = "";
            if (AppLanguage != null && AppLanguage != language)
            {
                // When the stored language differs, its code follows the name of the active one.
                stored = $" ({AppLanguage})";
            }

            // Only Romanian and Hungarian have their own names, and every other culture shows as
            // English. For example, culture "hu" with stored "en" gives "Magyar (en)".
            return (language switch
            {
                "ro" => "Română",
                "hu" => "Magyar",
                _ => "English",
            }) + stored;
        }
    }


    public string DisplayName => Name ?? Strings.GuestUser;
    public string UserInfoLine1 => $"{App.LocalizationResourceManager!.GetValue("Age")}: {Age?.ToString() ?? " - "}; " +
                                    $"{App.LocalizationResourceManager!.GetValue("Language")}: {CurrentAppLanguage}";
    public string UserInfoLine2 => $"{App.LocalizationResourceManager!.GetValue("SubscriptionTier")}: {CurrentSubscription}";
    public string UserInfoLine3
    {
        get
        {
            // Passes the end date to the localized ValidUntil entry; a null result becomes an
            // empty string.
            return CurrentSubscription == SubscriptionTier.Guest ? string.Empty
                : App.LocalizationResourceManager!.GetValue("ValidUntil",
                                                            CurrentSubscriptionEndDate!) ?? "";
        }
    }
}
