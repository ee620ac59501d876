/*
 * A tappable card that exposes a bindable tap command and a bindable width. A tap runs the command
 * with the card's bound item, so the page can act on it.
 */
using System.Windows.Input;

namespace Privezo.Mobile.App.Controls;
public partial class MediaContentCard : ContentView
{
    public static readonly BindableProperty ThumbnailTappedCommandProperty =
       BindableProperty.Create(
           nameof(ThumbnailTappedCommand),
           typeof(ICommand),
           typeof(MediaContentCard));

    public ICommand ThumbnailTappedCommand
    {
        get => (ICommand)GetValue(ThumbnailTappedCommandProperty);
        set => SetValue(ThumbnailTappedCommandProperty, value);
    }

    /// <summary>
    /// Defaults to 120 when nothing is bound or set.
    /// </summary>
    public static readonly BindableProperty CustomWidthProperty =
        BindableProperty.Create(
            nameof(CustomWidth),
            typeof(int),
            typeof(MediaContentCard),
            120);

    public int CustomWidth
    {
        get => (int)GetValue(CustomWidthProperty);
        set => SetValue(CustomWidthProperty, value);
    }

    public MediaContentCard()
    {
        InitializeComponent();
    }

    private void OnTapped(object sender, TappedEventArgs e)
    {
        // Passes the bound item rather than the sender. With no command bound, a tap does nothing.
        ThumbnailTappedCommand?.Execute(BindingContext);
    }
}
