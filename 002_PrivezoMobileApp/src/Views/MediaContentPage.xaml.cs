using System.Linq;
using System.Net.Http.Json;
using CommunityToolkit.Maui.Core.Primitives;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
#if ANDROID
using Privezo.Mobile.App.Platforms;
#endif
using Privezo.Mobile.App.Services;
using CommunityToolkit.Maui.Views;

namespace Privezo.Mobile.App.Views;

public partial class MediaContentPage : ContentPage
{
    private IEnumerable<View> _touchToggleViews = Enumerable.Empty<View>();
    readonly MediaContentPageViewModel _viewModel;

    readonly IMediaContentService _mediaContentService;

    private CancellationTokenSource? _cancelAutoHideControls;
    private double? _lastVolume;


    public MediaContentPage(MediaContentPageViewModel viewModel, IMediaContentService mediaContentService)
    {
        InitializeComponent();
        _touchToggleViews = new List<View>
        {
            BottomBar,
            BottomBarBackground
        };
#if ANDROID
        Loaded += (s, e) => KeyboardHelper.HideKeyboard();
#endif
        _viewModel = viewModel;
        BindingContext = _viewModel;
        _mediaContentService = mediaContentService;
    }

    private async void OnStartStopClicked(object? sender, EventArgs e)
    {
        // Cancels a pending auto-hide so it cannot hide the controls right after this interaction.
        if (_cancelAutoHideControls?.IsCancellationRequested == false)
        {
            _cancelAutoHideControls?.Cancel();
        }

        if (mediaElement.CurrentState == MediaElementState.Stopped || mediaElement.CurrentState == MediaElementState.Paused)
        {
            mediaElement.Play();
            // Hides the controls again after 2500 ms once playback resumes. Pausing leaves them
            // visible.
            await HideControlsDelayed(2500);
        }
        else if (mediaElement.CurrentState == MediaElementState.Playing)
        {
            mediaElement.Pause();
        }
    }


    protected override void OnDisappearing()
    {
        base.OnDisappearing();
#if ANDROID
        (Handler as Handlers.MediaContentPageHandler)?.ShowSystemUi();
#endif
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
#if ANDROID
        (Handler as Handlers.MediaContentPageHandler)?.HideSystemUi();
#endif
        // Guests report nothing. The viewed event is posted each time the page appears, not once
        // per clip.
        if (!App.AppUser.IsGuest) Dispatcher.Dispatch(async () => { await _mediaContentService.PostMediaContentViewedEvent(_viewModel.MediaContent.EncodedId, _viewModel.MediaContent.PlaylistId); });
    }

    private void ContentPage_Unloaded(object? sender, EventArgs e)
    {
        // Detaches the platform player when the page unloads.
        mediaElement.Handler?.DisconnectHandler();
    }

    private async void OnMediaEnded(object? sender, EventArgs e)
    {
        if (!App.AppUser.IsGuest)
        {
            // Marks the clip played locally before the event is posted, so the UI does not wait on
            // the network.
            _viewModel.MediaContent.Played = true;
            Dispatcher.Dispatch(async () =>
            {
                await _mediaContentService.PostMediaContentPlayedEvent(_viewModel.MediaContent.EncodedId, _viewModel.MediaContent.PlaylistId);
            });
        }
        await Shell.Current.GoToAsync("..");
    }

    // Toggle control visibility when anywhere on the screen is touched
    private async void TapGestureRecognizer_Tapped(object? sender, TappedEventArgs e)
    {
        if (_cancelAutoHideControls?.IsCancellationRequested == false)
        {
            _cancelAutoHideControls?.Cancel();
        }

        // The first toggle view stands for the whole group. An empty list reads as hidden, so a
        // tap would try to show the controls.
        var isControlsVisible = _touchToggleViews.FirstOrDefault()?.IsVisible ?? false;
        foreach (var view in _touchToggleViews)
        {
            view.IsVisible = !isControlsVisible;
            // Resets the opacity because an earlier fade leaves views at 0, and they would stay
            // invisible once shown again.
            view.Opacity = 1;
        }

        // The controls auto-hide only while playing, so when paused they stay on screen until
        // tapped again.
        if (!isControlsVisible && mediaElement.CurrentState == MediaElementState.Playing)
            await HideControlsDelayed(2500);

    }

    /// <summary>
    /// Fades out the bottom bar and its background after a delay, and only if they are showing.
    /// Each call replaces _cancelAutoHideControls, so a tap or play/pause cancels the newest
    /// pending hide. The catch swallows the cancellation thrown by Task.Delay.
    /// </summary>
    private async Task HideControlsDelayed(int delay = 2500)
    {
        // Hide controls after delay, only if visible
        if (!(_touchToggleViews.FirstOrDefault()?.IsVisible ?? false))
            return;

        try
        {
            _cancelAutoHideControls = new CancellationTokenSource();
            await Task.Delay(delay, _cancelAutoHideControls.Token);
            if (!_cancelAutoHideControls.IsCancellationRequested)
            {
                foreach (View view in _touchToggleViews)
                {
                    await view.FadeTo(0, 250);
                    view.IsVisible = false;
                }
            }
        }
        catch
        {
            // ignored: the operation was deemed likely not required anymore because of a new user interaction
        }
    }

    private async void OnLikeClicked(object? sender, EventArgs e)
    {
        if (App.AppUser.IsGuest) return;
        // Flips the liked state first, then posts the new value. A failed post leaves the local
        // toggle in place.
        _viewModel.MediaContent.Liked = !_viewModel.MediaContent.Liked;
        await _mediaContentService.PostMediaContentLikedEvent(_viewModel.MediaContent.EncodedId, _viewModel.MediaContent.Liked, _viewModel.MediaContent.PlaylistId);
    }

    private async void OnBackClicked(object? sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }

    private void OnMuteClicked(object? sender, EventArgs e)
    {
        _viewModel.Muted = !_viewModel.Muted;
        if (_viewModel.Muted)
        {
            // Keeps the current volume so unmuting restores it. Before any mute, unmuting falls
            // back to full volume (1).
            _lastVolume = mediaElement.Volume;
            mediaElement.Volume = 0;
        }
        else
        {
            mediaElement.Volume = _lastVolume ?? 1;
        }
    }

    private async void OnInfoClicked(object? sender, EventArgs e)
    {
        // Pops this page without animation before switching to the about route.
        await Navigation.PopAsync(false);  // Close the current model page
        await Shell.Current.GoToAsync($"//{nameof(AboutPage)}");
    }
}
