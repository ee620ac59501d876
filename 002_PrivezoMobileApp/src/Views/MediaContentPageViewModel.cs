/*
 * Holds the media item received through navigation query parameters and an observable muted flag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.ViewModels;

namespace Privezo.Mobile.App.Views;

public partial class MediaContentPageViewModel : BaseViewModel, IQueryAttributable {

    [ObservableProperty]
    private MediaContent? mediaContent;

    [ObservableProperty]
    private bool muted;

    public void ApplyQueryAttributes(IDictionary<string, object> query) {
        // A missing key throws; a value of another type yields null.
        MediaContent = query["MediaContent"] as MediaContent;
    }

}
