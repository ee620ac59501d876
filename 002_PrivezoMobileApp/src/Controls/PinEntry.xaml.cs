/*
 * Builds a row of single-character numeric entry boxes, one per DigitCount, and keeps them in step
 * with a nullable integer Pin. Typing a digit fills a box and moves focus right. Clearing a box
 * wipes every box after it, and focusing a box jumps back to the first empty one before it. Every
 * edit recomputes Pin from all boxes; once the last box completes a full number, ReturnCommand
 * runs, then Pin and all boxes are cleared. The static _textChanging flag stops the text and Pin
 * handlers from reacting to the changes they make to each other.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Shapes;
using Privezo.Mobile.App.Extensions;
using System.Windows.Input;

namespace Privezo.Mobile.App.Controls;

public partial class PinEntry : ContentView
{
    /// <summary>
    /// Defaults to five boxes; a change tears down and rebuilds every box in entryStack.
    /// </summary>
    public static readonly BindableProperty DigitCountProperty = BindableProperty.Create(
        nameof(DigitCount),
        typeof(int),
        typeof(PinEntry),
        5,
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnDigitCountChanged);

    /// <summary>
    /// Two-way so a bound view model receives the number; it is null whenever any box lacks a
    /// digit.
    /// </summary>
    public static readonly BindableProperty PinProperty = BindableProperty.Create(
        nameof(Pin),
        typeof(int?),
        typeof(PinEntry),
        default(int?),
        BindingMode.TwoWay,
        propertyChanged: OnPinChanged);

    /// <summary>
    /// Copied into each Entry when the boxes are built, and run by the text handler when the last
    /// box completes the number.
    /// </summary>
    public static readonly BindableProperty ReturnCommandProperty = BindableProperty.Create(
        nameof(ReturnCommand),
        typeof(ICommand),
        typeof(PinEntry),
        defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Static, so every PinEntry shares it. While it is true, OnEntryTextChanged and OnPinChanged
    /// return at once, so their programmatic text and Pin writes do not re-enter each other. It
    /// stays set across the awaited ReturnCommand, so typing in the meantime is ignored.
    /// </summary>
    private static bool _textChanging = false;

    public int DigitCount
    {
        get { return (int)GetValue(DigitCountProperty); }
        set { SetValue(DigitCountProperty, value); }
    }

    public int? Pin
    {
        get { return (int?)GetValue(PinProperty); }
        set { SetValue(PinProperty, value); }
    }

    public ICommand ReturnCommand
    {
        get { return (ICommand)GetValue(ReturnCommandProperty); }
        set { SetValue(ReturnCommandProperty, value); }
    }


    public PinEntry()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Returns null when there are no boxes; otherwise it returns the result of asking the first
    /// box's Entry to take focus.
    /// </summary>
    public bool? FocusFirstEntry()
    {
        var first = entryStack.Children.FirstOrDefault() as Border;
        return first?.Content?.Focus();
    }

    private static void OnDigitCountChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var pinEntry = bindable as PinEntry;

        // Removes the old boxes so the row holds exactly DigitCount boxes after the loop.
        pinEntry.entryStack.Clear();

        // The hard stop at 0.8 gives each box a white face with a solid colored band over its
        // bottom fifth; all boxes share this one brush.
        var digitBackground = new LinearGradientBrush()
        {
            StartPoint = new Point(0, 0),
            EndPoint = new Point(0, 1),
            GradientStops = new GradientStopCollection()
            {
                new GradientStop{ Color  = Color.Parse("#FFFFFF"), Offset = 0.0f },
                new GradientStop{ Color  = Color.Parse("#FFFFFF"), Offset = 0.8f },
                new GradientStop{ Color  = Color.Parse("#A8B840"), Offset = 0.8f }
            }
        };

        for (int digitIndex = 0; digitIndex < pinEntry.DigitCount; digitIndex++)
        {
            var displayBorder = new Border
            {
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle
                {
                    CornerRadius = 10,
                },
                
                Background = digitBackground,
                Margin = new Thickness(7, 0),
                
            };

            // MaxLength 1 keeps one digit per box; any longer text that reaches the handler is
            // split across boxes there.
            var entry = new Entry()
            {
                Keyboard = Keyboard.Numeric,
                WidthRequest = 50,
                HeightRequest = 50,
                Margin = 0,
                FontSize = 20,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                MaxLength = 1,
                ReturnCommand = pinEntry.ReturnCommand,
            };

            // Both handlers are static and find their PinEntry by walking up from the Entry
            // through its Border and the stack, so each Entry must stay wrapped this way.
            entry.TextChanged += OnEntryTextChanged;
            entry.Focused += OnEntryFocused;

            SemanticProperties.SetDescription(entry, Privezo.Mobile.App.Resources.Strings.EnterPIN);

            displayBorder.Content = entry;

            pinEntry.entryStack.Add(displayBorder);
        }
    }

    /// <summary>
    /// Keeps focus from skipping ahead: with boxes 0 and 1 filled, focusing box 4 moves focus to
    /// box 2, the first empty box before it. If no earlier box is empty, focus stays where it is.
    /// </summary>
    private static void OnEntryFocused(object sender, FocusEventArgs e)
    {
        var entry = (Entry)sender; // 現在のEntryコントロール

        var hsLayout = entry.Parent.Parent as HorizontalStackLayout;
        
        // fIndex = 現在のEntryのインデックス
        var fIndex = hsLayout.Children.IndexOf(entry.Parent as Border);

        for (int iIndex = 0; iIndex < fIndex; iIndex++)
        {
            entry = (hsLayout.Children[iIndex] as Border).Content as Entry;

            if (string.IsNullOrEmpty(entry.Text))
            {
                entry.Focus();
                break;
            }
        }
    }

    private static async void OnEntryTextChanged(object sender, TextChangedEventArgs e)
    {
        if (_textChanging)
            return;

        var entry = (Entry)sender; // 現在のEntryコントロール
        var hsLayout = entry.Parent.Parent as HorizontalStackLayout; // HorizontalStackLayout
        // fIndex = 現在のEntryのインデックス
        var fIndex = hsLayout.Children.IndexOf(entry.Parent as Border);

        // nextIndex = nextEntryのインデックス
        // nextEntry = 次のEntryコントロール
        var nextIndex = fIndex + 1;
        // Null when the current box is the last one; that null later marks completion.
        var nextEntry = nextIndex < hsLayout.Children.Count ?             
            (hsLayout.Children[nextIndex] as Border).Content as Entry : null;

        _textChanging = true;

        var text = entry.Text;

        // For empty text, every later box is cleared and the focus target becomes the current box,
        // so the completion branch below cannot run.
        if (text.Length == 0)
        {
            // 現在のEntryコントロールのインデックスから末尾までにあるEntryコントロールのテキストを空白にする
            for(int iIndex = nextIndex; iIndex < hsLayout.Children.Count; iIndex++)
            {
                ((hsLayout.Children[iIndex] as Border).Content as Entry).Text = string.Empty;
            }

            nextEntry = (hsLayout.Children[fIndex] as Border).Content as Entry;
        }
        else if (text.Length > 1)
        {
            // Longer text, such as "37" in box 2, keeps "3" there and moves "7" into box 3; only
            // the second character moves, and in the last box it is dropped.
            if (nextEntry != null)
            {
                nextEntry.Text = text.Substring(1, 1);
            }
            
            entry.Text = text.Substring(0, 1);
        }

        nextEntry?.Focus();

        var pinEntry = hsLayout.Parent as PinEntry;
        // Recomputed after every edit; this write reaches OnPinChanged while _textChanging is
        // true, so the boxes are not rewritten.
        pinEntry.Pin = ReloadPinValueFromEntry(hsLayout);

        // Submission happens only from the last box and only when every box holds a digit.
        if (nextEntry == null && pinEntry.Pin != null)
        {
            {
                entry.Unfocus();

                // An async command is awaited, so the clearing below waits for it; any other
                // command runs synchronously.
                if(pinEntry.ReturnCommand is IAsyncRelayCommand asyncCommand)
                {
                    await asyncCommand.ExecuteAsync(null);
                }
                else if(pinEntry.ReturnCommand is not null)
                {
                    pinEntry.ReturnCommand.Execute(null);
                }

                // Reset after the command has seen the number; then every box is emptied and focus
                // moves to the control itself.
                pinEntry.Pin = null;

                for (int iIndex = 0; iIndex < hsLayout.Children.Count; iIndex++)
                {
                    ((hsLayout.Children[iIndex] as Border).Content as Entry).Text = string.Empty;
                }

                pinEntry.Focus();
            }
        }

        _textChanging = false;

        // Pin値を再計算
        static int? ReloadPinValueFromEntry(HorizontalStackLayout hsLayout)
        {
            // Builds the number from the left-most digit down: boxes 1,2,0,4,5 give
            // 10000+2000+0+40+5 = 12045. The first box whose text yields no number makes the whole
            // result null.
            int? pin = 0;
            int count = hsLayout.Children.Count;

            for (int iIndex = 0; iIndex < count; iIndex++)
            {
                var entryText = ((hsLayout.Children[iIndex] as Border).Content as Entry).Text;
                var num = entryText.ConvertTo<int?>();

                if (num == null)
                    return null;

                pin += (num * (int)Math.Pow(10, count - iIndex - 1));
            }

            return pin;
        }
    }

    private static void OnPinChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (_textChanging)
            return;

        var pinEntry = bindable as PinEntry;

        _textChanging = true;

        // A null Pin empties every box and, if one of them had focus, moves focus to the first
        // box.
        if (newValue == null)
        {
            bool isFocused = false;

            foreach (var entryBorder in pinEntry.entryStack.Children)
            {
                var entry = (Entry)((Border)entryBorder).Content;

                entry.Text = null;

                if (entry.IsFocused)
                {
                    isFocused = true;
                }
            }

            if (isFocused)
            {
                var first = pinEntry.entryStack.FirstOrDefault() as Border;
                first?.Content?.Focus();
            }
        }
        else
        {
            // Writes the decimal digits left to right, one per box: 4821 fills boxes 0 to 3 and
            // leaves later boxes untouched.
            var pin = newValue.ToString();

            for (int i = 0; i < pin.Length; i++)
            {
                ((pinEntry.entryStack[i] as Border).Content as Entry).Text = pin[i].ToString();
            }
        }

        _textChanging = false;
    }
}
