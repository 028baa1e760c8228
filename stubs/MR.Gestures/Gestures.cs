// Stands in for MR.Gestures: Forms views with the gesture events the app handles.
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
    }
}

namespace MR.Gestures.Android
{
    public static class Settings
    {
        public static string LicenseKey { get; set; }
    }
}
