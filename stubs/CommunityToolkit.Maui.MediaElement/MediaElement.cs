// Stand-in for the .NET MAUI Community Toolkit media element (not served here). It is a device
// stand-in: nothing is decoded or shown. Play, Pause and Stop change CurrentState, Volume is kept,
// and the platform (here the host) ends playback through IMediaElement.MediaEnded, which raises
// the MediaEnded event.
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Primitives;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Core.Primitives
{
    public enum MediaElementState
    {
        None,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped,
        Failed
    }
}

namespace CommunityToolkit.Maui.Core
{
    /// <summary>
    /// What the platform's player calls back.
    /// </summary>
    public interface IMediaElement
    {
        void MediaEnded();
    }
}

namespace CommunityToolkit.Maui.Views
{
    public class MediaElement : View, IMediaElement
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(MediaElement),
            propertyChanged: (b, o, n) => ((MediaElement)b).OnSourceChanged());
        public static readonly BindableProperty CurrentStateProperty = BindableProperty.Create(nameof(CurrentState), typeof(MediaElementState), typeof(MediaElement), MediaElementState.None);
        public static readonly BindableProperty VolumeProperty = BindableProperty.Create(nameof(Volume), typeof(double), typeof(MediaElement), 1.0);

        public event EventHandler? MediaEnded;

        public string? Source
        {
            get => (string?)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public MediaElementState CurrentState
        {
            get => (MediaElementState)GetValue(CurrentStateProperty);
            private set => SetValue(CurrentStateProperty, value);
        }

        public double Volume
        {
            get => (double)GetValue(VolumeProperty);
            set => SetValue(VolumeProperty, value);
        }

        /// <summary>
        /// These four are plain properties in this stub, so a XAML binding cannot target them,
        /// unlike the toolkit, where they are bindable.
        /// </summary>
        public bool ShouldAutoPlay { get; set; }

        public bool ShouldShowPlaybackControls { get; set; }

        public bool ShouldKeepScreenOn { get; set; }

        public Aspect Aspect { get; set; }

        /// <summary>
        /// Play, Pause and Stop set CurrentState at once in this stub, while the toolkit only sends
        /// the request to the platform player and the state changes when that player reports it.
        /// </summary>
        public void Play() => CurrentState = MediaElementState.Playing;

        public void Pause() => CurrentState = MediaElementState.Paused;

        public void Stop() => CurrentState = MediaElementState.Stopped;

        void IMediaElement.MediaEnded()
        {
            CurrentState = MediaElementState.Stopped;
            MediaEnded?.Invoke(this, EventArgs.Empty);
        }

        private void OnSourceChanged()
        {
            if (string.IsNullOrEmpty(Source))
                CurrentState = MediaElementState.None;
            else if (ShouldAutoPlay)
                Play();
            else
                CurrentState = MediaElementState.Stopped;
        }
    }
}
