/*
 * Binds a search page to its view model, locking the search box while a search runs and resetting
 * results, text and tags each time the page appears.
 */
namespace Privezo.Mobile.App.Views;

public partial class SearchPage : ContentPage
{
    private SearchPageViewModel _viewModel;

    public SearchPage(SearchPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = _viewModel = viewModel;
        _viewModel.SearchStarted += (s, e) =>
        {
            ((IView)ctrlSearchText).IsFocused = true;
            // The box stays disabled until the SearchCompleted handler below re-enables it.
            ctrlSearchText.IsEnabled = false;
            ctrlSearchText.Unfocus();
        };
        _viewModel.SearchCompleted += (s, e) =>
        {
            ctrlSearchText.IsEnabled = true;
        };
        Loaded += (s, e) =>
        {
        };
    }

    protected override async void OnAppearing()
    {
        _viewModel.SearchResults.Clear();
        _viewModel.SearchText = null;
        // base.OnAppearing runs only after the tag reload finishes.
        await _viewModel.ReloadTags();
        base.OnAppearing();
    }

    private void OnClearSearchText(object sender, EventArgs e)
    {
        _viewModel.SearchText = string.Empty;
    }
}
