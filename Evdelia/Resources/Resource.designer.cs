// Generated-like: the ids the Android build would give the resources under Resources/ (stand-in for the generated
// Resource.designer.cs). The Android host stand-in maps these ids back to the resource files by name.
#pragma warning disable 1591

public partial class Resource
{
    public partial class Animation
    {
        public const int enter = 0x7f010000;
        public const int exit = 0x7f010001;
        public const int pop_enter = 0x7f010002;
        public const int pop_exit = 0x7f010003;
    }

    public partial class Drawable
    {
        public const int LogoNav = 0x7f080000;
        public const int app_logo_notification = 0x7f080001;
        public const int cursor_dark_teal = 0x7f080002;
        public const int cursor_white = 0x7f080003;
        public const int fcm_push_icon = 0x7f080004;
        public const int password_invisible = 0x7f080005;
        public const int password_visible = 0x7f080006;
    }

    public partial class Id
    {
        public const int BackButtonBar = 0x7f0a0000;
        public const int date_text = 0x7f0a0001;
        public const int humidity_text = 0x7f0a0002;
        public const int ignitions_text = 0x7f0a0003;
        public const int temperature_text = 0x7f0a0004;
    }

    public partial class Layout
    {
        public const int trackball_layout = 0x7f0d0000;
    }

    public partial class Mipmap
    {
        public const int ic_launcher = 0x7f0f0000;
    }

    public partial class String
    {
        public const int NotificationActionOpen = 0x7f120000;
        public const int NotificationActionSilence = 0x7f120001;
        public const int PushNotificationBodyDayNight = 0x7f120002;
        public const int PushNotificationBodyNightDay = 0x7f120003;
        public const int PushNotificationGenericTitle = 0x7f120004;
        public const int geofenceNotificationMessage = 0x7f120005;
        public const int geofenceNotificationTicker = 0x7f120006;
        public const int geofenceNotificationTitle = 0x7f120007;
    }

    public partial class Style
    {
        public const int JalnoVelTheme_Base_SplashPage = 0x7f130000;
        public const int ToolbarTheme = 0x7f130001;
    }
}
