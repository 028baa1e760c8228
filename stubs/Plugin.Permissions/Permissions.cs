// Stands in for Plugin.Permissions: permission status as the stand-in device sets it (SetStatus; every permission
// starts granted). A request answers with the status the device has set, as a user's answer to the prompt.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Location }

    public enum PermissionStatus { Denied, Granted, Unknown }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        readonly Dictionary<Permission, PermissionStatus> _statuses = new Dictionary<Permission, PermissionStatus>();

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void SetStatus(Permission permission, PermissionStatus status)
        {
            lock (_statuses) _statuses[permission] = status;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_statuses)
                return Task.FromResult(_statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Granted);
        }

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
                results[permission] = await CheckPermissionStatusAsync(permission);
            return results;
        }

        // The Android head forwards the activity's result here (grantResults is Android's Permission[]); requests
        // here are answered at once, so nothing waits for it.
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, object grantResults) { }
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }
}
