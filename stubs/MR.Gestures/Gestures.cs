// Stands in for MR.Gestures: Forms views with the gesture events the app handles. The stand-in device
// raises them through the Raise* methods, as the touch screen would.
using System;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class DownUpEventArgs : EventArgs { }

    public class TapEventArgs : EventArgs { }

    public class PanEventArgs : EventArgs
    {
        public PanEventArgs(Point deltaDistance) { DeltaDistance = deltaDistance; }

        public Point DeltaDistance { get; }
    }

    public class ContentView : Xamarin.Forms.ContentView
    {
        public event EventHandler<DownUpEventArgs> Down;
        public event EventHandler<DownUpEventArgs> Up;

        public void RaiseDown() => Down?.Invoke(this, new DownUpEventArgs());
        public void RaiseUp() => Up?.Invoke(this, new DownUpEventArgs());
    }

    public class AbsoluteLayout : Xamarin.Forms.AbsoluteLayout
    {
        public event EventHandler<PanEventArgs> Panning;
        public event EventHandler<PanEventArgs> Panned;

        public void RaisePanning(Point deltaDistance) => Panning?.Invoke(this, new PanEventArgs(deltaDistance));
        public void RaisePanned() => Panned?.Invoke(this, new PanEventArgs(Point.Zero));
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
