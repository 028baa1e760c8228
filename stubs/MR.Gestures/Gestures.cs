// Stands in for MR.Gestures: Forms views with the gesture events the app handles. A label's tap is raised
// through RaiseTapped, as the touch screen would.
using System;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class DownUpEventArgs : EventArgs { }

    public class TapEventArgs : EventArgs { }

    public class PanEventArgs : EventArgs
    {
        public Point DeltaDistance { get; }
    }

    public class ContentView : Xamarin.Forms.ContentView
    {
        public event EventHandler<DownUpEventArgs> Down;
        public event EventHandler<DownUpEventArgs> Up;
    }

    public class AbsoluteLayout : Xamarin.Forms.AbsoluteLayout
    {
        public event EventHandler<PanEventArgs> Panning;
        public event EventHandler<PanEventArgs> Panned;
    }

    public class Grid : Xamarin.Forms.Grid { }

    public class Label : Xamarin.Forms.Label
    {
        public event EventHandler<TapEventArgs> Tapped;

        public void RaiseTapped() => Tapped?.Invoke(this, new TapEventArgs());
    }
}

namespace MR.Gestures.Android
{
    public static class Settings
    {
        public static string LicenseKey { get; set; }
    }
}
