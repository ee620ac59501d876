/*
 * Code-behind for a page bound to a MyPageViewModel: it reloads the view model each time the page
 * appears, parks a logout frame mostly off the right edge and slides it in or out on tap, and
 * keeps an indicator view in step with a scrolled collection.
 */
using Privezo.Mobile.App.Models;

namespace Privezo.Mobile.App.Views;

public partial class MyPage : ContentPage
{
    private MyPageViewModel _viewModel;


    public MyPage(MyPageViewModel viewModel)
	{
        InitializeComponent();

        BindingContext = _viewModel = viewModel;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        frameUserInfo.WidthRequest = frameUserLogout.WidthRequest = width + 20;
        // The left margin leaves about 50 units of the logout frame on screen; for width 400 the
        // margin is 350 and the frame is 420 wide.
        frameUserLogout.Margin = new Thickness(width - 50, 10, 0, 0);
        frameUserLogout.TranslationX = 0;
    }

    protected async override void OnAppearing()
    {
        // Resetting here makes the logout frame start collapsed on every appearance.
        frameUserLogout.TranslationX = 0;
        base.OnAppearing();
        await _viewModel.Load();
    }

    private void OnPlaylistScrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        // Only the first IndicatorView under the scrolled list's parent is moved.
        var indicatorsView = (sender as CollectionView)
            .Parent
            .GetVisualTreeDescendants()
            .Where(ve => ve is IndicatorView)
            .OfType<IndicatorView>()
            .FirstOrDefault();

        if (indicatorsView is not null)
        {
            indicatorsView.Position = e.FirstVisibleItemIndex;
        }
    }

    private void OnFrameUserLogoutTapped(object sender, TappedEventArgs e)
    {
        if (frameUserLogout.TranslationX != 0)
        {
            frameUserLogout.TranslateTo(0, 0);
        }
        else
        {
            // The frame slides left by the margin less 40, so its left edge ends 40 units from the
            // page edge; for width 400 that is -310.
            frameUserLogout.TranslateTo( -frameUserLogout.Margin.Left + 40, 0);
        }
    }
}
