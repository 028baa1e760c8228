/*
 * The carousel positions of InstallationSettingsPage, in the order of its views.
 */
namespace JalnoVel.PageModels.InstallationSettingsPageModels
{
    public static class InstallationSetupPosition
    {
        public const int AssociatedThermostats = 0;
        public const int Geofencing = 1;
        public const int Users = 2;
        public const int AddUser = 3;
        public const int EditInstallationName = 4;
    }
}
