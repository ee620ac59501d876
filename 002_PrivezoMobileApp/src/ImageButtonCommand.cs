using System.Windows.Input;

namespace Privezo.Mobile.App
{
    public class ImageButtonCommand : ImageButton
    {
        // Hides ImageButton's own Command, which the base would run on the tap as well, so only
        // the handler below runs it.
        public static new readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageButtonCommand));
        public new ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        public ImageButtonCommand()
        {
            Clicked += ImageButtonCommand_Clicked;
        }

        private async void ImageButtonCommand_Clicked(object? sender, EventArgs e)
        {
            // The bound command runs 50 ms after the tap and only if CanExecute allows it; no
            // command means nothing happens.
            await Task.Delay(50);
            if (this.Command != null)
            {
                if (this.Command.CanExecute(this.CommandParameter))
                {
                    this.Command.Execute(this.CommandParameter);
                }
            }
        }
    }
}
