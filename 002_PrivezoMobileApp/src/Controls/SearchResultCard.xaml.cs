/*
 * Shows a search result card whose thumbnail tap is forwarded to a bindable command.
 */
using System.Windows.Input;

namespace Privezo.Mobile.App.Controls;

public partial class SearchResultCard : ContentView
{
    public static readonly BindableProperty ThumbnailTappedCommandProperty = BindableProperty.Create(
        nameof(ThumbnailTappedCommand),
        typeof(ICommand),
        typeof(SearchResultCard),
        defaultBindingMode: BindingMode.OneWay);

    public ICommand ThumbnailTappedCommand
    {
        get { return (ICommand)GetValue(ThumbnailTappedCommandProperty); }
        set { SetValue(ThumbnailTappedCommandProperty, value); }
    }

    public SearchResultCard()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Passes the card's BindingContext as the command parameter, so the command receives the item
    /// the card shows; with no command bound, nothing happens.
    /// </summary>
    private void OnTapped(object sender, TappedEventArgs e)
    {
        ThumbnailTappedCommand?.Execute(BindingContext);
    }
}
