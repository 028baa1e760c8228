// Stands in for the AndroidX binding packages (Core, Fragment, AppCompat): the notification builder, drawable
// lookup, fragment transactions and the AppCompat activity and widgets that the Forms platform builds on.
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public const int BadgeIconNone = 0;

        public class Builder : Java.Lang.Object
        {
            readonly Notification _n = new Notification();
            public Builder(Context context, string channelId) { _n.ChannelId = channelId; }
            /// <summary>
            /// Ignores its argument, as do SetSmallIcon, SetAutoCancel, SetTicker and
            /// SetBadgeIconType; the real Builder stores each of them in the notification.
            /// </summary>
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetTicker(string tickerText) => this;
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            public Builder SetBadgeIconType(int icon) => this;
            public Notification Build() => _n;
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>A drawable of the app's resources; an id the app does not have throws Resources.NotFoundException.</summary>
        public static Drawable GetDrawable(Context context, int id)
        {
            context.Resources.NameOf("Drawable", id);
            // Always a BitmapDrawable here, whatever the resource is; the real ContextCompat
            // returns the drawable that the resource defines.
            return new BitmapDrawable(id);
        }
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : Android.Widget.FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentTransaction : Java.Lang.Object
    {
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
    }

    public class FragmentActivity : Activity { }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity { }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
    }

    public class AppCompatButton : Android.Widget.Button
    {
        public AppCompatButton(Context context) : base(context) { }
    }
}
