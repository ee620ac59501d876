namespace Privezo.Mobile.App
{
    public class ImageButtonCommand : ImageButton
    {
        public ImageButtonCommand()
        {
            // ImageButton would already run Command itself, so this handler could make it run
            // twice.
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
